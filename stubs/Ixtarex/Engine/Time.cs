// Stand-in for the engine runtime's time span: a duration kept in seconds.
using System;

namespace Ixtarex.Engine
{
	public struct Time : IEquatable<Time>, IComparable<Time>
	{
		public float Seconds;

		public Time(float seconds)
		{
			Seconds = seconds;
		}

		public static readonly Time Zero = new Time(0);

		public float Milliseconds => Seconds * 1000f;
		public float Minutes => Seconds / 60f;

		public static Time FromSeconds(float seconds) => new Time(seconds);
		public static Time FromMilliseconds(float milliseconds) => new Time(milliseconds / 1000f);
		public static Time FromMinutes(float minutes) => new Time(minutes * 60f);
		public static Time FromDays(float days) => new Time(days * 86400f);

		public static Time operator +(Time a, Time b) => new Time(a.Seconds + b.Seconds);
		public static Time operator -(Time a, Time b) => new Time(a.Seconds - b.Seconds);
		public static Time operator -(Time a) => new Time(-a.Seconds);
		public static Time operator *(Time a, float f) => new Time(a.Seconds * f);
		public static Time operator *(float f, Time a) => new Time(a.Seconds * f);
		public static Time operator /(Time a, float f) => new Time(a.Seconds / f);
		public static float operator /(Time a, Time b) => a.Seconds / b.Seconds;
		public static bool operator <(Time a, Time b) => a.Seconds < b.Seconds;
		public static bool operator >(Time a, Time b) => a.Seconds > b.Seconds;
		public static bool operator <=(Time a, Time b) => a.Seconds <= b.Seconds;
		public static bool operator >=(Time a, Time b) => a.Seconds >= b.Seconds;
		public static bool operator ==(Time a, Time b) => a.Seconds == b.Seconds;
		public static bool operator !=(Time a, Time b) => a.Seconds != b.Seconds;

		public int CompareTo(Time other) => Seconds.CompareTo(other.Seconds);
		public bool Equals(Time other) => Seconds == other.Seconds;
		public override bool Equals(object obj) => obj is Time t && Equals(t);
		public override int GetHashCode() => Seconds.GetHashCode();
		public override string ToString() => Seconds + "s";
	}
}
