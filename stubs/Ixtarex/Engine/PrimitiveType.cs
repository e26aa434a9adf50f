// Stand-in for the renderer: how a mesh part's indices make primitives.
namespace Ixtarex.Engine
{
	public enum PrimitiveType
	{
		Triangles,
		Lines,
	}
}
