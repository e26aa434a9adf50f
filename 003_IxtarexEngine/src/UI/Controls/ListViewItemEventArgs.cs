using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>An event about one item of a list: its data index and the display object that shows it.</summary>
	public class ListViewItemEventArgs : EventArgs
	{
		public int ItemIndex { get; set; }
		public DisplayObject DisplayItem { get; set; }

		public ListViewItemEventArgs(int itemIndex)
		{
			ItemIndex = itemIndex;
		}
	}
}
