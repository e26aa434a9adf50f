// Stand-in for the renderer's static batching: the root of a batched archive, with the game's hook that flags the animated meshes.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class StaticBatchingArchiveRootComponent : Component
	{
		public static Func<HashSet<MeshComponent>, GameObject, GameObject> flagAnimatedMeshFunction;
	}
}
