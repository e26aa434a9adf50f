/*
 * Refreshes the champion inventory menu after selection, tab or data changes: champion portraits,
 * red-dot indicators, gear lists and comparisons, tab visibility, the 3D character preview and the
 * currency bar for outfits. Most methods read shared state, chiefly SelectedChampion, _currentTab,
 * the mc_gearTab lists and _previewSkinData, and push results into controls or through
 * _inventoryBridge and _animationBridge. DisplayTab sets tab visibility, may respawn the
 * character, then refreshes red dots, so those dots always reflect the tab just shown.
 * UpdateSelectedGear, UpdateOutfit and SelectChampion are the public entry points that re-fetch
 * data and re-run these refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using FlashMovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using FlashSprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using MathEx = System.Math;

namespace UserInterface.Menus.Inventory
{
	public partial class ChampionInventory : MenuBase
	{
		#region METHODS
		/// <summary>
		/// Does nothing without a selected champion. The portrait holding the selected champion's
		/// UniqueID gets the current SelectedChampion object, so it shows freshly fetched data.
		/// Every portrait then has its upgradable flag recomputed.
		/// </summary>
		private void RefreshChampionPortraitIcons()
		{
			if (SelectedChampion != null)
			{
				foreach (ChampionInventoryChampionPortraitItem championPortrait in list_champions.GetAllDisplayItems())
				{
					if (championPortrait.ChampionVO?.UniqueID == SelectedChampion.UniqueID)
					{
						championPortrait.ChampionVO = SelectedChampion;
					}
					championPortrait.IsUpgradable = _inventoryBridge.IsChampionUpgradable(championPortrait.ChampionVO);
				}
			}
		}

		private void RefreshSkillData()
		{
			// Looks up the skill by the skills list's selected index; on a missing key the tab
			// keeps its previous SkillVO.
			if (SelectedChampion.Skills.TryGetValue(mc_skillsTab.ListSkills.SelectedIndex, out SkillVO value))
			{
				mc_skillsTab.SkillVO = value;
			}
		}

		/// <summary>
		/// hardRefresh is passed to ResetListOnItemSet before ItemCount is set, so it must be
		/// assigned first to affect how the list rebuilds.
		/// </summary>
		private void RefreshGearData(bool hardRefresh = true)
		{
			int gearInventoryCount = _inventoryBridge.GetGearInventoryCount(mc_gearTab.GearFilter);
			mc_gearTab.ListGearInventory.ResetListOnItemSet = hardRefresh;
			mc_gearTab.ListGearInventory.ItemCount = gearInventoryCount;
			// The small vertical nudge is only applied when the filtered list has items.
			if (mc_gearTab.ListGearInventory.ItemCount > 0)
			{
				mc_gearTab.ListGearInventory.MoveItemsBy(new Vector2(0f, -0.01f));
			}
			// The gear set list and gear type list always get the fixed counts 6 and 22, whatever
			// the filter.
			mc_gearTab.ListGearSet.ItemCount = 6;
			mc_gearTab.ListGearTypes.ItemCount = 22;
			// The counter uses the unfiltered total (null filter) over the maximum, while the list
			// above shows only the filtered count.
			mc_gearTab.UpdateInventoryCount(_inventoryBridge.GetGearInventoryCount(null) + "/" + _inventoryBridge.GetGearMaxInventory());
			if (SelectedChampion != null)
			{
				// Active set effects are always applied; recommended gear is refreshed only when
				// the profile chain yields a list.
				List<GearSetEffect> championActiveGearSetEffects = _inventoryBridge.GetChampionActiveGearSetEffects(SelectedChampion.UniqueID);
				List<GearSetEffect> gearEffectByTypes = Root?.Profile?.GetGearEffectByTypes(SelectedChampion.RecommendedGear);
				mc_gearTab.ApplyGearSetEffects(championActiveGearSetEffects);
				if (gearEffectByTypes != null)
				{
					mc_gearTab.RefreshRecommendedGear(gearEffectByTypes);
				}
			}
			RefreshNewsIcons();
		}

		private void RefreshSelectedGearDisplay()
		{
			// GetGearSetSelectedGear is called again on assignment, so it reads the same list
			// selection each time.
			if (GetGearSetSelectedGear() != null)
			{
				mc_gearTab.UIEquippedGear.GearVO = GetGearSetSelectedGear();
				mc_gearTab.UIEquippedGear.RefreshNewsIcons(null);
				mc_gearTab.UIEquippedGear.Show();
			}
			else
			{
				mc_gearTab.UIEquippedGear.Hide();
			}
			if (GetInventorySelectedGear() != null)
			{
				// Default main-stat color, reset on every call before any comparison can override
				// it.
				mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 15396086u;
				mc_gearTab.UIInventoryGear.GearVO = GetInventorySelectedGear();
				mc_gearTab.UIInventoryGear.RefreshNewsIcons(SelectedChampion);
				mc_gearTab.UIInventoryGear.Show();
				mc_gearTab.ButtonSell.MouseEnabled = true;
				// Colors are only compared when both panels hold gear whose main stat is of the
				// same type; otherwise the default color set above stays.
				if (GetGearSetSelectedGear() != null && mc_gearTab.UIEquippedGear.GearVO.MainStats.Type == mc_gearTab.UIInventoryGear.GearVO.MainStats.Type)
				{
					// Equipped value higher gives one color, lower gives another, and equal keeps
					// the default.
					if (mc_gearTab.UIEquippedGear.GearVO.MainStats.Value > mc_gearTab.UIInventoryGear.GearVO.MainStats.Value)
					{
						mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 16135477u;
					}
					else if (mc_gearTab.UIEquippedGear.GearVO.MainStats.Value < mc_gearTab.UIInventoryGear.GearVO.MainStats.Value)
					{
						mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 6683171u;
					}
				}
			}
			else
			{
				// Selling needs an inventory selection, so the sell button is disabled along with
				// the hidden panel.
				mc_gearTab.UIInventoryGear.Hide();
				mc_gearTab.ButtonSell.MouseEnabled = false;
			}
		}

		private void ClearSelectedGear()
		{
			mc_gearTab.IsGearSlotSelected = false;
			// Both lists are reset to their invalid index, which the two Get...SelectedGear
			// methods treat as no selection because it is below zero.
			mc_gearTab.ListGearSet.SelectedIndex = ListView.INVALID_INDEX;
			mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
			mc_gearTab.UIEquippedGear.Hide();
			mc_gearTab.UIInventoryGear.Hide();
		}

		private void RefreshNewsIcons()
		{
			if (SelectedChampion != null)
			{
				// The gear dot needs both available gear and a champion usable in combat.
				btn_gear.ShowRedDot = (_inventoryBridge.HasAvailableGears(SelectedChampion) && SelectedChampion.CanBeUsedInCombat);
				btn_stats.ShowRedDot = (_inventoryBridge.HasEnoughPowerUpMaterials(SelectedChampion) || _inventoryBridge.HasEnoughEvolutionMaterials(SelectedChampion));
				btn_awaken.ShowRedDot = _inventoryBridge.HasEnoughAwakenMaterials(SelectedChampion);
				// Buttons inside a tab show a red dot only while that tab is current; the tab
				// buttons above ignore the current tab.
				mc_statsTab.ButtonPowerUp.ShowRedDot = (_currentTab == InventoryTab.Stats && _inventoryBridge.HasEnoughPowerUpMaterials(SelectedChampion));
				mc_statsTab.ButtonEvolve.ShowRedDot = (_currentTab == InventoryTab.Stats && _inventoryBridge.HasEnoughEvolutionMaterials(SelectedChampion));
				mc_awakenTab.ButtonAwaken.ShowRedDot = (_currentTab == InventoryTab.Awaken && _inventoryBridge.HasEnoughAwakenMaterials(SelectedChampion));
			}
			// Runs even with no selected champion, unlike RefreshChampionPortraitIcons.
			foreach (ChampionInventoryChampionPortraitItem championPortrait in list_champions.GetAllDisplayItems())
			{
				championPortrait.IsUpgradable = _inventoryBridge.IsChampionUpgradable(championPortrait.ChampionVO);
			}
		}

		private void DisplayTab(bool doRespawn)
		{
			TrackingBridgeRef.FocusTab((int)CurrentTab);
			btn_option.Visible = (CurrentTab != InventoryTab.Gear);
			mc_infosTab.Visible = (_currentTab == InventoryTab.Rating || _currentTab == InventoryTab.Stats);
			// Each chained assignment sets the tab button's selected state and the panel's
			// visibility to the same value, so exactly the panel for _currentTab is shown.
			mc_skillsTab.Visible = (btn_skills.IsSelected = (_currentTab == InventoryTab.Skills));
			mc_statsTab.Visible = (btn_stats.IsSelected = (_currentTab == InventoryTab.Stats));
			mc_gearTab.Visible = (btn_gear.IsSelected = (_currentTab == InventoryTab.Gear));
			mc_awakenTab.Visible = (btn_awaken.IsSelected = (_currentTab == InventoryTab.Awaken));
			mc_ratingTab.Visible = (btn_rating.IsSelected = (_currentTab == InventoryTab.Rating));
			mc_outfitsTab.Visible = (btn_outfits.IsSelected = (_currentTab == InventoryTab.Outfits));
			// Reads btn_rating.IsSelected just set above, so it must stay after the tab
			// assignments.
			btn_hint.Visible = !btn_rating.IsSelected;
			if (doRespawn)
			{
				SpawnCharacter();
			}
			// Called after the tab flags are set because the in-tab red dots depend on
			// _currentTab.
			RefreshNewsIcons();
			Mockup = "dh6_heroes_select_" + CurrentTab.ToString().ToLower() + ".png";

			if (mc_infosTab.Visible)
			{
				mc_infosTab.Animate();
			}
			if (mc_statsTab.Visible)
			{
				mc_statsTab.Animate();
			}
			if (mc_skillsTab.Visible)
			{
				mc_skillsTab.Animate();
			}
			if (mc_awakenTab.Visible)
			{
				mc_awakenTab.Animate();
			}
			if (mc_ratingTab.Visible)
			{
				mc_ratingTab.Animate();
			}
			if (mc_gearTab.Visible)
			{
				mc_gearTab.Animate();
			}
				
			if (mc_outfitsTab.Visible)
			{
				// The outfits tab receives the selected champion before RefreshData, which reads
				// it.
				mc_outfitsTab.SelectedChampionVO = SelectedChampion;
				mc_outfitsTab.RefreshData();
				mc_outfitsTab.Animate();
			}
		}

		private async void SpawnCharacter()
		{
			// With no champion or HeroID, or in grid view outside the Outfits tab, nothing is
			// spawned; the logo shows only when grid view is off.
			if (SelectedChampion == null || SelectedChampion.HeroID == null || (btn_tabGrid.IsSelected && _currentTab != InventoryTab.Outfits))
			{
				mc_speciaLogo.Visible = !btn_tabGrid.IsSelected;
				return;
			}
			// The family is the HeroID text before the first underscore, e.g. "abc_02" gives
			// "abc"; an ID without underscores is used whole.
			string heroFamily = SelectedChampion.HeroID.Split('_')[0];
			if ((heroFamily == "maishiranui" || heroFamily == "kyokusanagi") && !btn_tabGrid.IsSelected)
			{
				mc_speciaLogo.Img = menuHeroInventory.logo_snk;
				mc_speciaLogo.Visible = true;
			}
			else
			{
				if (SelectedChampion.Saga == Saga.RB)
				{
					mc_speciaLogo.Img = menuSaga.saga_logo;
					mc_speciaLogo.Visible = true;
				}
				else
				{
					mc_speciaLogo.Visible = false;
				}
			}
			OutfitDef champOutfit = SelectedChampion.Outfit;
			string outfitId = null;
			int? outfitLevel = null;
			// On the Outfits tab the previewed outfit wins. It is looked up among the profile's
			// outfits unlocked for the champion's element, and level 1 is used when none matches.
			// With no preview, outfitId and outfitLevel stay null.
			if (_currentTab == InventoryTab.Outfits)
			{
				if (_previewSkinData != null)
				{
					outfitId = _previewSkinData.OutfitID;
					champOutfit = _inventoryBridge.Profile.Outfits.Find((OutfitDef x) => x.OutfitID == outfitId && x.IsUnlocked(SelectedChampion.Element));
					if (champOutfit != null)
					{
						outfitLevel = champOutfit.GetLevel(SelectedChampion.Element);
					}
					else
					{
						outfitLevel = 1;
					}
				}
			}
			else if (champOutfit != null)
			{
				outfitId = champOutfit.OutfitID;
				outfitLevel = champOutfit.GetLevel(SelectedChampion.Element);
			}
			// On the Awaken tab an unawakened champion that can awaken is shown as its awakened
			// form, looked up by UniqueID.
			if (_currentTab == InventoryTab.Awaken && !SelectedChampion.Awakened && SelectedChampion.CanBeAwakened)
			{
				// PlayVo chooses the toast message over idle for the spawned character.
				_animationBridge.SpawnCharacterAt(_inventoryBridge.GetAwakenedChampion(SelectedChampion.UniqueID)?.HeroID, 0, (!PlayVo) ? MorphemeMessage.OnIdle : MorphemeMessage.OnToast, outfitId, outfitLevel);
			}
			else
			{
				_animationBridge.SpawnCharacterAt(SelectedChampion.HeroID, 0, (!PlayVo) ? MorphemeMessage.OnIdle : MorphemeMessage.OnToast, outfitId, outfitLevel);
			}
			string universeVfxPath = SelectedChampion.GetUniverseVfxPath();
			// The background effect is respawned only when the universe path changes.
			// BackgroundVFXPath is stored before the await, so a call arriving during the await
			// sees the new path and skips.
			if (universeVfxPath != BackgroundVFXPath)
			{
				BackgroundVFXPath = universeVfxPath;
				await _animationBridge.SpawnPooledVFXAt(1, universeVfxPath, null, null);
			}
		}

		private GearVO GetGearSetSelectedGear()
		{
			// A negative index means no gear slot is selected.
			if (mc_gearTab.ListGearSet.SelectedIndex < 0)
			{
				return null;
			}
			return (mc_gearTab.ListGearSet.GetItemByDataIndex(mc_gearTab.ListGearSet.SelectedIndex) as GearItem).GearVO;
		}

		private GearVO GetInventorySelectedGear()
		{
			if (mc_gearTab.ListGearInventory.SelectedIndex < 0)
			{
				return null;
			}
			GearVO result = null;
			// The displayed list item is used when it is a GearItem. Otherwise the gear is fetched
			// from the bridge's sorted, filtered list, but only for an index inside ItemCount,
			// else null.
			if ((mc_gearTab.ListGearInventory.GetItemByDataIndex(mc_gearTab.ListGearInventory.SelectedIndex) is GearItem gearItem))
			{
				result = gearItem.GearVO;
			}
			else if (mc_gearTab.ListGearInventory.SelectedIndex > -1 && mc_gearTab.ListGearInventory.ItemCount > mc_gearTab.ListGearInventory.SelectedIndex)
			{
				result = _inventoryBridge.GetGearFromSortedList(mc_gearTab.ListGearInventory.SelectedIndex, mc_gearTab.GearFilter);
			}
			return result;
		}

		private void RefreshGearTypeDisplay()
		{
			// With no set filter the text prompts for a set and shows the inventory count over
			// capacity. A chosen set shows its description and an empty space text.
			if (mc_gearTab.GearFilter.GearSetType == GearSetData.Type.NONE)
			{
				mc_gearTab.SelectedSetText = "Select a Gear Set";
				mc_gearTab.GearInventorySpace = mc_gearTab.ListGearInventory.ItemCount + "/" + _inventoryBridge.GetGearCapacity();
			}
			else
			{
				mc_gearTab.SelectedSetText = _inventoryBridge.GetGearSetTypeDescription(mc_gearTab.GearFilter.GearSetType);
				mc_gearTab.GearInventorySpace = "";
			}
		}

		public void UpdateSelectedGear(GearVO gearVo)
		{
			// Visible panels re-fetch their gear by UniqueID so they show current stats after a
			// change.
			if (mc_gearTab.UIEquippedGear != null && mc_gearTab.UIEquippedGear.Visible && mc_gearTab.UIEquippedGear.GearVO != null)
			{
				mc_gearTab.UIEquippedGear.GearVO = _inventoryBridge.GetGearFromUniqueID(mc_gearTab.UIEquippedGear.GearVO.UniqueID, null);
			}
			if (mc_gearTab.UIInventoryGear != null && mc_gearTab.UIInventoryGear.Visible && mc_gearTab.UIInventoryGear.GearVO != null)
			{
				mc_gearTab.UIInventoryGear.GearVO = _inventoryBridge.GetGearFromUniqueID(mc_gearTab.UIInventoryGear.GearVO.UniqueID, null);
			}
			if (gearVo != null)
			{
				int gearInventoryCount = _inventoryBridge.GetGearInventoryCount(mc_gearTab.GearFilter);
				// SelectedIndex is set to the gear's position in the filtered list before the
				// rebuild. Each ItemData handler is attached only for its ItemCount assignment, so
				// items built then are filled by it.
				mc_gearTab.ListGearInventory.ResetListOnItemSet = true;
				mc_gearTab.ListGearInventory.SelectedIndex = _inventoryBridge.GetGearIndexByUniqueID(gearVo.UniqueID, mc_gearTab.GearFilter);
				mc_gearTab.ListGearInventory.ItemData += GearInventoryItemDataHandler;
				mc_gearTab.ListGearInventory.ItemCount = gearInventoryCount;
				mc_gearTab.ListGearInventory.ItemData -= GearInventoryItemDataHandler;
				mc_gearTab.ListGearSet.ItemData += GearSetItemDataHandler;
				mc_gearTab.ListGearSet.ItemCount = 6;
				mc_gearTab.ListGearSet.ItemData -= GearSetItemDataHandler;
			}
			if (SelectedChampion != null)
			{
				// The champion is re-fetched by UniqueID, then the stats list is rebuilt from
				// _shownStats with its handler attached only for that rebuild.
				SelectedChampion = _inventoryBridge.GetChampionFromUniqueID(SelectedChampion.UniqueID);
				mc_statsTab.ListStats.ItemData += StatsItemDataHandler;
				mc_statsTab.ListStats.ItemCount = _shownStats.Count;
				mc_statsTab.ListStats.ItemData -= StatsItemDataHandler;
			}
		}

		/// <summary>
		/// The row is found by the profile bridge's index for the vote type and told to show its
		/// update label.
		/// </summary>
		public void UpdateRating(HeroVote voteType)
		{
			(mc_ratingTab.ListRating.GetItemByDataIndex(PlayerProfileBridge.GetRatingIndex(voteType)) as ChampionRatingItem).DisplayUpdateLabel();
		}

		/// <summary>
		/// Stores the preview outfit and respawns the character with it. Chooses the currency bar
		/// in priority order: upgrade cost, then unlock cost, then neither. Finally calls
		/// RefreshFreemiumBarDisplay to apply Energies and Currencies.
		/// </summary>
		public void UpdateOutfit(OutfitData skinData, OutfitUnlockCost unlockCost, Dictionary<string, int> upgradeCost)
		{
			_previewSkinData = skinData;
			SpawnCharacter();
			if (upgradeCost != null)
			{
				// With an upgrade cost the third currency is the first key of upgradeCost, so the
				// dictionary needs at least one entry. The two hero families checked in
				// SpawnCharacter swap "Hard" for "HardSNK".
				Energies = new List<string>();
				if (_previewSkinData != null && (_previewSkinData.HeroFamily == "maishiranui" || _previewSkinData.HeroFamily == "kyokusanagi"))
				{
					Currencies = new List<string>
					{
						"Soft",
						"HardSNK",
						upgradeCost.Keys.First()
					};
				}
				else
				{
					Currencies = new List<string>
					{
						"Soft",
						"Hard",
						upgradeCost.Keys.First()
					};
				}
			}
			else if (unlockCost != null)
			{
				Energies = new List<string>();
				// Unlock currencies are checked in a fixed order, primary or secondary, and the
				// first match becomes the third entry. If none matches and the family is not
				// special, Currencies is left as it was while Energies is still cleared.
				if (unlockCost.PrimaryCurrencyId == "OutfitCurrencyRare1" || unlockCost.SecondaryCurrencyId == "OutfitCurrencyRare1")
				{
					Currencies = new List<string>
					{
						"Soft",
						"Hard",
						"OutfitCurrencyRare1"
					};
				}
				else if (unlockCost.PrimaryCurrencyId == "OutfitCurrencyPremium" || unlockCost.SecondaryCurrencyId == "OutfitCurrencyPremium")
				{
					Currencies = new List<string>
					{
						"Soft",
						"Hard",
						"OutfitCurrencyPremium"
					};
				}
				else if (unlockCost.PrimaryCurrencyId == "OutfitCurrency" || unlockCost.SecondaryCurrencyId == "OutfitCurrency")
				{
					Currencies = new List<string>
					{
						"Soft",
						"Hard",
						"OutfitCurrency"
					};
				}
				else if (_previewSkinData != null && (_previewSkinData.HeroFamily == "maishiranui" || _previewSkinData.HeroFamily == "kyokusanagi"))
				{
					Currencies = new List<string>
					{
						"Soft",
						"HardSNK",
						"OutfitCurrencySNK"
					};
				}
			}
			else
			{
				// With neither cost, the special families get their own currency set and no
				// energy, and all others show "Energy" with Soft and Hard only.
				if (_previewSkinData != null && (_previewSkinData.HeroFamily == "maishiranui" || _previewSkinData.HeroFamily == "kyokusanagi"))
				{
					Energies = new List<string>();
					Currencies = new List<string>
					{
						"Soft",
						"HardSNK",
						"OutfitCurrencySNK"
					};
				}
				else
				{
					Energies = new List<string> { "Energy" };
					Currencies = new List<string>
					{
						"Soft",
						"Hard"
					};
				}
			}
			RefreshFreemiumBarDisplay();
		}

		public void SelectChampion(int uniqueID)
		{
			// Centers the list first, then runs the tap handler as if the champion's item had been
			// tapped, passing its display object. The list's SelectedIndex is set after the
			// handler.
			CenterOnChampion(uniqueID);
			int championIndex = Champions.FindIndex((ChampionVO x) => x.UniqueID == uniqueID);
			DisplayObject displayItem = list_champions.GetItemByDataIndex(championIndex);
			ChampionsItemTapHandler(new ListViewItemEventArgs(championIndex)
			{
				DisplayItem = displayItem
			});
			list_champions.SelectedIndex = championIndex;
		}

		public void CenterOnChampion(int uniqueID)
		{
			int championIndex = Champions.FindIndex((ChampionVO x) => x.UniqueID == uniqueID);
			// Scrolls only when the index falls outside the visible window, which ends two items
			// before Value + VisibleItems. E.g. Value 10 and VisibleItems 6 allow indices 10 to
			// 14; index 16 scrolls to Round(16 - 3) = 13.
			if (championIndex > list_champions.Value + list_champions.VisibleItems - 2 || championIndex < list_champions.Value)
			{
				list_champions.DisplayList((int)MathEx.Round(championIndex - list_champions.VisibleItems * 0.5f));
			}
		}
		#endregion
	}
}
