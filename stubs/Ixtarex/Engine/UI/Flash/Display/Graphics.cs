// Stand-in for the engine's Flash UI runtime: vector drawing; only the drawn area is kept.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Graphics
	{
		public Rectangle Bounds { get; private set; } = Rectangle.Invalid;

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
	}
}
