// Stand-in for the engine's Flash UI runtime: the sprite that holds a button's content, which the
// button animates.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public class ContentContainer : Sprite
	{
		/// <summary>Bounds that replace the measured ones when set.</summary>
		public Ixtarex.Engine.UI.Flash.Geom.Rectangle? ContentBounds { get; set; }

		public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
		{
			return ContentBounds ?? base.UpdateLocalBounds();
		}
	}
}
