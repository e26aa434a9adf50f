// Stand-in for the renderer: a mesh part built from code; it keeps its vertices, indices and material.
namespace Ixtarex.Engine
{
	public class MeshPart<T> : IMeshPart<T> where T : struct
	{
		public MeshPart(PrimitiveType type, int vertexCount, int indexCount, Material material, MeshOptions options)
		{
			Type = type;
			Vertices = new T[vertexCount];
			Indices = new int[indexCount];
			Material = material;
			Options = options;
		}

		public PrimitiveType Type { get; private set; }

		public Material Material { get; private set; }

		public MeshOptions Options { get; private set; }

		public T[] Vertices { get; private set; }

		public int[] Indices { get; private set; }

		public int PrimitiveCount { get; set; }

		public void SetVertices(T[] vertices) => Vertices = (T[])vertices.Clone();

		public void SetIndices(int[] indices) => Indices = (int[])indices.Clone();
	}
}
