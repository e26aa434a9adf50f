/*
 * One elixir lab row: its name and a horizontal list of recipe-group icons. The owner sets
 * ElixirLabData, then calls RefreshDisplay, which sets the icon count to the number of recipe
 * groups. The list then fills each icon through IconItemDataHandler. A tap passes the group's
 * string, this row and the icon's index to OnItemSelected.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// An elixir lab's row: its name and one icon per recipe group; tapping an icon tells
	/// OnItemSelected the group, this row and the icon's index.
	/// </summary>
	public class ElixirLabListItem : Sprite
	{
		private readonly TextBase tf_name;

		public ElixirLabData ElixirLabData { get; set; }

		public Action<string, ElixirLabListItem, int> OnItemSelected { get; set; }

		public ScrollableListBase ListElixirIcons { get; private set; }

		public ElixirLabListItem()
		{
			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			AddChild(tf_name);

			var bounds = new Rectangle(0, 0, 1000, 160);
			ListElixirIcons = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(ElixirLabListIcon), bounds, bounds, 1f, 1, 20f);
			ListElixirIcons.Name = "list_elixirIcons";
			ListElixirIcons.Y = 60;
			ListElixirIcons.ItemData += IconItemDataHandler;
			ListElixirIcons.ItemTap += IconItemTapHandler;
			AddChild(ListElixirIcons);
		}

		public void RefreshDisplay(RootManager root)
		{
			tf_name.StringID = ElixirLabData?.NameLocID ?? "";
			// No data means no icons and an empty name id.
			ListElixirIcons.ItemCount = ElixirLabData?.RecipeGroups.Count ?? 0;
		}

		private void IconItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var icon = (ElixirLabListIcon)e.DisplayItem;
			icon.RecipeGroup = ElixirLabData.RecipeGroups[e.ItemIndex];
			// Icons may be fewer than recipe groups; a group without an icon gets a null image.
			icon.AssetIcon.Img = e.ItemIndex < ElixirLabData.Icons.Count ? ElixirLabData.Icons[e.ItemIndex] : null;
		}

		private void IconItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			// The row and the index are passed along so the owner can tell which row and which
			// icon was tapped.
			OnItemSelected?.Invoke(ElixirLabData.RecipeGroups[e.ItemIndex], this, e.ItemIndex);
		}
	}
}
