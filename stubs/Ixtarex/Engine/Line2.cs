// Stand-in for the engine's math: a 2D segment from Start to End, and where it meets a circle.
using System;

namespace Ixtarex.Engine
{
	public struct Line2
	{
		public Vector2 Start;
		public Vector2 End;

		public Line2(Vector2 start, Vector2 end)
		{
			Start = start;
			End = end;
		}

		// The ratios along the line (0 at Start, 1 at End) where it meets the circle, the smaller first; false when it misses.
		bool IntersectCircle(Vector2 center, float radius, out float t1, out float t2)
		{
			Vector2 d = End - Start, f = Start - center;
			float a = d.LengthSq, b = 2 * Vector2.Dot(f, d), c = f.LengthSq - radius * radius;
			float disc = b * b - 4 * a * c;
			t1 = t2 = 0;
			if (a == 0 || disc < 0)
				return false;
			float root = (float)System.Math.Sqrt(disc);
			t1 = (-b - root) / (2 * a);
			t2 = (-b + root) / (2 * a);
			return true;
		}

		// The ratio where the line first enters the circle; 1 when it does not (within the segment when segmentOnly).
		public float FindIntersectionRatioWithCircle(Vector2 center, float radius, bool segmentOnly)
		{
			if (!IntersectCircle(center, radius, out float t1, out float t2))
				return 1f;
			if (segmentOnly && (t1 < 0 || t1 > 1))
				return 1f;
			return t1;
		}

		// The first point where the line meets the circle (within the segment when segmentOnly), or null.
		public Vector2? FindIntersectionPointWithCircle(Vector2 center, float radius, bool segmentOnly)
		{
			if (!IntersectCircle(center, radius, out float t1, out float t2))
				return null;
			foreach (float t in new[] { t1, t2 })
			{
				if (!segmentOnly || (t >= 0 && t <= 1))
					return Start + (End - Start) * t;
			}
			return null;
		}
	}
}
