// Stand-in for the engine's Flash UI runtime: the sprite that holds a button's content, which the
// button animates.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public class ContentContainer : Sprite
	{
	}
}
