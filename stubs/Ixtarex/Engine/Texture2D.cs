// Stand-in for the renderer: a two-dimensional texture (no pixels are kept; nothing is drawn).
namespace Ixtarex.Engine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, PixelFormat format)
		{
			Width = width;
			Height = height;
			Format = format;
		}

		public Color Color { get; private set; }

		public static Texture2D FromSolidColor(Color color, PixelFormat format)
		{
			return new Texture2D(1, 1, format) { Color = color };
		}
	}
}
