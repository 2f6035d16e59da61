// Stand-in for Unity's player loop: the host hook (not Unity API) that runs frames the way Unity
// calls the scripts, and the engine's bookkeeping behind Instantiate, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float fixedStep = 0.02f;

		/// <summary>
		/// Unity's build settings: scene names by build index.
		/// </summary>
		public static Dictionary<int, string> buildScenes = new Dictionary<int, string> ();
		public static bool hasQuit;

		internal struct Timed
		{
			public MonoBehaviour owner;
			public string method;
			public Object target;
			public Action action;
			public double due;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<Timed> invokes = new List<Timed> ();
		static List<Timed> s_destroys = new List<Timed> ();
		static List<Timed> s_later = new List<Timed> ();
		static List<MonoBehaviour> s_pending = new List<MonoBehaviour> ();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo> ();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		static HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode> ();
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();

		internal static bool inFrame;
		internal static double now, frameTime, fixedTime;
		internal static int frameCount, sceneIndex = -1, pendingScene = -1;

		/// <summary>
		/// Runs one frame: the fixed steps for the game time that passed, Updates, coroutines and
		/// Invokes that are due, then destruction and a scene load that was asked for.
		/// </summary>
		public static void Frame (float deltaTime)
		{
			inFrame = true;
			frameCount++;
			keysDown = s_keysPressed;
			s_keysPressed = new HashSet<KeyCode> ();

			List<MonoBehaviour> pending = s_pending;
			s_pending = new List<MonoBehaviour> ();
			foreach (MonoBehaviour mb in pending)
				Refresh (mb, false);
			foreach (MonoBehaviour mb in Behaviours ())
				EnsureStarted (mb);

			double target = frameTime + deltaTime * Time.timeScale;
			// Catch-up is not capped in this stub: a long frame runs every fixed step it owes,
			// unlike Unity, which limits one frame's game time by Time.maximumDeltaTime.
			while (fixedTime + fixedStep <= target + 1e-9) {
				fixedTime += fixedStep;
				now = fixedTime;
				Time.deltaTime = fixedStep;
				CallAll ("FixedUpdate");
				Physics2D.Step (fixedStep);
			}
			frameTime = now = target;
			Time.deltaTime = deltaTime * Time.timeScale;
			// No LateUpdate is sent in this stub, unlike Unity, which calls it on every live
			// script after Update each frame.
			CallAll ("Update");

			foreach (Coroutine c in coroutines.ToArray ()) {
				if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				if (!c.done && frameCount >= c.resumeFrame && now >= c.resumeAt)
					Step (c);
			}
			coroutines.RemoveAll (c => c.done);
			foreach (Timed t in Due (invokes))
				if (t.owner)
					Call (t.owner, t.method);
			foreach (Timed t in s_later.FindAll (t => t.frame < frameCount)) {
				s_later.Remove (t);
				try {
					t.action ();
				} catch (Exception e) {
					Console.Error.WriteLine (e);
				}
			}
			Camera.UpdateVisibility ();
			foreach (Timed t in Due (s_destroys))
				DestroyNow (t.target);

			keysDown.Clear ();
			inFrame = false;
			if (pendingScene >= 0)
				LoadScene ();
		}

		/// <summary>
		/// Empties the scene and restarts game time, for a fresh start or a test. PlayerPrefs are
		/// read again from their file at their next use, as by a new process.
		/// </summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ())
				MarkDestroyed (go, true);
			coroutines.Clear ();
			invokes.Clear ();
			s_destroys.Clear ();
			s_later.Clear ();
			s_pending.Clear ();
			s_keysPressed.Clear ();
			keysDown.Clear ();
			axes.Clear ();
			Physics2D.contacts.Clear ();
			SceneManager.sceneLoaded = null;
			now = frameTime = fixedTime = 0;
			frameCount = 0;
			sceneIndex = pendingScene = -1;
			Time.timeScale = 1f;
			Time.deltaTime = 0f;
			hasQuit = false;
			Random.Reset ();
			PlayerPrefs.Unload ();
			Purchasing.UnityPurchasing.approvePurchases = false;
		}

		/// <summary>
		/// The key counts as pressed down in the next frame.
		/// </summary>
		public static void PressKey (KeyCode key)
		{
			s_keysPressed.Add (key);
		}

		public static void SetAxis (string axisName, float value)
		{
			axes [axisName] = Mathf.Clamp (value, -1, 1);
		}

		/// <summary>
		/// Runs the action in the next frame, as an engine service answers.
		/// </summary>
		internal static void Later (Action action)
		{
			s_later.Add (new Timed { action = action, frame = frameCount });
		}

		static List<Timed> Due (List<Timed> list)
		{
			List<Timed> due = list.FindAll (t => t.due <= now);
			list.RemoveAll (t => t.due <= now);
			return due;
		}

		/// <summary>
		/// The live components of type T on active objects, in the order the objects were made.
		/// </summary>
		internal static IEnumerable<T> Active<T> () where T : Component
		{
			foreach (GameObject go in objects.ToArray ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray ())
						if (c is T && !c.destroyed)
							yield return (T)c;
		}

		internal static IEnumerable<MonoBehaviour> Behaviours ()
		{
			return Active<MonoBehaviour> ();
		}

		static void EnsureStarted (MonoBehaviour mb)
		{
			if (mb.live && !mb.started) {
				mb.started = true;
				Call (mb, "Start");
			}
		}

		static void CallAll (string method)
		{
			foreach (MonoBehaviour mb in Behaviours ()) {
				if (!mb.live || !mb.gameObject.activeInHierarchy)
					continue;
				EnsureStarted (mb);
				if (mb.live)
					Call (mb, method);
			}
		}

		internal static void SendAll (GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToArray ())
				if (c is MonoBehaviour && Object.Alive (c) && go.activeInHierarchy)
					Call ((MonoBehaviour)c, method, arg, true);
		}

		/// <summary>
		/// Calls a script's method by name, public or private, as Unity sends its messages; an
		/// exception is logged and the game goes on.
		/// </summary>
		internal static object Call (MonoBehaviour mb, string method, object arg = null, bool hasArg = false)
		{
			Type type = mb.GetType ();
			string key = type.FullName + ":" + method + ":" + hasArg;
			MethodInfo m;
			if (!s_methods.TryGetValue (key, out m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo candidate in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == method && candidate.GetParameters ().Length <= (hasArg ? 1 : 0)
							&& (m == null || candidate.GetParameters ().Length > m.GetParameters ().Length))
							m = candidate;
				s_methods [key] = m;
			}
			if (m == null)
				return null;
			try {
				return m.Invoke (mb, m.GetParameters ().Length == 1 ? new [] { arg } : null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// Awake at first activation, then OnEnable or OnDisable as the script comes on or goes off.
		/// </summary>
		internal static void Refresh (MonoBehaviour mb, bool defer)
		{
			if (mb.destroyed)
				return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken) {
				if (defer) {
					s_pending.Add (mb);
					return;
				}
				mb.awoken = true;
				Call (mb, "Awake");
			}
			bool on = active && mb.enabled && mb.awoken;
			if (on && !mb.live) {
				mb.live = true;
				Call (mb, "OnEnable");
			} else if (!on && mb.live) {
				Disable (mb);
			}
			if (!active)
				foreach (Coroutine c in coroutines)
					if (c.owner == mb)
						c.done = true;
		}

		static void Disable (MonoBehaviour mb)
		{
			if (mb.live) {
				mb.live = false;
				Call (mb, "OnDisable");
			}
		}

		internal static void RefreshTree (GameObject go, bool defer)
		{
			foreach (Component c in go.components.ToArray ())
				if (c is MonoBehaviour)
					Refresh ((MonoBehaviour)c, defer);
			foreach (Transform child in go.transform.children.ToArray ())
				RefreshTree (child.gameObject, defer);
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, name = name, done = routine == null };
			coroutines.Add (c);
			if (!c.done)
				Step (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			try {
				if (!c.routine.MoveNext ()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				Console.Error.WriteLine (e);
				c.done = true;
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait == null ? 0 : now + wait.seconds;
			// Any yielded value but WaitForSeconds, a nested coroutine included, resumes the
			// coroutine in the next frame here, unlike Unity, which waits for the nested coroutine
			// to finish, for the fixed step after WaitForFixedUpdate or for the frame's end.
			c.resumeFrame = wait == null ? frameCount + 1 : 0;
		}

		internal static void Destroy (Object obj, float t)
		{
			if (obj)
				s_destroys.Add (new Timed { target = obj, due = t > 0 ? now + t : double.MinValue });
		}

		static void DestroyNow (Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				if (c is MonoBehaviour)
					Disable ((MonoBehaviour)c);
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			MarkDestroyed (go);
			if (go.transform.parent != null)
				go.transform.parent.children.Remove (go.transform);
		}

		// A destroyed object's scripts get OnDisable, unless the engine itself is being reset.
		static void MarkDestroyed (GameObject go, bool quiet = false)
		{
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToArray ())
				MarkDestroyed (child.gameObject, quiet);
			// Scripts get no OnDestroy in this stub, unlike Unity, which sends it after OnDisable
			// when an object is destroyed or its scene unloads.
			foreach (Component c in go.components)
				if (c is MonoBehaviour && !quiet)
					Disable ((MonoBehaviour)c);
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			objects.Remove (go);
		}

		/// <summary>
		/// Clones a GameObject with its children and components. Scripts get the original's public
		/// fields (lists and arrays copied); engine components keep their settings; references into
		/// the cloned hierarchy point at the clones.
		/// </summary>
		internal static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject clone = CloneTree (source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields ((Component)pair.Key, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			RefreshTree (clone, false);
			return map [original];
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf)
				go.SetActive (false);
			map [source] = go;
			map [source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.rotation = source.transform.rotation;
			go.transform.eulerAngles = source.transform.eulerAngles;
			foreach (Component c in source.components)
				if (!(c is Transform)) {
					Component copy = (Component)Activator.CreateInstance (c.GetType (), true);
					go.Attach (copy);
					map [c] = copy;
				}
			foreach (Transform child in source.transform.children)
				CloneTree (child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields (Component source, Component copy, Dictionary<Object, Object> map)
		{
			bool engine = source.GetType ().Assembly == typeof(Object).Assembly;
			for (Type t = source.GetType (); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || f.IsPublic)
						f.SetValue (copy, Remap (f.GetValue (source), map));
			if (source is Behaviour)
				((Behaviour)copy).m_enabled = ((Behaviour)source).m_enabled;
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
				return map.ContainsKey (o) ? map [o] : o;
			if (value is Array) {
				Array array = (Array)((Array)value).Clone ();
				for (int i = 0; i < array.Length; i++)
					array.SetValue (Remap (array.GetValue (i), map), i);
				return array;
			}
			if (value is IList && value.GetType ().IsGenericType) {
				IList list = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in (IList)value)
					list.Add (Remap (item, map));
				return list;
			}
			if (value is IDictionary)
				return Activator.CreateInstance (value.GetType (), value);
			return value;
		}

		static void LoadScene ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null && !go.keepOnLoad)
					MarkDestroyed (go);
			sceneIndex = pendingScene;
			pendingScene = -1;
			if (SceneManager.sceneLoaded != null)
				SceneManager.sceneLoaded (SceneManager.GetActiveScene (), LoadSceneMode.Single);
		}

		internal static string SceneName (int index)
		{
			string name;
			return buildScenes.TryGetValue (index, out name) ? name : "";
		}
	}
}
