/*
 * Drives the collection book's two tabs over the members declared with the class. Push picks the
 * tab and marks the data stale; the next focus enters the collection room, resets both filters and
 * shows the tab. Each tab reloads its list from the inventory bridge through its own filter, then
 * selects the first entry, which fills in the details and spawns the model in animation slot 0. On
 * the outfits tab, choosing a champion fills list_indicators, and each indicator shows one outfit.
 * Filter buttons change their filter in place, redraw their labels and reload the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The collection book: every champion of the game (owned or not) with its details, filtered by
	/// tier, ascension and element; and every champion that has outfits, the outfits one by one.
	/// Pushed with a CollectionBookParam to open on one tab (champions when none is given).
	/// </summary>
	public partial class CollectionBook
	{
		/// <summary>
		/// SpawnModel also reads the current tab to decide which selected champion supplies the
		/// room background.
		/// </summary>
		private CollectionBookTab _currentTab = CollectionBookTab.Champions;
		private List<ChampionVO> _championList = new List<ChampionVO>();
		private List<ChampionVO> _outfitChampionList = new List<ChampionVO>();
		private List<OutfitData> _outfitList = new List<OutfitData>();
		/// <summary>
		/// While true, Common rarity outfits are left out of the lists, the counts and the items.
		/// </summary>
		private bool _notClassicOutfits = true;

		public ChampionFilter ChampionFilter { get; set; }

		public ChampionFilter OutfitChampionFilter { get; set; }

		public ChampionVO SelectedChampion { get; private set; }

		public ChampionVO SelectedOutfitChampion { get; private set; }

		public OutfitData SelectedOutfit { get; private set; }

		public CollectionBookTab CurrentTab => _currentTab;

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			CollectionBookParam param = e.Param as CollectionBookParam;
			// Any other param, or none, opens the champions tab.
			_currentTab = param != null ? param.CollectionBookTab : CollectionBookTab.Champions;
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			if (!IsDataUpToDate)
			{
				// Entering the room here is matched by leaving it in OnPop.
				_animationBridge.SetCurrentRoom(RoomTypes.CollectionBook, true);
				// Hidden champions stay out of the book; every tier, ascension and element shows.
				ChampionFilter = new ChampionFilter(-1, -1, null, true, true) { Elements = null, ShowHidden = false };
				// The outfits tab has its own filter, so filtering one tab never changes the
				// other.
				OutfitChampionFilter = new ChampionFilter(-1, -1, null, true, true) { Elements = null, ShowHidden = false };
				ShowTab(_currentTab);
				IsDataUpToDate = true;
			}
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			// Removes the model in slot 0, the only slot this book uses, before leaving the room.
			_animationBridge.UnspawnCharacterAt(0);
			_animationBridge.SetCurrentRoom(RoomTypes.CollectionBook, false);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_champions.TouchEnd += ChampionsTabTouchEndHandler;
			btn_outfits.TouchEnd += OutfitsTabTouchEndHandler;
			btn_location.TouchEnd += LocationTouchEndHandler;
			btn_scroll.TouchEnd += LoreTouchEndHandler;
			btn_stats.TouchEnd += StatsTouchEndHandler;
			btn_rating.TouchEnd += RatingTouchEndHandler;
			btn_tierFilter.TouchEnd += TierFilterTouchEndHandler;
			btn_ascentionFilter.TouchEnd += AscentionFilterTouchEndHandler;
			btn_championElementFilter.TouchEnd += ChampionElementFilterTouchEndHandler;
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemSelect += ChampionsItemSelectHandler;
			list_champions.ItemDeselect += ChampionsItemDeselectHandler;
			btn_championsFilter.TouchEnd += ChampionsFilterTouchEndHandler;
			btn_outfitsFilter.TouchEnd += OutfitsFilterTouchEndHandler;
			btn_outfitElementFilter.TouchEnd += OutfitElementFilterTouchEndHandler;
			list_outfits.ItemData += OutfitsItemDataHandler;
			list_outfits.ItemSelect += OutfitsItemSelectHandler;
			list_outfits.ItemDeselect += OutfitsItemDeselectHandler;
			list_indicators.ItemSelect += IndicatorsItemSelectHandler;
			list_indicators.ItemDeselect += IndicatorsItemDeselectHandler;
			btn_prev.TouchEnd += PrevTouchEndHandler;
			btn_next.TouchEnd += NextTouchEndHandler;
			btn_shop.TouchEnd += ShopTouchEndHandler;
			btn_hint.TouchEnd += HintTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_champions.TouchEnd -= ChampionsTabTouchEndHandler;
			btn_outfits.TouchEnd -= OutfitsTabTouchEndHandler;
			btn_location.TouchEnd -= LocationTouchEndHandler;
			btn_scroll.TouchEnd -= LoreTouchEndHandler;
			btn_stats.TouchEnd -= StatsTouchEndHandler;
			btn_rating.TouchEnd -= RatingTouchEndHandler;
			btn_tierFilter.TouchEnd -= TierFilterTouchEndHandler;
			btn_ascentionFilter.TouchEnd -= AscentionFilterTouchEndHandler;
			btn_championElementFilter.TouchEnd -= ChampionElementFilterTouchEndHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
			btn_championsFilter.TouchEnd -= ChampionsFilterTouchEndHandler;
			btn_outfitsFilter.TouchEnd -= OutfitsFilterTouchEndHandler;
			btn_outfitElementFilter.TouchEnd -= OutfitElementFilterTouchEndHandler;
			list_outfits.ItemData -= OutfitsItemDataHandler;
			list_outfits.ItemSelect -= OutfitsItemSelectHandler;
			list_outfits.ItemDeselect -= OutfitsItemDeselectHandler;
			list_indicators.ItemSelect -= IndicatorsItemSelectHandler;
			list_indicators.ItemDeselect -= IndicatorsItemDeselectHandler;
			btn_prev.TouchEnd -= PrevTouchEndHandler;
			btn_next.TouchEnd -= NextTouchEndHandler;
			btn_shop.TouchEnd -= ShopTouchEndHandler;
			btn_hint.TouchEnd -= HintTouchEndHandler;
		}

		#region Tabs

		public void ShowTab(CollectionBookTab tab)
		{
			_currentTab = tab;
			mc_championsTab.Visible = tab == CollectionBookTab.Champions;
			mc_outfitsTab.Visible = tab == CollectionBookTab.Outfits;
			btn_champions.IsSelected = tab == CollectionBookTab.Champions;
			btn_outfits.IsSelected = tab == CollectionBookTab.Outfits;
			if (tab == CollectionBookTab.Champions)
			{
				// The filter labels are redrawn before the list reloads through the same filter.
				RefreshFiltersDisplay();
				RefreshChampionsData();
			}
			else
			{
				RefreshOutfitFiltersDisplay();
				RefreshOutfitsData();
			}
		}

		private void ChampionsTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Tapping the tab that is already open does nothing, so its list and selection are
			// kept.
			if (_currentTab != CollectionBookTab.Champions)
				ShowTab(CollectionBookTab.Champions);
		}

		private void OutfitsTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_currentTab != CollectionBookTab.Outfits)
				ShowTab(CollectionBookTab.Outfits);
		}

		#endregion Tabs

		#region Champions

		private void RefreshChampionsData()
		{
			_championList = _inventoryBridge.GetAllChampions(ChampionFilter);
			list_champions.ItemCount = _championList.Count;
			tf_collectionBookEmptyList.Visible = _championList.Count == 0;
			int obtained = _championList.Count(x => x.Obtained > DateTime.MinValue);
			// Counts obtained champions, those with a date after DateTime.MinValue, against all
			// listed ones: 12 obtained out of 40 shows "12/40".
			tf_championsCount.Text = string.Format("{0}/{1}", obtained, _championList.Count);
			// Details and side buttons are hidden when the filter leaves no champion.
			mc_championHolder.Visible = mc_buttonsHolder.Visible = _championList.Count > 0;
			if (_championList.Count > 0)
			{
				// A cleared selection makes the next one a change, so the first champion shows
				// again after every filter change.
				list_champions.SelectedIndex = -1;
				list_champions.Value = list_champions.SelectedIndex = 0;
			}
			else
			{
				// With nothing selected, every side button handler sees null and does nothing.
				SelectedChampion = null;
				_animationBridge.UnspawnCharacterAt(0);
			}
		}

		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookChampionPortraitItem item = e.DisplayItem as CollectionBookChampionPortraitItem;
			// The display items must be portrait items; there is no null check before they are
			// filled.
			item.ChampionVO = _championList[e.ItemIndex];
			item.SfxTouchEnd = "sfx_ui_item_select";
			// The highlight follows SelectedIndex each time an item is filled, so redrawn items
			// show the right selection.
			item.IsSelected = list_champions.SelectedIndex == e.ItemIndex;
		}

		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookChampionPortraitItem item = e.DisplayItem as CollectionBookChampionPortraitItem;
			if (item != null)
				item.IsSelected = true;
			// Indexes outside the current list change only the highlight.
			if (e.ItemIndex >= 0 && e.ItemIndex < _championList.Count)
				RefreshChampionData(_championList[e.ItemIndex]);
		}

		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookChampionPortraitItem item = e.DisplayItem as CollectionBookChampionPortraitItem;
			if (item != null)
				item.IsSelected = false;
		}

		private void RefreshChampionData(ChampionVO champion)
		{
			SelectedChampion = champion;
			tf_championName.StringID = champion.NameStrId;
			tf_championType.StringID = champion.TypeStrId;
			// The icon path is built from the type's enum name in lower case.
			mc_typeIcon.Img = "commonIcons/icon_class_" + champion.Type.ToString().ToLower() + ".png";
			mc_championElement.Element = champion.Element;
			list_tier.Tier = champion.DisplayStar;
			// The date the player first got the champion; a champion never obtained shows none.
			tf_obtained.Text = champion.Obtained > DateTime.MinValue ? champion.Obtained.ToShortDateString() : "";
			// A null outfit id spawns the champion's default look.
			SpawnModel(champion.HeroID, null);
		}

		private void SpawnModel(string heroId, string outfitId)
		{
			ChampionVO champion = _currentTab == CollectionBookTab.Champions ? SelectedChampion : SelectedOutfitChampion;
			// An outfit index of 0 is passed only when an outfit is given.
			_animationBridge.SpawnCharacterAt(heroId, 0, null, outfitId, outfitId == null ? null : 0);
			if (champion != null)
				_animationBridge.SetRoomBackground(champion.UniverseBackgroundPath, champion.UniverseOffset);
		}

		/// <summary>
		/// A drag on the empty area turns the shown model around its vertical axis.
		/// </summary>
		private void ModelTouchMoveHandler(Vector2 deltaPos)
		{
			// Only the horizontal part of the drag is used.
			_animationBridge.RotatePositionAt(0, deltaPos.X);
		}

		private void LocationTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (SelectedChampion != null)
				MenuStack.Push(typeof(ChampionLocation), SelectedChampion);
		}

		private void LoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (SelectedChampion == null)
				return;
			// The lore popup goes straight onto the pop-up layer and does not use the menu stack.
			ChampionLorePopUp popup = new ChampionLorePopUp(SelectedChampion);
			Root.LayerPopUps.AddChild(popup);
			popup.Show();
		}

		private void StatsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (SelectedChampion != null)
				MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(SelectedChampion));
		}

		private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// ChampionRating reads the hero id from these params when it is pushed.
			if (SelectedChampion != null)
				MenuStack.Push(typeof(ChampionRating), new ChampionRatingParams(SelectedChampion.HeroID));
		}

		#endregion Champions

		#region Champion filters

		private void TierFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// -1 is every tier; each tap goes 4, 3, 2, 1, 0 and back to every tier.
			ChampionFilter.Star = ChampionFilter.Star == -1 ? 4 : ChampionFilter.Star - 1;
			RefreshFiltersDisplay();
			RefreshChampionsData();
		}

		private void AscentionFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Obtained, then all, unascended, ascended, and obtained again.
			if (ChampionFilter.HasBeenObtained == true)
			{
				ChampionFilter.HasBeenObtained = null;
			}
			else if (ChampionFilter.Awakened == null)
			{
				ChampionFilter.Awakened = false;
			}
			else if (ChampionFilter.Awakened == false)
			{
				ChampionFilter.Awakened = true;
			}
			else
			{
				ChampionFilter.Awakened = null;
				ChampionFilter.HasBeenObtained = true;
			}
			RefreshFiltersDisplay();
			RefreshChampionsData();
		}

		private void ChampionElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			NextElement(ChampionFilter);
			RefreshFiltersDisplay();
			RefreshChampionsData();
		}

		/// <summary>
		/// Null is every element; each tap steps to the next element, and past the last one back
		/// to every element.
		/// </summary>
		private static void NextElement(ChampionFilter filter)
		{
			if (filter.Elements == null)
			{
				// Starts the cycle at Fire.
				filter.Elements = new Element[] { Element.Fire };
			}
			else
			{
				// Each step builds a new one-element array with the next enum value; reaching
				// Element.Count goes back to every element.
				filter.Elements = new Element[] { filter.Elements[0] + 1 };
				if (filter.Elements[0] >= Element.Count)
					filter.Elements = null;
			}
		}

		private static void RefreshElementButton(IconTextButton button, ChampionFilter filter)
		{
			Element? element = filter.Elements == null ? null : filter.Elements[0];
			// Every element and Neutral share the "all" loader icon; the other elements use their
			// own "uiThrobber/loader_" icon, named after the element in lower case.
			string name = element == null ? "all" : element.Value == Element.Neutral ? "neutral" : element.Value.ToString().ToLower();
			string icon = element == null || element.Value == Element.Neutral ? Assets.uiThrobber.loader_all_on : "uiThrobber/loader_" + name + "_on.png";
			button.AddIcon(icon);
			button.Textfield.StringID = "menu.common_element_" + name;
			button.UpdateAlign();
		}

		private void RefreshFiltersDisplay()
		{
			// The tier button shows its text for every tier and stars otherwise; Star 4 shows 5
			// stars.
			list_tierFilter.Visible = ChampionFilter.Star != -1;
			btn_tierFilter.Textfield.Visible = ChampionFilter.Star == -1;
			if (ChampionFilter.Star != -1)
				list_tierFilter.Tier = ChampionFilter.Star + 1;

			RefreshElementButton(btn_championElementFilter, ChampionFilter);

			// The labels follow the same cycle as AscentionFilterTouchEndHandler.
			if (ChampionFilter.HasBeenObtained == true)
				btn_ascentionFilter.LabelID = "menu.collection_book_filter_obtained";
			else if (ChampionFilter.Awakened == null)
				btn_ascentionFilter.LabelID = "menu.collection_book_filter_all_ascended";
			else if (ChampionFilter.Awakened == true)
				btn_ascentionFilter.LabelID = "menu.collection_book_filter_ascended";
			else
				btn_ascentionFilter.LabelID = "menu.collection_book_filter_unascended";
		}

		#endregion Champion filters

		#region Outfits

		/// <summary>
		/// Looked up on each use from the stage's world, so it needs the book to be on stage.
		/// </summary>
		private OutfitDataComponent OutfitDataCmp => Stage.World.GetGlobalComponent<OutfitDataComponent>();

		private List<OutfitData> GetOutfits(ChampionVO champion)
		{
			List<OutfitData> outfits = OutfitDataCmp.GetOutfitDataListByHeroId(champion.HeroID);
			return _notClassicOutfits ? outfits.FindAll(x => x.Rarity != Rarity.Type.Common) : outfits;
		}

		private void RefreshOutfitsData()
		{
			// Champions with no outfit left after the rarity rule are dropped from the list.
			_outfitChampionList = _inventoryBridge.GetAllChampions(OutfitChampionFilter).FindAll(x => GetOutfits(x).Count > 0);
			list_outfits.ItemCount = _outfitChampionList.Count;
			tf_outfitEmptyList.Visible = _outfitChampionList.Count == 0;
			mc_infoHolder.Visible = _outfitChampionList.Count > 0;

			int total = 0;
			int unlocked = 0;
			List<OutfitDef> owned = Root.Profile.Outfits;
			foreach (ChampionVO champion in _outfitChampionList)
			{
				List<OutfitData> outfits = GetOutfits(champion);
				total += outfits.Count;
				// An outfit counts as unlocked when the profile holds the same outfit id unlocked
				// for the champion's element: three champions with two outfits each and one
				// unlocked show "1/6".
				unlocked += outfits.Count(x => owned.Exists(y => y.OutfitID == x.OutfitID && y.IsUnlocked(champion.Element)));
			}
			tf_outfitsCount.Text = string.Format("{0}/{1}", unlocked, total);

			if (_outfitChampionList.Count > 0)
			{
				// Same reset as the champions list: clearing the selection first makes selecting 0
				// count as a change.
				list_outfits.SelectedIndex = -1;
				list_outfits.Value = list_outfits.SelectedIndex = 0;
			}
			else
			{
				SelectedOutfitChampion = null;
				SelectedOutfit = null;
				_animationBridge.UnspawnCharacterAt(0);
			}
		}

		private void OutfitsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookOutfitItem item = e.DisplayItem as CollectionBookOutfitItem;
			// NotClassic is set before the item is filled, so the item applies the same rarity
			// rule as the list.
			item.NotClassic = _notClassicOutfits;
			item.ChampionVO = _outfitChampionList[e.ItemIndex];
			item.RefreshData(Root);
			item.SfxTouchEnd = "sfx_ui_item_select";
			item.IsSelected = list_outfits.SelectedIndex == e.ItemIndex;
		}

		private void OutfitsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookOutfitItem item = e.DisplayItem as CollectionBookOutfitItem;
			if (item != null)
				item.IsSelected = true;
			if (e.ItemIndex < 0 || e.ItemIndex >= _outfitChampionList.Count)
				return;
			SelectedOutfitChampion = _outfitChampionList[e.ItemIndex];
			_outfitList = GetOutfits(SelectedOutfitChampion);
			list_indicators.ItemCount = _outfitList.Count;
			// The row of indicators is centred under the outfit's name, 50 apart.
			list_indicators.X = 1570 - (_outfitList.Count - 1) * 25;
			list_indicators.SelectedIndex = -1;
			// Going through -1 makes selecting 0 fire again even if it was already selected, so
			// the first outfit always shows.
			list_indicators.SelectedIndex = 0;
		}

		private void OutfitsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			CollectionBookOutfitItem item = e.DisplayItem as CollectionBookOutfitItem;
			if (item != null)
				item.IsSelected = false;
		}

		private DisplayObject IndicatorsItemCreationHandler(int itemIndex, params object[] args)
		{
			// Each indicator starts empty, 50 to the right of the previous one.
			BitmapBase indicator = new BitmapBase(Assets.menuOutfits.outfit_slot_empty) { Name = "item_" + itemIndex, X = itemIndex * 50 };
			indicator.Center(0.5f);
			return indicator;
		}

		private void IndicatorsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			BitmapBase indicator = e.DisplayItem as BitmapBase;
			if (indicator != null)
			{
				indicator.Img = Assets.menuOutfits.outfit_slot_full;
				indicator.Center(0.5f);
			}
			// Indexes outside the outfit list change only the indicator's image.
			if (e.ItemIndex >= 0 && e.ItemIndex < _outfitList.Count)
				RefreshOutfitData(_outfitList[e.ItemIndex]);
		}

		private void IndicatorsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			BitmapBase indicator = e.DisplayItem as BitmapBase;
			if (indicator != null)
			{
				indicator.Img = Assets.menuOutfits.outfit_slot_empty;
				indicator.Center(0.5f);
			}
		}

		private void RefreshOutfitData(OutfitData outfit)
		{
			SelectedOutfit = outfit;
			ChampionVO champion = SelectedOutfitChampion;
			string heroName = LocalizationManager.FromStringID(champion.NameStrId);
			// The outfit's name string takes the localized hero name as its argument.
			tf_outfitName.Text = LocalizationManager.ParseStringID(outfit.NameLocID, heroName);
			mc_outfitElement.Element = champion.Element;
			mc_elementGlow.Img = "menuHeroInventory/glow_element_" + champion.Element.ToString().ToLower() + ".png";
			tf_rarityType.StringID = "outfits.rarity_" + outfit.Rarity.ToString().ToLower();
			// Rarity value 0 gives icon_outfit_01.png and value 1 gives icon_outfit_02.png.
			mc_rarityIcon.Img = string.Format("_loaded/outfitRarities/icon_outfit_0{0}.png", (int)outfit.Rarity + 1);
			// Ownership is checked for the champion's own element.
			OutfitDef owned = Root.Profile.Outfits.Find(x => x.OutfitID == outfit.OutfitID && x.IsUnlocked(champion.Element));
			// An outfit the player has shows its level; one not unlocked yet is found in the shop.
			tf_bonus.Visible = owned != null;
			if (owned != null)
				tf_bonus.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + owned.GetLevel(champion.Element);
			btn_shop.Visible = owned == null;
			// The first outfit hides the previous button and the last hides the next button.
			btn_prev.Visible = list_indicators.SelectedIndex > 0;
			btn_next.Visible = list_indicators.SelectedIndex < _outfitList.Count - 1;
			SpawnModel(champion.HeroID, outfit.OutfitID);
		}

		private void PrevTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Changing SelectedIndex fires the indicator handlers, which show the new outfit.
			if (list_indicators.SelectedIndex > 0)
				list_indicators.SelectedIndex--;
		}

		private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (list_indicators.SelectedIndex < list_indicators.ItemCount - 1)
				list_indicators.SelectedIndex++;
		}

		private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Sends the player to the outfit shop through the challenge redirection, with empty
			// achievement data.
			Root.GetBridge<ChallengeBridge>().MissionRedirection(new ChallengeItemVO { Type = RedirectionType.ShopOutfits, RawData = new AchievementData() }, true);
		}

		private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(Hints), new HintParams("outfits"));
		}

		private void ChampionsFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Every champion that has outfits, or only the ones the player has obtained.
			OutfitChampionFilter.HasBeenObtained = OutfitChampionFilter.HasBeenObtained == true ? null : true;
			RefreshOutfitFiltersDisplay();
			RefreshOutfitsData();
		}

		private void OutfitsFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Switches between all outfits and non-Common outfits, which changes the lists and
			// both counts.
			_notClassicOutfits = !_notClassicOutfits;
			RefreshOutfitFiltersDisplay();
			RefreshOutfitsData();
		}

		private void OutfitElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			NextElement(OutfitChampionFilter);
			RefreshOutfitFiltersDisplay();
			RefreshOutfitsData();
		}

		private void RefreshOutfitFiltersDisplay()
		{
			btn_championsFilter.LabelID = OutfitChampionFilter.HasBeenObtained == true ? "menu.collection_book_filter_obtained" : "menu.collection_book_outfits_filter_champions_all";
			btn_outfitsFilter.LabelID = _notClassicOutfits ? "menu.collection_book_outfits_filter_outfits_not_classic" : "menu.collection_book_outfits_filter_outfits_all";
			RefreshElementButton(btn_outfitElementFilter, OutfitChampionFilter);
		}

		#endregion Outfits
	}
}
