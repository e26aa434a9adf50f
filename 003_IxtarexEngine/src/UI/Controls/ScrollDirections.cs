/*
 * The axes a control can scroll along.
 */
namespace Ixtarex.Engine.UI.Controls
{
	public enum ScrollDirections
	{
		VERTICAL,
		HORIZONTAL
	}
}
