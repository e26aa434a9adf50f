// Stand-in for the engine's Flash UI runtime: a display object that holds only vector graphics.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Shape : DisplayObject
	{
		public Graphics Graphics { get; } = new Graphics();

		public override Rectangle UpdateLocalBounds() => Graphics.Bounds.IsValid ? Graphics.Bounds : base.UpdateLocalBounds();
	}
}
