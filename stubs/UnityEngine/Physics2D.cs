// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, Collision2D, Physics2D):
// a plain one with boxes, gravity and contact messages. No rotation, no friction, and bodies do not
// push each other; a body is pushed out of the solid colliders of objects without a Rigidbody2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float angularVelocity;
		internal Vector2 force;

		// Mass is 1: a force acts over the next fixed step, an impulse at once.
		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += force;
			else
				this.force += force;
		}

		public void AddTorque (float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			angularVelocity += torque;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal abstract void GetBox (out Vector2 min, out Vector2 max);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		// The world box follows the object's position and scale.
		internal override void GetBox (out Vector2 min, out Vector2 max)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			Vector2 half = new Vector2 (Math.Abs (size.x * s.x), Math.Abs (size.y * s.y)) / 2;
			Vector2 centre = new Vector2 (p.x + offset.x * s.x, p.y + offset.y * s.y);
			min = centre - half;
			max = centre + half;
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0, -9.81f);

		internal struct Pair : IEquatable<Pair>
		{
			public Collider2D a, b;
			public bool trigger;

			public bool Equals (Pair o)
			{
				return ReferenceEquals (a, o.a) && ReferenceEquals (b, o.b) && trigger == o.trigger;
			}

			public override int GetHashCode ()
			{
				return a.id * 31 + b.id;
			}
		}

		internal static HashSet<Pair> contacts = new HashSet<Pair> ();

		static List<Collider2D> Colliders ()
		{
			return new List<Collider2D> (EngineLoop.Active<Collider2D> ()).FindAll (c => c.enabled);
		}

		static bool Overlaps (Collider2D a, Collider2D b, float margin)
		{
			Vector2 amin, amax, bmin, bmax;
			a.GetBox (out amin, out amax);
			b.GetBox (out bmin, out bmax);
			return amax.x - bmin.x > margin && bmax.x - amin.x > margin && amax.y - bmin.y > margin && bmax.y - amin.y > margin;
		}

		public static Collider2D OverlapPoint (Vector2 point, int layerMask)
		{
			return OverlapCircle (point, 0, layerMask);
		}

		public static Collider2D OverlapCircle (Vector2 point, float radius, int layerMask)
		{
			foreach (Collider2D c in Colliders ()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector2 min, max;
				c.GetBox (out min, out max);
				Vector2 closest = new Vector2 (Mathf.Clamp (point.x, min.x, max.x), Mathf.Clamp (point.y, min.y, max.y));
				if ((closest - point).magnitude <= radius)
					return c;
			}
			return null;
		}

		/// <summary>
		/// One fixed step: bodies fall and move, are pushed out of the level's solids, then the
		/// trigger and collision messages go out for the pairs that touch.
		/// </summary>
		internal static void Step (float dt)
		{
			List<Collider2D> colliders = Colliders ();
			List<Collider2D> statics = colliders.FindAll (c => !c.isTrigger && c.GetComponent<Rigidbody2D> () == null);
			foreach (GameObject go in EngineLoop.objects.ToArray ()) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D> ();
				if (body == null || !go.activeInHierarchy)
					continue;
				body.velocity += (gravity * body.gravityScale + body.force) * dt;
				body.force = Vector2.zero;
				List<Collider2D> solids = colliders.FindAll (c => c.gameObject == go && !c.isTrigger);
				Move (body, solids, statics, 0, body.velocity.x * dt);
				Move (body, solids, statics, 1, body.velocity.y * dt);
			}

			colliders = Colliders ();
			HashSet<Pair> touching = new HashSet<Pair> ();
			List<Pair> order = new List<Pair> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders [i], b = colliders [j];
					bool bodyA = a.GetComponent<Rigidbody2D> () != null, bodyB = b.GetComponent<Rigidbody2D> () != null;
					if (a.gameObject == b.gameObject || (!bodyA && !bodyB))
						continue;
					Pair pair = new Pair { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
					// A body meets a level solid when they touch (it is pushed out to touching);
					// triggers and two bodies when they overlap.
					if (Overlaps (a, b, pair.trigger || (bodyA && bodyB) ? 1e-4f : -1e-3f) && touching.Add (pair))
						order.Add (pair);
				}
			HashSet<Pair> before = contacts;
			contacts = touching;
			foreach (Pair p in order) {
				if (!p.trigger) {
					if (!before.Contains (p)) {
						Send (p.a, p.b, "OnCollisionEnter2D", new Collision2D { gameObject = p.b.gameObject, collider = p.b });
						Send (p.b, p.a, "OnCollisionEnter2D", new Collision2D { gameObject = p.a.gameObject, collider = p.a });
					}
				} else {
					string message = before.Contains (p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					Send (p.a, p.b, message, p.b);
					Send (p.b, p.a, message, p.a);
				}
			}
			foreach (Pair p in before)
				if (p.trigger && !touching.Contains (p)) {
					Send (p.a, p.b, "OnTriggerExit2D", p.b);
					Send (p.b, p.a, "OnTriggerExit2D", p.a);
				}
		}

		static void Send (Collider2D to, Collider2D other, string message, object arg)
		{
			if (to && to.gameObject.activeInHierarchy)
				EngineLoop.SendAll (to.gameObject, message, arg);
		}

		// Moves the body along one axis and pushes it out of the solids it runs into, taking away
		// its velocity into them; an overlap it already had is undone along the shallowest axis.
		static void Move (Rigidbody2D body, List<Collider2D> solids, List<Collider2D> statics, int axis, float delta)
		{
			HashSet<Collider2D> already = new HashSet<Collider2D> ();
			foreach (Collider2D c in solids)
				foreach (Collider2D s in statics)
					if (Overlaps (c, s, 1e-4f))
						already.Add (s);
			Transform t = body.transform;
			t.position += axis == 0 ? new Vector3 (delta, 0) : new Vector3 (0, delta);
			foreach (Collider2D c in solids)
				foreach (Collider2D s in statics) {
					bool old = already.Contains (s);
					if ((old && axis == 0) || !Overlaps (c, s, 1e-4f))
						continue;
					Vector2 cmin, cmax, smin, smax;
					c.GetBox (out cmin, out cmax);
					s.GetBox (out smin, out smax);
					Vector2 up = smax - cmin, down = cmax - smin;
					int a = axis;
					bool positive = delta < 0;
					if (old || delta == 0) {
						float ox = Math.Min (up.x, down.x), oy = Math.Min (up.y, down.y);
						a = ox < oy ? 0 : 1;
						positive = a == 0 ? up.x < down.x : up.y < down.y;
					}
					float push = a == 0 ? (positive ? up.x : -down.x) : (positive ? up.y : -down.y);
					t.position += a == 0 ? new Vector3 (push, 0) : new Vector3 (0, push);
					if (a == 0 && body.velocity.x * push < 0)
						body.velocity.x = 0;
					if (a == 1 && body.velocity.y * push < 0)
						body.velocity.y = 0;
				}
		}
	}
}
