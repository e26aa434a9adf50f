namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>The built-in layouts of a scrollable list: items in a column or in a row.</summary>
	public enum ListStrategies
	{
		VERTICAL,
		HORIZONTAL,
		VERTICAL_NO_PAGING,
		DEFAULT = VERTICAL,
		STRATEGY_VERTICAL_PAGING = VERTICAL,
		MultipleRow = VERTICAL,
		HORIZONTAL_STRATEGY = HORIZONTAL,
		Horizontal = HORIZONTAL
	}
}
