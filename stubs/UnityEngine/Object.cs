// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): not Unity itself, just what the game's scripts use of it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_lastId;
		internal readonly int id = ++s_lastId;
		internal bool destroyed;

		public virtual string name { get; set; }

		internal static bool Alive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool (Object o)
		{
			return Alive (o);
		}

		public static bool operator == (Object a, Object b)
		{
			if (!Alive (a) && !Alive (b))
				return true;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return base.Equals (o);
		}

		public override int GetHashCode ()
		{
			return id;
		}

		public override string ToString ()
		{
			// Returns only the name; Unity's Object.ToString also appends the type in parentheses
			// after the name.
			return name;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Instantiate (original, position, rotation);
		}

		public static void Destroy (Object obj, float t = 0f)
		{
			EngineLoop.Destroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool keepOnLoad;
		bool m_active = true;

		/// <summary>
		/// A plain field that takes any string; in Unity tag is a property, and setting a tag that
		/// is not defined in the project throws.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			Attach (new Transform ());
			EngineLoop.objects.Add (this);
		}

		public Transform transform {
			get { return (Transform)components [0]; }
		}

		public bool activeSelf {
			get { return m_active; }
		}

		public bool activeInHierarchy {
			get { return m_active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject gameObject {
			get { return this; }
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
		}

		public void SetActive (bool value)
		{
			if (m_active == value)
				return;
			m_active = value;
			EngineLoop.RefreshTree (this, !EngineLoop.inFrame);
		}

		public bool CompareTag (string t)
		{
			return tag == t;
		}

		internal Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && Alive (c))
					return c;
			return null;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof(T));
		}

		public T GetComponentInChildren<T> ()
		{
			if (activeInHierarchy) {
				Component c = GetComponent (typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			foreach (Transform child in transform.children) {
				T found = child.gameObject.GetComponentInChildren<T> ();
				if (found != null)
					return found;
			}
			return default(T);
		}

		// Host hook as much as Unity's: adds the RequireComponent types first.
		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		internal Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof(RequireComponent), true))
				foreach (Type required in r.types)
					if (required != null && !required.IsAbstract && GetComponent (required) == null)
						AddComponent (required);
			Component c = (Component)Activator.CreateInstance (type, true);
			Attach (c);
			if (c is MonoBehaviour)
				EngineLoop.Refresh ((MonoBehaviour)c, !EngineLoop.inFrame);
			return c;
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			// options is ignored, so nothing is reported when no component has the method; Unity
			// logs an error for RequireReceiver in that case.
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour && Alive (c))
					EngineLoop.Call ((MonoBehaviour)c, methodName);
		}

		public static GameObject Find (string name)
		{
			// Matches the whole name only; unlike Unity, a name containing '/' is not followed as
			// a path through children.
			foreach (GameObject go in EngineLoop.objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T> ();
		}

		public bool CompareTag (string t)
		{
			return gameObject.CompareTag (t);
		}
	}

	/// <summary>
	/// Position and scale follow the parent's; rotation is kept but does not turn positions.
	/// </summary>
	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 eulerAngles;

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale (m_parent.lossyScale, localPosition); }
			set { localPosition = m_parent == null ? value : Vector3.Divide (value - m_parent.position, m_parent.lossyScale); }
		}

		public Vector3 lossyScale {
			get { return m_parent == null ? localScale : Vector3.Scale (m_parent.lossyScale, localScale); }
		}

		// Setting the parent keeps the world position and scale.
		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 p = position, s = lossyScale;
				if (m_parent != null)
					m_parent.children.Remove (this);
				m_parent = value;
				if (value != null)
					value.children.Add (this);
				localScale = value == null ? s : Vector3.Divide (s, value.lossyScale);
				position = p;
			}
		}

		public Transform root {
			get { return m_parent == null ? this : m_parent.root; }
		}

		public Transform FindChild (string name)
		{
			foreach (Transform child in children)
				if (child.name == name)
					return child;
			return null;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				m_enabled = value;
				if (this is MonoBehaviour)
					EngineLoop.Refresh ((MonoBehaviour)this, !EngineLoop.inFrame);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public void Invoke (string methodName, float time)
		{
			EngineLoop.invokes.Add (new EngineLoop.Timed { owner = this, method = methodName, due = EngineLoop.now + time });
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return EngineLoop.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return EngineLoop.StartCoroutine (this, (IEnumerator)EngineLoop.Call (this, methodName), methodName);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			return EngineLoop.StartCoroutine (this, (IEnumerator)EngineLoop.Call (this, methodName, value, true), methodName);
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine c in EngineLoop.coroutines)
				if (c.owner == this && c.name == methodName)
					c.done = true;
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal double resumeAt;
		internal int resumeFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent (Type type) : this (type, null, null)
		{
		}

		public RequireComponent (Type type, Type type2) : this (type, type2, null)
		{
		}

		public RequireComponent (Type type, Type type2, Type type3)
		{
			types = new [] { type, type2, type3 };
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// min and max are dropped; Unity's RangeAttribute keeps them in public min and max fields.
		/// </summary>
		public RangeAttribute (float min, float max)
		{
		}
	}
}
