// Stand-in for the engine runtime's physics: a box collider; it keeps its shape.
namespace Ixtarex.Engine
{
	public class BoxColliderComponent : Component
	{
		public BoxColliderComponent(Vector3 center, Vector3 halfExtents)
		{
			Center = center;
			HalfExtents = halfExtents;
		}

		public Vector3 Center { get; set; }

		public Vector3 HalfExtents { get; set; }
	}
}
