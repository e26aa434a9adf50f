/*
 * Builds a fixed-layout pop-up where the player picks up to four champions to send to a
 * multiplayer map resource tower, and shows the efficiency and expected collection for that team.
 * The constructor only lays out the display objects with placeholder text. The caller must set
 * Data and Root and then call Init, which fills in the title, subscribes the roster, team and
 * button handlers, and sizes the roster from the inventory bridge. Roster selection, roster
 * deselection and team-slot taps each update the team and call RefreshDisplay. Closing, or sending
 * while under the expedition cap, unsubscribes every handler and removes the pop-up from its
 * parent; sending first stores the team's champion IDs in Data and raises Send.
 */
#region
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;
using UserInterface.Managers;
using UserInterface.Utilities;
using Math = System.Math;
#endregion


namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	class MultiplayerMapTowerSendPopUp : Sprite
	{
		#region MEMBERS
		Sprite _background;
		TextBase _bestResultText;
		CloseButton _closeButton;
		TextBase _suggestedTypeText;
		TextBase _titleText;
		RootManager _root;
		InventoryBridge _inventoryBridge;
		ScrollableListBase _championsRoster;
		PlaceholderButton _sendButton;
		PlaceholderButton _autoAssignButton;
		TextBase _collectionTimeText;
		TextBase _amountTimeText;
		MultiplayerMapResourceTowerVO _data;
		TeamLoadoutList _selectedTeam;
		TextBase _efficiencyText;
		TextBase _efficiencyPercentText;
		TextBase _resourceCollectedText;
		TextBase _resourceAmountText;
		/// <summary>
		/// Suffix with a leading space that is appended to numbers, set by Init; for example "
		/// Gold" turns 0 into "0 Gold".
		/// </summary>
		string _resourceType;
		#endregion

		#region PROPERTIES
		/// <summary>
		/// Listeners get a synthetic TouchEnd event, not the team; they read the chosen champions
		/// from Data.ChampionIdList, which is filled before the event is raised.
		/// </summary>
		public delegate void MultiplayerMapSendTroups(object sender, TouchEventArgs sendEvent);
		public event MultiplayerMapSendTroups Send;
		TeamLoadoutList SelectedTeam
		{
			get;
			set;
		}

		public MultiplayerMapResourceTowerVO Data
		{
			get { return _data; }
			set { _data = value; }
		}
		public RootManager Root
		{
			get { return _root; }
			set { _root = value; }
		}
		/// <summary>
		/// Set by the caller; OnSendTouched refuses to send once this reaches 3.
		/// </summary>
		public int ExpeditionAmount
		{
			get;
			set;
		}
		#endregion
		
		public MultiplayerMapTowerSendPopUp()
		{
			// A 1500 by 1000 rectangle at the origin; every child position below is in this space.
			_background = Draw.DrawRectangle(0, 0, 1500, 1000, 0, null);
			_background.Name = "background";
			AddChild(_background);

			_titleText = new TextBase();
			_titleText.Name = "titleText";
			_titleText.X = 10;
			_titleText.Y = 10;
			_titleText.Width = 1480;
			_titleText.Height = 200;
			_titleText.FontSize = 60;
			_titleText.Align = TextFormatAlign.Center;
			_titleText.VAlign = TextFormatVAlign.Center;
			_titleText.TextColor = 0xFFFFFF;
			_titleText.Text = "GOLD TOWER LVL 1";
			AddChild(_titleText);

			_bestResultText = new TextBase();
			_bestResultText.Name = "bestResultText";
			_bestResultText.X = 850;
			_bestResultText.Y = 130;
			_bestResultText.Width = 573;
			_bestResultText.Height = 200;
			_bestResultText.FontSize = 35;
			_bestResultText.Align = TextFormatAlign.Center;
			_bestResultText.VAlign = TextFormatVAlign.Center;
			_bestResultText.TextColor = 0xCCCCCC;
			_bestResultText.Text = "Best Result";
			AddChild(_bestResultText);

			_suggestedTypeText = new TextBase();
			_suggestedTypeText.Name = "suggestedTypeText";
			_suggestedTypeText.X = 850;
			_suggestedTypeText.Y = 180;
			_suggestedTypeText.Width = 573;
			_suggestedTypeText.Height = 200;
			_suggestedTypeText.FontSize = 40;
			_suggestedTypeText.Align = TextFormatAlign.Center;
			_suggestedTypeText.VAlign = TextFormatVAlign.Center;
			_suggestedTypeText.TextColor = 0xFFFFFF;
			_suggestedTypeText.Text = "Fire";
			AddChild(_suggestedTypeText);

			_collectionTimeText = new TextBase();
			_collectionTimeText.Name = "collectionTimeText";
			_collectionTimeText.X = 850;
			_collectionTimeText.Y = 240;
			_collectionTimeText.Width = 573;
			_collectionTimeText.Height = 200;
			_collectionTimeText.FontSize = 35;
			_collectionTimeText.Align = TextFormatAlign.Center;
			_collectionTimeText.VAlign = TextFormatVAlign.Center;
			_collectionTimeText.TextColor = 0xCCCCCC;
			_collectionTimeText.Text = "Collection Time";
			AddChild(_collectionTimeText);

			_amountTimeText = new TextBase();
			_amountTimeText.Name = "amountTimeText";
			_amountTimeText.X = 850;
			_amountTimeText.Y = 290;
			_amountTimeText.Width = 573;
			_amountTimeText.Height = 200;
			_amountTimeText.FontSize = 40;
			_amountTimeText.Align = TextFormatAlign.Center;
			_amountTimeText.VAlign = TextFormatVAlign.Center;
			_amountTimeText.TextColor = 0xFFFFFF;
			_amountTimeText.Text = "8h 30m";
			AddChild(_amountTimeText);

			_efficiencyText = new TextBase();
			_efficiencyText.Name = "efficiencyText";
			_efficiencyText.X = 700;
			_efficiencyText.Y = 350;
			_efficiencyText.Width = 573;
			_efficiencyText.Height = 200;
			_efficiencyText.FontSize = 35;
			_efficiencyText.Align = TextFormatAlign.Center;
			_efficiencyText.VAlign = TextFormatVAlign.Center;
			_efficiencyText.TextColor = 0xCCCCCC;
			_efficiencyText.HtmlText = "Efficiency";
			AddChild(_efficiencyText);

			_efficiencyPercentText = new TextBase();
			_efficiencyPercentText.Name = "efficiencyPercentText";
			_efficiencyPercentText.X = 700;
			_efficiencyPercentText.Y = 400;
			_efficiencyPercentText.Width = 573;
			_efficiencyPercentText.Height = 200;
			_efficiencyPercentText.FontSize = 40;
			_efficiencyPercentText.Align = TextFormatAlign.Center;
			_efficiencyPercentText.VAlign = TextFormatVAlign.Center;
			_efficiencyPercentText.TextColor = 0xFFFFFF;
			_efficiencyPercentText.HtmlText = "0%";
			AddChild(_efficiencyPercentText);

			_resourceCollectedText = new TextBase();
			_resourceCollectedText.Name = "resourceCollectedText";
			_resourceCollectedText.X = 1000;
			_resourceCollectedText.Y = 350;
			_resourceCollectedText.Width = 573;
			_resourceCollectedText.Height = 200;
			_resourceCollectedText.FontSize = 35;
			_resourceCollectedText.Align = TextFormatAlign.Center;
			_resourceCollectedText.VAlign = TextFormatVAlign.Center;
			_resourceCollectedText.TextColor = 0xCCCCCC;
			_resourceCollectedText.HtmlText = "Expected Collection";
			AddChild(_resourceCollectedText);

			_resourceAmountText = new TextBase();
			_resourceAmountText.Name = "resourceAmountText";
			_resourceAmountText.X = 1000;
			_resourceAmountText.Y = 400;
			_resourceAmountText.Width = 573;
			_resourceAmountText.Height = 200;
			_resourceAmountText.FontSize = 40;
			_resourceAmountText.Align = TextFormatAlign.Center;
			_resourceAmountText.VAlign = TextFormatVAlign.Center;
			_resourceAmountText.TextColor = 0xFFFFFF;
			_resourceAmountText.HtmlText = "";
			AddChild(_resourceAmountText);

			// The same rectangle serves as view bounds, list bounds and mask, so the roster shows
			// a 1385 by 430 window.
			Rectangle rect = new Rectangle(0, 0, 1385, 430);
			_championsRoster = new ScrollableListBase(new ListSettings(
				strategy: new LeftAlignedList(),
				itemType: typeof(ChampionPortraitItem),
				viewBounds: rect,
				listBounds: rect,
				itemScale: 1,
				indexIncrements: 1,
				columnSpacing: 2,
				rowSpacing: 0,
				manualScroll: false,
				touchKineticsCoefficient: 0.1f,
				mouseWheelKineticsCoefficient: 0.1f,
				easeCoefficient: 0.75f,
				elasticBoundsDistance: 20));
			_championsRoster.Name = "championsRoster";
			_championsRoster.X = 37;
			_championsRoster.Y = 718;
			// Four matches the four team slots set in Init and the four slots RefreshDisplay
			// walks.
			_championsRoster.MaxSelectableItems = 4;
			_championsRoster.Mask = Draw.DrawRectangle(rect, 0xFF00FF);
			_championsRoster.Mask.Name = "mask";
			// The mask goes in at child index 0 so it sits beneath the list's items.
			_championsRoster.AddChildAt(_championsRoster.Mask, 0);
			_championsRoster.DeselectWhenSelected = true;
			AddChild(_championsRoster);

			_selectedTeam = new TeamLoadoutList();
			_selectedTeam.Name = "selectedTeam";
			_selectedTeam.X = 420;
			_selectedTeam.Y = 434;
			_selectedTeam.ScaleX = _selectedTeam.ScaleY = 1.2f;
			AddChild(_selectedTeam);

			_autoAssignButton = new PlaceholderButton(573, 100, 0xD36A00, 52, false);
			_autoAssignButton.Name = "autoAssignButton";
			_autoAssignButton.X = 850;
			_autoAssignButton.Y = 470;
			_autoAssignButton.Label = "Auto-Assign";
			AddChild(_autoAssignButton);

			_sendButton = new PlaceholderButton(573, 100, 0xD36A00, 52, false);
			_sendButton.Name = "sendButton";
			_sendButton.X = 850;
			_sendButton.Y = 600;
			_sendButton.Label = "Send";
			AddChild(_sendButton);

			_closeButton = new CloseButton();
			_closeButton.Name = "closeButton";
			_closeButton.X = 1425;
			_closeButton.Y = 70;
			AddChild(_closeButton);
		}

		/// <summary>
		/// Data and Root must be set first, because both are read here. Each call adds another copy
		/// of every handler, so it should run once per pop-up.
		/// </summary>
		public void Init()
		{
			_resourceType = "";

			// Plain string comparison: any type other than "gem" or "gold", null included, falls
			// through to the experience tower.
			if (Data.type == "gem")
			{
				_titleText.Text = "GEM TOWER LVL " + Data.level;
				_resourceType = " Gems";
			}
			else if (Data.type == "gold") 
			{
				_titleText.Text = "GOLD TOWER LVL " + Data.level;
				_resourceType = " Gold";
			}
			else
			{
				_titleText.Text = "EXPERIENCE TOWER LVL " + Data.level;
				_resourceType = " Xp Points";
			}

			// Shows for example "0 Gems" until the first RefreshDisplay.
			_resourceAmountText.HtmlText = "" + 0 + _resourceType;

			_inventoryBridge = _root.GetBridge<InventoryBridge>();
			_championsRoster.ItemData += ChampionsItemDataHandler;
			_championsRoster.ItemSelect += ChampionsItemSelectHandler;
			_championsRoster.ItemDeselect += HeroesItemDeselectHandler;
			_selectedTeam.ItemTap += TeamItemTapHandler;
			_closeButton.TouchEnd += OnCloseTouched;
			_sendButton.TouchEnd += OnSendTouched;
			_autoAssignButton.TouchEnd += OnAutoAssign;

			// The same null argument is passed to GetChampionFromSortedList in the handlers, so
			// roster index N maps to entry N of that sorted list.
			_championsRoster.ItemCount = _inventoryBridge.GetChampionInventoryCount(null);
			_selectedTeam.ItemCount = 4;
			// The send button stays disabled until at least one roster item is selected.
			_sendButton.MouseEnabled = _championsRoster.SelectedIndexes.Count > 0;
		}

		/// <summary>
		/// Undoes every subscription made in Init, then detaches the pop-up; Parent must be
		/// non-null here.
		/// </summary>
		void OnCloseTouched(object sender, TouchEventArgs touchEvent)
		{
			_closeButton.TouchEnd -= OnCloseTouched;
			_championsRoster.ItemData -= ChampionsItemDataHandler;
			_championsRoster.ItemSelect -= ChampionsItemSelectHandler;
			_championsRoster.ItemDeselect -= HeroesItemDeselectHandler;
			_selectedTeam.ItemTap -= TeamItemTapHandler;
			_sendButton.TouchEnd -= OnSendTouched;
			_autoAssignButton.TouchEnd -= OnAutoAssign;
			_inventoryBridge = null;
			Parent.RemoveChild(this);
		}

		/// <summary>
		/// Fills the renderer the list supplies for an index with the champion at the same index of
		/// the sorted inventory list.
		/// </summary>
		void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO championVo = _inventoryBridge.GetChampionFromSortedList(e.ItemIndex, null);
			ChampionPortraitItem renderer = (ChampionPortraitItem)e.DisplayItem;
			renderer.ChampionVO = championVo;
			renderer.ShowDebugName = false;
		}

		void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem displayItem = (ChampionPortraitItem)e.DisplayItem;

			if (displayItem != null)
            {
				// Syncs the highlight with the roster's selection list instead of forcing true.
				displayItem.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
            }

			// Adds the champion at the selected sorted index to the team, then recomputes the
			// totals.
			_selectedTeam.AddChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex, null));
			RefreshDisplay();
		}

		void HeroesItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem displayItem = (ChampionPortraitItem)e.DisplayItem;

			if (displayItem != null)
            {
				displayItem.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
            }

			// Removes that same sorted-list champion from the team, mirroring the select handler.
			_selectedTeam.RemoveChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex, null));
			RefreshDisplay();
		}

		void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			// Tapping an empty slot does nothing.
			if (_selectedTeam.Champions[e.ItemIndex] == null)
            {
				return;
            }

			_selectedTeam.RemoveChampion(e.ItemIndex);

			// The team's active index for the tapped slot is used as a position in the roster's
			// SelectedIndexes list; that entry's portrait is unhighlighted and the entry is
			// removed, so roster and team stay in step.
			int selectedChampionsRosterIndex = _selectedTeam.GetActiveIndex(e.ItemIndex);

			ChampionPortraitItem displayItem = (ChampionPortraitItem)_championsRoster.GetItemByDataIndex(_championsRoster.SelectedIndexes[selectedChampionsRosterIndex]);

			if (displayItem != null)
			{
				displayItem.IsSelected = false;
			}

			_championsRoster.SelectedIndexes.RemoveAt(selectedChampionsRosterIndex);
			RefreshDisplay();
		}

		void OnSendTouched(object sender, TouchEventArgs touchEvent)
		{
			// At three or more expeditions only an alert is shown; the pop-up stays open with its
			// handlers still attached.
			if (ExpeditionAmount >= 3)
			{
				Root.GetControl<GenericAlert>().Alert("You have reached the maximum number of expeditions you can send.", "", "menu.common_btn_ok", "menu.common_btn_cancel");
				return;
			}

			_closeButton.TouchEnd -= OnCloseTouched;
			_championsRoster.ItemData -= ChampionsItemDataHandler;
			_championsRoster.ItemSelect -= ChampionsItemSelectHandler;
			_championsRoster.ItemDeselect -= HeroesItemDeselectHandler;
			_selectedTeam.ItemTap -= TeamItemTapHandler;
			_sendButton.TouchEnd -= OnSendTouched;
			_autoAssignButton.TouchEnd -= OnAutoAssign;
			_inventoryBridge = null;

			List<int> championIdList = new List<int>();

			// Collects a UniqueID for every team slot from 0 to ItemCount, which is 4 after Init.
			for (int itemsInTeam = 0, itemCount = _selectedTeam.ItemCount; itemsInTeam < itemCount; itemsInTeam++)
			{
				int id = (_selectedTeam.GetItemByDataIndex(itemsInTeam) as ChampionPortraitItem).UniqueID;
				championIdList.Add(id);
			}

			// Stored before raising Send so listeners find the IDs in Data.
			_data.ChampionIdList = championIdList;

			Send?.Invoke(this, new TouchEventArgs(TouchEventArgs.TouchType.TouchEnd, true, true));

			Parent.RemoveChild(this);
		}

		/// <summary>
		/// Clears the roster selection, then selects the first four sorted indexes only when at
		/// least four champions exist; with fewer, the selection is left empty. The team and totals
		/// are not touched here.
		/// </summary>
		void OnAutoAssign(object sender, TouchEventArgs touchEvent)
		{
			List<int> newSelection = new List<int>();
			_championsRoster.SelectedIndexes = new List<int>();
			if (_championsRoster.ItemCount >= 4)
			{
				newSelection.Add(0);
				newSelection.Add(1);
				newSelection.Add(2);
				newSelection.Add(3);
				_championsRoster.SelectedIndexes = newSelection;
			}
		}

		/// <summary>
		/// Each filled slot adds 12.5 when its champion's Element is TowerRace.Player, plus 12.5 ×
		/// Star × Level / (6 × MaxLevel). Example: Star 3, Level 20, MaxLevel 40 gives 12.5 × 3 ×
		/// 20 / 240 = 3.125, or 15.625 with the bonus. The expression is evaluated in float
		/// arithmetic because it starts with 12.5f.
		/// </summary>
		void RefreshDisplay()
		{
			float percent = 0;

			if (_selectedTeam != null)
			{
				for (int i = 0; i < 4; i++)
				{
					ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)_selectedTeam.GetItemByDataIndex(i);

					if (championPortraitItem != null && championPortraitItem.ChampionVO != null)
					{
						if (championPortraitItem.ChampionVO.Element == TowerRace.Player)
						{
							percent += 12.5f;
						}

						percent += 12.5f * championPortraitItem.ChampionVO.Star * championPortraitItem.ChampionVO.Level / (6 * championPortraitItem.ChampionVO.MaxLevel);

					}
				}

				// Rounded to two decimals for display; 15.625 becomes about 15.63.
				percent = (float)Math.Round(percent, 2);

				_efficiencyPercentText.HtmlText = percent + "%";
				// Expected amount is 1000 × tower level × percent / 100, rounded to a whole
				// number; for level 2 at 15.63 that gives 312.6, shown as "313 Gold".
				_resourceAmountText.HtmlText = "" + Math.Round(1000 * Data.level * percent / 100.0f, 0) + _resourceType;
			}
			
			// Rechecked on every refresh so the send button tracks the current selection.
			_sendButton.MouseEnabled = _championsRoster.SelectedIndexes.Count > 0;
		}
	}
}
