// Stand-in for the engine runtime's physics: a capsule collider between two points; it keeps its
// shape.
namespace Ixtarex.Engine
{
	public class CapsuleColliderComponent : Component
	{
		public CapsuleColliderComponent(Vector3 pointA, Vector3 pointB, float radius)
		{
			PointA = pointA;
			PointB = pointB;
			Radius = radius;
		}

		public Vector3 PointA { get; set; }

		public Vector3 PointB { get; set; }

		public float Radius { get; set; }
	}
}
