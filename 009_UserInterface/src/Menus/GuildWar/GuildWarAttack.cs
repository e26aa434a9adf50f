/*
 * Builds and runs a guild-war matchup screen with three tabs: the attacks of the current matchup,
 * the attack log and the defense log. Init builds the whole display tree once. OnPush and OnPop
 * create and release a looping VFX for each push. OnFocusIn reloads the matchup summary when the
 * base marks data stale. The tab-select handler maps the selected index to a BattleTabs value, and
 * RefreshTabDisplay then loads logs and shows or hides controls for that tab. Both scrollable
 * lists fill items on demand from the matchupSummary and battleLog fields. The surrender/claim
 * button asks for confirmation and then ends the matchup through FinishWarRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.Help;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar
{
	/// <summary>
	/// Menu screen whose fields can also be read and written by integer token through IFastAccess;
	/// the token numbers are shared by SetFastValue, GetFastValue and ResolveFastToken.
	/// </summary>
	internal class GuildWarAttack : MenuBase, IFastAccess
	{
		/// <summary>
		/// Filter flag passed to GW_GetBattleLogs. It is flipped by the sort button and kept across
		/// tab switches, so both log tabs use the same filter.
		/// </summary>
		private bool showPlayerOnly;

		/// <summary>
		/// Loaded in RefreshData. Its Attacks list backs list_attack item by item, using the list
		/// index as the position in Attacks.
		/// </summary>
		private PlayerProfileComponent.MatchupSummary matchupSummary;

		/// <summary>
		/// Replaced whenever a log tab is shown or the filter changes. LogsItemDataHandler indexes
		/// it directly, so list_logs.ItemCount is set from its Count right after each replacement.
		/// </summary>
		private List<BattleLog> battleLog;

		/// <summary>
		/// The order of this list fixes which BattleTabs value each tab index stands for. The
		/// creation handler and the select handler both index it, and its Count sets
		/// list_tabs.ItemCount in OnPush.
		/// </summary>
		private List<BattleTabs> _activeTabs;

		private ListBase list_tabs;

		private Sprite mc_attackBanner;

		private Sprite mc_Log;

		private ScrollableListBase list_logs;

		private ScrollableListBase list_attack;

		private TextBase tf_teamGuildName;

		private TextBase tf_opponentGuildName;

		private TextBase tf_remaining;

		private Sprite mc_vs;

		private BitmapBase vfx_vs;

		private VFXPool cmp_vfxPool;

		private VFX vfx_burning;

		private SimpleButton btn_sort;

		private TextBase tf_sortLabel;

		private SimpleButton btn_surrender;

		private TextBase tf_noAttackYet;

		private SimpleButton btn_hint;

		private TextBase tf_title;

		private BitmapBase mc_separator;

		/// <summary>
		/// Built lazily on the first ResolveFastToken call; it maps each (type, member) key to a
		/// token from 1 to 24.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Set by tab selection or by fast access. It decides which controls are visible, which log
		/// kind is loaded and which help page opens.
		/// </summary>
		public BattleTabs CurrentTab { get; private set; }

		public GuildWarAttack()
		{
			base.Name = "menu_guildwarAttack";
			base.TitleStrId = "guildwar.attack_title";
			base.ViewId = "menu_guild_war_attack";
			// Index 0 is the Attack tab, so the SelectedIndex = 0 set in OnFocusIn opens the
			// attack view.
			_activeTabs = new List<BattleTabs>
			{
				BattleTabs.Attack, BattleTabs.AttackLogs, BattleTabs.DefenseLogs
			};
		}

		protected override void Init()
		{
			base.Init();
			BitmapBase bitmapBase = new BitmapBase(Assets.commonMisc.bottom_frame)
			{
				Name = "mc_background"
			};
			// Bottom-aligns the frame: its Y is the master height minus the frame's own height.
			// list_tabs is later placed 4 pixels above this Y.
			bitmapBase.Y = Config.Global.Master.Height - bitmapBase.Height;
			AddChild(bitmapBase);
			mc_attackBanner = new Sprite
			{
				Name = "mc_Banner",
				Y = 112f
			};
			AddChild(mc_attackBanner);
			BitmapBase child = new BitmapBase(Assets.menuGuildwars.guildwars_attack_battle_topFrame)
			{
				Name = "mc_bannerbg"
			};
			mc_attackBanner.AddChild(child);
			// The VS badge ignores the mouse, so it never intercepts taps on the banner underneath
			// it.
			mc_vs = new Sprite
			{
				Name = "mc_vs",
				X = 1050f,
				Y = 90f,
				ScaleX = 0.3f,
				ScaleY = 0.3f,
				MouseChildren = false,
				MouseEnabled = false
			};
			BitmapBase bitmapBase2 = new BitmapBase(Assets.menuTeamSelection.icon_vs);
			bitmapBase2.Center();
			mc_vs.AddChild(bitmapBase2);
			vfx_vs = new BitmapBase(Assets.menuTeamSelection.icon_vs);
			vfx_vs.Center();
			vfx_vs.Alpha = 0f;
			mc_vs.AddChild(vfx_vs);
			mc_attackBanner.AddChild(mc_vs);
			tf_teamGuildName = new TextBase
			{
				Name = "tf_teamGuildName",
				X = 400f,
				Y = 105f,
				Width = 500f,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 9869556u,
				UseDefaultShadow = false,
				IsUpperCase = true,
				Align = TextFormatAlign.Right
			};
			mc_attackBanner.AddChild(tf_teamGuildName);
			tf_opponentGuildName = new TextBase
			{
				Name = "tf_opponentGuildName",
				X = 1170f,
				Y = 105f,
				Width = 500f,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 9869556u,
				UseDefaultShadow = false,
				IsUpperCase = true,
				Align = TextFormatAlign.Left
			};
			mc_attackBanner.AddChild(tf_opponentGuildName);
			tf_remaining = new TextBase
			{
				Name = "tf_remaining",
				X = 1570f,
				Y = 100f,
				Width = 350f,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 9869556u,
				UseDefaultShadow = false,
				IsUpperCase = false,
				Align = TextFormatAlign.Right
			};
			mc_attackBanner.AddChild(tf_remaining);
			// A page-based horizontally scrolling list of GuildwarAttackItem. The list creates the
			// items itself, and AttackListItemDataHandler fills them. AddMask clips them to the
			// list area.
			list_attack = new ScrollableListBase(ListStrategies.XScrollPageBased, typeof(GuildwarAttackItem), new Rectangle(-3f, -3f, 1955f, 699f), new Rectangle(0f, 0f, 1952f, 696f), 1f, 2, 32f, 32f)
			{
				Name = "list_attack",
				X = 48f,
				Y = 350f
			};
			list_attack.AddMask();
			AddChild(list_attack);
			// Visible only on a log tab whose list is empty. RefreshTabDisplay switches its
			// StringID between the attack and defense wording.
			tf_noAttackYet = new TextBase
			{
				Name = "tf_noAttackYet",
				X = 555f,
				Y = 570f,
				Width = 880f,
				FontName = "Roboto",
				FontSize = 35,
				TextColor = 9869556u,
				UseDefaultShadow = false,
				IsUpperCase = false,
				StringID = "guildwar.attack_log_no_battle"
			};
			AddChild(tf_noAttackYet);
			mc_Log = new Sprite
			{
				Name = "mc_log"
			};
			AddChild(mc_Log);
			// The mask is wider than the log list (2000 against 1365) and starts at -30/-15, so it
			// uncovers an area left of and above the list origin.
			Rectangle scrollMask = new Rectangle(-30f, -15f, 2000f, 832f);
			list_logs = new ScrollableListBase(ListStrategies.XScrollPageBased, typeof(LogListItem), new Rectangle(0f, 0f, 1365f, 860f), new Rectangle(0f, 0f, 1365f, 829f), 1f, 1, 23f)
			{
				Name = "list_logs",
				X = 50f,
				Y = 230f
			};
			list_logs.AddMask(scrollMask);
			mc_Log.AddChild(list_logs);
			// Tab buttons are created through TabsItemCreationHandler once ItemCount is set in
			// OnPush.
			list_tabs = new ListBase
			{
				Name = "list_tabs",
				X = 5f,
				Y = bitmapBase.Y - 4f,
				CreateItemFunction = TabsItemCreationHandler
			};
			AddChild(list_tabs);
			tf_sortLabel = new TextBase
			{
				Name = "tf_sortLabel",
				X = 1390f,
				Y = 1102f,
				Width = 300f,
				FontName = "BebasNeue",
				FontSize = 40,
				TextColor = 15396086u,
				UseDefaultShadow = false,
				Align = TextFormatAlign.Right,
				StringID = "guildwar.defense_log_sort_by"
			};
			AddChild(tf_sortLabel);
			tf_title = new TextBase
			{
				Name = "tf_title",
				X = 48f,
				Y = 180f,
				Width = 800f,
				Align = ((LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left),
				TextColor = 15396086u,
				FontName = "BebasNeue",
				FontSize = 50,
				Filters = TextColors.LightBlueShadowLarge,
				StringID = "guildwar.attack_history"
			};
			AddChild(tf_title);
			mc_separator = new BitmapBase(Assets.menuLeaderboards.leaderboard_separator)
			{
				Name = "mc_separator",
				X = 48f,
				Y = 210f
			};
			AddChild(mc_separator);
			// btn_sort and btn_surrender sit at the same position. RefreshTabDisplay shows the
			// sort button only on log tabs and the surrender button only on the attack tab, so
			// after a refresh at most one of them is visible.
			btn_sort = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_sort",
				X = 1705f,
				Y = 1060f,
				LabelID = "guildwar.attack_log_sort_guild"
			};
			btn_sort.ScaleX = (btn_sort.ScaleY = 0.8f);
			AddChild(btn_sort);
			btn_surrender = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_surrender",
				X = 1705f,
				Y = 1060f,
				LabelID = "guildwar.map_btn_surrender",
				Visible = false
			};
			btn_surrender.ScaleX = (btn_surrender.ScaleY = 0.8f);
			AddChild(btn_surrender);
			// The help button is built with its touch-end sound set to null, so it plays no sound
			// when released.
			btn_hint = new SimpleButton(Assets.commonButton.button_help, true)
			{
				Name = "btn_hint",
				X = 1980f,
				Y = 175f,
				SfxTouchEnd = null
			};
			AddChild(btn_hint);
		}

		/// <summary>
		/// Handlers are attached only while the menu has focus. UnregisterFocusedListeners removes
		/// the same set, so any new subscription must go into both methods, or it will be attached
		/// again on each refocus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
			btn_surrender.TouchEnd += SurrenderTouchEndHandler;
			btn_sort.TouchEnd += FilterTouchEndHandler;
			list_logs.ItemData += LogsItemDataHandler;
			list_attack.ItemData += AttackListItemDataHandler;
			list_attack.ItemTap += AttackListItemTapHandler;
			btn_hint.TouchEnd += HelpTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			btn_surrender.TouchEnd -= SurrenderTouchEndHandler;
			btn_sort.TouchEnd -= FilterTouchEndHandler;
			list_logs.ItemData -= LogsItemDataHandler;
			list_attack.ItemData -= AttackListItemDataHandler;
			list_attack.ItemTap -= AttackListItemTapHandler;
			btn_hint.TouchEnd -= HelpTouchEndHandler;
		}

		/// <summary>
		/// Chooses the alert strings along two axes: whether auto-matchup is enabled, which selects
		/// the "auto_declare_active" bodies, and whether the matchup counts as a victory, which
		/// selects the claim wording over the surrender wording. For example, auto-matchup on with
		/// a victory gives the claim_victory title and auto_declare_active_claim_body. The title id
		/// is also used as the confirm label.
		/// </summary>
		private void SurrenderTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			string strID = "";
			string strID2 = "";
			string strID3 = "";
			if (base.Root.Profile.GW_IsAutoMatchupEnabled())
			{
				if (base.Root.Profile.GW_IsMatchupVictory())
				{
					strID = "guildwar.attack_claim_victory";
					strID2 = "guildwar.error_auto_declare_active_claim_body";
					strID3 = "guildwar.attack_claim_victory";
				}
				else
				{
					strID = "guildwar.map_btn_surrender";
					strID2 = "guildwar.error_auto_declare_active_surrender_body";
					strID3 = "guildwar.map_btn_surrender";
				}
			}
			else if (base.Root.Profile.GW_IsMatchupVictory())
			{
				strID = "guildwar.attack_claim_victory";
				strID2 = "guildwar.attack_btn_confirm_victory_body";
				strID3 = "guildwar.attack_claim_victory";
			}
			else
			{
				strID = "guildwar.map_btn_surrender";
				strID2 = "guildwar.attack_btn_confirm_surrender_body";
				strID3 = "guildwar.map_btn_surrender";
			}
			// The body id is passed first, then the title, then the confirm and cancel labels. The
			// answer comes back in ConfirmationCallBack.
			base.Root.GetControl<GenericAlert>().Alert(strID2, strID, strID3, "menu.common_btn_cancel", ConfirmationCallBack, true);
		}

		/// <summary>
		/// Checks guild membership again before acting. If the clan component exists and reports no
		/// clan, the kicked popup is shown instead of sending the request. Only a Confirm answer
		/// starts the request, and the victory flag is read again at that moment rather than taken
		/// from when the alert opened.
		/// </summary>
		private void ConfirmationCallBack(object sender, PopUpAnswer args)
		{
			if (base.Root == null)
			{
				return;
			}
			GameClanComponent userComponent = base.Stage?.World.Clan.GetUserComponent<GameClanComponent>(base.Root.Profile.FedId);
			if (Root != null && userComponent != null && !userComponent.HasClan)
			{
				ShowKickedPopup();
			}
			else if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				// Runs without being awaited; the menu's taskTokenSource token is handed in so the
				// task can notice cancellation after its await.
				MoreAsync.FireAndForgetTask(FinishWarRequest(base.Root.Profile.GW_IsMatchupVictory(), taskTokenSource.Token));
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Work runs only when the base has flagged the data stale, and the flag is set back to
			// true first.
			if (!base.IsDataUpToDate)
			{
				base.IsDataUpToDate = true;
				_ = base.Root.Profile.GuildwarEventStatus;
				_ = base.Root.Profile.GuildwarMatchupEventStatus;
				RefreshData();
				// Each refresh returns to the first tab, which is Attack.
				list_tabs.SelectedIndex = 0;
				btn_surrender.LabelID = (base.Root.Profile.GW_IsMatchupVictory() ? "guildwar.attack_claim_victory" : "guildwar.map_btn_surrender");
			}
		}

		/// <summary>
		/// Asks the profile to end the matchup early, as a victory or a surrender. Root is captured
		/// into root before the await, and the Throbber transaction ties a busy indicator to the
		/// surrender button until finally ends it. When the token is cancelled after the await,
		/// ThrowIfCancellationRequested throws into the bare catch, which shows the generic
		/// unknown-transaction alert.
		/// </summary>
		private async Task FinishWarRequest(bool isVictory, CancellationToken ct)
		{
			RootManager root = Root;
			try
			{
				Root?.GetControl<Throbber>().TransactionBegin("GuildwarEndMatchup", btn_surrender, true);
				PlayerProfileComponent.PrematuredEndMatchupResponse response = await base.Stage.World.GetProfile().PrematuredEndMatchupTask(isVictory, false, null, null);
				ct.ThrowIfCancellationRequested();
				switch (response.Status)
				{
				// On success the hub is told to refresh its critical data, then this menu pops
				// itself.
				case UserInterfaceRequestResponse.RequestStatus.Success:
					Root?.MenuStack?.GetMenuByType<GuildWarHub>()?.ForceCriticalUpdate();
					MenuStack.Pop();
					break;
				case UserInterfaceRequestResponse.RequestStatus.Failed:
					// AlreadyEnded disables the button and explains the situation;
					// NeedUpdateCallBack then refreshes the hub and pops. Other failure
					// sub-statuses go to the unknown alert with the sub-status name.
					if (response.SubStatus == PlayerProfileComponent.PrematuredEndMatchupResponse.EndMatchupStatus.AlreadyEnded)
					{
						btn_surrender.MouseEnabled = false;
						// With no captured root the null-coalescing gives false, so the
						// surrender-failed title is used.
						string strID = ((root?.Profile.GW_IsMatchupVictory()) ?? false) ? "guildwar.error_claim_victory_failed" : "guildwar.error_surrender_failed";
						root?.GetControl<GenericAlert>().Alert("guildwar.error_surrender_or_claim_fail_already_ended", strID, "menu.common_btn_ok", "menu.common_btn_cancel", NeedUpdateCallBack);
					}
					else
					{
						base.Root.UnknownAlert(isTransaction: false, response.SubStatus.ToString());
					}
					break;
				case UserInterfaceRequestResponse.RequestStatus.Timeout:
					base.Root?.TimeoutAlert();
					break;
				}
			}
			catch
			{
				Root?.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title");
			}
			finally
			{
				root?.GetControl<Throbber>().TransactionEnd("GuildwarEndMatchup");
				PlayerProfileComponent.GuildwarStatus guildwarEventStatus = root.Profile.GuildwarEventStatus;
				PlayerProfileComponent.GuildwarMatchupStatus guildwarMatchupEventStatus = root.Profile.GuildwarMatchupEventStatus;
				// Same rule as in RefreshTabDisplay, without the visibility check: the button can
				// be pressed only while matchmaking has started, a matchup status other than None
				// exists, and the profile allows ending early. This also runs after the success
				// path has popped the menu.
				btn_surrender.MouseEnabled = (btn_surrender.MouseChildren = guildwarEventStatus == PlayerProfileComponent.GuildwarStatus.MatchmakingStarted && guildwarMatchupEventStatus != PlayerProfileComponent.GuildwarMatchupStatus.None && base.Root.Profile.GW_CanPrematuredEndMatchup());
			}
		}

		/// <summary>
		/// The answer is ignored, so either button refreshes the hub and leaves this menu.
		/// </summary>
		private void NeedUpdateCallBack(object sender, PopUpAnswer args)
		{
			Root?.MenuStack?.GetMenuByType<GuildWarHub>()?.ForceCriticalUpdate();
			base.MenuStack?.Pop();
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// The pool is made on each push with room for one instance and is released in OnPop,
			// so it lives only between push and pop.
			cmp_vfxPool = new VFXPool("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae", 1, queryExisting: false)
			{
				Name = "vfxPool",
				X = 1030f,
				Y = 80f,
				ScaleX = 1.5f,
				Alpha = 1f
			};
			mc_attackBanner.AddChild(cmp_vfxPool);
			vfx_burning = cmp_vfxPool.GetInstance();
			vfx_burning.UniformScale = 70f;
			vfx_burning.Loop = true;
			// Setting ItemCount is what makes list_tabs build one button per entry of _activeTabs
			// through TabsItemCreationHandler.
			list_tabs.ItemCount = _activeTabs.Count;
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			// The instance goes back to the pool before the pool is removed from the banner and
			// both references are cleared.
			cmp_vfxPool.ReleaseInstance(vfx_burning);
			mc_attackBanner.RemoveChild(cmp_vfxPool);
			cmp_vfxPool = null;
			vfx_burning = null;
		}

		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Attack opens the "guildwar_battle" hint, AttackLogs opens "guildwar_battle_log", and
			// any other tab opens "guildwar_defense_log".
			HintParams hintParams = ((CurrentTab != BattleTabs.Attack) ? ((CurrentTab == BattleTabs.AttackLogs) ? new HintParams("guildwar_battle_log") : new HintParams("guildwar_defense_log")) : new HintParams("guildwar_battle"));
			base.MenuStack.Push(typeof(Hints), hintParams);
		}

		private void AttackListItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if (Root != null)
			{
				GuildwarAttackItem attackItem = e.DisplayItem as GuildwarAttackItem;
				// Opens the profile of the player stored in the tapped item's summary, found by
				// its FedId.
				Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(attackItem.Summery.FedId);
			}
		}

		private void AttackListItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			GuildwarAttackItem guildwarAttackItem = e.DisplayItem as GuildwarAttackItem;
			// Fills the item only when the item is a GuildwarAttackItem, the summary and its
			// Attacks exist, and the index is in range. For example, with 3 attacks an item at
			// index 3 is left untouched.
			if (((guildwarAttackItem != null) ? matchupSummary?.Attacks : null) != null && e.ItemIndex < matchupSummary.Attacks.Count)
			{
				guildwarAttackItem.Summery = matchupSummary.Attacks[e.ItemIndex];
				guildwarAttackItem.RefreshDisplay();
			}
		}

		/// <summary>
		/// Flips the filter, relabels the button for the current log kind, reloads the logs and
		/// resets the list count. For example, on AttackLogs with the filter off, one press sets it
		/// on, shows attack_log_sort_me and fetches "attack" logs for the player only. The label
		/// names the filter now in force.
		/// </summary>
		private void FilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			showPlayerOnly = !showPlayerOnly;
			if (CurrentTab == BattleTabs.AttackLogs)
			{
				btn_sort.LabelID = (showPlayerOnly ? "guildwar.attack_log_sort_me" : "guildwar.attack_log_sort_guild");
			}
			else
			{
				btn_sort.LabelID = (showPlayerOnly ? "guildwar.defense_log_sort_me" : "guildwar.defense_log_sort_guild");
			}
			battleLog = base.Root.Profile.GW_GetBattleLogs((CurrentTab == BattleTabs.AttackLogs) ? "attack" : "defense", showPlayerOnly);
			list_logs.ItemCount = battleLog.Count;
			// The empty-list text follows the new count. btn_sort.MouseEnabled is left unchanged
			// here and is only recomputed in RefreshTabDisplay.
			tf_noAttackYet.Visible = (list_logs.ItemCount == 0 && CurrentTab != BattleTabs.Attack);
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// The index is read from list_tabs rather than from the event, and mapped through
			// _activeTabs.
			CurrentTab = _activeTabs[list_tabs.SelectedIndex];
			RefreshTabDisplay();
			if (e.DisplayItem is CommonTabButton commonTabButton)
			{
				commonTabButton.IsSelected = true;
			}
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton commonTabButton)
			{
				commonTabButton.IsSelected = false;
			}
		}

		private void LogsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// The index is not bounds-checked here; it relies on list_logs.ItemCount having been
			// set from battleLog.Count.
			LogListItem logListItem = e.DisplayItem as LogListItem;
			if (logListItem != null)
			{
				logListItem.Data = battleLog[e.ItemIndex];
				logListItem.RefreshDisplay(base.Root);
			}
		}

		private DisplayObject TabsItemCreationHandler(int itemIndex, params object[] args)
		{
			// Tabs are placed side by side 296 pixels apart, so index 2 sits at X = 592.
			CommonTabButton commonTabButton = new CommonTabButton
			{
				Name = "item_" + itemIndex,
				X = itemIndex * 296,
				SfxTouchEnd = "sfx_ui_tabs"
			};
			switch (_activeTabs[itemIndex])
			{
			case BattleTabs.Attack:
				commonTabButton.LabelID = "guildwar.attack_tab_battle";
				break;
			case BattleTabs.AttackLogs:
				commonTabButton.LabelID = "guildwar.attack_tab_log";
				break;
			case BattleTabs.DefenseLogs:
				commonTabButton.LabelID = "guildwar.defense_tab_log";
				break;
			}
			return commonTabButton;
		}

		/// <summary>
		/// Loads the attack summary and sizes the attack list to match it. A completed matchup
		/// shows how long ago it ended; an open one shows the assaults left out of the total.
		/// </summary>
		private void RefreshData()
		{
			matchupSummary = base.Root.Profile.GW_GetMatchupAttackSummary();
			list_attack.ItemCount = matchupSummary.Attacks.Count;
			if (matchupSummary.IsCompleted)
			{
				// The text stays empty when MatchEndTime is DateTime.MinValue or the server time
				// is not past it. For example, an end 90 seconds ago passes 90000 ms to
				// FormatTime.
				tf_remaining.Text = ((!(matchupSummary.MatchEndTime == DateTime.MinValue) && !((base.Root.Profile.GetServerTime() - matchupSummary.MatchEndTime).TotalMilliseconds <= 0.0)) ? LocalizationManager.ParseStringID("guildwar.attack_attack_completed", new Dictionary<string, object> { 
				{
					"time",
					TextUtilities.FormatTime((int)(base.Root.Profile.GetServerTime() - matchupSummary.MatchEndTime).TotalMilliseconds)
				} }) : "");
			}
			else
			{
				// The count is wrapped in a font tag, so 3 of 5 left renders as "3/5" below the
				// localized label.
				tf_remaining.Text = $"{LocalizationManager.FromStringID("guildwar.attack_assaults_remaining")}<br><font color='#ffffff' size='50' face='LatinTitle'>{matchupSummary.AssaultRemained}/{matchupSummary.AssaultTotal}</font>";
			}
			GameClanComponent userComponent = base.Stage.World.Clan.GetUserComponent<GameClanComponent>(base.Root.Profile.FedId);
			// Each guild name falls back to "-" when it is missing; the opponent's name falls back
			// when it is empty too.
			tf_opponentGuildName.Text = (string.IsNullOrEmpty(matchupSummary.OppClanName) ? "-" : LocalizationManager.ApplyFontAsLengthEncode(matchupSummary.OppClanName));
			tf_teamGuildName.Text = LocalizationManager.ApplyFontAsLengthEncode(userComponent?.Clan?.Name ?? "-");
		}

		/// <summary>
		/// Applies the current tab. A kicked player gets the popup and an early return, so nothing
		/// else changes on that call. On log tabs the logs for the tab's kind are reloaded, and the
		/// empty text and title are switched.
		/// </summary>
		private void RefreshTabDisplay()
		{
			GameClanComponent userComponent = base.Stage?.World.Clan.GetUserComponent<GameClanComponent>(base.Root.Profile.FedId);
			if (Root != null && userComponent != null && !userComponent.HasClan)
			{
				ShowKickedPopup();
				return;
			}
			if (CurrentTab != BattleTabs.Attack)
			{
				battleLog = base.Root.Profile.GW_GetBattleLogs((CurrentTab == BattleTabs.AttackLogs) ? "attack" : "defense", showPlayerOnly);
				list_logs.ItemCount = battleLog.Count;
				tf_noAttackYet.StringID = ((CurrentTab == BattleTabs.AttackLogs) ? "guildwar.attack_log_no_battle" : "guildwar.defense_log_no_battle");
				tf_title.StringID = ((CurrentTab == BattleTabs.AttackLogs) ? "guildwar.attack_history" : "guildwar.defense_history");
			}
			list_attack.Visible = CurrentTab == BattleTabs.Attack;
			mc_attackBanner.Visible = CurrentTab == BattleTabs.Attack;
			PlayerProfileComponent.GuildwarStatus guildwarEventStatus = base.Root.Profile.GuildwarEventStatus;
			PlayerProfileComponent.GuildwarMatchupStatus guildwarMatchupEventStatus = base.Root.Profile.GuildwarMatchupEventStatus;
			// On the Attack tab list_logs still holds the last log count, but the tab check keeps
			// the empty text hidden.
			tf_noAttackYet.Visible = (list_logs.ItemCount == 0 && CurrentTab != BattleTabs.Attack);
			tf_title.Visible = (mc_separator.Visible = CurrentTab != BattleTabs.Attack);
			// The surrender button needs matchmaking started, a matchup status other than None, a
			// clan allowed to start matchups, and the Attack tab.
			if (guildwarEventStatus == PlayerProfileComponent.GuildwarStatus.MatchmakingStarted && guildwarMatchupEventStatus != PlayerProfileComponent.GuildwarMatchupStatus.None)
			{
				btn_surrender.Visible = userComponent.CanStartGuildwarMatchup() && CurrentTab == BattleTabs.Attack;
			}
			else
			{
				btn_surrender.Visible = false;
			}
			btn_surrender.MouseEnabled = (btn_surrender.MouseChildren = (btn_surrender.Visible && base.Root.Profile.GW_CanPrematuredEndMatchup()));
			mc_Log.Visible = CurrentTab != BattleTabs.Attack;
			tf_sortLabel.Visible = CurrentTab != BattleTabs.Attack;
			btn_sort.Visible = CurrentTab != BattleTabs.Attack;
			// Sorting is enabled only when the log list has entries at refresh time.
			btn_sort.MouseEnabled = list_logs.ItemCount > 0;
			if (CurrentTab == BattleTabs.AttackLogs)
			{
				btn_sort.LabelID = (showPlayerOnly ? "guildwar.attack_log_sort_me" : "guildwar.attack_log_sort_guild");
			}
			else
			{
				btn_sort.LabelID = (showPlayerOnly ? "guildwar.defense_log_sort_me" : "guildwar.defense_log_sort_guild");
			}
		}

		private void ShowKickedPopup()
		{
			// The close handler ignores the answer, so both buttons lead back to the root menu.
			base.Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc", "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", KickedFromGuildPopUpCloseHandler);
		}

		private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			if (Root != null)
			{
				// Pops every menu above the root class, this one included.
				base.MenuStack.PopAllAbove(Root.RootClass);
			}
		}

		/// <summary>
		/// Level 0 addresses this class's own members, using the same numbers as ResolveFastToken.
		/// Higher levels go to the base with the level lowered by one. An unknown token throws
		/// FastAccessException, and a value of the wrong type fails its cast or unboxing.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					showPlayerOnly = (bool)value;
					return;
				case 2:
					matchupSummary = (PlayerProfileComponent.MatchupSummary)value;
					return;
				case 3:
					battleLog = (List<BattleLog>)value;
					return;
				case 4:
					_activeTabs = (List<BattleTabs>)value;
					return;
				case 5:
					list_tabs = (ListBase)value;
					return;
				case 6:
					mc_attackBanner = (Sprite)value;
					return;
				case 7:
					mc_Log = (Sprite)value;
					return;
				case 8:
					list_logs = (ScrollableListBase)value;
					return;
				case 9:
					list_attack = (ScrollableListBase)value;
					return;
				case 10:
					tf_teamGuildName = (TextBase)value;
					return;
				case 11:
					tf_opponentGuildName = (TextBase)value;
					return;
				case 12:
					tf_remaining = (TextBase)value;
					return;
				case 13:
					mc_vs = (Sprite)value;
					return;
				case 14:
					vfx_vs = (BitmapBase)value;
					return;
				case 15:
					cmp_vfxPool = (VFXPool)value;
					return;
				case 16:
					vfx_burning = (VFX)value;
					return;
				case 17:
					btn_sort = (SimpleButton)value;
					return;
				case 18:
					tf_sortLabel = (TextBase)value;
					return;
				case 19:
					btn_surrender = (SimpleButton)value;
					return;
				case 20:
					tf_noAttackYet = (TextBase)value;
					return;
				case 21:
					btn_hint = (SimpleButton)value;
					return;
				case 22:
					tf_title = (TextBase)value;
					return;
				case 23:
					mc_separator = (BitmapBase)value;
					return;
				case 24:
					CurrentTab = (BattleTabs)value;
					return;
				default:
					throw new FastAccessException(token);
				}
			}
			SetInheritedFastValue(token, level - 1, value);
		}

		/// <summary>
		/// Mirrors SetFastValue. Value-type fields such as showPlayerOnly and CurrentTab come back
		/// boxed.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				object result;
				switch (token)
				{
				default:
					throw new FastAccessException(token);
				case 1:
					result = showPlayerOnly;
					break;
				case 2:
					result = matchupSummary;
					break;
				case 3:
					result = battleLog;
					break;
				case 4:
					result = _activeTabs;
					break;
				case 5:
					result = list_tabs;
					break;
				case 6:
					result = mc_attackBanner;
					break;
				case 7:
					result = mc_Log;
					break;
				case 8:
					result = list_logs;
					break;
				case 9:
					result = list_attack;
					break;
				case 10:
					result = tf_teamGuildName;
					break;
				case 11:
					result = tf_opponentGuildName;
					break;
				case 12:
					result = tf_remaining;
					break;
				case 13:
					result = mc_vs;
					break;
				case 14:
					result = vfx_vs;
					break;
				case 15:
					result = cmp_vfxPool;
					break;
				case 16:
					result = vfx_burning;
					break;
				case 17:
					result = btn_sort;
					break;
				case 18:
					result = tf_sortLabel;
					break;
				case 19:
					result = btn_surrender;
					break;
				case 20:
					result = tf_noAttackYet;
					break;
				case 21:
					result = btn_hint;
					break;
				case 22:
					result = tf_title;
					break;
				case 23:
					result = mc_separator;
					break;
				case 24:
					result = CurrentTab;
					break;
				}
				return result;
			}
			return GetInheritedFastValue(token, level - 1);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so the map is built only once even
		/// with concurrent callers. `new` hides the MenuBase version rather than overriding it.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(24)
				{
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "showPlayerOnly"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "matchupSummary"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "battleLog"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "_activeTabs"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "list_tabs"), 5 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "mc_attackBanner"), 6 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "mc_Log"), 7 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "list_logs"), 8 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "list_attack"), 9 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_teamGuildName"), 10 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_opponentGuildName"), 11 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_remaining"), 12 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "mc_vs"), 13 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "vfx_vs"), 14 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "cmp_vfxPool"), 15 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "vfx_burning"), 16 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "btn_sort"), 17 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_sortLabel"), 18 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "btn_surrender"), 19 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_noAttackYet"), 20 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "btn_hint"), 21 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "tf_title"), 22 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "mc_separator"), 23 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.GuildWar.GuildWarAttack", "CurrentTab"), 24 }
				};
			}
			int value;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// An unknown member is looked up in MenuBase with level + 1. Get and Set peel that
				// level off again by decrementing it as they forward to the base.
				value = MenuBase.ResolveFastToken(fastTokenKey, level + 1);
			}
			else
			{
				// A found token carries its level in the bits from 24 up. For example, "battleLog"
				// gives 3 at level 0, and at level 1 it gives 3 | 16777216 = 16777219.
				value |= level << 24;
			}
			return value;
		}
	}
}
