// Stand-in for the engine's navigation: queries on a path of way points (no nav mesh here).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class NavQueryComponent : Component
	{
		// The point of the path (the way points joined in order) nearest to a position, with the index
		// of the segment it lies on and its squared distance.
		public static Vector3 FindNearestPoint(Vector3 position, IList<Vector3> wayPoints, out int segmentIndex, out float distanceSquared)
		{
			segmentIndex = -1;
			distanceSquared = float.MaxValue;
			Vector3 best = position;
			if (wayPoints == null || wayPoints.Count == 0)
				return best;
			if (wayPoints.Count == 1)
			{
				segmentIndex = 0;
				distanceSquared = Vector3.Dot(wayPoints[0] - position, wayPoints[0] - position);
				return wayPoints[0];
			}
			for (int i = 0; i < wayPoints.Count - 1; i++)
			{
				Vector3 a = wayPoints[i], ab = wayPoints[i + 1] - a;
				float len = Vector3.Dot(ab, ab);
				float t = len <= 0 ? 0 : System.Math.Max(0, System.Math.Min(1, Vector3.Dot(position - a, ab) / len));
				Vector3 p = a + ab * t;
				float d = Vector3.Dot(p - position, p - position);
				if (d < distanceSquared)
				{
					distanceSquared = d;
					segmentIndex = i;
					best = p;
				}
			}
			return best;
		}

		public static Vector3 FindNearestPoint(Vector3 position, IList<Vector3> wayPoints, out int segmentIndex)
		{
			return FindNearestPoint(position, wayPoints, out segmentIndex, out float _);
		}
	}
}
