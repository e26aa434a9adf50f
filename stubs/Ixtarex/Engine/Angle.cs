// Stand-in for the engine runtime's math: an angle, kept in radians.
using System;

namespace Ixtarex.Engine
{
	public struct Angle : IEquatable<Angle>, IComparable<Angle>
	{
		public float Radians;

		public Angle(float radians)
		{
			Radians = radians;
		}

		public static readonly Angle Zero = new Angle(0);
		public static readonly Angle Pi = new Angle((float)System.Math.PI);
		public static readonly Angle Tau = new Angle((float)(2 * System.Math.PI));

		public float Degrees => Radians * 180f / (float)System.Math.PI;

		public static Angle FromRadians(float radians) => new Angle(radians);

		public static Angle FromDegrees(float degrees) => new Angle(degrees * (float)System.Math.PI / 180f);

		public static Angle operator +(Angle a, Angle b) => new Angle(a.Radians + b.Radians);
		public static Angle operator -(Angle a, Angle b) => new Angle(a.Radians - b.Radians);
		public static Angle operator -(Angle a) => new Angle(-a.Radians);
		public static Angle operator *(Angle a, float f) => new Angle(a.Radians * f);
		public static Angle operator *(float f, Angle a) => new Angle(a.Radians * f);
		public static Angle operator /(Angle a, float f) => new Angle(a.Radians / f);
		public static float operator /(Angle a, Angle b) => a.Radians / b.Radians;
		public static bool operator <(Angle a, Angle b) => a.Radians < b.Radians;
		public static bool operator >(Angle a, Angle b) => a.Radians > b.Radians;
		public static bool operator <=(Angle a, Angle b) => a.Radians <= b.Radians;
		public static bool operator >=(Angle a, Angle b) => a.Radians >= b.Radians;
		public static bool operator ==(Angle a, Angle b) => a.Radians == b.Radians;
		public static bool operator !=(Angle a, Angle b) => a.Radians != b.Radians;

		public int CompareTo(Angle other) => Radians.CompareTo(other.Radians);
		public bool Equals(Angle other) => Radians == other.Radians;
		public override bool Equals(object obj) => obj is Angle a && Equals(a);
		public override int GetHashCode() => Radians.GetHashCode();
		public override string ToString() => Degrees + "°";
	}
}
