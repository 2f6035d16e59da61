// Stand-in for Unity's math types (Vector2, Vector3, Quaternion, Color, Bounds, LayerMask, Mathf,
// Random): the members the game's scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 one { get { return new Vector2 (1, 1); } }

		public static Vector2 up { get { return new Vector2 (0, 1); } }

		public static Vector2 right { get { return new Vector2 (1, 0); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public static float Distance (Vector2 a, Vector2 b)
		{
			return (a - b).magnitude;
		}

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return a + (b - a) * t;
		}

		public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			Vector2 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
		}

		public static Vector2 ClampMagnitude (Vector2 v, float maxLength)
		{
			float m = v.magnitude;
			return m > maxLength ? v / m * maxLength : v;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }

		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }

		// Approximate, as Unity's.
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }

		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public override bool Equals (object o) { return o is Vector2 && this == (Vector2)o; }

		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode (); }

		public override string ToString () { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }

		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return a + (b - a) * t;
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		internal static Vector3 Divide (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x / b.x, a.y / b.y, a.z / b.z);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return a * d; }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }

		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode (); }

		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	/// <summary>
	/// Rotation is kept, not applied: the stand-in does not turn positions.
	/// </summary>
	public struct Quaternion
	{
		/// <summary>
		/// eulerAngles is a plain stored field with no x, y, z, w components behind it; in Unity it
		/// is a property computed from those four components.
		/// </summary>
		public Vector3 eulerAngles;

		/// <summary>
		/// identity is the all-zero default value here, so identity and new Quaternion() are the
		/// same; in Unity identity has w set to 1 and differs from the default value.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1)
		{
		}

		public static Color white { get { return new Color (1, 1, 1); } }

		public static Color red { get { return new Color (1, 0, 0); } }

		public static Color green { get { return new Color (0, 1, 0); } }

		public static Color blue { get { return new Color (0, 0, 1); } }

		public static Color cyan { get { return new Color (0, 1, 1); } }

		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size / 2; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask mask) { return mask.value; }

		public static implicit operator LayerMask (int mask) { return new LayerMask { value = mask }; }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }

		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }

		public static float Sign (float f) { return f >= 0 ? 1 : -1; }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp (t, 0, 1); }

		public static float Repeat (float t, float length) { return Clamp (t - (float)Math.Floor (t / length) * length, 0, length); }
	}

	public static class Random
	{
		/// <summary>
		/// Always seeded with 0, and reseeded with 0 by Reset, so every run draws the same
		/// sequence; Unity's Random is not started from a fixed seed like this.
		/// </summary>
		static System.Random s_random = new System.Random (0);

		internal static void Reset ()
		{
			s_random = new System.Random (0);
		}

		/// <summary>
		/// The maximum is exclusive.
		/// </summary>
		public static int Range (int min, int max)
		{
			return max <= min ? min : s_random.Next (min, max);
		}

		/// <summary>
		/// The maximum is inclusive.
		/// </summary>
		public static float Range (float min, float max)
		{
			return min + (float)s_random.Next (int.MaxValue) / (int.MaxValue - 1) * (max - min);
		}
	}
}
