// Stand-in for the engine's Flash UI runtime: vertical text alignment (upper-case names are the
// same values).
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum TextFormatVAlign
	{
		Top,
		Center,
		Bottom,
		Baseline,
		TOP = Top,
		CENTER = Center,
		Middle = Center,
		MIDDLE = Center,
		BOTTOM = Bottom,
		eTFVA_ALIGN_TOP = Top
	}
}
