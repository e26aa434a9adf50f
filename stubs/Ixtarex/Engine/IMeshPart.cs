// Stand-in for the renderer: a part of a mesh built from code, its vertices and indices (kept; nothing is drawn).
namespace Ixtarex.Engine
{
	public interface IMeshPart<T> where T : struct
	{
		int PrimitiveCount { get; set; }

		void SetVertices(T[] vertices);

		void SetIndices(int[] indices);
	}
}
