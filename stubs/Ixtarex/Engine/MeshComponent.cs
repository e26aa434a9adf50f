// Stand-in for the renderer: an object's mesh; it keeps its render settings and the vertex colours set (nothing is
// drawn; the model's vertices are not read, so a mesh has none unless they are set).
using glitch.scene;

namespace Ixtarex.Engine
{
	public class MeshComponent : Component
	{
		public RenderUserData UserData { get; } = new RenderUserData();

		public MaterialCollection Materials { get; } = new MaterialCollection();

		public bool CastShadow { get; set; } = true;

		public Vector3[] VertexPositions { get; set; } = new Vector3[0];

		public Color32[] VertexColors { get; private set; }

		public bool SkinningEnabled { get; private set; } = true;

		public E_CULLING_TYPE Culling { get; private set; } = E_CULLING_TYPE.E_CT_BOX;

		// The mesh's box in the world: its object's position (no vertices are read).
		public AxisBox3 WorldBoundingBox => AxisBox3.FromPointSize(GameObject?.WorldPosition ?? Vector3.Zero, 0f);

		public Vector3[] GetAllVertexPositions() => VertexPositions;

		public void ClearParts() => Parts.Clear();

		// Recomputes the mesh's box from its vertices (none are read here).
		public void UpdateBoundingBox()
		{
		}

		// The parts built from code.
		public System.Collections.Generic.List<object> Parts { get; } = new System.Collections.Generic.List<object>();

		public IMeshPart<T> AddPart<T>(PrimitiveType type, int vertexCount, int indexCount, Material material, MeshOptions options) where T : struct
		{
			var part = new MeshPart<T>(type, vertexCount, indexCount, material, options);
			Parts.Add(part);
			return part;
		}

		// Gives the mesh its own copy of vertex streams it shares with other meshes.
		public void UnsharedVertexAttribute(VertexAttributes attributes)
		{
		}

		public void SetAllVertexColors(Color32[] colors, int replaceFlags, VertexAttributes attributes)
		{
			VertexColors = colors;
		}

		public void SetTransformSceneNodePulseDirty(bool dirty)
		{
		}

		public void SetAutomaticCulling(E_CULLING_TYPE culling) => Culling = culling;

		public void SetSkinningEnabled(bool enabled) => SkinningEnabled = enabled;
	}
}
