// Stand-in for the engine runtime's math: a 3D vector.
using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A 3D vector with component-wise arithmetic, an indexer over X, Y and Z that throws
	/// IndexOutOfRangeException for any other index, and angle helpers. Normalized gives Zero for a
	/// zero-length vector, and the 2D distances leave out Y. AngleBetween clamps the cosine to [-1,
	/// 1] and gives zero when either vector has zero length. AngleAroundAxis signs the angle by the
	/// cross product, so Right to Front around Up is negative.
	/// </summary>
	public struct Vector3 : IEquatable<Vector3>
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float this[int index]
		{
			get { return index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new System.IndexOutOfRangeException(); }
			set
			{
				if (index == 0) X = value;
				else if (index == 1) Y = value;
				else if (index == 2) Z = value;
				else throw new System.IndexOutOfRangeException();
			}
		}

		public static readonly Vector3 Zero = new Vector3(0, 0, 0);
		public static readonly Vector3 One = new Vector3(1, 1, 1);
		public static readonly Vector3 Up = new Vector3(0, 1, 0);
		public static readonly Vector3 Down = new Vector3(0, -1, 0);
		public static readonly Vector3 Right = new Vector3(1, 0, 0);
		public static readonly Vector3 Left = new Vector3(-1, 0, 0);
		public static readonly Vector3 Front = new Vector3(0, 0, 1);
		public static readonly Vector3 Back = new Vector3(0, 0, -1);

		public bool IsValid => float.IsFinite(X) && float.IsFinite(Y) && float.IsFinite(Z);

		public float LengthSq => X * X + Y * Y + Z * Z;

		public bool IsZero => X == 0 && Y == 0 && Z == 0;

		public float Length => (float)System.Math.Sqrt(LengthSq);

		public Vector3 Normalized
		{
			get
			{
				float length = Length;
				return length > 0 ? this / length : Zero;
			}
		}

		public Vector3 GetNormalized() => Normalized;

		public void Normalize() => this = Normalized;

		// Distances on the ground plane (Y left out).
		public float Distance2DSq(Vector3 other) => (X - other.X) * (X - other.X) + (Z - other.Z) * (Z - other.Z);

		public float Distance2D(Vector3 other) => (float)System.Math.Sqrt(Distance2DSq(other));

		public Vector3 WithX(float x) => new Vector3(x, Y, Z);

		public Vector3 WithY(float y) => new Vector3(X, y, Z);

		public Vector3 WithZ(float z) => new Vector3(X, Y, z);

		public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		public float Dot(Vector3 other) => Dot(this, other);

		// Both vectors are already of unit length.
		public Angle AngleBetweenUnit(Vector3 other) => Angle.FromRadians((float)System.Math.Acos(System.Math.Clamp(Dot(this, other), -1f, 1f)));

		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).Length;

		public static float DistanceSq(Vector3 a, Vector3 b) => (a - b).LengthSq;

		public float Distance(Vector3 b) => Distance(this, b);

		public float DistanceSq(Vector3 b) => DistanceSq(this, b);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

		public static Vector3 Reflect(Vector3 v, Vector3 normal) => v - normal * (2 * Dot(v, normal));

		public static Angle AngleBetween(Vector3 a, Vector3 b)
		{
			float d = a.Length * b.Length;
			if (d == 0)
				return Angle.Zero;
			return Angle.FromRadians((float)System.Math.Acos(System.Math.Clamp(Dot(a, b) / d, -1f, 1f)));
		}

		public static Angle AngleAroundAxis(Vector3 a, Vector3 b, Vector3 axis)
		{
			Vector3 pa = a - axis * Dot(a, axis);
			Vector3 pb = b - axis * Dot(b, axis);
			Angle angle = AngleBetween(pa, pb);
			return Dot(Cross(pa, pb), axis) < 0 ? -angle : angle;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.X * f, a.Y * f, a.Z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.X / f, a.Y / f, a.Z / f);
		public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
		public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);

		public bool Equals(Vector3 other) => X == other.X && Y == other.Y && Z == other.Z;
		public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(X, Y, Z);
		public override string ToString() => $"({X}, {Y}, {Z})";
	}
}
