// Stand-in for the engine's math: an infinite plane by a point on it and its normal.
namespace Ixtarex.Engine
{
	public struct Plane
	{
		public Vector3 Point;
		public Vector3 Normal;

		public static Plane FromPointNormal(Vector3 point, Vector3 normal) => new Plane { Point = point, Normal = normal };

		// Where the line through the segment's ends meets the plane (its start when it runs parallel to it).
		public Vector3 IntersectWithLine(Line3 line)
		{
			Vector3 d = line.End - line.Start;
			float denom = Vector3.Dot(Normal, d);
			if (denom == 0)
				return line.Start;
			return line.Start + d * (Vector3.Dot(Normal, Point - line.Start) / denom);
		}
	}
}
