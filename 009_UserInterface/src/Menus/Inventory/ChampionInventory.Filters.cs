/*
 * Runs the champion inventory menu's life cycle and touch input. On focus, stale data triggers a
 * full rebuild: a default filter is created if none exists, the list is re-queried, the grid or
 * list mode is restored, a champion is selected and scrolled into view, and the tabs are
 * refreshed. Otherwise only the icons and the 3D model are updated. Filter handlers change the
 * shared GridFilter's star order, element, level, MOBA and class criteria, skipping values that
 * would empty the inventory. They then relabel their buttons, re-query the list and reset the
 * selection. List-view handlers bind champion data to portrait items and raise the selected item
 * by 16 in list mode.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Assets;
using UserInterface.Utilities;
using UserInterface.Bridges;
using UserInterface.Bridges.Animation;
using UserInterface.Controls;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Inventory
{
	public partial class ChampionInventory : MenuBase, IFastAccess
	{
		/// <summary>
		/// Does the full rebuild only while IsDataUpToDate is false and sets it true at the end, so
		/// a later focus takes the lighter branch. The awaken tab fill, the wallet hiding and the
		/// stopping of list scrolling run on every focus.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			_animationBridge.SetCurrentRoom (RoomTypes.Inventory, true);
			if (!IsDataUpToDate) {
				// The default filter is built once, when Filter is null. It sorts by stars
				// descending first, then level, element, family, awakening and battle rating.
				// Elements is null, so no element restriction applies. Filter and GridFilter both
				// reference this new object.
				if (Filter == null) {
					GridFilter = (Filter = new ChampionFilter () {
						SortConditions = new List<ChampionFilterSortType> {
							ChampionFilterSortType.StarDesc,
							ChampionFilterSortType.LevelDesc,
							ChampionFilterSortType.Element,
							ChampionFilterSortType.FamilyAlphabet,
							ChampionFilterSortType.AwakenDesc,
							ChampionFilterSortType.BattleRatingDesc
						},
						Elements = null
					});
				}
				RefreshChampionListData();
				// If the stored display-mode flag is set and grid is not selected, one toggle
				// selects grid. If grid is already selected, it is cleared first so the toggle
				// reselects it and SwitchGridAndList runs again. In any other case the list mode
				// stays.
				if (LocalStorageManager.GetData<bool> ("INVENTORY.DISPLAY_MODE") && !btn_tabGrid.IsSelected) 
				{
					GridBtnTouchEndHandler (null, null);
				}
				else if (btn_tabGrid.IsSelected) 
				{
					btn_tabGrid.IsSelected = false;
					GridBtnTouchEndHandler (null, null);
				}

				int selectedIndex;

				// With an empty inventory the menu alerts and pops itself. It returns before
				// IsDataUpToDate is set, so the next focus rebuilds again.
				if (Champions.Count == 0)
				{
					Root.GetControl<GenericAlert> ().Alert ("I'm sorry Dave, I'm afraid I can't do that. \n(Your inventory is empty, silly goose)");
					MenuStack.Pop ();
					return;
				}
				else
				{
					// A bridge ID of -1 means no remembered champion, so the first champion in the
					// sorted list is chosen. OnPop resets the bridge ID to -1.
					if (_inventoryBridge.SelectedChampionID != -1)
					{
						SelectedChampionUniqueID = _inventoryBridge.SelectedChampionID;
					}
					else
					{
						SelectedChampionUniqueID = Champions [0].UniqueID;
					}
				}


				selectedIndex = GetSelectedChampionIndex();

				// A reserved index above 0 starts the display one item past it, clamped so the
				// start never exceeds ItemCount - 11. With 30 items and a reserved index of 25,
				// the start would be 26, which is above 19, so the list starts at 19. The index is
				// then set to -1 so it is used only once.
				if (_reservedDisplayItemIndex > 0)
				{
					if (_reservedDisplayItemIndex + 1 <= list_champions.ItemCount - 11)
					{
						list_champions.DisplayList(_reservedDisplayItemIndex + 1);
					}
					else
					{
						list_champions.DisplayList(list_champions.ItemCount - 11);
					}
					
					_reservedDisplayItemIndex = -1;
				}
				else
				{
					// Any index outside the list falls back to the first item.
					if (selectedIndex < 0 || selectedIndex >= list_champions.ItemCount)
					{
						selectedIndex = 0;
					}
					// The scroll Value moves only when the index is beyond VisibleItems. It moves
					// to the index, or is clamped to ItemCount - VisibleItems so the last page
					// stays full. With 40 items, 8 visible and index 35, Value becomes 32.
					if (selectedIndex > list_champions.VisibleItems)
					{
						if (selectedIndex > list_champions.ItemCount - list_champions.VisibleItems)
						{
							list_champions.Value = list_champions.ItemCount - list_champions.VisibleItems;
						}
						else
						{
							list_champions.Value = selectedIndex;
						}
					}

					// Uses the same 11-item clamp as the reserved case. With 30 items and index
					// 25, the display starts at 19.
					if (selectedIndex <= list_champions.ItemCount - 11)
					{
						list_champions.DisplayList(selectedIndex);
					}
					else
					{
						list_champions.DisplayList(list_champions.ItemCount - 11);
					}
				}

				list_champions.SelectedIndex = selectedIndex;

				// Battle-rating upgrade animations are off on the first focus, because isFirstTime
				// is cleared only at the end of this method.
				mc_gearTab.ShowBattleRatingUpgradeAnimation = !isFirstTime;
				mc_outfitsTab.ShowBattleRatingUpgradeAnimation = !isFirstTime;
				RefreshChampionData();
				RefreshSkillData();
				RefreshGearData(true);
				RefreshSelectedGearDisplay();

				// A param tab wins over the current tab. A param without a Tab leaves CurrentTab
				// unassigned. With no param, _currentTab is reassigned so its setter runs again.
				// The param is cleared so it is used once.
				if (_param != null)
				{
					if (_param.Tab.HasValue)
					{
						CurrentTab = _param.Tab.Value;
					}
				}
				else
				{
					CurrentTab = _currentTab;
				}
				_param = null;

				IsDataUpToDate = true;
			}
			else
			{
				// With data already current, grid mode hides the model unless the Outfits tab is
				// open. Otherwise the model is spawned again.
				RefreshNewsIcons();
				if (btn_tabGrid.IsSelected && _currentTab != InventoryTab.Outfits)
				{
					_animationBridge.UnspawnCharacterAt( 0 );
				}
				else
				{
					SpawnCharacter ();
				}
			}
							
			// The awaken tab is filled only for champions that can be awakened. The bonus is
			// requested with a second argument of 0.
			if( _currentTab == InventoryTab.Awaken )
			{
				if(SelectedChampion.CanBeAwakened)
				{
					mc_awakenTab.CanBeAwakened = true;
					mc_awakenTab.Awakened = false;
					mc_awakenTab.ChampionVO = SelectedChampion;
					mc_awakenTab.AwakenedVO = _inventoryBridge.GetAwakenedChampion(SelectedChampion);
					mc_awakenTab.HasEnoughMaterials = _inventoryBridge.GetAwakeningHasEnoughMaterials(SelectedChampion.HeroID);
					mc_awakenTab.ListMaterials.ItemCount = _inventoryBridge.GetAwakeningMaterialCount(SelectedChampion.HeroID);
					mc_awakenTab.DisplayAwakeningBonus( _inventoryBridge.GetAwakeningBonus( SelectedChampion.HeroID, 0 ), SelectedChampion.Element);
				}
			}

			// Hide FreemiumBar wallet button
			Root.GetControl<FreemiumBar> ().ButtonWallet.Visible = false;
		
			// Cleared here so that only the first focus counts as the first time.
			isFirstTime = false;
			
			// Play Vo
			PlayVo = true;
			
			// Stop the slide
			list_champions.StopAnimateToValue ();
			list_champions.StopThrowEffect ();
			list_champions.StopToNearest ();
		}
		
		/// <summary>
		/// Plays a selected animation on model slot 0 when another menu takes focus.
		/// </summary>
		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
			_animationBridge.PlayAnimationAt( MorphemeMessage.CH_Selected_2, 0 );
		}

		/// <summary>
		/// Tears down the model, gear-set effects, room state, list interactions and new tags.
		/// Setting the bridge selection to -1 makes the next open start at the first champion.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			_animationBridge.UnspawnCharacterAt( 0 );
			mc_gearTab.ClearGearSetEffects();
			_animationBridge.SetCurrentRoom (RoomTypes.Inventory, false);
			list_champions.ClearInteractions ();
			_inventoryBridge.RemoveAllNewTags();
			_inventoryBridge.SelectedChampionID = -1;
			this._gamepadComponent = null;
		}
		
		/// <summary>
		/// At max level the cheat requests max XP; otherwise it requests max level. Both paths
		/// finish in OnDebugHeroTransactionHandler, which ends the throbber transaction begun here
		/// under the same name.
		/// </summary>
		private void PowerUpCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction");
			if (this.SelectedChampion.MaxLevel == this.SelectedChampion.Level)
			{
				this._inventoryBridge.Profile.Debug_HeroAction(this.SelectedChampion.UniqueID, DebugHeroAction.MaxXP, new Action<bool>(this.OnDebugHeroTransactionHandler));
			}
			else
			{
				this._inventoryBridge.DebugChampionMaxLevelRequest(this.SelectedChampion, new Action<bool>(this.OnDebugHeroTransactionHandler));
			}
		}

		
		private void EvolveCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("CheatHeroTransaction");
			this._inventoryBridge.Profile.Debug_HeroAction(this.SelectedChampion.UniqueID, DebugHeroAction.MaxStar, new Action<bool>(this.OnDebugHeroTransactionHandler));
		}
		
		/// <summary>
		/// Refreshes the champion and ends the transaction whatever the result is. The name must
		/// match the one passed to TransactionBegin, or the throbber stays open.
		/// </summary>
		private void OnDebugHeroTransactionHandler(bool result)
		{
			RefreshChampionData();
			Root.GetControl<Throbber>().TransactionEnd("CheatHeroTransaction");
		}
		
		/// <summary>
		/// Only touches on the model hit zone reach the gamepad component. The stage position is
		/// divided by the stage size, so a touch inside the stage gives coordinates between 0 and
		/// 1.
		/// </summary>
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.Target != this.mc_modelHitzone)
			{
				return;
			}
			this._gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, false);
		}

		/// <summary>
		/// Swaps StarDesc and Star and inserts the new one at the front, so star order becomes the
		/// primary sort key. If neither is present, nothing changes. The icon shows DOWN only while
		/// StarDesc is present.
		/// </summary>
		private void StarFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (GridFilter.SortConditions.Contains(ChampionFilterSortType.StarDesc))
			{
				GridFilter.SortConditions.Remove(ChampionFilterSortType.StarDesc);
				GridFilter.SortConditions.Insert(0, ChampionFilterSortType.Star);
			}
			else
			{
				if (GridFilter.SortConditions.Contains(ChampionFilterSortType.Star))
				{
					GridFilter.SortConditions.Remove(ChampionFilterSortType.Star);
					GridFilter.SortConditions.Insert(0, ChampionFilterSortType.StarDesc);
				}
			}

			btn_starFilter.AssetIcon.Img = GridFilter.SortConditions.Contains (ChampionFilterSortType.StarDesc) ? Assets.menuHeroInventory.icon_btn_starsDOWN : Assets.menuHeroInventory.icon_btn_starsUP;
			btn_starFilter.UpdateAlign ();
			RefreshMobaFilter ();
			RefreshChampionListData();
			ResetSelectedChampion();
		}
		
		/// <summary>
		/// Cycles the element criterion through elementFilterDomain, skipping elements that match
		/// no champion. From "all" (null) it starts at Neutral and advances while the filtered
		/// inventory is empty, stopping at the domain's last entry. From a set element it advances
		/// from that element's index and stops at the first non-empty one or at None. Landing on
		/// None returns to "all". For example, if Fire is set, Water matches nothing and Nature
		/// matches some champions, the result is Nature.
		/// </summary>
		private void ElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (GridFilter.Elements == null)
			{
				GridFilter.Elements = new [] { Element.Neutral };
				int filterDomainIndex = 0;
				while (_inventoryBridge.GetInventory (Filter).Count == 0 && filterDomainIndex < elementFilterDomain.Length - 1)
				{
					++filterDomainIndex;
					Filter.Elements [0] = elementFilterDomain [filterDomainIndex];
				}

				if (Filter.Elements [0] == Element.None)
				{
					Filter.Elements = null;
				}
			}
			else
			{
				int filterDomainIndex = elementFilterDomain.IndexOf(GridFilter.Elements[0]);
				while (GridFilter.Elements [0] != Element.None)
				{
					++filterDomainIndex;
					GridFilter.Elements [0] = elementFilterDomain [filterDomainIndex];
					if (_inventoryBridge.GetInventory (GridFilter).Count > 0)
					{
						break;
					}
				} 
				if (GridFilter.Elements [0] == Element.None)
				{
					GridFilter.Elements = null;
				}
			}

			// The button icon and label follow the resulting criterion. Neutral uses a common icon
			// scaled to 0.7.
			if (GridFilter.Elements == null)
			{
				btn_elementFilter.AddIcon(Assets.uiThrobber.loader_all_on);
				btn_elementFilter.Textfield.StringID = "menu.common_element_all";
			}
			else
			{
				switch (GridFilter.Elements[0])
				{
				case Element.Fire:
					btn_elementFilter.AddIcon(Assets.uiThrobber.loader_fire_on);
					btn_elementFilter.Textfield.StringID = "menu.common_element_fire";
					break;
				case Element.Water:
					btn_elementFilter.AddIcon(Assets.uiThrobber.loader_water_on);
					btn_elementFilter.Textfield.StringID = "menu.common_element_water";
					break;
				case Element.Nature:
					btn_elementFilter.AddIcon(Assets.uiThrobber.loader_nature_on);
					btn_elementFilter.Textfield.StringID = "menu.common_element_nature";
					break;
				case Element.Light:
					btn_elementFilter.AddIcon(Assets.uiThrobber.loader_light_on);
					btn_elementFilter.Textfield.StringID = "menu.common_element_light";
					break;
				case Element.Dark:
					btn_elementFilter.AddIcon(Assets.uiThrobber.loader_dark_on);
					btn_elementFilter.Textfield.StringID = "menu.common_element_dark";
					break;
				case Element.Neutral:
					btn_elementFilter.AddIcon(Assets.commonIcons.icon_element_neutral);
					btn_elementFilter.AssetIcon.ScaleX = 0.7f;
					btn_elementFilter.AssetIcon.ScaleY = 0.7f;
					btn_elementFilter.Textfield.StringID = "menu.common_element_neutral";
					break;
				}
			}
			// Every filter change ends the same way: MOBA availability is rechecked, the list is
			// re-queried and the selection is reset.
			RefreshMobaFilter();
			btn_elementFilter.UpdateAlign();
			RefreshChampionListData();
			ResetSelectedChampion();
		}

		/// <summary>
		/// Cycles the level criterion: null (all), then true (max only), then false (not max), then
		/// null again. States whose filtered inventory is empty are skipped by advancing again.
		/// </summary>
		private void LevelFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!GridFilter.OnlyMaxLevel.HasValue)
			{
				GridFilter.OnlyMaxLevel = true;
			}
			else if (GridFilter.OnlyMaxLevel.Value == true)
			{
				GridFilter.OnlyMaxLevel = false;
			}
			else
			{
				GridFilter.OnlyMaxLevel = null;
			}

			while (_inventoryBridge.GetInventory (GridFilter).Count == 0)
			{
				if (!GridFilter.OnlyMaxLevel.HasValue)
				{
					GridFilter.OnlyMaxLevel = true;
				}
				else if (GridFilter.OnlyMaxLevel.Value == true)
				{
					GridFilter.OnlyMaxLevel = false;
				}
				else
				{
					GridFilter.OnlyMaxLevel = null;
				}
			}

			if (!GridFilter.OnlyMaxLevel.HasValue)
			{
				btn_levelFilter.Textfield.StringID = "menu.champions_grid_filter_level_all";
			}
			else if (GridFilter.OnlyMaxLevel.Value == true)
			{
				btn_levelFilter.Textfield.StringID = "menu.champions_grid_filter_level_max_only";
			}
			else
			{
				btn_levelFilter.Textfield.StringID = "menu.champions_grid_filter_level_no_max";
			}

			RefreshMobaFilter ();
			RefreshChampionListData();
			ResetSelectedChampion();
		}

		/// <summary>
		/// Toggles the MOBA criterion between null and true only. It does not call
		/// RefreshMobaFilter, because that check only runs while the criterion is null.
		/// </summary>
		private void MobaFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!GridFilter.MOBACompatible.HasValue)
			{
				GridFilter.MOBACompatible = true;
			}
			else
			{
				GridFilter.MOBACompatible = null;
			}

			if (!GridFilter.MOBACompatible.HasValue)
			{
				btn_mobaFilter.Textfield.StringID = "menu.champions_grid_filter_mode_all";
			}
			else if (GridFilter.MOBACompatible.Value == true)
			{
				btn_mobaFilter.Textfield.StringID = "menu.champions_grid_filter_mode_moba";
			}
			else
			{
				btn_mobaFilter.Textfield.StringID = "menu.champions_grid_filter_mode_no_moba";
			}

			RefreshChampionListData();
			ResetSelectedChampion();
		}

		/// <summary>
		/// While the MOBA criterion is null, it is briefly set to true to count champions matching
		/// it together with the other criteria. The button is enabled only if that count is above
		/// 0, and the criterion is then restored to null.
		/// </summary>
		private void RefreshMobaFilter()
		{
			if (!GridFilter.MOBACompatible.HasValue)
			{
				GridFilter.MOBACompatible = true;
				btn_mobaFilter.MouseEnabled = this._inventoryBridge.GetInventory(this.GridFilter).Count > 0;
				GridFilter.MOBACompatible = null;
			}
		}

		/// <summary>
		/// Cycles the class criterion through classFilterDomain in the same way as the element
		/// filter, starting at Neutral. Unknown plays the role of None and maps back to null,
		/// meaning all classes.
		/// </summary>
		private void ClassFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!GridFilter.Role.HasValue)
			{
				GridFilter.Role = CharacterComponent.CharClass.Neutral;
				int filterDomainIndex = classFilterDomain.IndexOf(Filter.Role.Value);
				while (_inventoryBridge.GetInventory (Filter).Count == 0 && filterDomainIndex < classFilterDomain.Length - 1)
				{
					++filterDomainIndex;
					Filter.Role = classFilterDomain [filterDomainIndex];
				}

				if(this.Filter.Role == Game.CharacterComponent.CharClass.Unknown)
				{
					this.Filter.Role = null;
				}
			}
			else
			{
				int filterDomainIndex = classFilterDomain.IndexOf(GridFilter.Role.Value);
				while (GridFilter.Role != Game.CharacterComponent.CharClass.Unknown)
				{
					++filterDomainIndex;
					GridFilter.Role = classFilterDomain [filterDomainIndex];
					if (_inventoryBridge.GetInventory (GridFilter).Count > 0)
					{
						break;
					}
				}
				if (GridFilter.Role == Game.CharacterComponent.CharClass.Unknown)
				{
					GridFilter.Role = null;
				}
			}

			if (!GridFilter.Role.HasValue)
			{
				btn_classFilter.Textfield.StringID = "menu.champions_grid_filter_class_all";
			}
			else
			{
				// The label ID is built from the role's lowercased name, so a role whose ToString
				// is X gives "menu.roles_x".
				btn_classFilter.Textfield.StringID = "menu.roles_" + GridFilter.Role.ToString().ToLower();
			}
			btn_elementFilter.UpdateAlign();
			RefreshMobaFilter();
			RefreshChampionListData();
			ResetSelectedChampion();
		}

		/// <summary>
		/// Clears every criterion and resets each label to "all" and the star icon to descending.
		/// If ascending Star was active, it is replaced by StarDesc appended at the end of the sort
		/// conditions.
		/// </summary>
		private void FilterResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GridFilter.Elements = null;
			btn_elementFilter.Textfield.StringID = "menu.common_element_all";
			btn_elementFilter.AddIcon(Assets.uiThrobber.loader_all_on);
			btn_elementFilter.UpdateAlign();

			GridFilter.OnlyMaxLevel = null;
			btn_levelFilter.Textfield.StringID = "menu.champions_grid_filter_level_all";

			btn_starFilter.AssetIcon.Img = Assets.menuHeroInventory.icon_btn_starsDOWN;
			btn_starFilter.UpdateAlign ();

			GridFilter.MOBACompatible = null;
			btn_mobaFilter.Textfield.StringID = "menu.champions_grid_filter_mode_all";

			GridFilter.Role = null;
			btn_classFilter.Textfield.StringID = "menu.champions_grid_filter_class_all";

			if (GridFilter.SortConditions.Contains(ChampionFilterSortType.Star)) {
				GridFilter.SortConditions.Remove(ChampionFilterSortType.Star);
				GridFilter.SortConditions.Add(ChampionFilterSortType.StarDesc);
			}
			RefreshMobaFilter();
			RefreshChampionListData();
			ResetSelectedChampion();
		}

		/// <summary>
		/// Closes the gear-set panel before pushing the collection book. The book opens on its
		/// outfits page when the Outfits tab is active.
		/// </summary>
		private void CollectionBookTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GearSetCloseTouchEndHandler (null, null);
			MenuStack.Push(typeof(CollectionBook), new CollectionBookParam() { CollectionBookTab = _currentTab == InventoryTab.Outfits ? CollectionBookTab.Outfits : CollectionBookTab.Champions });
		}

		private void SkillsTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Skills;
		}

		private void StatsTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Stats;
		}

		private void GearTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Gear;
		}

		private void AwakenTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Awaken;
		}

		private void RatingTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Rating;
		}

		private void OutfitsTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentTab = InventoryTab.Outfits;
		}

		/// <summary>
		/// Flips grid and makes list the opposite. The selected button stops taking input, so only
		/// the other one can be tapped.
		/// </summary>
		private void GridBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			btn_tabGrid.IsSelected = !btn_tabGrid.IsSelected;
			btn_tabList.IsSelected = !btn_tabGrid.IsSelected;
			btn_tabGrid.MouseEnabled = btn_tabList.IsSelected;
			btn_tabList.MouseEnabled = !btn_tabList.IsSelected;
			SwitchGridAndList();
		}

		/// <summary>
		/// Binds a champion to the portrait at the item's index. ElementAtOrDefault returns null
		/// past the end of the list, and the method then returns without binding. In list mode the
		/// selected item's content is raised by 16.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO championVO = Champions.ElementAtOrDefault(e.ItemIndex);
			ChampionInventoryChampionPortraitItem item = (ChampionInventoryChampionPortraitItem)e.DisplayItem;
			if (Root == null || item == null || championVO == null)
			{
				return;
			}
			item.SfxTouchEnd = null;
			item.IsLocked = championVO.IsLocked;
			item.IsLending = championVO.IsLending;
			item.ChampionVO = championVO;
			item.IsMainSelected = list_champions.SelectedIndex == e.ItemIndex;
			
			if (btn_tabList.IsSelected)
				item.Content.Y = item.IsMainSelected ? -16 : 0;
			
			item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(championVO);
		}
		/// <summary>
		/// A tap on the already-selected item is ignored, with no sound and no refresh.
		/// </summary>
		private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if (list_champions.SelectedIndex == e.ItemIndex)
			{
				return;
			}
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
			ChampionsItemTapHandler (e);
		}

		/// <summary>
		/// Stores the selection both locally and in the bridge, which OnFocusIn reads to restore
		/// it. The tabs receive the new battle rating with the upgrade animation off.
		/// </summary>
		private void ChampionsItemTapHandler(ListViewItemEventArgs e)
		{
			ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
			SelectedChampionUniqueID = item.UniqueID;
			_inventoryBridge.SelectedChampionID = item.UniqueID;
			
			mc_gearTab.ShowBattleRatingUpgradeAnimation = false;
			mc_gearTab.ChampionBattleRating = item.ChampionVO.BattleRating;
			mc_outfitsTab.ShowBattleRatingUpgradeAnimation = false;
			mc_outfitsTab.ChampionBattleRating = item.ChampionVO.BattleRating;
			RefreshChampionData();
			RefreshGearData(true);
			ClearSelectedGear();
		}

		/// <summary>
		/// The selected item rises by 16, tweened over 250 while data is current in list mode and
		/// set directly during a rebuild. Other items go back to 0 the same way.
		/// </summary>
		private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionInventoryChampionPortraitItem item = (ChampionInventoryChampionPortraitItem)e.DisplayItem;
			if (item != null)
			{
				if (list_champions.SelectedIndex == e.ItemIndex)
				{
					item.IsMainSelected = true;
					if (btn_tabList.IsSelected)
					{
						if (IsDataUpToDate)
						{
							TweenMax.To(item.Content, 250, new { y = -16 });
							TweenMax.To(item.IconHolder, 250, new { y = item.IconHolderY - 16f });
						}
						else
						{
							item.Content.Y = -16f;
							item.IconHolder.Y = item.IconHolderY - 16f;
						}
					}
					else
					{
						item.Content.Y = 0;
						item.IconHolder.Y = item.IconHolderY;
					}
					
					// A champion that cannot be used in combat disables the gear button and halves
					// its alpha. If the gear tab is open, the view switches to Skills.
					btn_gear.Enable = btn_gear.MouseEnabled = item.ChampionVO.CanBeUsedInCombat;
					btn_gear.Alpha = item.ChampionVO.CanBeUsedInCombat ? 1f : 0.5f;
					
					if (btn_gear.IsSelected && !item.ChampionVO.CanBeUsedInCombat) {
						CurrentTab = InventoryTab.Skills;
						CurrentTab = InventoryTab.Skills;
					}
				}
				else
				{
					item.IsMainSelected = false;
					if (IsDataUpToDate && btn_tabList.IsSelected)
					{
						TweenMax.To(item.Content, 250, new { y = 0 });
						TweenMax.To(item.IconHolder, 250, new { y = item.IconHolderY });
					}
					else
					{
						item.Content.Y = 0;
						item.IconHolder.Y = item.IconHolderY;
					}
				}
				
				item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(item.ChampionVO);
			}			
			// The outfits tab reloads only when its champion reference differs from the current
			// selection.
			if (_currentTab == InventoryTab.Outfits && !ReferenceEquals(mc_outfitsTab.SelectedChampionVO, SelectedChampion))
			{
				// Refresh Outfit Tab
				mc_outfitsTab.SelectedChampionVO = SelectedChampion;
				mc_outfitsTab.RefreshData();
			}
		}

		private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			_animationBridge.PlayAnimationAt(MorphemeMessage.CH_Selected_1, 0);
		}

		/// <summary>
		/// A horizontal drag rotates the model in slot 0 by the X delta.
		/// </summary>
		private void ModelTouchMoveHandler(Vector2 deltaPos)
		{
			_animationBridge.RotatePositionAt(0, deltaPos.X);
		}

		/// <summary>
		/// Shows the option popup for the selected champion. Its close callback may send option
		/// updates, and its unsummon callback goes to OptionPopUpUnsummon.
		/// </summary>
		private void OptionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (SelectedChampion != null)
			{
				ChampionOptionPopUp popup = new ChampionOptionPopUp ();
				popup.ChampionVO = SelectedChampion;
				popup.OnClosedCallback = OptionPopUpClosedHandler;
				popup.UnsummonCallback = OptionPopUpUnsummon;
				Root.LayerPopUps.AddChild(popup);
				popup.Show();
			}
		}

		private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Later checks overwrite earlier ones, so if several tab buttons are selected, the
			// last in this order wins. With none selected, hintTab stays empty.
			string hintTab = "";
			if (btn_gear.IsSelected)
			{
				hintTab = "gear";
			}
			if (btn_awaken.IsSelected)
			{
				hintTab = "awaken";
			}
			if (btn_skills.IsSelected)
			{
				hintTab = "skills";
			}
			if (btn_stats.IsSelected)
			{
				hintTab = "infos";
			}
			if (btn_outfits.IsSelected)
			{
				hintTab = "outfits";
			}
			HintParams param = new HintParams(hintTab);
			MenuStack.Push(typeof(Hints), param);
		}

		/// <summary>
		/// Results are ordered lock, rep, lending. An update is sent only if at least one value
		/// differs from the champion's current state, and a throbber transaction is begun for it.
		/// </summary>
		private void OptionPopUpClosedHandler(List<bool> results)
		{
			if (Root == null)
				return;
			
			if (SelectedChampion != null)
			{
				bool lockCheck = results[0];
				bool repCheck = results[1];
				bool lendingCheck = results[2];
				if ((SelectedChampion.IsLocked != lockCheck || SelectedChampion.IsRep != repCheck || SelectedChampion.IsLending != lendingCheck))
				{
					Root.GetControl<Throbber>().TransactionBegin("InventoryUpdateChampionOptions");
					_inventoryBridge.UpdateChampionOptions(SelectedChampion.UniqueID, lockCheck, repCheck, lendingCheck, ChampionUpdateCallback);
				}
			}
		}
	}
}
