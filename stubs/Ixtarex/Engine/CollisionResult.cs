// Stand-in for the engine runtime's physics: what a collision test hit (the point and the surface's normal).
namespace Ixtarex.Engine
{
	public struct CollisionResult
	{
		public bool Collided;

		public Vector3 CollisionPoint;

		public Vector3 CollisionNormal;
	}
}
