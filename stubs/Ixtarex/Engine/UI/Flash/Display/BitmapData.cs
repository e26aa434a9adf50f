// Stand-in for the engine's Flash UI runtime: image pixels. The art is not shipped, so an image
// loaded from a file is a blank placeholder that keeps its path.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public class BitmapData
	{
		public string Path { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

		public BitmapData(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public BitmapData(int width, int height, bool transparent) : this(width, height)
		{
		}

		/// <summary>Draws a display object into the image (through a matrix and a colour transform); nothing is rendered, the image keeps its size.</summary>
		public void Draw(DisplayObject source, Ixtarex.Engine.UI.Flash.Geom.Matrix matrix = null, Ixtarex.Engine.UI.Flash.Geom.ColorTransform colorTransform = null)
		{
		}

		public static System.Threading.Tasks.Task<BitmapData> FromFileAsync(string path) => System.Threading.Tasks.Task.FromResult(FromFile(path));

		public static BitmapData FromFile(string path)
		{
			return new BitmapData(0, 0) { Path = path };
		}

		public void Clear()
		{
			Width = 0;
			Height = 0;
		}
	}
}
