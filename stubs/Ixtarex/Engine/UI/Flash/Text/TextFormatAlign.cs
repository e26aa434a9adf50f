// Stand-in for the engine's Flash UI runtime: horizontal text alignment (upper-case names are
// the same values).
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum TextFormatAlign
	{
		Left,
		Center,
		Right,
		Justify,
		LEFT = Left,
		CENTER = Center,
		Centered = Center,
		MIDDLE = Center,
		RIGHT = Right,
		JUSTIFY = Justify,
		eTFA_ALIGN_LEFT = Left
	}
}
