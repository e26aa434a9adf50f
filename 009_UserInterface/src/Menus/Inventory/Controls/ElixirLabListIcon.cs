using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A recipe group's icon in an elixir lab's row; AssetSelected marks the chosen group.
	/// </summary>
	public class ElixirLabListIcon : Sprite
	{
		public BitmapBase AssetIcon { get; private set; }

		public BitmapBase AssetSelected { get; private set; }

		public string RecipeGroup { get; set; }

		public ElixirLabListIcon()
		{
			AssetIcon = new BitmapBase();
			AssetIcon.Name = "mc_icon";
			AddChild(AssetIcon);

			AssetSelected = new BitmapBase(Assets.menuHeroInventory.gear_itemSlot_selection);
			AssetSelected.Name = "mc_selected";
			AssetSelected.Visible = false;
			AddChild(AssetSelected);
		}
	}
}
