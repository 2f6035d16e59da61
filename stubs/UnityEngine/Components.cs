// Stand-in for Unity's rendering, animation and audio components. Nothing is drawn or heard: each
// holds what the scripts set and read back (a renderer is not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Blank art: every sprite is one unit square.
	/// </summary>
	public class Sprite : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal bool visible;

		internal virtual Vector2 size {
			get { return Vector2.zero; }
		}

		// Centred on the object: the sprite's size times the scale.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds (transform.position, new Vector3 (Mathf.Abs (size.x * s.x), Mathf.Abs (size.y * s.y)));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override Vector2 size {
			get { return sprite ? Vector2.one : Vector2.zero; }
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		/// <summary>
		/// Sends OnBecameVisible to a renderer that enters some camera's rectangle, and
		/// OnBecameInvisible to one that leaves them all.
		/// </summary>
		internal static void UpdateVisibility ()
		{
			List<Camera> cameras = new List<Camera> (EngineLoop.Active<Camera> ()).FindAll (c => c.enabled);
			foreach (Renderer r in EngineLoop.Active<Renderer> ()) {
				Bounds b = r.bounds;
				bool seen = false;
				foreach (Camera cam in cameras) {
					Vector3 p = cam.transform.position;
					float h = cam.orthographicSize, w = h * cam.aspect;
					seen |= r.enabled && Mathf.Abs (b.center.x - p.x) <= w + b.extents.x && Mathf.Abs (b.center.y - p.y) <= h + b.extents.y;
				}
				if (seen != r.visible && r.gameObject.activeInHierarchy) {
					r.visible = seen;
					foreach (Component c in r.gameObject.components.ToArray ())
						if (c is MonoBehaviour)
							EngineLoop.Call ((MonoBehaviour)c, seen ? "OnBecameVisible" : "OnBecameInvisible");
				}
			}
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_parameters = new Dictionary<int, object> ();

		public static int StringToHash (string name)
		{
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}

		public void SetBool (string name, bool value) { SetBool (StringToHash (name), value); }

		public void SetBool (int id, bool value) { m_parameters [id] = value; }

		public bool GetBool (string name) { return GetBool (StringToHash (name)); }

		// A trigger that was set reads as true: no state machine consumes it.
		public bool GetBool (int id)
		{
			object value;
			return m_parameters.TryGetValue (id, out value) && value is bool && (bool)value;
		}

		public void SetFloat (string name, float value) { SetFloat (StringToHash (name), value); }

		public void SetFloat (int id, float value) { m_parameters [id] = value; }

		public void SetTrigger (string name) { SetTrigger (StringToHash (name)); }

		public void SetTrigger (int id) { m_parameters [id] = true; }
	}

	/// <summary>
	/// A blank clip with a length in seconds.
	/// </summary>
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		double m_playedAt = double.NegativeInfinity;

		public void Play ()
		{
			m_playedAt = EngineLoop.now;
		}

		// Playing lasts the clip's length of game time.
		public bool isPlaying {
			get { return clip && EngineLoop.now < m_playedAt + clip.length; }
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		double m_playedAt = double.NegativeInfinity;

		public void Play ()
		{
			m_playedAt = EngineLoop.now;
		}

		public bool isPlaying {
			get { return EngineLoop.now < m_playedAt + duration; }
		}
	}
}
