// Stand-in for the engine's post-process manager: the render target's size scale and antialiasing, and the video driver's features (none here: there is no renderer).
namespace Ixtarex.Engine
{
	public static class PostProcessManager
	{
		public static float RenderTargetSizeScale { get; set; } = 1f;

		public static AntialiasingSetting RenderTargetAntialiasingSetting { get; set; }

		public static bool QueryFeature(glitch.video.E_VIDEO_DRIVER_FEATURE feature) => false;
	}
}
