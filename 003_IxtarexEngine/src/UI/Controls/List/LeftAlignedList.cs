namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>Items in columns from the left of the view; scrolling moves them horizontally.</summary>
	public class LeftAlignedList : TopAlignedList
	{
		protected override bool Horizontal => true;
	}
}
