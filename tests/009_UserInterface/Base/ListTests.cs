/*
 * Tests the list controls: data binding and reuse of item sprites, item positions under padding
 * and the align strategies, and touch selection under a selection limit. ItemData reports each
 * binding of an index, which makes reuse visible.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Xunit;

namespace Tests.UserInterface.Base
{
	public class ListTests
	{
		public class Item : Sprite
		{
		}

		public class Box : Sprite
		{
			/// <summary>
			/// A filled 10 by 10 square gives each item a size for layout.
			/// </summary>
			public Box()
			{
				Graphics.BeginFill(0u);
				Graphics.DrawRect(0f, 0f, 10f, 10f);
				Graphics.EndFill();
			}
		}

		private static TouchEventArgs Touch() => new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

		[Fact]
		public void DisplayListReusesItemsByPositionAndHidesTheRest()
		{
			var list = new ListView(typeof(Item));
			var shown = new List<int>();
			list.ItemData += (s, e) => shown.Add(e.ItemIndex);
			// Three items bind indexes 0 to 2; shrinking to 2 binds 0 and 1 again on the same
			// sprites and hides index 2's, while index 3 never existed and gives null.
			list.ItemCount = 3;
			DisplayObject first = list.GetItemByDataIndex(0);
			list.ItemCount = 2;
			Assert.Equal(new[] { 0, 1, 2, 0, 1 }, shown);
			Assert.Same(first, list.GetItemByDataIndex(0));
			Assert.False(list.GetItemByDataIndex(2).Visible);
			Assert.Null(list.GetItemByDataIndex(3));
		}

		[Fact]
		public void ItemsStartAtThePaddedCornerAndASlidingColumnLeansAsItGoesDown()
		{
			var view = new Rectangle(10f, 20f, 100f, 300f);
			// The first item sits at 10 + 7 = 17 across and 20 + 3 = 23 down, and the second at 23
			// + 10 height + 5 spacing = 38.
			var list = new ScrollableListView(new ListSettings(new TopAlignedList(), typeof(Box), view, rowSpacing: 5f, topPadding: 3f, leftPadding: 7f));
			list.ItemCount = 2;
			Assert.Equal(17f, list.GetItemByDataIndex(0).X);
			Assert.Equal(23f, list.GetItemByDataIndex(0).Y);
			Assert.Equal(38f, list.GetItemByDataIndex(1).Y);

			// Row 1 lies 15 below row 0, and a factor of -0.5 shifts it from 10 to 10 - 7.5 = 2.5.
			var sliding = new ScrollableListView(new ListSettings(new SlidingListAlignStrategy { SlidingFactor = -0.5f }, typeof(Box), view, rowSpacing: 5f));
			sliding.ItemCount = 2;
			Assert.Equal(10f, sliding.GetItemByDataIndex(0).X);
			Assert.Equal(2.5f, sliding.GetItemByDataIndex(1).X);
		}

		[Fact]
		public void TouchingItemsSelectsThemWithinTheLimit()
		{
			// With a limit of 2, the third touch drops the oldest selection, 0, and raises
			// ItemDeselect for it.
			var list = new ListView(typeof(Item)) { MaxSelectableItems = 2 };
			new Stage(null, null, 1024f, 768f).AddChild(list);    // shown, as a screen's lists are
			var deselected = new List<int>();
			list.ItemDeselect += (s, e) => deselected.Add(e.ItemIndex);
			list.ItemCount = 4;
			for (int i = 0; i < 3; i++)
				((InteractiveObject)list.GetItemByDataIndex(i)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 1, 2 }, list.SelectedIndexes);
			Assert.Equal(new[] { 0 }, deselected);

			// Without DeselectOldest, a touch beyond the limit is ignored.
			list.DeselectOldest = false;
			((InteractiveObject)list.GetItemByDataIndex(3)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 1, 2 }, list.SelectedIndexes);

			// With DeselectWhenSelected, touching a selected item takes it out of the selection.
			list.DeselectWhenSelected = true;
			((InteractiveObject)list.GetItemByDataIndex(1)).DispatchTouchEnd(Touch());
			Assert.Equal(new[] { 2 }, list.SelectedIndexes);

			// Setting -1 clears the selection, which then reads as INVALID_INDEX.
			list.SelectedIndex = -1;
			Assert.Equal(ListView.INVALID_INDEX, list.SelectedIndex);
		}
	}
}
