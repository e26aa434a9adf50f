// Stand-in for the engine's Flash UI runtime: a container with its own vector graphics.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Sprite : DisplayObjectContainer
	{
		public Graphics Graphics { get; } = new Graphics();
		public bool ButtonMode { get; set; }

		public override Rectangle UpdateLocalBounds()
		{
			Rectangle r = base.UpdateLocalBounds();
			if (Graphics.Bounds.IsValid)
			{
				if (r.Width == 0 && r.Height == 0 && NumChildren == 0)
					return Graphics.Bounds;
				r.Expand(Graphics.Bounds);
			}
			return r;
		}

		protected override bool ScalesOnResize => base.ScalesOnResize || Graphics.Bounds.IsValid;
	}
}
