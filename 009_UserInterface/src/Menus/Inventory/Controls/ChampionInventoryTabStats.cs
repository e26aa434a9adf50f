using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The champion's stats: a row per stat under sub-tabs (the stats, and for a MOBA champion its
	/// MOBA start and end values), the power-up and evolve buttons (a red dot when the champion
	/// has what they take) and, for developers, their cheats.
	/// </summary>
	public class ChampionInventoryTabStats : ContainerBase
	{
		private static readonly string[] TabLabels = { "menu.champions_stats_tab_base", "menu.champions_stats_tab_moba_start", "menu.champions_stats_tab_moba_end" };

		public ScrollableListBase ListStats { get; private set; }
		public ScrollableListBase ListTabs { get; private set; }
		public RedDotButton ButtonPowerUp { get; private set; }
		public RedDotButton ButtonEvolve { get; private set; }
		public SimpleButton ButtonPowerUpCheat { get; private set; }
		public SimpleButton ButtonEvolveCheat { get; private set; }

		public ChampionInventoryTabStats()
		{
			var tabsBounds = new Rectangle(0, 0, 900, 80);
			ListTabs = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(CommonTabButton), tabsBounds, tabsBounds, 1f, 1, 10f) { Name = "list_tabs", IsScrollable = false };
			ListTabs.ItemData += TabsItemDataHandler;
			mc_content.AddChild(ListTabs);

			var statsBounds = new Rectangle(0, 0, 900, 560);
			ListStats = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionStatItem), statsBounds, statsBounds, 1f, 1, 0f, 10f) { Name = "list_stats", Y = 100 };
			mc_content.AddChild(ListStats);

			ButtonPowerUp = new RedDotButton(Assets.commonButton.btn_large_orange) { Name = "btn_powerUp", Y = 700, LabelID = "menu.champions_btn_powerup" };
			mc_content.AddChild(ButtonPowerUp);
			ButtonEvolve = new RedDotButton(Assets.commonButton.btn_large_orange) { Name = "btn_evolve", X = 450, Y = 700, LabelID = "menu.champions_btn_evolve" };
			mc_content.AddChild(ButtonEvolve);
			ButtonPowerUpCheat = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_powerUpCheat", Y = 800, LabelID = "Cheat" };
			mc_content.AddChild(ButtonPowerUpCheat);
			ButtonEvolveCheat = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_evolveCheat", X = 450, Y = 800, LabelID = "Cheat" };
			mc_content.AddChild(ButtonEvolveCheat);
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var tab = (CommonTabButton)e.DisplayItem;
			tab.LabelID = TabLabels[e.ItemIndex % TabLabels.Length];
			tab.IsSelected = ListTabs.SelectedIndex == e.ItemIndex;
		}

		/// <summary>
		/// A sub-tab chosen or left: the tabs show the choice and the rows are read again for it.
		/// </summary>
		public void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var tab = e.DisplayItem as CommonTabButton;
			if (tab != null)
			{
				tab.IsSelected = ListTabs.SelectedIndex == e.ItemIndex;
			}
			ListStats.ItemCount = ListStats.ItemCount;
		}

		public void Animate()
		{
			Alpha = 1f;
		}
	}
}
