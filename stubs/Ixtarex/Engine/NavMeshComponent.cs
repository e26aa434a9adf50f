// Stand-in for the engine runtime's navigation mesh (its native path queries are not rebuilt): no
// nav mesh is loaded, so the whole ground is walkable, nothing blocks a move and a position is
// already on the surface.
namespace Ixtarex.Engine
{
	public class NavMeshComponent : Component
	{
		public float CharacterRadius { get; set; }

		public Vector3 SnapToNavMesh(Vector3 position, Vector3 extents, int includeFlags = ~0) => position;

		public Vector3 SnapToNavMesh(Vector3 position, int includeFlags = ~0) => position;

		public Vector3 SafeGroundPositionAt(Vector3 position, int includeFlags = ~0) => position;

		public bool SnapToNavMesh(Vector3 position, Vector3 extents, out Vector3 snapped, int includeFlags = ~0)
		{
			snapped = position;
			return true;
		}

		public Vector3 MoveAlongSurface(Vector3 from, Vector3 to, int includeFlags = ~0) => to;

		/// <summary>
		/// Whether a wall lies between the two points; fraction is how far along the way it is.
		/// </summary>
		public bool Raycast(Vector3 from, Vector3 to, int includeFlags, out float fraction)
		{
			fraction = 1f;
			return false;
		}
	}
}
