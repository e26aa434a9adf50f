// Stand-in for the engine's physics: a collider shaped as the convex hull of a mesh (no physics here); its
// generated shape's data is kept.
namespace Ixtarex.Engine
{
	public class ConvexMeshColliderComponent : Component
	{
		public string SerializationData { get; set; }

		// Makes the hull from the mesh (no mesh is read: the hull is empty).
		public void Generate()
		{
			SerializationData = "";
		}
	}
}
