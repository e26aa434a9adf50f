/*
 * Lays out a champion's gear tab: equipped slots in a two-column list, the inventory in a
 * four-column list that the set-type filters can replace, the set bonus list under its title,
 * detail panels for equipped and inventory gear, filter and sell buttons, and inventory counters.
 * The lists, buttons and panels are exposed for the caller to fill. Set bonuses are held in
 * _setEffects and written row by row as the bonus list asks for them. Each new
 * ChampionBattleRating is compared with the last to show a one-time gain.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The champion's gear: its six slots, the gear inventory (as GearFilter narrows it) with the
	/// set filters, the panels of the chosen equipped and inventory gear, the champion's active
	/// set bonuses and the sets recommended for it, the inventory's fill, and the gain of battle
	/// rating when gear changes it.
	/// </summary>
	public class ChampionInventoryTabGear : ContainerBase
	{
		private readonly TextBase tf_inventoryCount;
		private readonly TextBase tf_inventorySpace;
		private readonly TextBase tf_selectedSet;
		private readonly TextBase tf_recommended;
		private readonly TextBase tf_bonusTitle;
		private readonly BattleRatingUpgrade mc_battleRatingUpgrade;
		/// <summary>
		/// This is the list's own copy of the effects. The bonus rows index into it, so its count
		/// and ListGearSetBonus.ItemCount are always set together.
		/// </summary>
		private readonly List<GearSetEffect> _setEffects = new List<GearSetEffect>();
		private int _championBattleRating;

		public GearFilter GearFilter { get; set; } = new GearFilter();

		public bool ShowBattleRatingUpgradeAnimation { get; set; } = true;
		public bool IsGearSlotSelected { get; set; }
		public bool ShowFilters { get; private set; }

		public ScrollableListBase ListGearSet { get; private set; }
		public ScrollableListBase ListGearInventory { get; private set; }
		public ScrollableListBase ListGearTypes { get; private set; }
		public ScrollableListBase ListGearSetBonus { get; private set; }

		public SimpleButton ButtonFilter { get; private set; }
		public SimpleButton ButtonSell { get; private set; }
		public SimpleButton ButtonSellMany { get; private set; }

		public ChampionInventoryGearDetail UIEquippedGear { get; private set; }
		public ChampionInventoryGearDetail UIInventoryGear { get; private set; }

		public string GearInventorySpace
		{
			get { return tf_inventorySpace.Text; }
			set { tf_inventorySpace.Text = value; }
		}

		public string SelectedSetText
		{
			get { return tf_selectedSet.Text; }
			set { tf_selectedSet.Text = value; }
		}

		/// <summary>
		/// Set after a change of the champion: a higher rating than before shows the gain while
		/// ShowBattleRatingUpgradeAnimation is on (it turns itself off, the caller turns it on for
		/// the next change).
		/// </summary>
		public int ChampionBattleRating
		{
			get { return _championBattleRating; }
			set
			{
				// The gain shows only when the tab is visible, the rating rises, a previous rating
				// exists and the flag is on. The previous rating must be above 0, so the first
				// value set after construction never animates. For example, going from 1200 to
				// 1350 shows 150, since 0 is passed as the old rating and the difference as the
				// current one. The flag then stays off until it is set again. The stored rating
				// updates either way, so a rise that happens while the tab is hidden is never
				// replayed later.
				if (Visible && value > _championBattleRating && _championBattleRating > 0 && ShowBattleRatingUpgradeAnimation)
				{
					mc_battleRatingUpgrade.oldBattleRating = 0;
					mc_battleRatingUpgrade.currentBattleRating = value - _championBattleRating;
					mc_battleRatingUpgrade.ShowAnimation();
					ShowBattleRatingUpgradeAnimation = false;
				}
				_championBattleRating = value;
			}
		}

		public ChampionInventoryTabGear()
		{
			var slotsBounds = new Rectangle(0, 0, 400, 600);
			// IsScrollable is off, so the slots stay fixed in place instead of scrolling.
			ListGearSet = new ScrollableListBase(ListStrategies.VERTICAL, typeof(GearSlotItem), slotsBounds, slotsBounds, 1f, 2, 10f, 10f) { Name = "list_gearSet", IsScrollable = false };
			mc_content.AddChild(ListGearSet);

			var inventoryBounds = new Rectangle(0, 0, 900, 600);
			ListGearInventory = new ScrollableListBase(ListStrategies.VERTICAL, typeof(GearFullInfoItem), inventoryBounds, inventoryBounds, 1f, 4, 10f, 10f) { Name = "list_gearInventory", X = 450 };
			mc_content.AddChild(ListGearInventory);

			var typesBounds = new Rectangle(0, 0, 900, 600);
			// This list has the same position and size as the inventory and starts hidden.
			// DisplayFilters shows exactly one of the two at a time.
			ListGearTypes = new ScrollableListBase(ListStrategies.VERTICAL, typeof(GearTypeItem), typesBounds, typesBounds, 1f, 4, 10f, 10f) { Name = "list_gearTypes", X = 450, Visible = false };
			mc_content.AddChild(ListGearTypes);

			tf_bonusTitle = new TextBase() { Name = "tf_bonusTitle", Y = 620, StringID = "menu.champions_gear_set_bonus" };
			mc_content.AddChild(tf_bonusTitle);
			var bonusBounds = new Rectangle(0, 0, 400, 200);
			ListGearSetBonus = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), bonusBounds, bonusBounds, 1f, 1, 0f, 5f) { Name = "list_gearSetBonus", Y = 670 };
			ListGearSetBonus.ItemData += SetBonusItemDataHandler;
			mc_content.AddChild(ListGearSetBonus);

			tf_recommended = new TextBase() { Name = "tf_recommended", Y = 880, Width = 400 };
			mc_content.AddChild(tf_recommended);
			tf_selectedSet = new TextBase() { Name = "tf_selectedSet", X = 450, Y = 620 };
			mc_content.AddChild(tf_selectedSet);
			tf_inventorySpace = new TextBase() { Name = "tf_inventorySpace", X = 1000, Y = 620 };
			mc_content.AddChild(tf_inventorySpace);
			tf_inventoryCount = new TextBase() { Name = "tf_inventoryCount", X = 1200, Y = 620 };
			mc_content.AddChild(tf_inventoryCount);

			ButtonFilter = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_filter", X = 450, Y = 700, LabelID = "menu.champions_grid_filter" };
			mc_content.AddChild(ButtonFilter);
			ButtonSell = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_sell", X = 750, Y = 700, LabelID = "menu.inventory_btn_sell" };
			mc_content.AddChild(ButtonSell);
			ButtonSellMany = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_sellMany", X = 1050, Y = 700, LabelID = "menu.inventory_btn_sell" };
			mc_content.AddChild(ButtonSellMany);

			UIEquippedGear = new ChampionInventoryGearDetail() { Name = "mc_equippedGear", X = 450, Visible = false };
			mc_content.AddChild(UIEquippedGear);
			UIInventoryGear = new ChampionInventoryGearDetail() { Name = "mc_inventoryGear", X = 900, Visible = false };
			mc_content.AddChild(UIInventoryGear);

			// It starts hidden, and only the ChampionBattleRating setter calls its ShowAnimation.
			mc_battleRatingUpgrade = new BattleRatingUpgrade() { Name = "mc_battleRatingUpgrade", Y = 400, Visible = false, ShowPlus = true };
			mc_content.AddChild(mc_battleRatingUpgrade);
		}

		/// <summary>
		/// The filters (the set types) in place of the inventory, or the inventory again.
		/// </summary>
		public void DisplayFilters(bool show)
		{
			// ShowFilters mirrors which view is up, so a caller can read it to toggle back.
			ShowFilters = show;
			ListGearTypes.Visible = show;
			ListGearInventory.Visible = !show;
		}

		public void UpdateInventoryCount(string count)
		{
			tf_inventoryCount.Text = count;
		}

		public void ClearGearSetEffects()
		{
			_setEffects.Clear();
			// The count is reset along with the data, so the list never asks for an index into the
			// emptied _setEffects.
			ListGearSetBonus.ItemCount = 0;
		}

		public void ApplyGearSetEffects(List<GearSetEffect> effects)
		{
			// The effects are copied into _setEffects, so later changes to the caller's list do
			// not reach the rows. A null list counts as no effects and leaves the list empty.
			_setEffects.Clear();
			if (effects != null)
			{
				_setEffects.AddRange(effects);
			}
			ListGearSetBonus.ItemCount = _setEffects.Count;
		}

		public void RefreshRecommendedGear(List<GearSetEffect> effects)
		{
			// Each set type is named once. For example, three effects of types A, B and A give a
			// text with two names joined by a comma.
			tf_recommended.Text = string.Join(", ", effects.Select(x => x.GearSetType.ToString()).Distinct());
		}

		public void ShowBonusTitleVFX()
		{
			tf_bonusTitle.Alpha = 1f;
		}

		private void SetBonusItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// The row index comes from the list, and ItemCount keeps it within _setEffects. An
			// effect of set type X with NumGear 4, StatsType Y and StatsValue 15 reads "X (4): Y
			// +15".
			var effect = _setEffects[e.ItemIndex];
			((TextBase)e.DisplayItem).Text = effect.GearSetType + " (" + effect.NumGear + "): " + effect.StatsType + " +" + effect.StatsValue;
		}

		public void Animate()
		{
			// This only restores full opacity and plays no motion of its own.
			Alpha = 1f;
		}
	}
}
