/*
 * Builds and runs the champion power-up and evolution screen. Init lays out the controls once.
 * OnPush picks the mode and title, and every OnFocusIn reloads the champion, its materials and the
 * prices through RefreshData. For a power-up, list selection changes feed RefreshPowerUpPrice.
 * Either button opens a throbber transaction and calls the inventory bridge. Its callback closes
 * that transaction, then shows the result, a currency pop-up or an alert. On success the callback
 * also flags the inventory menu below for a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.PowerUp.Controls;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// The power-up screen, pushed with the PowerUpModes it opens in (PowerUp when none) for the
	/// inventory's selected champion: the champion, the other champions its mode takes as materials
	/// (red when there are not enough) and, to evolve, the evolution's price on the button that sends
	/// the profile's evolution; to power up, the player picks materials from the list and the button
	/// shows their price and sends the profile's power-up. An evolved or powered-up champion shows
	/// PowerUpResult, and the inventory reloads once back. The freemium bar's back pops.
	/// </summary>
	public class PowerUp : MenuBase
	{
		/// <summary>
		/// Source of the selected champion, the material lists, the prices and the power-up and
		/// evolve requests; fetched in Init.
		/// </summary>
		private InventoryBridge _inventoryBridge;
		/// <summary>
		/// Set in OnPush; decides which material list, cost and button RefreshData uses.
		/// </summary>
		private PowerUpModes _mode;
		/// <summary>
		/// Reloaded from the bridge's selected ID on every focus in; it can be null, and the
		/// handlers then do nothing.
		/// </summary>
		private ChampionVO _champion;
		/// <summary>
		/// Backs list_materials: list index i shows _materials[i], so the two must be replaced
		/// together.
		/// </summary>
		private List<ChampionVO> _materials = new List<ChampionVO>();

		private ChampionLevelUpPortraitItem btn_champion;
		private TextBase tf_championName;
		private TextBase tf_materials;
		private ScrollableListBase list_materials;
		private PowerUpPurchaseButton btn_evolve;
		private PowerUpPurchaseButton btn_powerUp;

		public PowerUp()
		{
			Name = "menu_powerUp";
			ViewId = "menu_powerUp";
		}

		protected override void Init()
		{
			base.Init();
			_inventoryBridge = Root.GetBridge<InventoryBridge>();

			btn_champion = new ChampionLevelUpPortraitItem();
			btn_champion.Name = "btn_champion";
			btn_champion.X = 200;
			btn_champion.Y = 300;
			AddChild(btn_champion);

			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
			tf_championName.X = 150;
			tf_championName.Y = 200;
			tf_championName.Width = 534;
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 80;
			AddChild(tf_championName);

			tf_materials = new TextBase();
			tf_materials.Name = "tf_materials";
			tf_materials.X = 800;
			tf_materials.Y = 200;
			tf_materials.Width = 400;
			tf_materials.FontName = "BebasNeue";
			tf_materials.FontSize = 60;
			AddChild(tf_materials);

			var bounds = new Rectangle(0, 0, 1000, 500);
			// Vertical list that creates a ChampionPortraitItem per visible row and fills it
			// through MaterialsItemDataHandler.
			list_materials = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionPortraitItem), bounds, bounds, 0.6f, 5, 20f, 20f);
			list_materials.Name = "list_materials";
			// Power-up materials are picked one by one; a second tap puts one back.
			list_materials.MaxSelectableItems = int.MaxValue;
			list_materials.DeselectWhenSelected = true;
			list_materials.X = 800;
			list_materials.Y = 300;
			AddChild(list_materials);

			btn_evolve = new PowerUpPurchaseButton();
			btn_evolve.Name = "btn_evolve";
			btn_evolve.X = 800;
			btn_evolve.Y = 900;
			btn_evolve.LabelID = "menu.champions_btn_evolve";
			AddChild(btn_evolve);

			// Placed at the same spot as btn_evolve; RefreshData keeps at most one of the two
			// visible.
			btn_powerUp = new PowerUpPurchaseButton();
			btn_powerUp.Name = "btn_powerUp";
			btn_powerUp.X = 800;
			btn_powerUp.Y = 900;
			btn_powerUp.LabelID = "menu.champions_btn_powerup";
			AddChild(btn_powerUp);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_materials.ItemData += MaterialsItemDataHandler;
			list_materials.ItemSelect += MaterialsItemSelectionHandler;
			// Select and deselect share one handler, so the price follows every change of the
			// picked set.
			list_materials.ItemDeselect += MaterialsItemSelectionHandler;
			btn_evolve.TouchEnd += EvolveTouchEndHandler;
			btn_powerUp.TouchEnd += PowerUpTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_materials.ItemData -= MaterialsItemDataHandler;
			list_materials.ItemSelect -= MaterialsItemSelectionHandler;
			list_materials.ItemDeselect -= MaterialsItemSelectionHandler;
			btn_evolve.TouchEnd -= EvolveTouchEndHandler;
			btn_powerUp.TouchEnd -= PowerUpTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// Any Param that is not a PowerUpModes, null included, opens the power-up mode.
			_mode = e.Param is PowerUpModes mode ? mode : PowerUpModes.PowerUp;
			TitleStrId = _mode == PowerUpModes.Evolution ? "menu.champions_btn_evolve" : "menu.champions_btn_powerup";
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Refreshing on each focus in also rebuilds the screen when it is back on top after
			// PowerUpResult.
			RefreshData();
		}

		private void RefreshData()
		{
			_champion = _inventoryBridge.GetChampionFromUniqueID(_inventoryBridge.SelectedChampionID);
			btn_champion.Visible = _champion != null;
			if (_champion != null)
			{
				btn_champion.ChampionVO = _champion;
				tf_championName.StringID = _champion.NameStrId;
			}

			bool evolution = _mode == PowerUpModes.Evolution;
			// The material list comes from the bridge for the current mode and replaces the
			// previous one before the list is rebuilt.
			_materials = evolution ? _inventoryBridge.GetEvolutionMaterials(_champion) : _inventoryBridge.GetPowerUpMaterials(_champion);
			list_materials.ClearAllItems();
			// Setting ItemCount makes the list request rows, which MaterialsItemDataHandler fills
			// from _materials.
			list_materials.ItemCount = _materials.Count;
			bool enough = evolution ? _inventoryBridge.HasEnoughEvolutionMaterials(_champion) : _inventoryBridge.HasEnoughPowerUpMaterials(_champion);
			EvolutionCostData cost = evolution ? _inventoryBridge.GetEvolutionCost(_champion) : null;
			// A power-up shows only the count. An evolution shows count over the sum of its
			// requirements: 3 materials against requirements of 2 and 2 give "3/4".
			tf_materials.Text = cost == null ? _materials.Count.ToString() : _materials.Count + "/" + cost.GetEvolutionRequirements().Values.Sum();
			tf_materials.TextColor = (uint)(enough ? GlobalColor.White : GlobalColor.Red);

			btn_evolve.Visible = evolution && _champion != null;
			// The evolve button keeps its previous price when there is no evolution cost.
			if (cost != null)
			{
				btn_evolve.CurrencyId = cost.CurrencyId;
				btn_evolve.Cost = cost.CurrencyQty;
			}
			btn_powerUp.Visible = !evolution && _champion != null;
			RefreshPowerUpPrice();
		}

		/// <summary>
		/// Indexes at or past _materials.Count are dropped, so a selection left from a longer list
		/// cannot index out of range. The list is rebuilt on every access.
		/// </summary>
		private List<ChampionVO> PickedMaterials => list_materials.SelectedIndexes.Where(i => i < _materials.Count).Select(i => _materials[i]).ToList();

		// The power-up's price is the picked materials' own; with none picked there is nothing to send.
		private void RefreshPowerUpPrice()
		{
			btn_powerUp.CurrencyId = DataConstants.CURRENCYID_SOFT;
			btn_powerUp.Cost = _inventoryBridge.GetPowerUpCost(PickedMaterials);
			// With no materials picked, the button stops taking touches.
			btn_powerUp.MouseEnabled = PickedMaterials.Count > 0;
		}

		private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChampionPortraitItem)e.DisplayItem;
			item.ChampionVO = _materials[e.ItemIndex];
			// Rows are reused while scrolling, so each row's selected look is reset from the
			// list's selected indexes.
			item.IsSelected = list_materials.SelectedIndexes.Contains(e.ItemIndex);
		}

		private void MaterialsItemSelectionHandler(object sender, ListViewItemEventArgs e)
		{
			// A row that is off screen has no display item; the price is still refreshed.
			if (e.DisplayItem is ChampionPortraitItem item)
				item.IsSelected = list_materials.SelectedIndexes.Contains(e.ItemIndex);
			RefreshPowerUpPrice();
		}

		private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_champion == null || PickedMaterials.Count == 0)
				return;
			// Opens the throbber under the key "PowerUp", which PowerUpCallbackHandler closes with
			// the same key.
			Root.GetControl<Throbber>().TransactionBegin("PowerUp", btn_powerUp);
			// Sends only the picked materials' unique IDs; the bridge answers through
			// PowerUpCallbackHandler.
			_inventoryBridge.PowerUp(_champion.UniqueID, PickedMaterials.Select(x => x.UniqueID).ToList(), PowerUpCallbackHandler);
		}

		private void PowerUpCallbackHandler(PowerUpUserInterfaceRequestResponse response)
		{
			// The answer can come after the screen has left the stage.
			if (Root == null)
				return;
			Root.GetControl<Throbber>().TransactionEnd("PowerUp");

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, isTimeoutHandled: response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				MarkInventoryOutOfDate();
				// The champion is read again after the change, so the result screen gets the old
				// and the new values.
				ChampionVO poweredUp = _inventoryBridge.GetChampionFromUniqueID(_champion.UniqueID);
				var result = new PowerUpResultParams(_champion, poweredUp, null, PowerUpResultType.PowerUp);
				// Each skill ID in the response becomes the powered-up champion's SkillVO; IDs the
				// champion lacks are dropped.
				result.SkillUps = response.SkillUps.Select(x => poweredUp.Skills.TryGetValue((int)x, out SkillVO skill) ? skill : null).Where(x => x != null).ToList();
				MenuStack.Push(typeof(PowerUpResult), result);
			}
			else if (response.SubStatus == PowerUpStatus.NotEnoughCurrency)
			{
				// The pop-up is given the soft currency and the current picked materials' price.
				var popUp = new NotEnoughCurrencyPopUp(btn_powerUp.CurrencyId, MenuStack, _inventoryBridge.GetPowerUpCost(PickedMaterials), Root);
				popUp.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(popUp);
				popUp.Show();
			}
			else
			{
				// The failure sub-status name is the alert's message.
				Root.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "menu.champions_update_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
		}

		// The inventory under this screen lists the champions again when it is back on top.
		private void MarkInventoryOutOfDate()
		{
			// Nothing is flagged when no ChampionInventory is in the menu stack.
			var inventory = MenuStack.GetMenuByType<Inventory.ChampionInventory>();
			if (inventory != null)
				inventory.IsDataUpToDate = false;
		}

		private void EvolveTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_champion == null)
				return;
			Root.GetControl<Throbber>().TransactionBegin("PowerUpEvolve", btn_evolve);
			// An evolution consumes every listed material, whatever is selected in the list.
			_inventoryBridge.Evolve(_champion.UniqueID, _materials.Select(x => x.UniqueID).ToList(), EvolveCallbackHandler);
		}

		private void EvolveCallbackHandler(EvolutionUserInterfaceRequestResponse response)
		{
			// The answer can come after the screen has left the stage.
			if (Root == null)
				return;
			// Must match the "PowerUpEvolve" key opened in EvolveTouchEndHandler.
			Root.GetControl<Throbber>().TransactionEnd("PowerUpEvolve");

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, isTimeoutHandled: response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				MarkInventoryOutOfDate();
				ChampionVO evolved = _inventoryBridge.GetChampionFromUniqueID(_champion.UniqueID);
				var result = new PowerUpResultParams(_champion, evolved, null, PowerUpResultType.Evolve);
				// Same mapping as for a power-up: skill IDs the evolved champion lacks are
				// dropped.
				result.SkillUps = response.SkillUps.Select(x => evolved.Skills.TryGetValue((int)x, out SkillVO skill) ? skill : null).Where(x => x != null).ToList();
				MenuStack.Push(typeof(PowerUpResult), result);
			}
			else if (response.SubStatus == EvolutionStatus.NotEnoughCurrency)
			{
				// The evolution cost is fetched again so the pop-up shows its currency and
				// quantity.
				EvolutionCostData cost = _inventoryBridge.GetEvolutionCost(_champion);
				var popUp = new NotEnoughCurrencyPopUp(cost.CurrencyId, MenuStack, cost.CurrencyQty, Root);
				popUp.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(popUp);
				popUp.Show();
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "menu.champions_update_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
		}
	}
}
