// Stand-in for the renderer's shadows: the game's test of which meshes cast shadows.
using System;

namespace Ixtarex.Engine
{
	public static class TagShadowCaster
	{
		public static Func<MeshComponent, bool> ValidateCastShadow { get; set; }
	}
}
