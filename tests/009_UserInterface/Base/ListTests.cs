using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Tests.UserInterface.Base
{
	public class ListTests
	{
		public class Item : Sprite
		{
		}

		private static TouchEventArgs Touch() => new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

		[Fact]
		public void DisplayListReusesItemsByPositionAndHidesTheRest()
		{
			var list = new ListView(typeof(Item));
			var shown = new List<int>();
			list.ItemData += (s, e) => shown.Add(e.ItemIndex);
			list.ItemCount = 3;
			DisplayObject first = list.GetItemByDataIndex(0);
			list.ItemCount = 2;
			Assert.Equal(new[] { 0, 1, 2, 0, 1 }, shown);
			Assert.Same(first, list.GetItemByDataIndex(0));
			Assert.False(list.GetItemByDataIndex(2).Visible);
			Assert.Null(list.GetItemByDataIndex(3));
		}

		[Fact]
		public void TouchingItemsSelectsThemWithinTheLimit()
		{
			var list = new ListView(typeof(Item)) { MaxSelectableItems = 2 };
			var deselected = new List<int>();
			list.ItemDeselect += (s, e) => deselected.Add(e.ItemIndex);
			list.ItemCount = 4;
			for (int i = 0; i < 3; i++)
				((InteractiveObject)list.GetItemByDataIndex(i)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 1, 2 }, list.SelectedIndexes);
			Assert.Equal(new[] { 0 }, deselected);

			list.DeselectOldest = false;
			((InteractiveObject)list.GetItemByDataIndex(3)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 1, 2 }, list.SelectedIndexes);

			list.DeselectWhenSelected = true;
			((InteractiveObject)list.GetItemByDataIndex(1)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 2 }, list.SelectedIndexes);

			list.SelectedIndex = -1;
			Assert.Equal(ListView.INVALID_INDEX, list.SelectedIndex);
		}
	}
}
