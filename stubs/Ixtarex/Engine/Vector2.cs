// Stand-in for the engine runtime's math: a 2D vector.
using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A 2D vector with component-wise arithmetic, length, dot product and rotation, where equality
	/// compares exact float values. GetNormalized returns a zero-length vector unchanged instead of
	/// dividing by zero, and Rotate((1, 0), a quarter turn) gives about (0, 1).
	/// </summary>
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X;

		public bool IsZero => X == 0 && Y == 0;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static readonly Vector2 Zero = new Vector2(0, 0);
		public static readonly Vector2 One = new Vector2(1, 1);
		public static readonly Vector2 Up = new Vector2(0, 1);

		public float LengthSq => X * X + Y * Y;

		public float Length => (float)System.Math.Sqrt(LengthSq);

		public static float Distance(Vector2 a, Vector2 b) => (a - b).Length;

		public float DistanceSq(Vector2 other) => (this - other).LengthSq;

		public static float Dot(Vector2 a, Vector2 b) => a.X * b.X + a.Y * b.Y;

		public float Dot(Vector2 other) => Dot(this, other);

		public Vector2 WithX(float x) => new Vector2(x, Y);
		public Vector2 WithY(float y) => new Vector2(X, y);
		public Vector2 GetNormalized() => LengthSq > 0 ? this / Length : this;

		public static Vector2 Rotate(Vector2 v, Angle angle)
		{
			float c = (float)System.Math.Cos(angle.Radians), s = (float)System.Math.Sin(angle.Radians);
			return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);
		public static Vector2 operator *(float f, Vector2 a) => a * f;
		public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.X / f, a.Y / f);
		public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);
		public static bool operator ==(Vector2 a, Vector2 b) => a.Equals(b);
		public static bool operator !=(Vector2 a, Vector2 b) => !a.Equals(b);

		public bool Equals(Vector2 other) => X == other.X && Y == other.Y;
		public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => $"({X}, {Y})";
	}
}
