using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A champion of the inventory's list: the portrait, with an arrow while it can be powered up
	/// or evolved (IsUpgradable).
	/// </summary>
	public class ChampionInventoryChampionPortraitItem : ChampionPortraitItem
	{
		private readonly BitmapBase mc_upgradable;

		public bool IsUpgradable
		{
			get { return mc_upgradable.Visible; }
			set { mc_upgradable.Visible = value; }
		}

		public ChampionInventoryChampionPortraitItem()
		{
			mc_upgradable = new BitmapBase(Assets.commonIcons.icon_simple_arrow) { Name = "mc_upgradable", X = 150, Visible = false };
			AddChild(mc_upgradable);
		}
	}
}
