// Stand-in for the renderer: the pixel formats of textures and render targets.
namespace Ixtarex.Engine
{
	public enum PixelFormat
	{
		RGBA,
		RGBA8888,
		R8G8B8A8,
		RGB_888,
		RGB565,
		A8,
		Luminance_16,
	}
}
