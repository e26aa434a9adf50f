// Stand-in for the engine's texture loading policy: how many mip levels are skipped when textures load.
namespace Ixtarex.Engine
{
	public static class TexturePolicySelector
	{
		public static int SkipMipmapLevelCount { get; set; }
	}
}
