// Stand-in for the engine's Flash UI runtime: a display object that shows a BitmapData.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Bitmap : DisplayObject
	{
		public BitmapData BitmapData { get; set; }
		public bool Smoothing { get; set; }
		public Matrix Matrix { get; set; } = Matrix.Identity;

		public Bitmap() : this(null)
		{
		}

		public Bitmap(BitmapData bitmapData)
		{
			BitmapData = bitmapData;
		}

		public override Rectangle UpdateLocalBounds()
		{
			Rectangle own = base.UpdateLocalBounds();
			if (own.Width == 0 && own.Height == 0 && BitmapData != null)
				return new Rectangle(0, 0, BitmapData.Width, BitmapData.Height);
			return own;
		}
	}
}
