// Stand-in for the native renderer (glitch): a feature the video driver may support.
namespace glitch.video
{
	public enum E_VIDEO_DRIVER_FEATURE
	{
		EVDF_RENDER_TO_TEXTURE,
	}
}
