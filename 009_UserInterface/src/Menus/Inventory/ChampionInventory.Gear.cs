/*
 * Implements the inventory menu's event handlers: refreshing the champion list, opening power-up
 * menus, filling the stats and skills lists, and equipping, unequipping and selling gear. Gear
 * actions follow one pattern. A touch handler checks the cost and may ask for confirmation in a
 * popup. It then starts a Throbber transaction and calls an InventoryBridge method with a
 * callback. That callback ends the transaction, shows any error, and refreshes the champion, gear
 * and selection views. The handlers share SelectedChampion, _inventoryBridge and the gear tab's
 * two list selections, and GetInventorySelectedGear and GetGearSetSelectedGear are read again at
 * each step, so the selections must stay put between a confirmation and its request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp;
using UserInterface.Utilities;
using Type = Game.Stats.Type;

namespace UserInterface.Menus.Inventory
{
	public partial class ChampionInventory : MenuBase
	{
		#region Champion List Handlers

		private void OptionPopUpUnsummon()
		{
			// The menu can be gone by the time the popup reports back, so nothing is refreshed
			// without a Root.
			if (Root == null)
			{
				return;
			}

			// The list is rebuilt first so ItemCount already leaves out the unsummoned champion
			// when the selection is clamped below.
			RefreshChampionListData();

			// Check if unsumonned champion was last item, so to select previous one
			if (list_champions.SelectedIndex > list_champions.ItemCount - 1 && list_champions.SelectedIndex > 0)
			{
				// Example: five champions with index 4 selected; after an unsummon ItemCount is 4,
				// so the index moves to 3, the new last entry. The SelectedIndex > 0 test leaves
				// index 0 alone.
				list_champions.SelectedIndex = list_champions.ItemCount - 1;
			}

			var inventoryBridge = Root.GetBridge<InventoryBridge>();

			// ElementAtOrDefault gives null for an index outside Champions, and the chained
			// assignment then stores -1 in both the bridge and this menu's
			// SelectedChampionUniqueID.
			var selectedChampion = Champions.ElementAtOrDefault(list_champions.SelectedIndex);
			var selectedChampionUniqueId = inventoryBridge.SelectedChampionID = SelectedChampionUniqueID = selectedChampion != null ? selectedChampion.UniqueID : -1;

			// Both tabs are flagged before RefreshChampionData so the refresh can animate the
			// battle rating change of the newly selected champion.
			mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
			mc_outfitsTab.ShowBattleRatingUpgradeAnimation = true;

			// Effects from the previous champion's gear set are cleared so they do not carry over
			// to the new selection.
			mc_gearTab.ClearGearSetEffects();

			RefreshChampionData();
		}

		/// <summary>
		/// Handles default champion callback, if something went wrong displays error message accordingly to failure reason
		/// </summary>
		/// <param name="obj">Response from request</param>
		private void ChampionUpdateCallback(SetHeroPropertiesResponse obj)
		{
			// SubStatus is only checked after both SUCCESS and Timeout are ruled out; any other
			// sub-status falls through to the generic unknown alert.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				RefreshChampionListData();
				mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
				mc_outfitsTab.ShowBattleRatingUpgradeAnimation = true;
				RefreshChampionData();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
			}
			else if (obj.SubStatus == SetHeroPropertiesStatus.IsMaterialHero)
			{
				Root.GetControl<GenericAlert>().Alert("menu.champions_update_error_IsMaterialHero_body",
					"menu.champions_update_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
			else
			{
				Root.UnknownAlert(false);
			}

			// Runs for every outcome, and its key must match the one passed to TransactionBegin
			// for the champion options update.
			Root.GetControl<Throbber>().TransactionEnd("InventoryUpdateChampionOptions");
		}

		#endregion

		#region PowerUp Buttons Handlers

		private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Both power-up handlers store the selected champion on the bridge before pushing the
			// same PowerUp menu; only the mode argument differs.
			_inventoryBridge.SelectedChampionID = SelectedChampion.UniqueID;
			MenuStack.Push(typeof(PowerUp.PowerUp), PowerUpModes.PowerUp);
		}

		private void EvolveTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			_inventoryBridge.SelectedChampionID = SelectedChampion.UniqueID;
			MenuStack.Push(typeof(PowerUp.PowerUp), PowerUpModes.Evolution);
		}

		#endregion

		/// <summary>
		/// Each row shows a value plus a modifier equal to the difference between two stats.
		/// Example: on tab 0, a base of 100 and a final of 130 give a StatValue of 100 and a
		/// StatModifier of 30.
		/// </summary>
		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChampionStatItem)e.DisplayItem;

			item.StatName = SelectedChampion.GetStatName(_shownStats[e.ItemIndex]);
			item.StatType = _shownStats[e.ItemIndex];

			// The tab index picks the stat pair: 0 is base against final, 1 is the moba start base
			// and bonus, and 2 is the moba final base and bonus. Any other index sets only the
			// name and type.
			switch (mc_statsTab.ListTabs.SelectedIndex)
			{
				case 0:
					float baseStat = SelectedChampion.GetBaseStat(_shownStats[e.ItemIndex]);
					float finalStat = SelectedChampion.GetFinalStat(_shownStats[e.ItemIndex]);

					item.StatValue = baseStat;
					item.StatModifier = finalStat - baseStat;
					break;
				case 1:
					var mobaStartBase = SelectedChampion.GetMobaStartBaseStat(_shownStats[e.ItemIndex]);
					var mobaStartBonus = SelectedChampion.GetMobaStartBonusStat(_shownStats[e.ItemIndex]);

					item.StatValue = mobaStartBase;
					item.StatModifier = mobaStartBonus - mobaStartBase;
					break;
				case 2:
					var mobaFinalBase = SelectedChampion.GetMobaFinalBaseStat(_shownStats[e.ItemIndex]);
					var mobaFinalBonus = SelectedChampion.GetMobaFinalBonusStat(_shownStats[e.ItemIndex]);

					item.StatValue = mobaFinalBase;
					item.StatModifier = mobaFinalBonus - mobaFinalBase;
					break;
			}
		}

		#region Skills Handlers

		private void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChampionInventorySkillItem)e.DisplayItem;

			// ItemIndex indexes ValidSkills directly, so the list's item count has to match
			// ValidSkills.Count.
			item.SkillVO = SelectedChampion.ValidSkills[e.ItemIndex];
		}

		private void SkillsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChampionInventorySkillItem)e.DisplayItem;
			// DisplayItem is null-checked here and in the deselect handler before the flag is set;
			// selecting also refreshes the skill detail view, while deselecting only clears the
			// flag.
			if (item != null) item.IsSelected = true;
			RefreshSkillData();
		}

		private void SkillsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChampionInventorySkillItem)e.DisplayItem;
			if (item != null) item.IsSelected = false;
		}

		#endregion

		#region Gear Set Handlers
		private void GearSetCloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Clearing the list selection alone does not reset the rest of the selected gear
			// state, so ClearSelectedGear follows.
			mc_gearTab.ListGearSet.SelectedIndex = ScrollableListView.INVALID_INDEX;
			ClearSelectedGear();
		}

		/// <summary>
		/// Iventory IconClose Touch End Handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void GearInventoryCloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
		}

		private void GearSetPowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(GearPowerUp), mc_gearTab.UIEquippedGear.GearVO);
		}

		private void GearInventoryPowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(GearPowerUp), mc_gearTab.UIInventoryGear.GearVO);
		}

		private void GearEquipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Check if Should Replace Gear
			var currentEquippedGear = _inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear()?.SlotIndex ?? -1);
			if (currentEquippedGear != null)
			{
				var currentUnequipCost = _inventoryBridge.GetGearUnequipCost(currentEquippedGear);
				// A zero or negative cost means the equipped piece can be removed for free, so the
				// only prompt left is the star check on the incoming gear.
				if (currentUnequipCost.Value <= 0)
				{
					// Check Star
					var itemStarUnequipCost = GetInventorySelectedGear();
					if (itemStarUnequipCost != null)
					{
						currentUnequipCost = _inventoryBridge.GetGearUnequipCost(itemStarUnequipCost);
						// The popup appears only when both conditions hold. Example: a 3-star item
						// with a cost of 500 asks for confirmation, while a 2-star item, or one
						// with no cost, goes straight to an unequip followed by an equip.
						if (itemStarUnequipCost.Star >= 3 && currentUnequipCost.Value > 0)
						{
							var popup = new EquipGearConfirmPopUp();
							popup.Name = "mc_equip_gear_confirm_popup";
							popup.DisplayStar = itemStarUnequipCost.DisplayStar;
							// The cost shown is fetched again through the UniqueID overload, while
							// the check above used the GearVO overload.
							currentUnequipCost = _inventoryBridge.GetGearUnequipCost(itemStarUnequipCost.UniqueID);
							popup.Cost = currentUnequipCost.Value;
							Root.LayerPopUps.AddChild(popup);
							popup.OnClosed = OnSwapGearConfirmPopUpClosed;
							popup.Show();
						}
						else
						{
							Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");
							// Removing the old piece comes first; GearEquipSwapCallbackHandler
							// then equips the new one under the same "InventoryEquipGear"
							// transaction.
							_inventoryBridge.UnequipGear(_inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear().SlotIndex).UniqueID, SelectedChampion.UniqueID, GearEquipSwapCallbackHandler);
						}
					}
				}
				else
				{
					var soft = CurrencyData.GetCurrencyLocId(currentUnequipCost.Key);
					// A single space stands in for the currency name when the currency has no
					// localization id, so the placeholder is never left empty.
					string currencyName = string.IsNullOrEmpty(soft) ? " " : LocalizationManager.FromStringID(soft);
					
					Root.GetControl<GenericAlert>().Alert(
						LocalizationManager.ParseStringID("menu.champions_gear_replace_popup_confirm_body", new Dictionary<string, object>
						{
							{"cost", currentUnequipCost.Value}
							, {"currencynamecolored", currencyName}
						}),

						title: LocalizationManager.FromStringID("menu.champions_gear_replace_popup_confirm_title"),
						confirmLabel: LocalizationManager.FromStringID("menu.champions_gear_btn_remove"),
						cancelLabel: LocalizationManager.FromStringID("menu.common_cancel"),
						callback: GearEquipSwapConfirmationHandler, showCancelButton: true
					);
				}
			}
			else
			{
				// Check Star
				var itemStarEquipCost = GetInventorySelectedGear();
				if (itemStarEquipCost != null)
				{
					var equipGearCost = _inventoryBridge.GetGearUnequipCost(itemStarEquipCost);
					// The slot is empty, so nothing has to be removed, but 3-star gear with a
					// positive cost still needs confirmation before EquipGear is sent.
					if (itemStarEquipCost.Star >= 3 && equipGearCost.Value > 0)
					{
						var popup = new EquipGearConfirmPopUp();
						popup.Name = "mc_equip_gear_confirm_popup";
						popup.DisplayStar = itemStarEquipCost.DisplayStar;

						popup.Cost = equipGearCost.Value;
						Root.LayerPopUps.AddChild(popup);
						popup.OnClosed = OnEquipGearConfirmPopUpClosed;
						popup.Show();
					}
					else
					{
						Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");
						_inventoryBridge.EquipGear(GetInventorySelectedGear().UniqueID, SelectedChampion.UniqueID, GearEquipCallbackHandler);
					}
				}
			}
		}

		private void OnEquipGearConfirmPopUpClosed(bool accepted)
		{
			// When the popup is declined, no transaction is begun and no request is sent.
			if (accepted)
			{
				Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");
				_inventoryBridge.EquipGear(GetInventorySelectedGear().UniqueID, SelectedChampion.UniqueID, GearEquipCallbackHandler);
			}
		}

		/// <summary>
		/// Runs after the player agrees to pay the removal cost. The new gear's star check still
		/// applies, so a 3-star swap can ask for confirmation twice.
		/// </summary>
		private void GearEquipSwapConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				var itemStarEquipCost = GetInventorySelectedGear();
				var equipGearCost = _inventoryBridge.GetGearUnequipCost(itemStarEquipCost.UniqueID);
				if (itemStarEquipCost.Star >= 3 && equipGearCost.Value > 0)
				{
					var popup = new EquipGearConfirmPopUp();
					popup.Name = "mc_equip_gear_confirm_popup";
					popup.DisplayStar = itemStarEquipCost.DisplayStar;
					popup.Cost = equipGearCost.Value;
					Root.LayerPopUps.AddChild(popup);
					popup.OnClosed = OnSwapGearConfirmPopUpClosed;
					popup.Show();
				}
				else
				{
					Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");
					_inventoryBridge.UnequipGear(_inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear().SlotIndex).UniqueID, SelectedChampion.UniqueID, GearEquipSwapCallbackHandler);
				}
			}
		}

		private void OnSwapGearConfirmPopUpClosed(bool accepted)
		{
			if (accepted)
			{
				Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");
				_inventoryBridge.UnequipGear(_inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear().SlotIndex).UniqueID, SelectedChampion.UniqueID, GearEquipSwapCallbackHandler);
			}
		}

		private void GearEquipSwapCallbackHandler(UserInterfaceRequestResponseUnequipGearStatus obj)
		{
			// A timeout or failure ends the transaction here. On success it stays open because the
			// equip request is chained and GearEquipCallbackHandler ends it.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");
				Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				_inventoryBridge.EquipGear(GetInventorySelectedGear().UniqueID, SelectedChampion.UniqueID, GearEquipCallbackHandler);
			}
			else
			{
				Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");

				if (obj.SubStatus == UnequipGearStatus.NotEnoughCurrency)
				{
					// The "Soft" argument and the null third argument are passed through
					// unchanged; this popup replaces the generic alert only for the
					// NotEnoughCurrency sub-status.
					var popup = new NotEnoughCurrencyPopUp("Soft", MenuStack, null, Root);
					popup.Name = "mc_popUp";
					Root.LayerPopUps.AddChild(popup);
					popup.Show();
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
						"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
				}
			}
		}

		private void GearEquipCallbackHandler(UserInterfaceRequestResponse obj)
		{
			// A null Root returns before TransactionEnd, and a null response is ignored the same
			// way.
			if (Root == null || obj == null)
			{
				return;
			}

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				// A timeout still refreshes the champion, gear and selection views before the
				// alert is shown.
				RefreshChampionData();
				RefreshGearData(false);
				RefreshSelectedGearDisplay();
				Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear_equip");

				// The inventory selection is cleared on success so the equipped item is no longer
				// shown as selected.
				mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;

				// The set bonus count is captured before the refresh. If it grows, the last bonus
				// entry is treated as the newly earned one and animated in.
				var setBonusesOriginalCount = mc_gearTab.ListGearSetBonus.ItemCount;

				mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
				RefreshChampionData();
				RefreshGearData(false);
				RefreshSelectedGearDisplay();

				if (setBonusesOriginalCount < mc_gearTab.ListGearSetBonus.ItemCount)
				{
					var item = mc_gearTab.ListGearSetBonus.GetItemByDataIndex(mc_gearTab.ListGearSetBonus.ItemCount - 1);

					// The bonus entry starts faded to 30% and scaled 3x by 4x, shifted left by a
					// quarter of its width and up by 15% of its height, then tweens back to full
					// alpha, scale 1 and its saved position over 250. Example: a Width of 200
					// shifts it 50 to the left.
					item.Alpha = 0.30f;
					item.ScaleX = 3.0f;
					item.ScaleY = 4.0f;

					var itemX = item.X;
					var itemY = item.Y;
					item.X -= item.Width * 0.25f;
					item.Y -= item.Height * 0.15f;

					TweenMax.To(item, 250, new { Alpha = 1, X = itemX, Y = itemY, ScaleX = 1f, ScaleY = 1f, Ease = new EaseDelegate(Easing.Back.EaseOut) });

					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gain-star");
					mc_gearTab.ShowBonusTitleVFX();
				}
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
					"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}

			// Ends the transaction for every outcome, including a chained equip begun in the swap
			// flow.
			Root?.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");
		}

		private void GearUnequipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var equippedGear = GetGearSetSelectedGear();

			if (equippedGear == null || SelectedChampion == null)
			{
				return;
			}

			// A removal with no cost is sent at once. A positive cost first shows an alert naming
			// the cost and currency, and confirming it leads to GearUnequipConfirmationHandler.
			var unequipCost = _inventoryBridge.GetGearUnequipCost(equippedGear.UniqueID);
			if (unequipCost.Value <= 0)
			{
				Root?.GetControl<Throbber>().TransactionBegin("InventoryUnequipGear");
				_inventoryBridge?.UnequipGear(equippedGear.UniqueID, SelectedChampion.UniqueID, GearUnequipCallbackHandler);
			}
			else
			{
				var soft = CurrencyData.GetCurrencyLocId(unequipCost.Key);
				string currencyName = string.IsNullOrEmpty(soft) ? " " : LocalizationManager.FromStringID(soft);
				
				Root.GetControl<GenericAlert>().Alert(
					LocalizationManager.ParseStringID("menu.champions_gear_remove_popup_confirm_body", new Dictionary<string, object>
					{
						{"cost", unequipCost.Value}
						, {"currencynamecolored", currencyName}
					}),

					title: LocalizationManager.FromStringID("menu.champions_gear_remove_popup_confirm_title"),
					confirmLabel: LocalizationManager.FromStringID("menu.champions_gear_btn_remove"),
					cancelLabel: LocalizationManager.FromStringID("menu.common_cancel"),
					callback: GearUnequipConfirmationHandler, showCancelButton: true
				);
			}
		}

		private void GearUnequipConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				Root?.GetControl<Throbber>().TransactionBegin("InventoryUnequipGear");
				// The equipped gear is read from the set selection again at confirm time, not
				// captured when the alert opened.
				_inventoryBridge?.UnequipGear(GetGearSetSelectedGear().UniqueID, SelectedChampion.UniqueID, GearUnequipCallbackHandler);
			}
		}

		private void GearUnequipCallbackHandler(UserInterfaceRequestResponseUnequipGearStatus obj)
		{
			if (Root == null)
			{
				return;
			}

			// Unlike the equip callback, a timeout here shows the alert without refreshing any
			// data.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear_remove");
				mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
				RefreshChampionData();
				RefreshGearData(false);
				RefreshSelectedGearDisplay();
			}
			else if (obj.SubStatus == UnequipGearStatus.NotEnoughCurrency)
			{
				var popup = new NotEnoughCurrencyPopUp("Soft", MenuStack, null, Root);
				popup.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(popup);
				popup.Show();
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
					"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}

			Root?.GetControl<Throbber>().TransactionEnd("InventoryUnequipGear");
		}

		#endregion

		#region Gear Inventory Handlers

		// Gear Set
		private void GearSetSellTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GearSellConfirmation(true);
		}

		// Gear Inventory
		private void GearInventorySellTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GearSellConfirmation(false);
		}

		/// <summary>
		/// isEquipped picks which list's selection is sold. It travels through the alert as
		/// callbackParam and comes back as args.Params.
		/// </summary>
		private void GearSellConfirmation(bool isEquipped)
		{
			var selectedGear = isEquipped ? GetGearSetSelectedGear() : GetInventorySelectedGear();

			if (selectedGear != null)
			{
				var gearSellValue = _inventoryBridge.GetGearSellPrice(selectedGear.UniqueID);
				var soft = CurrencyData.GetCurrencyLocId(gearSellValue.Key);
				// This body uses the "currencyname" placeholder, while the unequip and replace
				// alerts use "currencynamecolored".
				string currencyName = string.IsNullOrEmpty(soft) ? " " : LocalizationManager.FromStringID(soft);
				Root.GetControl<GenericAlert>().Alert(
					LocalizationManager.ParseStringID("menu.champions_gear_popup_sell_body", new Dictionary<string, object>
					{
						{"cost", gearSellValue.Value}
						, {"currencyname", currencyName}
					}),

					title: LocalizationManager.FromStringID("menu.champions_gear_popup_sell_title"),
					confirmLabel: LocalizationManager.FromStringID("menu.common_btn_sell"),
					cancelLabel: LocalizationManager.FromStringID("menu.common_cancel"),
					callback: GearSellConfirmationHandler, showCancelButton: true, callbackParam: isEquipped);
			}
		}

		private void GearSellConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && _inventoryBridge != null)
			{
				Root?.GetControl<Throbber>().TransactionBegin("InventorySellGear");

				// The cast undoes the bool boxed into callbackParam by GearSellConfirmation.
				if (((bool)args.Params) == true)
				{
					_inventoryBridge.SellGear(GetGearSetSelectedGear().UniqueID, GearSetSellCallbackHandler);
				}
				else
				{
					_inventoryBridge.SellGear(GetInventorySelectedGear().UniqueID, GearInventorySellCallbackHandler);
				}
			}
		}

		/// <summary>
		/// Each wrapper fixes isEquipped, because the SellGear callback receives only the response.
		/// </summary>
		private void GearSetSellCallbackHandler(UserInterfaceRequestResponse obj)
		{
			GearSellCallbackHandler(obj, true);
		}

		private void GearInventorySellCallbackHandler(UserInterfaceRequestResponse obj)
		{
			GearSellCallbackHandler(obj, false);
		}

		private void GearSellCallbackHandler(UserInterfaceRequestResponse obj, bool isEquipped)
		{
			if (Root == null)
			{
				return;
			}

			// The transaction ends before any status check, so the spinner clears for timeouts and
			// errors as well.
			Root.GetControl<Throbber>().TransactionEnd("InventorySellGear");
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
			}
			else if (obj.Status != UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				// The response's ErrorMessage is shown when it has one, and otherwise the generic
				// unknown-error body is used.
				Root.GetControl<GenericAlert>().Alert(obj.ErrorMessage ?? "menu.error_transaction_unknown_body",
				"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}


			// The refresh below runs for every status. A sold equipped item also refreshes the
			// champion with the battle rating animation, because the champion's own gear changed.
			if (isEquipped)
			{
				mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
				mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
				RefreshChampionData();
			}
			else
			{
				mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
			}

			RefreshChampionPortraitIcons();
			RefreshGearData(false);
			RefreshSelectedGearDisplay();
		}
		#endregion

		#region Gear Set Item Handlers

		/// <summary>
		/// ItemIndex is the slot index. With no selected champion every slot shows as empty, and
		/// IsEquipped follows from whether gear was found.
		/// </summary>
		private void GearSetItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (GearSlotItem)e.DisplayItem;

			var equippedGear = (GearVO)null;

			if (SelectedChampion != null)
			{
				equippedGear = _inventoryBridge.GetEquippedGear(SelectedChampion.UniqueID, e.ItemIndex);
			}

			if (item != null)
			{
				item.GearVO = equippedGear;
				item.IsEquipped = equippedGear != null;
			}
		}

		/// <summary>
		/// Touching an unselected slot clears both list selections and plays the select sound only
		/// when IsDataUpToDate. Touching the selected slot plays the deselect sound. Both gear
		/// detail panels are hidden in either case.
		/// </summary>
		private void GearSetItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			//Reset the Inventory Gear List Selection
			if (!(((GearSlotItem)e.DisplayItem).IsSelected))
			{
				mc_gearTab.ListGearSet.SelectedIndex = ListView.INVALID_INDEX;
				mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
				if (IsDataUpToDate)
				{
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
				}
			}
			else
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
			}

			mc_gearTab.UIEquippedGear.Hide();
			mc_gearTab.UIInventoryGear.Hide();
		}

		private void GearSetItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (GearSlotItem)e.DisplayItem;

			item.IsSelected = true;
			// The filter is limited to this one slot index before RefreshGearData(true), so the
			// gear data refresh runs with only that slot in the filter.
			mc_gearTab.GearFilter.SlotIndexes.Clear();
			mc_gearTab.GearFilter.SlotIndexes.Add(e.ItemIndex);
			RefreshSelectedGearDisplay();

			// IsGearSlotSelected is set before RefreshGearData(true), so the refresh already sees
			// the slot as selected.
			mc_gearTab.IsGearSlotSelected = true;
			RefreshGearData(true);

			// The slot's new-gear info is cleared before its own icon and the menu's news icons
			// are refreshed, so the badges drop right away.
			_inventoryBridge?.ClearNewGearInfos(e.ItemIndex);
			item.RefreshNewsIcon();
			RefreshNewsIcons();
		}

		private void GearSetItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (GearSlotItem)e.DisplayItem;
			// Deselecting changes only the two flags; the slot filter and gear data are not
			// refreshed here.
			item.IsSelected = false;

			mc_gearTab.IsGearSlotSelected = false;
		}

		#endregion
	}
}
