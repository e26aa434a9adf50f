// Stand-in for the renderer: makes the geometry of meshes built from code (an empty mesh has no parts).
namespace Ixtarex.Engine
{
	public static class GeometryFactory
	{
		public static void CreateEmpty(MeshComponent mesh) => mesh.Parts.Clear();
	}
}
