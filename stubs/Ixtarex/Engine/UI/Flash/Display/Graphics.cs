// Stand-in for the engine's Flash UI runtime: vector drawing; only the drawn area is kept.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Graphics
	{
		private Vector2 _pen;

		public Rectangle Bounds { get; private set; } = Rectangle.Invalid;
		public bool EnableAntiAliasing { get; set; }

		public void Clear()
		{
			Bounds = Rectangle.Invalid;
		}

		public void BeginFill(Color32 color)
		{
		}

		public void BeginFill(uint color, float alpha = 1f)
		{
		}

		public void EndFill()
		{
		}

		public void DrawRect(Rectangle rect)
		{
			Rectangle b = Bounds;
			b.Expand(rect);
			Bounds = b;
		}

		public void DrawRect(float x, float y, float width, float height)
		{
			DrawRect(new Rectangle(x, y, width, height));
		}

		public void DrawRoundRect(Rectangle rect, float ellipseWidth, float ellipseHeight)
		{
			DrawRect(rect);
		}

		public void DrawRoundRect(float x, float y, float width, float height, float ellipseWidth, float ellipseHeight)
		{
			DrawRect(new Rectangle(x, y, width, height));
		}

		/// <summary>The same with round corners of one size.</summary>
		public void DrawRoundRect(float x, float y, float width, float height, float ellipseSize)
		{
			DrawRect(new Rectangle(x, y, width, height));
		}

		public void DrawEllipse(float x, float y, float width, float height)
		{
			DrawRect(new Rectangle(x, y, width, height));
		}

		public void DrawCircle(float x, float y, float radius)
		{
			DrawRect(new Rectangle(x - radius, y - radius, radius * 2, radius * 2));
		}

		public void LineStyle(Color32 color, float thickness)
		{
		}

		public void LineStyle(uint color, float thickness)
		{
		}

		public void MoveTo(float x, float y)
		{
			_pen = new Vector2(x, y);
		}

		public void LineTo(float x, float y)
		{
			DrawRect(new Rectangle(System.Math.Min(_pen.X, x), System.Math.Min(_pen.Y, y), System.Math.Abs(x - _pen.X), System.Math.Abs(y - _pen.Y)));
			_pen = new Vector2(x, y);
		}

		/// <summary>Fills with an image; the filled area is the image's, moved by the matrix.</summary>
		/// <summary>The same, the bitmap laid over the given bounds.</summary>
		public void BeginBitmapFill(BitmapData bitmapData, Rectangle bounds, bool repeat, bool smooth = false)
		{
			BeginBitmapFill(bitmapData, new Matrix { TranslateX = bounds.X, TranslateY = bounds.Y }, repeat, smooth);
		}

		public void BeginBitmapFill(BitmapData bitmapData, Matrix matrix, bool repeat = true, bool smooth = false)
		{
		}
	}
}
