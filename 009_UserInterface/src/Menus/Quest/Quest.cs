/*
 * Runs the quest menu: a bottom row of category tabs, a scrolling list of quests for the selected
 * tab, and a separate complete-all item drawn at the list's origin. All content comes from
 * QuestBridge, and rows are filled on demand by ItemData handlers that look up the bridge by the
 * selected tab index and the row index. Handlers are attached in RegisterFocusedListeners and
 * removed one for one in UnregisterFocusedListeners. Bridge events drive reloads and the level-up
 * popup, which hands its data back through PlayerProfileBridge. The IFastAccess members and acs
 * read and write the fields by integer token, and any other level goes to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Utilities;
using UserInterface.Config;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Quest 
{
	/// <summary>
	/// Quest Menu
	/// </summary>
	public class Quest : MenuBase, IFastAccess
	{
		/// <summary>
		/// Quest Bridge
		/// </summary>
		QuestBridge	_questBridge;
		/// <summary>
		/// PlayerProfile Bridge.
		/// </summary>
		PlayerProfileBridge	_playerProfileBridge;
		/// <summary>
		/// Tab button list.
		/// </summary>
		ScrollableListBase list_tabs;
		/// <summary>
		/// Quests list.
		/// </summary>
		ScrollableListBase list_quests;
		/// <summary>
		/// CompleteAll quest item
		/// </summary>
		QuestItem item_completeAll;
		/// <summary>
		/// LevelUp PopUp.
		/// </summary>
		LevelUpPopUp mc_levelUpPopUp;
		/// <summary>
		/// Member name to code map.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		#region Public Methods & Handlers

		/// <summary>
		/// Constructor
		/// </summary>
		public Quest()
		{
			Name = "menu_quest";
			TitleStrId = "menu.quest_title_daily";
		}
		#endregion

		#region Private Methods & Handlers

		/// <summary>
		/// Initialization
		/// </summary>
		protected override void Init()
		{
			// Init Common Parts
			base.Init();

			// The list bounds are 3 units larger than the view on every side (-3,-3,1955,878
			// against 0,0,1952,875). RefreshDisplay restores these same values for every tab
			// except the first.
			list_quests = new ScrollableListBase(
				ListStrategies.STRATEGY_LIST, 
				typeof(QuestItem),
				new Rectangle(-3f, -3f, 1955f, 878f),
				new Rectangle(0f, 0f, 1952f, 875f),
				startIndex: 1, rowSpacing: 29);
			list_quests.Name = "list_quests";
			list_quests.X = 48;
			list_quests.Y = 176;
			list_quests.AddMask();
			// Touch-end events on the quest list are allowed to reach parent displays.
			list_quests.PreventsTouchEndPropagation = false;
			AddChild(list_quests);

			// Placed at the same position as list_quests (48,176), so it sits over the list's
			// top-left. RefreshDisplay shifts the list rows down and shows this item only on the
			// first tab.
			item_completeAll = new QuestItem();
			item_completeAll.Name = "item_completeAll";
			item_completeAll.X = 48;
			item_completeAll.Y = 176;
			AddChild(item_completeAll);

			// Create Bottom Frame
			var mc_bottom = (Sprite)new BitmapBase(Assets.commonMisc.bottom_frame);
			mc_bottom.Name = "mc_bottom";
			mc_bottom.MouseChildren = false;
			mc_bottom.MouseEnabled = false;
			// Positioned from Global.Master.Bottom, so the frame follows the master bottom edge
			// rather than a fixed Y.
			mc_bottom.Y = Global.Master.Bottom - 108;
			AddChild(mc_bottom);

			// Add Tabs List
			var r1 = new Rectangle(0, 0, 1952, 144);
			list_tabs = new ScrollableListBase(
				ListStrategies.STRATEGY_CENTER_TO_END,
				typeof(CommonTabButton),
				r1, r1,
				startIndex: 1
				);

			list_tabs.Name = "list_tabs";
			// Tab buttons go through TabBtnCreateHandler so that each one carries the "mc_news"
			// icon that TabsItemDataHandler looks up by name.
			list_tabs.CreateItemFunction = TabBtnCreateHandler;
			list_tabs.Y = 1018;
			list_tabs.AddMask();
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			AddChild(list_tabs);

			// Set up Bridge
			_questBridge = Root.GetBridge<QuestBridge>();
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
		}

		/// <summary>
		/// Destruction
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// Add handlers 
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;

			list_quests.ItemData += QuestItemDataHandler;

			// QuestEventHandler also receives the ShowPlayerLevelUp event that OnFocusIn
			// dispatches. The level-up popup therefore only appears while this subscription is
			// active.
			_questBridge.OnQuestEvent += QuestEventHandler;
		}

		/// <summary>
		/// Remove handlers 
		/// </summary>
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

			list_quests.ItemData -= QuestItemDataHandler;

			_questBridge.OnQuestEvent -= QuestEventHandler;
		}

		/// <summary>
		/// Handle Focus on this UI
		/// </summary>
		protected override void OnFocusIn(System.Object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Raw data is parsed on every focus, before either branch, so GetCategoryCount and the
			// item lookups work on current data.
			_questBridge.ParseRawData();

			// Tabs are set up and data loaded only when IsDataUpToDate is false. After the flag is
			// set, a later focus only checks for pending level-up data.
			if (!IsDataUpToDate)
			{
				list_tabs.ItemCount = _questBridge.GetCategoryCount();
				list_tabs.SelectedIndex = 0;

				RefreshData();

				IsDataUpToDate = true;
			}
			else
			{
				if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null)
				{
					// The level-up request goes through the bridge event rather than a direct
					// ShowLevelUp call, so it reaches QuestEventHandler like the other quest
					// events.
					_questBridge.DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
				}
			}
		}

		/// <summary>
		/// Handle TabsItemData event.
		/// </summary>
		private void TabsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
		{
			var target = e.DisplayItem as CommonTabButton;

			// Rows are recycled, so the selected state is reset from SelectedIndex every time a
			// button is bound.
			target.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
			target.LabelID = _questBridge.GetCategoryLabelId(e.ItemIndex);

			// The icon is found by the name "mc_news" set in TabBtnCreateHandler. If either name
			// changes, this lookup returns null and the next line throws.
			var mc_newIcon = target.Content.GetChildByName("mc_news") as NewsIcon;
			mc_newIcon.Visible = _questBridge.CheckUnclaimedQuest(e.ItemIndex);

			if (mc_newIcon.Visible)
				mc_newIcon.PlayAnimation();
		}
		/// <summary>
		/// Handle TabSelect event.
		/// </summary>
		private void TabsItemSelectHandler(System.Object sender, ListViewItemEventArgs e)
		{
			var target = e.DisplayItem as CommonTabButton;
			target.IsSelected = true;

			// RefreshData must run before RefreshDisplay: it sets the quest count for the newly
			// selected tab, and RefreshDisplay then resizes the list for that tab.
			RefreshData();
			RefreshDisplay();
			TrackingBridgeRef.FocusTab(e.ItemIndex);
		}
		/// <summary>
		/// Handle TabDeselect event.
		/// </summary>
		private void TabsItemDeselectionHandler(System.Object sender, ListViewItemEventArgs e)
		{
			var target = e.DisplayItem as CommonTabButton;
			target.IsSelected = false;
		}
		/// <summary>
		/// Handle QuestItemData event.
		/// </summary>
		private void QuestItemDataHandler(System.Object sender, ListViewItemEventArgs e)
		{
			var target = e.DisplayItem as QuestItem;
			// The item is looked up by the current tab and the row index, so rows bound after a
			// tab change show that tab's quests.
			target.ItemVO = _questBridge.GetItem(list_tabs.SelectedIndex, e.ItemIndex);
			// Even indices get the odd background: row 0 and row 2 set IsOddBg true, while row 1
			// sets it false.
			target.IsOddBg = (e.ItemIndex % 2 == 0);
			target.RefreshDisplay();
		}

		/// <summary>
		/// Handler that creates a tab button.
		/// </summary>
		/// <param name="itemIndex"></param>
		/// <param name="args"></param>
		private DisplayObject TabBtnCreateHandler(Int32 itemIndex, Object[] args)
		{
			// The default button is built first and the news icon is added to its Content. The
			// icon's mouse flags are off, so taps still reach the button.
			var btn = list_tabs.DefaultCreateItemFunction(itemIndex, args) as CommonTabButton;
			
			var mc_new = new NewsIcon(NewsIconType.New);
			mc_new.Name = "mc_news";
			mc_new.X = 302;
			mc_new.Y = 12;
			mc_new.MouseChildren = false;
			mc_new.MouseEnabled = false;
			btn.Content.AddChild(mc_new);
			return btn;
		}
		/// <summary>
		/// Quest Event.
		/// </summary>
		private void QuestEventHandler(System.Object sender, QuestEventArgs args)
		{
			switch (args.Type)
			{
				case QuestEventType.RefreshData:
					// Data is parsed again before the quest count and the complete-all item are
					// rebuilt. The layout is left as it is.
					_questBridge.ParseRawData();
					RefreshData();
					break;
				case QuestEventType.RefreshTabs:
					list_tabs.ItemCount = 2;      // Two Tabs for Daily Quests & Season Quests
					break;
				case QuestEventType.ShowPlayerLevelUp:
					ShowLevelUp();
					break;
			}
		}
		
		/// <summary>
		/// LecelUp PopUp End event handler.
		/// </summary>
		private void LevelUpEndHandler(Object sender, TouchEventArgs touchEvent)
		{
			Energies = new List<string> { "Energy" };

			// Once the popup closes, the handler detaches itself and drops its reference, so a
			// later ShowLevelUp builds a fresh popup.
			RefreshFreemiumBarDisplay();

			mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
			mc_levelUpPopUp = null;
		}
		/// <summary>
		/// Refresh Background display.
		/// </summary>
		private void RefreshDisplay()
		{
			// The title follows the selected tab and is also pushed to the FreemiumBar control.
			TitleStrId = _questBridge.GetCategoryTitleStrId(list_tabs.SelectedIndex);
			Root.GetControl<FreemiumBar>().Title = TitleStrId;
			
			var mc_mask = list_quests.GetChildByName("mask");

			// Tab 0 moves the list bounds down to Top 162 and the view to Top 165, with height
			// 710, and shortens the mask to Y 135 and height 740. This leaves room for the
			// complete-all item above the rows.
			if (list_tabs.SelectedIndex == 0)
			{
				var r = list_quests.ListBounds;
				r.Top = 162;
				r.Height = 710;
				list_quests.ListBounds = r;

				r = list_quests.ViewBounds;
				r.Top = 165;
				r.Height = 710;
				list_quests.ViewBounds = r;

				mc_mask.Y = 135;
				mc_mask.Height = 740;

			}
			else
			{
				// Other tabs restore the bounds and view set up in Init and give the mask a taller
				// area, from Y -60 with height 935. List Y is reset here only.
				list_quests.Y = 176;

				var r = list_quests.ListBounds;
				r.Top = -3;
				r.Height = 875;
				list_quests.ListBounds = r;

				r = list_quests.ViewBounds;
				r.Top = 0;
				r.Height = 875;
				list_quests.ViewBounds = r;

				mc_mask.Y = -60;
				mc_mask.Height = 935;
			}

			item_completeAll.Visible = (list_tabs.SelectedIndex == 0);
		}
		/// <summary>
		/// Show LevelUp PopUp.
		/// </summary>
		private void ShowLevelUp()
		{
			mc_levelUpPopUp = new LevelUpPopUp();
			mc_levelUpPopUp.Name = "mc_levelUpPopUp";
			mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;
			// The popup takes the pending level-up data, which is then cleared. A later OnFocusIn
			// then finds null and does not show the popup again.
			mc_levelUpPopUp.LevelUpVO = _playerProfileBridge.PlayerLevelUpData;
			((Sprite)Root.GetChildByName("layer_popUps")).AddChild(mc_levelUpPopUp);
			mc_levelUpPopUp.Show();
			mc_levelUpPopUp.PlayAnimation();
			_playerProfileBridge.PlayerLevelUpData = null;
		}
		/// <summary>
		/// Refresh quest list.
		/// </summary>
		private void RefreshData()
		{
			// Setting ItemCount makes the list request rows through QuestItemDataHandler. The
			// complete-all item is refreshed whichever tab is selected.
			list_quests.ItemCount = _questBridge.GetQuestCount(list_tabs.SelectedIndex);

			item_completeAll.ItemVO = _questBridge.GetTheCompleteAllItem();
			item_completeAll.RefreshDisplay();
		}
		#endregion

		public ScrollableListBase ListTabs {
			get {
				return this.list_tabs;
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level is passed on to the base class with the level reduced by one. Only
			// level 0 refers to this class's own fields.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
				case 2:
				{
					this._playerProfileBridge = (PlayerProfileBridge)value;
					break;
				}
				case 3:
				{
					this.list_tabs = (ScrollableListBase)value;
					break;
				}
				case 4:
				{
					this.list_quests = (ScrollableListBase)value;
					break;
				}
				case 5:
				{
					this.item_completeAll = (QuestItem)value;
					break;
				}
				case 6:
				{
					this.mc_levelUpPopUp = (LevelUpPopUp)value;
					break;
				}
				// Token 7 is ListTabs, which has only a getter, so a write to it is accepted and
				// has no effect.
				case 7:
				{
					break;
				}
				case 1:
				{
					this._questBridge = (QuestBridge)value;
					break;
				}
				default:
				{
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
		}

		/// <summary>
		/// Uses the same token numbering as SetFastValue and as the map built in acs. Token 7 reads
		/// through the ListTabs property.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			object obj;
			if (level != 0)
			{
				obj = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1:
					{
						obj = this._questBridge;
						break;
					}
					case 2:
					{
						obj = this._playerProfileBridge;
						break;
					}
					case 3:
					{
						obj = this.list_tabs;
						break;
					}
					case 4:
					{
						obj = this.list_quests;
						break;
					}
					case 5:
					{
						obj = this.item_completeAll;
						break;
					}
					case 6:
					{
						obj = this.mc_levelUpPopUp;
						break;
					}
					case 7:
					{
						obj = ListTabs;
						break;
					}
					default:
					{
						throw new Ixtarex.Aspects.FastAccessException(token);
					}
				}
			}
			return obj;
		}
		
		/// <summary>
		/// Map a member name in this class to a code.
		/// </summary>
		/// <remarks>
		/// This is a generated method.
		/// </remarks>
		protected static int acs(FastTokenKey fastTokenKey, int level)
		{
			// The map is built on first use and reused after that.
			if (Quest.__FastAccessMap == null)
			{
				Quest.__FastAccessMap = new Dictionary<FastTokenKey, int>(7)
				{
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "_questBridge"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "_playerProfileBridge"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "list_tabs"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "list_quests"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "item_completeAll"), 5 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "mc_levelUpPopUp"), 6 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Quest.Quest", "ListTabs"), 7 }
				};
			}
			int token;
			// A name not found here goes to MenuBase.bad with the level raised by one.
			if (!Quest.__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				token = UserInterface.Components.MenuBase.bad(fastTokenKey, level + 1);
			}
			else
			{
				// A found code keeps its token in the low bits and the level shifted into bits 24
				// and up. For example, "list_tabs" at level 2 gives 3 | (2 << 24) = 33554435.
				token = (token | (level << 24));
			}
			return token;
		}
	}
}
