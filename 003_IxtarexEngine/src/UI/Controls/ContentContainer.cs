using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>The sprite that holds a button's content, which the button animates.</summary>
	public class ContentContainer : Sprite
	{
	}
}
