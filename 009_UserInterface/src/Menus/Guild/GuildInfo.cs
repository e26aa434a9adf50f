/*
 * Runs the guild home menu: five tab panels (home/check-in, members, stats/upgrades, ranking,
 * pending requests) share one clan component and one tab strip, and every server round trip goes
 * through the clan component or a bridge with a callback. Init builds the panels once,
 * RegisterFocusedListeners and UnregisterFocusedListeners attach and detach every handler as a
 * pair, and OnFocusIn rebuilds the tab list and refreshes data whenever IsDataUpToDate is false.
 * Choosing a tab sets CurrentTab, whose setter calls DisplayTab to show one panel and start its
 * fetch. Each request opens a named Throbber transaction that its callback closes, and any refresh
 * that finds the player without a clan shows the kicked alert.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Chat;
using UserInterface.Menus.GuildWar;
using UserInterface.Menus.Help;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Control = Ixtarex.Engine.UI.Controls.Control;
using ScrollableListBase = UserInterface.Components.ScrollableListBase;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Menus.Shop;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI;
using Game.UI;
using UserInterface.Assets;
using static Game.UI.BattleRatingExtensions;
using static Game.UI.LevelExtensions;
using Ixtarex.Util;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The menu keeps cached clan numbers and UI state in fields between focus changes;
	/// IsDataUpToDate, from the base class, decides whether focus-in does a full rebuild.
	/// </summary>
	[HasAspects]
	internal class GuildInfo : MenuBase
	{
        /// <summary>
        /// Maps a tab-strip data index to its tab; rebuilt on each full refresh, so index 4 exists
        /// only when the pending-requests tab was added.
        /// </summary>
        private List<GuildTabs> _activeTabs;
		/// <summary>
		/// Clan level cached by RefreshStats; the two stat lists read entries at this level and at
		/// this level + 1.
		/// </summary>
		private int guildLevel;
		/// <summary>
		/// Bank money cached by RefreshStats, compared on focus-in to detect a change made
		/// elsewhere.
		/// </summary>
		private int guildBankMoney;
		/// <summary>
		/// Bridge index of the clan battle-rating leaderboard, found in DisplayTab and used by
		/// every ranking call afterwards.
		/// </summary>
		private int leaderboardIndex;
		/// <summary>
		/// True while members are ordered by contribution; it also picks the value each member row
		/// shows.
		/// </summary>
		private bool sortByContribution = true;
		/// <summary>
		/// Height used to clamp the member tooltip's Y: the tooltip's bottom edge stays at or above
		/// 550 + MAX_HEIGHT = 1200.
		/// </summary>
		private static int MAX_HEIGHT = 650;

		[FastAccess]
		private GameClanComponent guildComponent;
		[FastAccess]
		private GuildTabs _currentTab;
		[FastAccess]
		private ScrollableListBase list_tabs;
		[FastAccess]
		private GuildMembersTab mc_guildMembers;
		[FastAccess]
		private GuildRequestsTab mc_guildRequests;
		[FastAccess]
		private GuildInfoTabMain mc_mainTab;
		[FastAccess]
		private GuildInfoTabStats mc_statsTab;
		[FastAccess]
		private GuildInfoTabRanking mc_rankig;
		[FastAccess]
		private GuildTooltip mc_guildMembertooltip;
		[FastAccess]
		private SimpleButton btn_sort;
		[FastAccess]
		protected PlaceholderButton btn_debug;

		/// <summary>
		/// Makes the ranking panel animate only on the first leaderboard reply after the tab is
		/// shown, not on later "find me" fetches.
		/// </summary>
		private bool ShowRankingAnimation = true;

		/// <summary>
		/// Setting the tab always redraws the panels through DisplayTab, even when the same tab is
		/// set again.
		/// </summary>
		[FastAccess]
		public GuildTabs CurrentTab
		{
			get => _currentTab;
			private set
			{
				this._currentTab = value;
				this.DisplayTab();
			}
		}

		/// <summary>
		/// True when the leaderboard is fetched around the player's guild rather than from the top;
		/// flipped only by the "find me" button.
		/// </summary>
		[FastAccess]
		public bool AroundMe { get; private set; }

		/// <summary>
		/// Only names and the guild currency are set here; the child controls are built in Init.
		/// </summary>
		public GuildInfo()
		{
			this.Name = "menu_guildInfo";

			this.ViewId = "menu_guild_home";

			this.TitleStrId = "guild.main_info_title";

			Currencies.Add("GuildCurrency");
		}

        /// <summary>
        /// Looks up the local player's clan component once; every later refresh and handler goes
        /// through this instance.
        /// </summary>
        protected override void Init()
        {
			guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

			mc_mainTab = new GuildInfoTabMain
			{
                Name = "mc_mainTab",
				Y = 93f,
				Visible = false
			};
			AddChild(mc_mainTab);

			mc_statsTab = new GuildInfoTabStats
			{
				Name = "mc_statsTab",
				X = 0f,
				Y = 100f,
				Visible = false
			};
			AddChild(mc_statsTab);

			mc_guildMembers = new GuildMembersTab
			{
				Name = "mc_guildMembers",
				Y = 110f,
				Visible = false
			};
			AddChild(mc_guildMembers);

			mc_guildRequests = new GuildRequestsTab
			{
				Name = "mc_guildRequests",
				Y = 110f,
				Visible = false
			};
			AddChild(mc_guildRequests);

			mc_rankig = new GuildInfoTabRanking
			{
				Name = "mc_rankig",
				Visible = false
			};
			AddChild(mc_rankig);

			// The bottom frame ignores input, so taps pass through it to the tab strip and sort
			// button drawn over it.
			Sprite sprite = new BitmapBase(commonMisc.bottom_frame)
			{
				Name = "mc_bottom",
				MouseChildren = false,
				MouseEnabled = false,
				Y = Master.Bottom - 108f
			};
			AddChild(sprite);

			// Tabs
			Rectangle rectangle = new Rectangle(0f, 0f, 1552f, 144f);
			// Tab strip 1552 × 144 scrolling horizontally; its buttons are filled by
			// TabsItemDataHandler from _activeTabs.
			list_tabs = new ScrollableListBase(ListStrategies.ColaScrolingX, typeof(CommonTabButton), rectangle, rectangle, 1f, 1, 0f, 2f)
			{
				Name = "list_tabs",
				Y = 1018f
			};
			list_tabs.AddMask();
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			AddChild(list_tabs);

            // The sort button is made visible only while the members tab is shown (see
            // DisplayTab).
            btn_sort = new SimpleButton(UserInterface.Assets.commonButton.btn_large)
            {
                Name = "btn_sort",
                X = 1705f,
                Y = 1060f
            }; 
			btn_sort.Textfield.Filters = Config.TextColors.BasicShadow;
			btn_sort.ScaleX = btn_sort.ScaleY = 0.8f;
			btn_sort.LabelID = "guild.sort_br";
			btn_sort.SfxTouchEnd = "sfx_ui_tabs";
			AddChild(btn_sort);

			// The button is added to the home panel, so it shows only with that tab, and OnFocusIn
			// hides it unless the profile's ShowCheatMenus is set.
			btn_debug = new PlaceholderButton(300, 100, 13853440u) {
                    Name = "btn_debug",
                    Label = "Reset Kicked cool down",
                    Multitouch = (InteractiveObject.MultitouchMode)1
                };
            mc_mainTab.AddChild(btn_debug);
			btn_debug.Y = 700;
            btn_debug.X = 780;

			// Starts the check-in countdown at the time left until the next server midnight; for
			// example, server time 22:30:00 gives 5400 seconds.
			DateTime serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
			var rest=new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddDays(1);
			mc_mainTab.CheckinTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(rest-serverTime).TotalSeconds);
			// Tutorial targets point at controls built above, so these calls must stay after their
			// creation.
			RegisterTutorialTarget("guild_list_tabs", list_tabs, 0, 0);
			RegisterTutorialTarget("guild_btn_checkin", mc_mainTab.CheckinButton, 0, 0);
			RegisterTutorialTarget("guild_btn_sendGift", mc_guildMembers.GiftButton, 0, 0);
		}

        /// <summary>
        /// Every subscription made here has a matching removal in UnregisterFocusedListeners; a
        /// handler added to one list but not the other stays attached after focus leaves.
        /// </summary>
        protected override void RegisterFocusedListeners()
		{
            base.RegisterFocusedListeners();

			mc_guildMembers.List_members.ItemTap += MemberListItemTapHandler;
			mc_guildMembers.List_members.ItemSelect += MemberItemSelectedHandler;
			mc_guildMembers.List_members.ItemDeselect += MemberItemSelectedHandler;
			mc_guildMembers.List_members.ItemData += MemberListDataHandler;

			mc_guildMembers.GiftButton.TouchEnd += SendGiftButtonTouchEndHandler;
			mc_guildMembers.CollectButton.TouchEnd += CollectButtonTouchEndHandler;

			btn_sort.TouchEnd += SortButtonEndHandler;

			mc_guildRequests.List_requests.ItemData += RequestPendingItemDataHandler;

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            mc_mainTab.List_checkIn.ItemData += ListCheckinItemData;
            mc_mainTab.CheckinButton.TouchEnd += CheckinTouchEndHandler;
            mc_mainTab.ShopButton.TouchEnd += ShopTouchEndHandler;
            mc_mainTab.GuildwarButton.TouchEnd += GuildwarTouchEndHandler;
			mc_mainTab.ChatButton.TouchEnd += GuildChatTouchEndHandler;
			mc_mainTab.CheckinTimer.TimerComplete += ChechInTimerCompleteHandler;
			mc_mainTab.LeaveButton.TouchEnd += LeaveGuildTouchEndHandler;
			mc_mainTab.EditGuildButton.TouchEnd += EditGuildButtonTouchEndHandler;
			mc_mainTab.EditMessageButton.TouchEnd += EditMessageButtonTouchEndHandler;
			mc_statsTab.UpgradeButton.TouchEnd += UpgradeTouchEndHandler;
			mc_statsTab.UpgradeHintButton.TouchEnd += UpgradeHintTouchEndHandler;
			mc_statsTab.GuildStatList.ItemData += GuildStatItemData;
			mc_statsTab.GuildUpgradedStatList.ItemData += GuildUpgradedStatItemData;

			mc_rankig.RankingList.ItemData += RankingsItemDataHandler;
			mc_rankig.FindMeButton.TouchEnd += FindMeButtonTouchEndHandler;

			// Clan wall posts drive live refreshes through guildRefresh while the menu has focus.
			guildComponent.ClanWallPostUpdate += guildRefresh;

			btn_debug.TouchEnd += DebugTouchEndHandler;
        }
        /// <summary>
        /// Besides detaching handlers, this removes the member tooltip, so the next tap on a member
        /// creates a fresh one.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

			mc_guildMembers.List_members.ItemTap -= MemberListItemTapHandler;
			mc_guildMembers.List_members.ItemSelect -= MemberItemSelectedHandler;
			mc_guildMembers.List_members.ItemDeselect -= MemberItemSelectedHandler;
			mc_guildMembers.List_members.ItemData -= MemberListDataHandler;

			mc_guildMembers.GiftButton.TouchEnd -= SendGiftButtonTouchEndHandler;
			mc_guildMembers.CollectButton.TouchEnd -= CollectButtonTouchEndHandler;

			btn_sort.TouchEnd -= SortButtonEndHandler;

			mc_guildRequests.List_requests.ItemData -= RequestPendingItemDataHandler;

			list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

			mc_mainTab.List_checkIn.ItemData -= ListCheckinItemData;
			mc_mainTab.CheckinButton.TouchEnd -= CheckinTouchEndHandler;
			mc_mainTab.ShopButton.TouchEnd -= ShopTouchEndHandler;
			mc_mainTab.GuildwarButton.TouchEnd -= GuildwarTouchEndHandler;
			mc_mainTab.ChatButton.TouchEnd -= GuildChatTouchEndHandler;
			mc_mainTab.CheckinTimer.TimerComplete -= ChechInTimerCompleteHandler;
			mc_mainTab.LeaveButton.TouchEnd -= LeaveGuildTouchEndHandler;
			mc_mainTab.EditGuildButton.TouchEnd -= EditGuildButtonTouchEndHandler;
			mc_mainTab.EditMessageButton.TouchEnd -= EditMessageButtonTouchEndHandler;
			mc_statsTab.UpgradeButton.TouchEnd -= UpgradeTouchEndHandler;
			mc_statsTab.UpgradeHintButton.TouchEnd -= UpgradeHintTouchEndHandler;
			mc_statsTab.GuildStatList.ItemData -= GuildStatItemData;
			mc_statsTab.GuildUpgradedStatList.ItemData -= GuildUpgradedStatItemData;

			mc_rankig.RankingList.ItemData -= RankingsItemDataHandler;
			mc_rankig.FindMeButton.TouchEnd -= FindMeButtonTouchEndHandler;

			guildComponent.ClanWallPostUpdate -= guildRefresh;

			if (mc_guildMembertooltip != null)
			{
				mc_guildMembertooltip.HideHandler -= onTooltipHide;
				mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
				RemoveChild(mc_guildMembertooltip);
				mc_guildMembertooltip = null;
			}

			btn_debug.TouchEnd -= DebugTouchEndHandler;
		}

		/// <summary>
		/// Runs on each return to the menu; when the data is still current it only patches what may
		/// have changed elsewhere, otherwise it rebuilds tabs and all data.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Stats are refreshed again if the clan is gone (RefreshStats then shows the kicked
			// alert) or if the bank balance differs from the cached value.
			if (IsDataUpToDate && guildComponent != null && (!guildComponent.HasClan || this.guildBankMoney != guildComponent.Clan.GetClanGuildBankMoney()))
			{
				RefreshStats();
			}

			// The guild's message and name, as edited in their pop-ups while this menu was out of focus.
			if (IsDataUpToDate)
			{
				mc_mainTab.RefreshData(guildComponent);
			}

			// A full rebuild happens on first focus and after guildRefresh cleared IsDataUpToDate.
			if (!IsDataUpToDate)
			{
				// The requests tab is added only for an owner-approved clan when the player's rank
				// is above plain Member; otherwise the list has four tabs.
				if (guildComponent?.Clan?.Membership == ClanMembership.OwnerApproved && guildComponent?.Clan?.Me?.GetRank() != ClanHierarchy.Member)
				{
					_activeTabs = new List<GuildTabs> { GuildTabs.Home, GuildTabs.Members, GuildTabs.Stats, GuildTabs.Ranking, GuildTabs.PendingRequests };
				}
				else
				{
					_activeTabs = new List<GuildTabs> { GuildTabs.Home, GuildTabs.Members, GuildTabs.Stats, GuildTabs.Ranking };
				}

				// Tabs are filled in before RefreshData because the refresh methods set red dots
				// on the tab buttons at data indices 0 and 1.
				list_tabs.ItemCount = _activeTabs.Count;
				list_tabs.SelectedIndex = 0;
				// Data index 4 is the requests tab; the null check covers the four-tab list, which
				// has no entry there.
				CommonTabButton requestsTabButton = list_tabs.GetItemByDataIndex(4) as CommonTabButton;
				if (requestsTabButton != null)
				{
					requestsTabButton.ShowRedDot = guildComponent?.GetPendingRequestCount() > 0;
				}

				RefreshData();
			}
			// The debug button's visibility is decided on every focus-in, whatever the data state.
			btn_debug.Visible = Root.Profile.ShowCheatMenus;
        }
        /// <summary>
        /// Setting the flag before the refreshes makes a nested call return at once; guildRefresh
        /// clears the flag before calling this so that it runs.
        /// </summary>
        private void RefreshData()
		{
			if (IsDataUpToDate) return;
			IsDataUpToDate = true;
			RefreshGuildMembers();
			RefreshCheckIn();
			RefreshStats();
		}

		/// <summary>
		/// Reads the clan level and bank money, then sizes the current-level and next-level stat
		/// lists so their item handlers compare the two levels.
		/// </summary>
		private void RefreshStats()
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}

			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}

			guildLevel = guildComponent.Clan.GetClanLevel();
			guildBankMoney = guildComponent.Clan.GetClanGuildBankMoney();
			// The list counts drive GuildStatItemData and GuildUpgradedStatItemData, which fetch
			// entries using the cached guildLevel, so the level is stored first.
			mc_statsTab.GuildStatList.ItemCount = guildComponent.GetClanStatCount(guildLevel);
			mc_statsTab.GuildUpgradedStatList.ItemCount = guildComponent.GetClanStatCount(guildLevel + 1);
			mc_statsTab.RefreshData(guildComponent);

		}

		/// <summary>
		/// Refreshes the member count label, the member rows, the gift button, the collect button
		/// and the members tab's red dot.
		/// </summary>
		private void RefreshGuildMembers()
		{
			if (guildComponent == null || Root == null)
			{
				return;
			}
			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}

            // Shows the member count against the limit, such as 18 and 30 passed into the
            // "guild.member_amount" string.
            mc_guildMembers.GuildMembersLabel.Text = LocalizationManager.ParseStringID("guild.member_amount", guildComponent.Clan.MemberCount.ToString(), guildComponent.Clan.MemberLimit.ToString());

			RefreshMemberDisplay();

			// Data index 1 is the members tab in both tab layouts.
			CommonTabButton mainGuildTabButton = list_tabs.GetItemByDataIndex(1) as CommonTabButton;
			// Gifts can be sent when the last send date differs from today's server date; the
			// result sets the button's red dot and touch state together. If the bridge is missing,
			// both sides are null and compare equal, so the button is disabled.
			mc_guildMembers.GiftButton.ShowRedDot = mc_guildMembers.GiftButton.MouseEnabled = mc_guildMembers.GiftButton.MouseChildren = Root.GetBridge<PlayerProfileBridge>()?.Profile.LastSentGift != Root.GetBridge<PlayerProfileBridge>()?.Profile.GetServerTime().Date;
			mainGuildTabButton.ShowRedDot = mc_guildMembers.GiftButton.ShowRedDot;

			// Without a pending gift reward, collecting is disabled and the amount reads 0; the
			// early return leaves the tab's red dot as the gift state set above.
			var reward = Root.GetBridge<PlayerProfileBridge>()?.Profile.GetClanGiftReward();
			if (reward == null)
			{
				mc_guildMembers.CollectButton.MouseEnabled = mc_guildMembers.CollectButton.MouseChildren = false;
				mc_guildMembers.GuildRewardsAmount.Text = "0";
				return;
			}

			// A reward to collect always lights the members tab's red dot, whatever the gift
			// state.
			mc_guildMembers.CollectButton.MouseEnabled = mc_guildMembers.CollectButton.MouseChildren = true;
			mc_guildMembers.GuildRewardsAmount.Text = reward.Amount.FormatNumber(4, 2, 1);
			mainGuildTabButton.ShowRedDot = true;
		}

		/// <summary>
		/// Only an owner-approved clan has a requests list; the throbber opened here is closed in
		/// RequestCallBack.
		/// </summary>
		private void RefreshRequestsPending()
		{
			if (guildComponent != null &&  (guildComponent.HasClan && guildComponent.Clan.Membership == ClanMembership.OwnerApproved))
			{
				Root.GetControl<Throbber>().TransactionBegin("PendingRequestsData", null, true);
                guildComponent.GetPendingRequest(guildComponent.Clan.Id, RequestCallBack);
				// Sent requests are fetched without a callback, so nothing on screen waits for
				// them.
				guildComponent.GetSentPendingRequest(guildComponent.Clan.Id, null);
			}
		}

		/// <summary>
		/// Any status ends the transaction, but only success updates the list, the empty-list text
		/// and the requests tab's red dot.
		/// </summary>
		private void RequestCallBack(ClanOperationRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionEnd("PendingRequestsData");

			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					mc_guildRequests.List_requests.ItemCount = guildComponent.GetPendingRequestCount();
					mc_guildRequests.RequestListEmptyText.Visible = mc_guildRequests.List_requests.ItemCount == 0;
					(this.list_tabs.GetItemByDataIndex(4) as CommonTabButton).ShowRedDot = guildComponent.GetPendingRequestCount() > 0;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Fills the four check-in reward slots and enables check-in only if the player has not
		/// checked in today.
		/// </summary>
		private void RefreshCheckIn()
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}
			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}
			mc_mainTab.List_checkIn.ItemCount = 4;
			mc_mainTab.RefreshData(guildComponent);
			// One value sets the red dot, the touch state and the child touch state, so the button
			// is lit exactly when it can be pressed.
			mc_mainTab.CheckinButton.ShowRedDot = mc_mainTab.CheckinButton.MouseEnabled = mc_mainTab.CheckinButton.MouseChildren = !guildComponent.HasCheckedIn();

			// The home tab's dot combines the check-in state with a new guild-war matchup, if the
			// profile reports one.
			CommonTabButton tabHome = list_tabs.GetItemByDataIndex(0) as CommonTabButton;
			if (tabHome != null)
			{
				tabHome.ShowRedDot = mc_mainTab.CheckinButton.ShowRedDot || Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true;
			}
		}

		/// <summary>
		/// Shows exactly one panel for _currentTab and starts its entry animation; the requests and
		/// ranking panels also fetch fresh data each time they are shown.
		/// </summary>
		private void DisplayTab()
		{
			mc_mainTab.Visible = this._currentTab == GuildTabs.Home;
			mc_statsTab.Visible = this._currentTab == GuildTabs.Stats;
			mc_guildMembers.Visible = this._currentTab == GuildTabs.Members;
			// The sort button belongs to the members panel and follows its visibility.
			btn_sort.Visible = this._currentTab == GuildTabs.Members;
			mc_rankig.Visible = this._currentTab == GuildTabs.Ranking;
			mc_guildRequests.Visible = this._currentTab == GuildTabs.PendingRequests;

			if (mc_mainTab.Visible)
			{
				mc_mainTab.Animate();
			}
			if (mc_statsTab.Visible)
			{
				mc_statsTab.Animate();
			}
			if (mc_guildMembers.Visible)
			{
				// Clearing the selection here keeps a member row from staying highlighted when the
				// tab is shown again.
				mc_guildMembers.List_members.SelectedIndex = -1;
				mc_guildMembers.Animate();
			}
			if (mc_guildRequests.Visible)
			{
				RefreshRequestsPending();
				mc_guildRequests.Animate();
			}
			if (mc_rankig.Visible)
			{
				// The bridge is initialised before the index lookup, and the animation flag is
				// reset so the first reply animates the panel.
				Root.GetBridge<LeaderboardsBridge>().Init();
				ShowRankingAnimation = true;

				leaderboardIndex = Root.GetBridge<LeaderboardsBridge>().GetLeaderboardIndexById(guildComponent.GetBattleRatingLeaderboardId());

				// An index of 0 or below skips the fetch, so the ranking panel keeps whatever it
				// showed before.
				if (leaderboardIndex > 0)
                {
					Root.GetControl<Throbber>().TransactionBegin("LeaderboardFetchData", null, true);
					Root.GetBridge<LeaderboardsBridge>().GetRawDataRequest(leaderboardIndex, LeaderBoardCallback, AroundMe);
				}
			}
		}

		/// <summary>
		/// Handles each leaderboard reply, whether from opening the tab or from the "find me"
		/// toggle.
		/// </summary>
		private void LeaderBoardCallback(Game.LeaderboardsComponent.UILeaderboardRequestResponse obj, LeaderboardVO vo)
		{
			Root.GetControl<Throbber>().TransactionEnd("LeaderboardFetchData");

			// The animation runs once per display of the ranking tab, on the first reply, whatever
			// its status.
			if (ShowRankingAnimation)
			{
				mc_rankig.Animate();
				ShowRankingAnimation = false;
			}

			// Success replaces the list and the guild's own rank; a timeout keeps the old rows and
			// enables "find me" only if rows exist and the guild is ranked; any other status
			// empties the list and shows an alert.
			switch (obj.Status)
			{
				case Game.LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success:

					mc_rankig.RankingList.ItemCount = Root.GetBridge<LeaderboardsBridge>().GetItemCount(leaderboardIndex);

					var myRank = Root.GetBridge<LeaderboardsBridge>().GetPlayerRank(leaderboardIndex);

					mc_rankig.RankDescription = Root.GetBridge<LeaderboardsBridge>().GetLeaderboardDescription(leaderboardIndex);
					mc_rankig.FindMeButton.MouseEnabled = myRank?.IsRanked ?? false;
					RefreshGuildRanking();

                    break;
				case Game.LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Timeout:

					var rank = Root.GetBridge<LeaderboardsBridge>().GetPlayerRank(leaderboardIndex);

					mc_rankig.FindMeButton.MouseEnabled = mc_rankig.RankingList.ItemCount > 0 && rank?.IsRanked == true;
					Root.TimeoutAlert(false, null, null, false);
					break;
				default:
					mc_rankig.RankingList.ItemCount = 0;
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title", "error_transaction_unknown_body", "menu.common_btn_ok", "menu.common_btn_cancel");
					break;
			}
		}

		/// <summary>
		/// Writes the player's guild name, rank and alias into the ranking header and, in around-me
		/// mode, scrolls to the guild's row.
		/// </summary>
		private void RefreshGuildRanking()
		{
			// The rank is read with null-conditional calls before the checks below, so a missing
			// Root or bridge yields null and returns.
			RankVO rank = Root?.GetBridge<LeaderboardsBridge>()?.GetPlayerRank(leaderboardIndex);
			if (Root == null || guildComponent == null || rank == null || !guildComponent.HasClan)
			{
				return;
			}

			mc_rankig.GuildName = guildComponent.Clan.Name;
			mc_rankig.GuildRank = rank.IsRanked ? rank.Rank.ToString() : "-";
			mc_rankig.GuildAlias = guildComponent.Clan.GetClanAlias();

			// Only in around-me mode is the list scrolled here; in top mode the "find me" handler
			// does it.
			if (this.AroundMe && Root.GetBridge<LeaderboardsBridge>().GetItemCount(leaderboardIndex) > 0)
			{
				// For example, rank 57 with a first listed rank of 50 gives 57 − 50 − 1 = 6; the
				// scroll is skipped when that index is not below the list's item count.
				int firstItemRank = Root.GetBridge<LeaderboardsBridge>().GetItem(leaderboardIndex, 0).Rank;
				int itemIndex = rank.Rank - firstItemRank - 1; //User's index in leader board is userRanking-1; need to substruct index of first rank
				if (itemIndex < this.mc_rankig.RankingList.ItemCount)
				{
					this.mc_rankig.RankingList.DisplayList(itemIndex);
				}
			}
		}

		/// <summary>
		/// On success the profile is updated and this menu is popped; other outcomes keep the menu
		/// open.
		/// </summary>
		private void LeaveGuildCallBack(ClanOperationRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionEnd("LeaveGuild");

			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					Root.UpdateExtraPlayerProfile();
					MenuStack.Pop();
					break;
				case ClanOperationRequestResponse.RequestStatus.Timeout:
					Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
					break;
				default:
					Root.GetControl<GenericAlert>().Alert("*" + obj.ClanOperationResult, "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
					break;
			}
		}

		/// <summary>
		/// Pops this menu whatever the pop-up answer.
		/// </summary>
		private void ShowResultScreenCallback(object sender, PopUpAnswer args)
		{
			MenuStack.Pop();
		}
		/// <summary>
		/// A successful check-in reruns RefreshCheckIn, which disables the button and updates the
		/// reward slots and red dots.
		/// </summary>
		private void CheckinCallBack(ClanOperationRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionEnd("GuildCheckin");
			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					RefreshCheckIn();
					break;
				case ClanOperationRequestResponse.RequestStatus.Timeout:
					Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
					break;
				default:
					Root.GetControl<GenericAlert>().Alert("*" + obj.ClanOperationResult, "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
					break;
			}
		}
		/// <summary>
		/// On success, stats are reread for the new level and the profile is updated; a currency
		/// shortfall opens a pop-up showing the upgrade cost against the guild bank balance.
		/// </summary>
		private void GuildUpgradeCallBack(ClanOperationRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("GuildUpgrade");
			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					RefreshStats();
					Root.UpdateExtraPlayerProfile();
					break;
				case ClanOperationRequestResponse.RequestStatus.Timeout:
					Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
					break;
				case ClanOperationRequestResponse.RequestStatus.Error:
					if (obj.ClanOperationResult == GameClanOperationResult.NotEnoughCurrency)
					{
                        NotEnoughCurrencyPopUp notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp("GuildBankMoney", MenuStack, new int?((int)mc_statsTab.UpgradeButton.Cost), Root, new int?(guildComponent.Clan.GetClanGuildBankMoney()))
                        {
                            Name = "mc_popUp"
                        };
						Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
						notEnoughCurrencyPopUp.Show();
					}
					else
					{
						Root.UnknownAlert(false, null);
					}
					break;
					default:
						Root.UnknownAlert(false, null);
						break;
			}
		}

		/// <summary>
		/// Setting ItemCount makes the list fill its rows again through MemberListDataHandler,
		/// which is how a new sort order takes effect.
		/// </summary>
		private void RefreshMemberDisplay()
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}
			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}

			// The open tooltip would describe a row that may have moved, so it is hidden first.
			if(mc_guildMembertooltip!=null)
				mc_guildMembertooltip.Hide();

			mc_guildMembers.List_members.SelectedIndex = -1;
			mc_guildMembers.List_members.ItemCount = guildComponent.Clan.Members.Count;
		}

		/// <summary>
		/// Closing this alert goes to KickedFromGuildPopUpCloseHandler, which leaves the guild
		/// menus.
		/// </summary>
		private void showKickedPopup()
		{
			Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc", "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", KickedFromGuildPopUpCloseHandler);
		}

		/// <summary>
		/// Edits open as their own menus; OnFocusIn later copies the new message and name into the
		/// home panel.
		/// </summary>
		private void EditMessageButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.MenuStack.Push(typeof(ChangeMessagePopup));
		}

		private void EditGuildButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.MenuStack.Push(typeof(CreateGuild));
		}

		/// <summary>
		/// Fills one pending-request row and hands it the accept, decline and profile actions;
		/// indices past the request count are ignored.
		/// </summary>
		private void RequestPendingItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			GuildRequestItem item = e.DisplayItem as GuildRequestItem;
			if (guildComponent.HasClan == false || e.ItemIndex >= guildComponent.GetPendingRequestCount() || item == null)
			{
				return;
			}
			item.RequestData = guildComponent.GetPendingRequestAtIndex(e.ItemIndex);

			item.AcceptSentRequestMethod = AcceptRequest;
			item.DeclineSentRequestMethod = DeclineRequest;
			item.ShowProfileMethod = ShowProfile;
		}

		private void ShowProfile(string fedId, string name)
        {
			Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(fedId);
		}

		/// <summary>
		/// Sends the decline; on success the callback fetches the request list again.
		/// </summary>
		private void DeclineRequest(string id, string name)
		{
			if (Root == null || guildComponent == null || guildComponent.HasClan == false)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionBegin("DeclineRequest", null, true);
			guildComponent.DeclinePendingRequest(id, DeclineRequestCallBack);
		}

		/// <summary>
		/// Only success triggers a new fetch; other statuses just end the transaction.
		/// </summary>
		private void DeclineRequestCallBack(ClanOperationRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionEnd("DeclineRequest");
			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					RefreshRequestsPending();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// A null request id is ignored before any transaction begins.
		/// </summary>
		private void AcceptRequest(string id, string name)
		{
			if (Root == null || guildComponent == null || guildComponent.HasClan == false || id == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionBegin("AcceptRequest", null, true);
			guildComponent.AcceptPendingRequest(id, AcceptRequestCallBack);
		}

		/// <summary>
		/// Success fetches the list again; a full guild gets its own alert, and other errors show
		/// nothing.
		/// </summary>
		private void AcceptRequestCallBack(ClanOperationRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionEnd("AcceptRequest");

			switch (obj.Status)
			{
				case ClanOperationRequestResponse.RequestStatus.Success:
					RefreshRequestsPending();
					break;
				case ClanOperationRequestResponse.RequestStatus.Error:
					if (obj.ClanOperationResult == GameClanOperationResult.MaximumNumberOfMembersAttained)
					{
						Root.GetControl<GenericAlert>().Alert("guild.error_accept_request_guild_full_body", "guild.error_accept_request_guild_full_title", "menu.common_btn_ok", "menu.common_btn_cancel");
					}
					break;
				case ClanOperationRequestResponse.RequestStatus.Timeout:
					Root?.TimeoutAlert(false, null, null, false);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Handles clan wall-post notifications: member changes refresh the members panel, a
		/// level-up refreshes stats, and other types refresh everything.
		/// </summary>
		private void guildRefresh(ClanComponent sender, ClanWallPost data)
		{
			// The tooltip's handlers are removed before Hide, so whatever Hide raises does not
			// reach this menu; a later tap adds them back.
			if (mc_guildMembertooltip != null)
			{
				mc_guildMembertooltip.HideHandler -= onTooltipHide;
				mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
				mc_guildMembertooltip.Hide();
			}

			// IsDataUpToDate is cleared in every branch, so the next focus-in does a full rebuild
			// even after a partial refresh here.
			if (guildComponent.HasClan)
			{
				IsDataUpToDate = false;
				switch (data.ExtraFields.Type)
				{
					case ClanNotifictionType.MemberLeft:
					case ClanNotifictionType.MemberKicked:
					case ClanNotifictionType.MemberJoined:
					case ClanNotifictionType.MemberPromoted:
					case ClanNotifictionType.MemberDemoted:
					case ClanNotifictionType.MemberGiftSend:
						RefreshGuildMembers();
						break;
					case ClanNotifictionType.ClanLevelUp:
						RefreshStats();
						break;
					// RefreshData returns at once while the flag is true, so clearing it again
					// here lets the full refresh run.
					default:
                        IsDataUpToDate = false;
                        RefreshData();
						break;
				}	
			}
			else
			{
				showKickedPopup();
			}
		}

		/// <summary>
		/// Updates the profile and pops every menu above the root menu.
		/// </summary>
		private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			if (Root == null)
			{
				return;
			}
			Root.UpdateExtraPlayerProfile();
			MenuStack.PopAllAbove(Root.RootClass);
		}

		/// <summary>
		/// Each ranking row takes its leaderboard entry by index and is marked when the entry is
		/// the player's own guild.
		/// </summary>
		private void RankingsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			GuildRankItem guildRankItem = e.DisplayItem as GuildRankItem;

			if (guildRankItem == null)
			{
				return;
			}
			guildRankItem.ItemVO = this.Root.GetBridge<LeaderboardsBridge>().GetItem(leaderboardIndex, e.ItemIndex);
			guildRankItem.IsPlayersGuild = (guildRankItem.ItemVO.IsSelf);
			guildRankItem.RefreshDisplay();
		}

		/// <summary>
		/// Either scrolls the top list to the player's guild or switches between top and around-me
		/// fetches; for example, rank 30 in a filled top list scrolls, while rank 250, or a second
		/// press while around-me, toggles and fetches again.
		/// </summary>
		private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (Root == null)
			{
				return;
			}

			RankVO rank = Root.GetBridge<LeaderboardsBridge>().GetPlayerRank(leaderboardIndex);
			if(rank == null)
			{
				this.mc_rankig.FindMeButton.MouseEnabled = false;
				return;
			}


			this.mc_rankig.FindMeButton.MouseEnabled = rank.IsRanked;
			// Ranks below 80 are scrolled to within the already loaded top list instead of
			// fetching a new page.
			if(rank?.Rank < 80 && !AroundMe && mc_rankig.RankingList.ItemCount > 0)
			{
				int firstItemRank = Root.GetBridge<LeaderboardsBridge>().GetItem(leaderboardIndex, 0).Rank;
				int itemIndex = rank.Rank - firstItemRank - 1; //User's index in leader board is userRanking-1; need to substruct index of first rank
				this.mc_rankig.RankingList.DisplayList(itemIndex);
			}
			else
			{
				// The label names the view the next press will switch to.
				AroundMe = !AroundMe;
				this.mc_rankig.FindMeButton.LabelID = AroundMe ? "menu.rankings_btn_top_100" : "menu.rankings_btn_find_my_guild";

				Root.GetControl<Throbber>().TransactionBegin("LeaderboardFetchData", null, true);
				Root.GetBridge<LeaderboardsBridge>().GetRawDataRequest(leaderboardIndex, LeaderBoardCallback, AroundMe);
			}
		}

		/// <summary>
		/// Each press flips the order and labels the button with the order the next press selects;
		/// the first press switches from contribution to battle rating.
		/// </summary>
		private void SortButtonEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (sortByContribution)
			{
				sortByContribution = false;
				btn_sort.LabelID = "guild.sort_cp";
				guildComponent.SelectFilter(guildComponent.ClanOrderByBattleRating);
			}
			else
			{
				sortByContribution = true;
				btn_sort.LabelID = "guild.sort_br";
				guildComponent.SelectFilter(guildComponent.ClanOrderByContribution);
			}
			RefreshMemberDisplay();
		}

		/// <summary>
		/// Fills one member row from the clan's member list at the row's index; indices past the
		/// member count, or rows of another type, are skipped.
		/// </summary>
		private void MemberListDataHandler(object sender, ListViewItemEventArgs e)
		{
			GuildMemberItem item = e.DisplayItem as GuildMemberItem;
			if (guildComponent.HasClan == false || e.ItemIndex >= guildComponent.Clan.Members.Count || item == null)
			{
				return;
			}
			item.PlayerInfo = guildComponent.Clan.Members[e.ItemIndex];

			item.PlayerbattleRating = item.PlayerInfo.GetBattleRating();
			item.PlayerGuildContribution = item.PlayerInfo.GetContribution();
			// Rows show contribution while sorted by contribution and battle rating otherwise.
			item.ShowContribution = sortByContribution;

			item.IsSelected = false;
			item.Rank = item.PlayerInfo.GetRank();
			item.Level = item.PlayerInfo.GetLevel();
			item.LastLogin = item.PlayerInfo.GetLastLogin();

			item.RefreshDisplay();
			// The local player's row takes the name from the local profile, set after
			// RefreshDisplay.
			if (Root != null && Root.Profile?.FedId == item.PlayerInfo.FedId)
			{
				item.PlayerName = LocalizationManager.ApplyFontAsLengthEncode(Root.Profile.PlayerName);
			}

			item.PlayerPortrait = item.PlayerInfo.GetAvatar();
		}


		/// <summary>
		/// Opens the member tooltip next to the tapped row, creating it on first use and reusing it
		/// afterwards.
		/// </summary>
		private void MemberListItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}
			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}

			var item = e.DisplayItem as GuildMemberItem;
			item.IsSelected = true;
			Rectangle itemBound = item.GetBounds(this);

			if (mc_guildMembertooltip == null)
			{
				//open tooltip
				this.mc_guildMembertooltip = new GuildTooltip(true)
				{
					Name = "mc_guildMembertooltip",
					AutoSize = true,
					GuildComponent = guildComponent
				};
				AddChild(mc_guildMembertooltip);
			}
            
			// Rows whose right edge passes X 1500 get the tooltip on their left; others get it
			// overlapping their right edge by 15.
			if (itemBound.Right > 1500)
            {
				mc_guildMembertooltip.X = itemBound.Left - mc_guildMembertooltip.Width;
            }
			else
            {
				mc_guildMembertooltip.X = itemBound.Right - 15;
            }
			// Centres the tooltip at 40% of its height above the row's middle, clamped so its
			// bottom stays at Y 1200; for example, height 400 and row middle 1000 give min(800,
			// 840) = 800.
			mc_guildMembertooltip.Y = System.Math.Min(550 + MAX_HEIGHT - mc_guildMembertooltip.Height, itemBound.Center.Y - mc_guildMembertooltip.Height * 0.4f);
			mc_guildMembertooltip.PlayerFedid = (string)item.PlayerInfo.FedId;
			mc_guildMembertooltip.PlayerName = item.PlayerInfo.Name;
			mc_guildMembertooltip.Rank = item.Rank;
			mc_guildMembertooltip.PlayerData = guildComponent.GetClanMemberObject(guildComponent.Clan, item.PlayerInfo,
				Stage.World.GetProfile());
			// Removing before adding keeps exactly one subscription of each handler across
			// repeated taps.
			mc_guildMembertooltip.HideHandler -= onTooltipHide;
			mc_guildMembertooltip.HideHandler += onTooltipHide;
			mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
			mc_guildMembertooltip.GuildRefresh += GuildRefreshHandler;
			mc_guildMembertooltip.Show();
			
		}

		/// <summary>
		/// Used for both select and deselect: each row's highlight is recomputed from the list's
		/// current selection.
		/// </summary>
		private void MemberItemSelectedHandler(object sender, ListViewItemEventArgs e)
		{
			GuildMemberItem item = e.DisplayItem as GuildMemberItem;
			if (item == null)
			{
				return;
			}
			item.IsSelected = (mc_guildMembers.List_members.SelectedIndex == e.ItemIndex);
		}
		/// <summary>
		/// Hiding the tooltip clears the member selection, so no row stays highlighted.
		/// </summary>
		private void onTooltipHide(object sender, EventArgs e)
		{
			mc_guildMembers.List_members.SelectedIndex = -1;
		}

		/// <summary>
		/// Raised by the tooltip after a change to a member; hides it and reloads the member panel.
		/// </summary>
		private void GuildRefreshHandler(object sender, EventArgs args)
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}

			if (mc_guildMembertooltip != null)
			{
				mc_guildMembertooltip.Hide();
			}
			RefreshGuildMembers();
		}

		/// <summary>
		/// Sends gifts to the whole clan; the button passed to the throbber is tied to the
		/// "SendGift" transaction.
		/// </summary>
		private void SendGiftButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("SendGift", mc_guildMembers.GiftButton, true);
			guildComponent.SendGiftToAllClan(SendGiftCallBack);
		}

		/// <summary>
		/// Collects without a throbber; the callback refreshes the members panel on success.
		/// </summary>
		private void CollectButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			if (Root == null) return;
			Root.GetBridge<PlayerProfileBridge>().Profile.CollectClanGiftReward(CollectCallBack);
        }

		private void CollectCallBack(UserInterfaceRequestResponse obj)
        {
			if (Root == null || obj == null) return;

			switch (obj.Status)
            {
				case UserInterfaceRequestResponse.RequestStatus.Success:
					RefreshGuildMembers();
					break;
				case UserInterfaceRequestResponse.RequestStatus.Timeout:
					Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
					break;
				default:
					break;
            }
        }

		/// <summary>
		/// One response per gift attempt: any success refreshes the panel, all-timeout shows the
		/// timeout alert, other mixes show a generic failure, and an empty list shows the "all
		/// alone" message.
		/// </summary>
		private void SendGiftCallBack(List<ClanGiftOperationRequestResponse> obj)
		{
			if (Root == null || Stage == null || obj == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionEnd("SendGift");
			//Successful cases:
			//full send
			//partial send

			//Failed:
			//no gifts fulfilled requirement
			//no server connection
			if (obj != null && obj.Count > 0)
			{
				// For example, [Timeout, Error] has no success and not every entry timed out, so
				// it gets the generic failure alert.
				if (obj.FindIndex(x => x.Status == ClanGiftOperationRequestResponse.RequestStatus.Success) >= 0)
				{
					RefreshGuildMembers();
				}
				else if (obj.Count(x => x.Status == ClanGiftOperationRequestResponse.RequestStatus.Timeout) == obj.Count)
				{
					Root.TimeoutAlert(false, null, null, false);
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert("guild.send_gift_failed_unknown", "guild.send_gift_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
				}
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert("guild.send_gift_failed_all_alone", "guild.send_gift_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
		}

		/// <summary>
		/// Fills a next-level stat row and marks it when the upgrade improves on the current
		/// level's value of the same type.
		/// </summary>
		private void GuildUpgradedStatItemData(object sender, ListViewItemEventArgs e)
		{
			if (guildComponent == null)
			{
				return;
			}
			StatValue statUpgraded = guildComponent.GetClanStatAtIndex(guildLevel + 1, e.ItemIndex);
			// The current level's stat of the same type (none where the next level adds the type).
			StatValue stat = statUpgraded == null ? null : guildComponent.GetClanBonusData(guildLevel)?.StatsList.GetValueOrDefault(statUpgraded.Type) ?? new StatValue { Type = statUpgraded.Type };
			GuildStatItem guildStatItem = (e.DisplayItem as GuildStatItem);
			if (guildStatItem != null && stat != null && statUpgraded != null)
			{
				guildStatItem.StatName = $"statsName.{stat.Type}";
				// Percentage-type stats display their Flat value and other types display Percent;
				// the bonus comparison below uses the same field.
				string newStat = ((stat.Type.IsPercentageStat()) ? statUpgraded.Flat : statUpgraded.Percent).FormatPercentage();

				// For Turkish, every minus sign is stripped and a single one put at the front of
				// the formatted text.
				if (newStat.Contains("-") && LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Turkish.LanguageCode)
				{
					newStat = newStat.Replace("-", string.Empty);
					newStat = "-" + newStat;
				}

				guildStatItem.Stat = newStat;

				// Negative values count as a bonus when they grow more negative: upgraded −5
				// against current −3 is a bonus, as is 10 against 8.
				if (stat.Type.IsPercentageStat())
				{
					if (statUpgraded.Flat < 0)
					{
						guildStatItem.HasBonus = (statUpgraded.Flat < stat.Flat);
					}
					else
					{
						guildStatItem.HasBonus = (statUpgraded.Flat > stat.Flat);
					}
				}
				else
				{
					if (statUpgraded.Percent < 0)
					{
						guildStatItem.HasBonus = (statUpgraded.Percent < stat.Percent);
					}
					else
					{
						guildStatItem.HasBonus = (statUpgraded.Percent > stat.Percent);
					}
				}
			}
		}

		/// <summary>
		/// Same formatting as the upgraded list, for the current level and without a bonus marker.
		/// </summary>
		private void GuildStatItemData(object sender, ListViewItemEventArgs e)
		{
			if (guildComponent == null)
			{
				return;
			}
			StatValue stat = guildComponent.GetClanStatAtIndex(guildLevel, e.ItemIndex);
			if (e.DisplayItem is GuildStatItem item)
			{
				item.StatName = $"statsName.{stat.Type}";
				string newStat = ((stat.Type.IsPercentageStat()) ? stat.Flat : stat.Percent).FormatPercentage();
				if (newStat.Contains("-") && LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Turkish.LanguageCode)
				{
					newStat = newStat.Replace("-", string.Empty);
					newStat = "-" + newStat;
				}
				item.Stat = newStat;
			}
		}

		/// <summary>
		/// The upgrade is paid by the clan; GuildUpgradeCallBack closes this transaction.
		/// </summary>
		private void UpgradeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("GuildUpgrade", mc_statsTab.UpgradeButton, true);
			guildComponent.UpgradeClanLevel(GuildUpgradeCallBack);
		}

		private void UpgradeHintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			HintParams param = new HintParams("guild_upgrade");
			MenuStack.Push(typeof(Hints), param);
		}

		/// <summary>
		/// Restarts the countdown for the following day and refreshes the check-in state for the
		/// new day.
		/// </summary>
		private void ChechInTimerCompleteHandler(object sender, object param)
		{
			DateTime serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
			// The extra 2 seconds make a timer that fires just before midnight target just after
			// it: at 23:59:59 it yields 3 seconds, and at 00:00:00 it yields 86402.
			DateTime nextDay = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddSeconds(2).AddDays(1);
			mc_mainTab.CheckinTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(nextDay - serverTime).TotalSeconds);
			RefreshCheckIn();
		}

		/// <summary>
		/// Opens the shop on the category whose index the shop bridge returns for the guild tab
		/// key.
		/// </summary>
		private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(ShopView), new Dictionary<string, object>
				{
					{
						"tabIndex",
						Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_guild")
					}
				});
		}

		/// <summary>
		/// Refused with an alert while the numeric multiplayer state is 8208 or more; otherwise
		/// opens the guild war hub only if that mode is unlocked, and does nothing if not.
		/// </summary>
		private void GuildwarTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			if ((int)Root.GetBridge<MultiplayerBridge>().CurrentMobaState >= 8208)
            {
				Root.GetControl<GenericAlert>().Alert("coop.error_not_while_queued_body", "coop.error_not_while_queued_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
				return;
			}

			if (Root.GetBridge<Bridges.Gameplay.GameplayBridge>().IsModeUnlocked(LevelType.GuildWar))
            {
				Root.MenuStack.Push(typeof(GuildWarHub));
            }

        }

        /// <summary>
        /// Stores Guild as the latest chat tab under this storage key before pushing the chat menu.
        /// </summary>
        private void GuildChatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			LocalStorageManager.SetData("HISTORY.LATEST_CHAT_TAB", ChatTab.Guild);
			Root.MenuStack.Push(typeof(Chat.Chat));
		}

		/// <summary>
		/// Starts the check-in request; CheckinCallBack closes the "GuildCheckin" transaction.
		/// </summary>
		private void CheckinTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (guildComponent == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionBegin("GuildCheckin", mc_mainTab.CheckinButton, true);
			guildComponent.CheckIn(CheckinCallBack);
		}
		/// <summary>
		/// Fills one check-in reward slot: the text shows the step against the member limit, such
		/// as "10 / 30", and the slot at the current step index is selected.
		/// </summary>
		private void ListCheckinItemData(object sender, ListViewItemEventArgs e)
		{
			ClanCheckInRewardData checkin = guildComponent.GetCheckInRewardAtIndex(e.ItemIndex);
			GuildCheckInItem guildCheckInItem = (e.DisplayItem as GuildCheckInItem);
			guildCheckInItem.Percent = string.Format("{0} / {1}", checkin.Step.ToString(), guildComponent.Clan.MemberLimit.ToString());
			guildCheckInItem.checkInData = checkin.LevelRewardData;
			guildCheckInItem.IsSelected = (e.ItemIndex == guildComponent.GetCheckInCurrentStep());
			guildCheckInItem.RefreshData();
		}
		/// <summary>
		/// Leaving happens only after the confirmation alert returns Confirm to LeaveGuildConfirm.
		/// </summary>
		private void LeaveGuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<GenericAlert>().Alert("guild.leave_guild_confirmation", "guild.leave_guild_button", "menu.common_btn_yes", "menu.common_btn_no", LeaveGuildConfirm, true);
		}

		/// <summary>
		/// Any answer other than Confirm, including a null answer, leaves the player in the guild.
		/// </summary>
		private void LeaveGuildConfirm(object sender, PopUpAnswer args)
		{
			if (Root == null || guildComponent == null)
			{
				return;
			}
			if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				Root.GetControl<Throbber>().TransactionBegin("LeaveGuild", mc_mainTab.LeaveButton, true);
				guildComponent.LeaveClan(LeaveGuildCallBack);
			}
		}

		/// <summary>
		/// Tab buttons sit 296 apart; for example, index 3 is placed at X 888.
		/// </summary>
		private DisplayObject TabsItemCreationHandler(int itemIndex, params object[] args)
		{
			return new CommonTabButton
			{
				Name = "item_" + itemIndex,
				X = itemIndex * 296,
				SfxTouchEnd = "sfx_ui_tabs"
			};
		}

		/// <summary>
		/// Labels each tab button from _activeTabs at its index; the red dot is cleared here and
		/// set again by the refresh methods.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tabButton = e.DisplayItem as CommonTabButton;

			tabButton.IsSelected = this.list_tabs.SelectedIndex == e.ItemIndex;
			tabButton.ShowRedDot = false;

			switch (this._activeTabs[e.ItemIndex])
			{
				case GuildTabs.Home:
					tabButton.LabelID = "guild.guild_home_tab";
					break;

				case GuildTabs.Members:
					tabButton.LabelID = "guild.members_tab";
					break;

				case GuildTabs.Stats:
					tabButton.LabelID = "guild.upgrades_tab";
					break;

				case GuildTabs.Ranking:
					tabButton.LabelID = "guild.ranking_tab";
					break;

				case GuildTabs.PendingRequests:
					tabButton.LabelID = "guild.requests_tab";
					break;

				default:
					// No-op
					break;
			}
		}

		/// <summary>
		/// A kicked player gets the alert instead of a tab change.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (!guildComponent.HasClan)
			{
				showKickedPopup();
				return;
			}
			// The tutorial is told of leaving the old tab's view before CurrentTab changes and of
			// entering the new one after, with ids such as "menu_guild_members".
			TutorialBridgeRef.DispatchExitView("menu_guild_" + CurrentTab.ToString().ToLower());

			this.CurrentTab = _activeTabs[e.ItemIndex];

			TutorialBridgeRef.DispatchEnterView("menu_guild_" + CurrentTab.ToString().ToLower(), true);

			CommonTabButton tabButton = e.DisplayItem as CommonTabButton;

			if (tabButton != null)
			{
				tabButton.IsSelected = true;
			}
		}

		/// <summary>
		/// Clears the highlight on the tab that lost selection.
		/// </summary>
		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tabButton = e.DisplayItem as CommonTabButton;

			if (tabButton != null)
			{
				tabButton.IsSelected = false;
			}
		}


		/// <summary>
		/// Sends the request only while the player has a clan and does not wait for it.
		/// </summary>
		private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (guildComponent != null && guildComponent.HasClan)
            {
				Ixtarex.Util.MoreAsync.FireAndForgetTask(ApplyGuardiansRequest());
			}
			
        }

		/// <summary>
		/// Any exception from the request shows a generic error alert instead of escaping the
		/// fire-and-forget task.
		/// </summary>
		private async Task ApplyGuardiansRequest()
        {
            try
            {
				await guildComponent.ResetKickMemberCheatRequest(guildComponent.Clan.Id);
			} catch
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
		}
	}
}
