// Stand-in for the engine's Flash UI runtime: a display object that shows a BitmapData.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Bitmap : DisplayObject
	{
		public BitmapData BitmapData { get; set; }
		public bool Smoothing { get; set; }
		public new Matrix Matrix { get; set; } = Matrix.Identity;

		/// <summary>Mixes a colour (RGB) into the image, percent of it.</summary>
		public void Tint(uint color, float percent)
		{
			float p = percent / 100f;
			ColorTransform = new ColorTransform(
				new Vector2(1f - p, ((color >> 16) & 0xFF) / 255f * p),
				new Vector2(1f - p, ((color >> 8) & 0xFF) / 255f * p),
				new Vector2(1f - p, (color & 0xFF) / 255f * p),
				new Vector2(1f, 0f));
		}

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
