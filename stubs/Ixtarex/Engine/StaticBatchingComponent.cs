// Stand-in for the renderer's static batching: the meshes merged into batches (none here: nothing is merged or
// drawn); it keeps its hooks and settings, and tells when its batches were reloaded.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class StaticBatchingComponent : Component, IBakeable
	{
		// The game's filter of the objects to batch.
		public static Func<IEnumerable<GameObject>, IEnumerable<GameObject>> stripFunction;

		public static bool IsRunTimeSoftwareTransformSceneNodeMultiThread { get; set; }

		public static int RunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount { get; set; }

		public bool UseBaseFileName { get; set; }

		// The path of the baked batches' file, without its extension.
		public string StaticGeoFilePath { get; set; } = "";

		public event Action OnPostReloadBatch;

		public void Bake()
		{
		}

		// Reloads the batches (there are none) and tells the listeners.
		public void ReloadBatch() => OnPostReloadBatch?.Invoke();

		public int GetBatchSceneNodesCount() => 0;

		// The materials of the batches a mesh was merged into (none: no mesh is merged).
		public IEnumerable<Material> GetBatchMaterials(MeshComponent mesh) => null;

		public void SetAllVertexColors(int batchIndex, byte[] colors)
		{
		}
	}
}
