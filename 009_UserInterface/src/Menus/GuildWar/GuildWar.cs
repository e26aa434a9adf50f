/*
 * Builds and drives the guild war menu, a four-tab screen showing each clan member's contribution,
 * past wars, the clan leaderboard and the reward tiers. Init creates every display object once.
 * Focus handlers attach the list and button events, and the first focus fills the tab bar and
 * selects the first tab. Selecting a tab runs RefreshTabDisplay, which toggles visibility and
 * either fills a list from local profile data or asks the leaderboards bridge for data, answered
 * in LeaderBoardCallback or RewardsCallback. Those callbacks store the board in properties that
 * the per-row item data handlers read; if the user has no clan any more, a popup returns to the
 * root menu.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Help;

namespace UserInterface.Menus.GuildWar
{
	[Aspect]
	class GuildWar : MenuBase
	{
		/// <summary>
		/// Order of this list is the order of the tab buttons, and list_tabs.SelectedIndex is used
		/// directly as an index into it.
		/// </summary>
		private List<GuildWarTabs> _activeTabs;

		public GuildWarTabs CurrentTab { get; private set; }
		/// <summary>
		/// When true, the leaderboard request asks for the rows around the player's own guild
		/// instead of the top of the board; FindMeButtonTouchEndHandler toggles it.
		/// </summary>
		public bool AroundMe { get; private set; }
		/// <summary>
		/// Last board received by either callback; RankingsItemDataHandler and
		/// FindMeButtonTouchEndHandler index into its Ranks, so it must be set before list_rankings
		/// gets a nonzero ItemCount.
		/// </summary>
		public LeaderboardVO GuildwarLeaderboard { get; private set; }

		public int RewardsScore { get; private set; }
		public int CurrentRank { get; private set; }
		/// <summary>
		/// Position in the reward list that RewardsItemDataHandler marks as the current league.
		/// </summary>
		public int CurrentRewardsLeagueIndex { get; private set; }

		/// <summary>
		/// Expected season reward from the profile, recomputed on every tab refresh and copied into
		/// each contribution row.
		/// </summary>
		public int GuildReward { get; private set; }
		int lastTab;

		GameClanComponent guildComponent;
		List<MatchupLog> list_log_entries;

		ListBase list_tabs;
		SimpleButton btn_hint;
		ScrollableListBase list_rewards;
		ScrollableListBase list_contributions;
		ScrollableListBase list_log;

		Sprite mc_bannerHolder;
		BitmapBase mc_banner;

		TextBase tf_alias;
		TextBase tf_guildRankLabel;
		TextBase tf_guildName;
		TextBase tf_guildRank;
		ImageLoaderBase mc_leagueIcon;
		SimpleButton btn_findMe;
		ScrollableListBase list_rankings;
		Sprite mc_leaderboardBannerHolder;

		BitmapBase mc_aliasBackground;

		TextBase tf_title;
		TextBase tf_rewardDesc;

		/// <summary>
		/// Sets identifiers only; all display objects are built later in Init.
		/// </summary>
		public GuildWar()
		{
			this.Name = "menu_guildWar";
			this.TitleStrId = "guildwar.map_btn_log";

			_activeTabs = new List<GuildWarTabs>{ GuildWarTabs.Contribution,
												  GuildWarTabs.Log, 
												  GuildWarTabs.Ranking,
												  GuildWarTabs.Rewards
										};
			this.ViewId = "menu_guild_war";
		}

		/// <summary>
		/// Builds the whole display tree once, with fixed coordinates; visibility per tab is
		/// decided later by RefreshTabDisplay, not here.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			// Holds the guild banner, alias, name, rank and league icon, so the callbacks can fade
			// and slide them as one group.
			mc_bannerHolder = new Sprite();
			mc_bannerHolder.Name = "mc_bannerHolder";
			mc_bannerHolder.X = 1700;
			mc_bannerHolder.Y = 635;
			this.AddChild(mc_bannerHolder);

			mc_banner = new BitmapBase(menuLeaderboards.leaderboard_banner);
			mc_banner.Name = "mc_banner";
			mc_banner.Center();

			mc_bannerHolder.AddChild(mc_banner);

			//alias background
			mc_aliasBackground = new BitmapBase(UserInterface.Assets.menuGuild.guild_home_frame_banner);
			mc_aliasBackground.Name = "mc_aliasBackground";
			mc_aliasBackground.X = -164;
			mc_aliasBackground.Y = -520;

			mc_bannerHolder.AddChild(mc_aliasBackground);


			//tf_alias

			tf_alias = new TextBase();
			tf_alias.Name = "tf_alias";
			tf_alias.X = -85;
			tf_alias.Y = -365;
			tf_alias.Width = 170f;
			tf_alias.FontName = Config.Global.FontTypes.BebasNeue;
			tf_alias.FontSize = 80;
			tf_alias.TextColor = UserInterface.Config.TextColors.Gold.Color;
			tf_alias.UseDefaultShadow = false;
			tf_alias.Align = TextFormatAlign.Center;
			tf_alias.Text = "-";
			tf_alias.IsUpperCase = true;

			mc_bannerHolder.AddChild(tf_alias);

			//tf_guildRankLabel
			tf_guildRankLabel = new TextBase();
			tf_guildRankLabel.Name = "tf_guildRankLabel";
			tf_guildRankLabel.StringID = "menu.rankings_rank";
			tf_guildRankLabel.X = -150;
			tf_guildRankLabel.Y = -70;
			tf_guildRankLabel.FontName = Config.Global.FontTypes.Roboto;
			tf_guildRankLabel.FontSize = 30;
			tf_guildRankLabel.TextColor = UserInterface.Config.TextColors.BlueWhite.Color;


			mc_bannerHolder.AddChild(tf_guildRankLabel);

			//tf_guildName
			tf_guildName = new TextBase();
			tf_guildName.Name = "tf_guildName";
			tf_guildName.X = -150;
			tf_guildName.Y = -200;
			tf_guildName.Text = "-";
			tf_guildName.TextColor = UserInterface.Config.TextColors.BlueWhite.Color;
			tf_guildName.FontName = Config.Global.FontTypes.BebasNeue;
			tf_guildName.FontSize = 60;

			mc_bannerHolder.AddChild(tf_guildName);
			//tf_guildRank

			tf_guildRank = new TextBase();
			tf_guildRank.Name = "tf_guildRank";
			tf_guildRank.Width = 500;
			tf_guildRank.X = -250;
			tf_guildRank.Y = 50;

			tf_guildRank.Text = "-";
			tf_guildRank.FontName = Config.Global.FontTypes.BebasNeue;
			tf_guildRank.FontSize = 235;
			// Glow color is given as a packed ARGB value.
			tf_guildRank.Filters = new Filter[]{ new GlowFilter(Color32.FromARGB(0xAA9D54B1),52,36,2,false) };

			mc_bannerHolder.AddChild(tf_guildRank);

			//mc_leagueIcon

			mc_leagueIcon = new ImageLoaderBase();
			mc_leagueIcon.Name = "mc_leagueIcon";
			mc_leagueIcon.X = 3;
			mc_leagueIcon.Y = -482;
			mc_leagueIcon.ScaleMode = ImageLoader.ScaleModes.MaintainAspectRatio;
			mc_leagueIcon.ScaleX = mc_leagueIcon.ScaleY = 0.85F;

			mc_bannerHolder.AddChild(mc_leagueIcon);

			mc_leaderboardBannerHolder = new Sprite();
			mc_leaderboardBannerHolder.Name = "mc_leaderboardBannerHolder";

			this.AddChild(mc_leaderboardBannerHolder);

			//btn_findMe
			btn_findMe = new SimpleButton(commonButton.btn_large);
			btn_findMe.Name = "btn_findMe";
			btn_findMe.Textfield.Filters = Config.TextColors.BasicShadow;
			btn_findMe.LabelID = "menu.rankings_btn_find_my_guild";
			btn_findMe.ScaleX = btn_findMe.ScaleY = 0.8F;
			btn_findMe.X = 1190;
			btn_findMe.Y = 170;

			mc_leaderboardBannerHolder.AddChild(btn_findMe);

			//list_rankItems
			list_rankings = new ScrollableListBase(ListStrategies.DEFAULT, typeof(GuildRankItem), new Rectangle(-3, -3, 1295, 808), new Rectangle(0, 0, 1295, 826), 1F, 1, 23F);
			list_rankings.Name = "list_rankItems";
			list_rankings.X = 50;
			list_rankings.Y = 248;
			list_rankings.AddMask(new Rectangle(-40, -28, 1330, 826));
			this.AddChild(list_rankings);

			// Shared by list_rewards only; the other lists get their own masks below.
			Rectangle mainScreenMask = new Rectangle(-30, -28, 1410, 875);
			//list_rewards
			list_rewards = new ScrollableListBase(ListStrategies.DEFAULT, typeof(ArenaLeagueItem), new Rectangle(0, 0, 1365, 1500), new Rectangle(0, 0, 1365, 878), 1F, 1, 35F);
			list_rewards.Name = "list_rewards";
			list_rewards.X = 50;
			list_rewards.Y = 249;
			// Starts hidden and transparent; RewardsCallback fades it in once the reward data
			// arrives.
			list_rewards.Visible = false;
			list_rewards.Alpha = 0;
			list_rewards.AddMask(mainScreenMask);

			this.AddChild(list_rewards);

			Rectangle logMask = new Rectangle(-30, -15, 2000, 832);
			//list_log
			list_log = new ScrollableListBase(ListStrategies.DEFAULT, typeof(GuildwarLogItem), new Rectangle(0, 0, 1365, 860), new Rectangle(0, 0, 1365, 829), 1F, 1, 23F);
			list_log.Name = "list_log";
			list_log.X = 50;
			list_log.Y = 230;
			list_log.AddMask(logMask);
			this.AddChild(list_log);

			Rectangle contributionMask = new Rectangle(-30, -15, 2020, 832);

			//list_contributions
			list_contributions = new ScrollableListBase(ListStrategies.DEFAULT, typeof(ContributionListItem), new Rectangle(0, 0, 1365, 860), new Rectangle(0, 0, 1365, 829), 1F, 1, 23F);
			list_contributions.Name = "list_rewards";
			list_contributions.X = 30;
			list_contributions.Y = 230;
			list_contributions.AddMask(contributionMask);

			this.AddChild(list_contributions);

			//mc_background

			BitmapBase mc_background = new BitmapBase(commonMisc.bottom_frame);
			mc_background.Name = "mc_background";
			// Pins the bottom frame to the bottom edge of the master screen, whatever the frame
			// bitmap's height.
			mc_background.Y = UserInterface.Config.Global.Master.Height - mc_background.Height;
			this.AddChild(mc_background);

			//list_tabs

			list_tabs = new ListBase();
			list_tabs.Name = "list_tabs";
			list_tabs.X = 5;
			// Tab buttons sit just above the bottom frame, 4 pixels higher than its top.
			list_tabs.Y = mc_background.Y - 4;
			// Tab buttons are created lazily through TabsItemCreationHandler when ItemCount is set
			// in OnFocusIn.
			list_tabs.CreateItemFunction = TabsItemCreationHandler;
			this.AddChild(list_tabs);

			//tf_title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 48;
			tf_title.Y = 180;
			tf_title.Width = 800;
			// Arabic text is right-aligned; every other language is left-aligned.
			tf_title.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
			tf_title.TextColor = UserInterface.Config.TextColors.LightBlue.Color;
			tf_title.FontName = UserInterface.Config.Global.FontTypes.BebasNeue;
			tf_title.FontSize = 50;
			tf_title.Filters = UserInterface.Config.TextColors.LightBlueShadowLarge;

			this.AddChild(tf_title);
			//tf_rewardDesc
			tf_rewardDesc = new TextBase();
			tf_rewardDesc.Name = "tf_rewardDesc";
			tf_rewardDesc.X = 1250;
			tf_rewardDesc.Y = 1055;
			tf_rewardDesc.Width = 720;
			tf_rewardDesc.Height = 80;
			tf_rewardDesc.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
			tf_rewardDesc.TextColor = UserInterface.Config.TextColors.LightBlue.Color;
			tf_rewardDesc.FontName = UserInterface.Config.Global.FontTypes.Roboto;
			tf_rewardDesc.FontSize = 30;
			tf_rewardDesc.Multiline = true;
			tf_rewardDesc.StringID = "guildwar.log_contribution_reward_desc";

			this.AddChild(tf_rewardDesc);
			//mc_separator
			Sprite mc_separator = new BitmapBase(menuLeaderboards.leaderboard_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 48;
			mc_separator.Y = 210;

			this.AddChild(mc_separator);

			//btn_hint
			btn_hint = new SimpleButton(commonButton.button_help);
			btn_hint.Name = "btn_hint";
			btn_hint.X = 1980;
			btn_hint.Y = 175;
			btn_hint.SfxTouchEnd = null;
			this.AddChild(btn_hint);

			// Every handler below reads guildComponent, and this lookup goes through this.Stage,
			// so Stage must already be set when Init runs.
			guildComponent = this.Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
		}

		/// <summary>
		/// Each handler attached here is removed in UnregisterFocusedListeners, so the menu only
		/// reacts while focused.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.list_tabs.ItemSelect += TabsItemSelectHandler;
			this.list_tabs.ItemDeselect += TabsItemDeselectHandler;

			this.list_contributions.ItemData += ContributionItemDataHandler;
			this.list_log.ItemData += LogItemDataHandler;
			this.list_rankings.ItemData += RankingsItemDataHandler;

			this.btn_findMe.TouchEnd += FindMeButtonTouchEndHandler;

			this.list_rewards.ItemData += RewardsItemDataHandler;

			this.btn_hint.TouchEnd += HelpTouchEndHandler;
		}
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			this.list_tabs.ItemSelect -= TabsItemSelectHandler;
			this.list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			this.list_contributions.ItemData -= ContributionItemDataHandler;
			this.list_log.ItemData -= LogItemDataHandler;
			this.list_rankings.ItemData -= RankingsItemDataHandler;

			this.btn_findMe.TouchEnd -= FindMeButtonTouchEndHandler;

			this.list_rewards.ItemData -= RewardsItemDataHandler;

			this.btn_hint.TouchEnd -= HelpTouchEndHandler;
		}


		/// <summary>
		/// IsDataUpToDate gates the setup, so later focus returns keep the selected tab instead of
		/// jumping back to the first one.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			if (!IsDataUpToDate)
			{
				this.list_tabs.ItemCount = _activeTabs.Count;
				// Index 0 of _activeTabs is Contribution, so the menu opens on the contribution
				// tab.
				this.list_tabs.SelectedIndex = 0;

				IsDataUpToDate = true;
			}
		}
		/// <summary>
		/// Applies CurrentTab: shows only its widgets, sets the title, then loads data, either
		/// synchronously for contributions and the log or through a leaderboard request for
		/// rankings and rewards.
		/// </summary>
		void RefreshTabDisplay()
		{
			// A user who has left or been kicked from the clan sees the popup and nothing else is
			// refreshed.
			if (this.Root != null && this.guildComponent != null)
			{
				if (!this.guildComponent.HasClan)
				{
					ShowKickedPopup();
					return;
				}
			}

			list_contributions.Visible = CurrentTab == GuildWarTabs.Contribution;
			tf_rewardDesc.Visible = (CurrentTab == GuildWarTabs.Contribution || CurrentTab == GuildWarTabs.Rewards);
			list_log.Visible = CurrentTab == GuildWarTabs.Log;
			tf_alias.Visible = mc_aliasBackground.Visible = list_rankings.Visible = CurrentTab == GuildWarTabs.Ranking;
			mc_leagueIcon.Visible = list_rewards.Visible = (CurrentTab == GuildWarTabs.Rewards);
			btn_findMe.Visible = CurrentTab == GuildWarTabs.Ranking;

			// Both banner groups show only on the Ranking and Rewards tabs.
			mc_bannerHolder.Visible = mc_leaderboardBannerHolder.Visible = list_rankings.Visible || list_rewards.Visible;

			switch (CurrentTab)
			{
				case GuildWarTabs.Contribution:
					this.tf_title.StringID = "guildwar.log_contribution";
					break;
				case GuildWarTabs.Log:
					this.tf_title.StringID = "guildwar.log_previous_wars";
					break;
				case GuildWarTabs.Ranking:
					this.tf_title.StringID = "menu.arena_title_rankings_guild";
					break;
				case GuildWarTabs.Rewards:
					this.tf_title.StringID = "menu.arena_title_Rewards";
					break;
			}
			// Computed before the contribution list is filled, because ContributionItemDataHandler
			// copies it into each row.
			GuildReward = this.Root.Profile.GW_GetSeasonExpectedReward();

			if (this.list_rankings.Visible)
			{
				this.Root.GetBridge<LeaderboardsBridge>().Init();
				// This transaction name must match the TransactionEnd in LeaderBoardCallback,
				// otherwise the throbber stays open.
				this.Root.GetControl<Throbber>().TransactionBegin("LeaderboardFetchData");

				// Title and list are hidden and the title moved to x 0 so the callback can fade it
				// in and slide it to 48.
				this.tf_title.Alpha = this.tf_title.X = 0;
				this.list_rankings.Alpha = 0;
				this.Root.GetBridge<LeaderboardsBridge>().GetGuildwarClanLeaderboardRequest(taskTokenSource.Token, LeaderBoardCallback, true, AroundMe);
			}

			if (this.list_rewards.Visible)
			{
				this.Root.GetControl<Throbber>().TransactionBegin("RewardsFetchData");

				this.tf_title.Alpha = this.tf_title.X = 0;
				this.list_rewards.Alpha = 0;
				// Asks for the same clan leaderboard as the ranking tab, always from the top
				// (AroundMe false), but answers into RewardsCallback.
				this.Root.GetBridge<LeaderboardsBridge>().GetGuildwarClanLeaderboardRequest(taskTokenSource.Token, RewardsCallback, true, false);

			}

			if (this.list_contributions.Visible)
			{
				// One row per clan member; without a component or clan the list is empty.
				this.list_contributions.ItemCount = this.guildComponent?.Clan?.MemberCount ?? 0;
				this.list_contributions.Alpha = 0;
				this.tf_title.Alpha = this.tf_title.X = 0;

				UserInterface.Utilities.TweenMax.To(this.tf_title, 200, new
				{
					alpha = 1,
					x = 48
				});
				UserInterface.Utilities.TweenMax.To(this.list_contributions, 200, new
				{
					alpha = 1
				});
			}

			if (CurrentTab == GuildWarTabs.Log)
			{
				// Newest war first by EndDate; a null history leaves list_log_entries null and the
				// list empty.
				list_log_entries = this.Root.Profile.GW_GetMatchupHistory()?.OrderByDescending(x => x.EndDate).ToList();
				list_log.ItemCount = list_log_entries?.Count ?? 0;
				list_log.Alpha = 0;
				tf_title.Alpha = tf_title.X = 0;

				UserInterface.Utilities.TweenMax.To(this.tf_title, 200, new
				{
					alpha = 1,
					x = 48
				});
				UserInterface.Utilities.TweenMax.To(this.list_log, 200, new
				{
					alpha = 1
				});
			}
		}

		/// <summary>
		/// Answers a ranking request, from RefreshTabDisplay or the find-me button, then fades in
		/// the ranking view and fills the list.
		/// </summary>
		void LeaderBoardCallback(LeaderboardVO obj)
		{
			// The menu may have been removed while the request was pending; nothing is touched
			// then.
			if (this.Root == null)
			{
				return;
			}

			// Ends the throbber before the null check, so a failed request still closes the
			// loading indicator.
			this.Root.GetControl<Throbber>().TransactionEnd("LeaderboardFetchData");

			if (obj == null)
			{
				return;
			}

			if (this.Root != null && this.guildComponent != null)
			{
				if (!this.guildComponent.HasClan)
				{
					ShowKickedPopup();
					return;
				}
			}

			this.mc_bannerHolder.Alpha = this.list_rankings.Alpha = 0;

			// Banner starts 10 pixels low and the tween below slides it up to its resting Y of
			// 635.
			this.mc_bannerHolder.Y = 645;
			this.mc_leaderboardBannerHolder.Alpha = 0;

			UserInterface.Utilities.TweenMax.To(this.mc_bannerHolder, 200, new
			{
				alpha = 1,
				y = 635
			});
			UserInterface.Utilities.TweenMax.To(this.list_rankings, 200, new
			{
				alpha = 1,
			});
			UserInterface.Utilities.TweenMax.To(this.mc_leaderboardBannerHolder, 200, new
			{
				alpha = 1,
				scaleY = 50
			});

			UserInterface.Utilities.TweenMax.To(this.tf_title, 200, new
			{
				alpha = 1,
				x = 48
			});

			// Stored before ItemCount is set because setting the count makes the list request rows
			// from RankingsItemDataHandler, which reads this board.
			this.GuildwarLeaderboard = obj;
			this.list_rankings.ItemCount = obj.Ranks?.Count ?? 0;

			var rankVo = obj.Rank;
			this.tf_title.StringID = obj.Description;
			// Find-me is only clickable when the player's guild has a rank on the board.
			this.btn_findMe.MouseEnabled = rankVo?.IsRanked ?? false;

			refreshGuildRanking(rankVo);
		}
		/// <summary>
		/// Answers the rewards request: works out the guild's rank and score, loads the league
		/// icon, and sizes the reward list from the bridge.
		/// </summary>
		void RewardsCallback(LeaderboardVO obj)
		{
			if (this.Root == null || this.Stage == null)
			{
				return;
			}
			this.Root.GetControl<Throbber>().TransactionEnd("RewardsFetchData");

			if (obj == null)
			{
				return;
			}

			if (guildComponent != null)
			{
				if (!this.guildComponent.HasClan)
				{
					ShowKickedPopup();
					return;
				}
			}

			this.mc_bannerHolder.Alpha = this.list_rankings.Alpha = 0;

			this.mc_bannerHolder.Y = 645;
			this.mc_leaderboardBannerHolder.Alpha = 0;

			UserInterface.Utilities.TweenMax.To(this.mc_bannerHolder, 200, new
			{
				alpha = 1,
				y = 635
			});
			UserInterface.Utilities.TweenMax.To(this.list_rewards, 200, new
			{
				alpha = 1,
			});
			UserInterface.Utilities.TweenMax.To(this.mc_leaderboardBannerHolder, 200, new
			{
				alpha = 1,
				scaleY = 50
			});

			UserInterface.Utilities.TweenMax.To(this.tf_title, 200, new
			{
				alpha = 1,
				x = 48
			});
			GuildwarLeaderboard = obj;
			RewardsScore = GuildwarLeaderboard.Rank?.Score ?? 0;
			var totalEntries = GuildwarLeaderboard.Rank?.TotalEntries ?? 0;
			// A rank above TotalEntries, or no rank at all, becomes -1; for example rank 12 of 500
			// entries stays 12, while rank 600 of 500 gives -1 and shows "-".
			CurrentRank = GuildwarLeaderboard.Rank != null && GuildwarLeaderboard.Rank.Rank <= totalEntries ? GuildwarLeaderboard.Rank.Rank : -1;
			tf_guildRank.Text = CurrentRank > 0 ? CurrentRank.ToString() : "-";

			var info = Root.GetBridge<MultiplayerBridge>()?.GetEventInfoByPoints(RewardsScore, CurrentRank, PlayerProfileComponent.EventType.Guildwar);
			LoadLeagueIcon(info?.LeagueImagePath);

			var bridge = Root.GetBridge<AsyncPVPBridge>();
			// Used by RewardsItemDataHandler to flag the row of the current reward tier.
			CurrentRewardsLeagueIndex = bridge.GW_GetGuildRewardCurrentIndex(CurrentRank, totalEntries);
			this.list_rewards.ItemCount = bridge.GW_GetGuildRewardCount();

			tf_guildName.Text = LocalizationManager.ApplyFontAsLengthEncode(this.guildComponent.Clan.Name);

			tf_guildRank.Text = CurrentRank > 0 ? CurrentRank.ToString() : "-";
		}

		/// <summary>
		/// Fire-and-forget async load; a null path keeps the previous icon.
		/// </summary>
		async void LoadLeagueIcon(string image)
		{
			if (image == null)
				return;
			await this.mc_leagueIcon.Load(image);
			// Centers the bitmap horizontally on the loader's origin; a 120 pixel wide icon moves
			// to X -60.
			this.mc_leagueIcon.Bitmap.X = this.mc_leagueIcon.Bitmap.Width * -0.5F;
		}

		/// <summary>
		/// Fills the guild name, rank and alias on the banner and, in around-me mode, scrolls the
		/// list near the player's guild.
		/// </summary>
		void refreshGuildRanking(RankVO vo)
		{
			if (vo == null || guildComponent == null || !guildComponent.HasClan)
			{
				return;
			}
			tf_guildName.Text = LocalizationManager.ApplyFontAsLengthEncode(this.guildComponent.Clan.Name);

			// Unranked guilds show "-" instead of a number.
			var labelText = (vo.IsRanked ? vo.Rank.ToString() : "-"); ;
			tf_guildRank.Text = labelText;
			tf_alias.Text = LocalizationManager.ApplyFontAsLengthEncode(guildComponent.Clan.GetClanAlias());

			if (AroundMe)
			{
				if (this.GuildwarLeaderboard.Ranks?.Count > 0)
				{
					var firstEntryIndex = this.GuildwarLeaderboard.Ranks[0].Rank;
					// Row ranks are offset by the first row's rank; with a first row of rank 41
					// and an own rank of 45, the list is displayed from index 3.
					var index = vo.Rank - firstEntryIndex - 1;

					if (index < this.list_rankings.ItemCount)
					{
						this.list_rankings.DisplayList(index);
					}
				}
			}
		}

		/// <summary>
		/// Opens the help screen for the active tab; the contribution hint is the default if
		/// CurrentTab matches no case.
		/// </summary>
		void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var Hint = new HintParams("guildwar_contribution");
			switch (CurrentTab)
			{
				case GuildWarTabs.Contribution:
					Hint = new HintParams("guildwar_contribution");
					break;
				case GuildWarTabs.Log:
					Hint = new HintParams("guildwar_war_log");
					break;
				case GuildWarTabs.Ranking:
					Hint = new HintParams("guildwar_ranking");
					break;
				case GuildWarTabs.Rewards:
					Hint = new HintParams("guildwar_rewards");
					break;
			}
			this.MenuStack.Push(typeof(Hints),Hint);
		}

		/// <summary>
		/// Fills one reward-tier row from the async PVP bridge by row index.
		/// </summary>
		void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ArenaLeagueItem;
			if (item == null)
			{
				return;
			}

			var vo = this.Root.GetBridge<AsyncPVPBridge>().GW_GetGuildRewardByIndex(e.ItemIndex);
			item.ArenaLeagueVO = vo;
			item.IsCurrentLeague = this.CurrentRewardsLeagueIndex == e.ItemIndex;
			item.RefreshDisplay();

			item.ListReward.X = 1000;
		}
		void RankingsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as GuildRankItem;

			if (item == null)
			{
				return;
			}
			// Indexes straight into the stored board; the row count came from Ranks.Count in
			// LeaderBoardCallback.
			item.ItemVO = this.GuildwarLeaderboard.Ranks[e.ItemIndex];

			item.IsPlayersGuild = item.ItemVO.IsSelf;

			item.RateIcon.LoadBitmap(UserInterface.Assets.menuGuildwars.guildwar_trophy);
			item.RateIcon.ScaleX = item.RateIcon.ScaleY = 0.8F;
			item.RateIcon.Y = 4;

			item.RefreshDisplay();
		}

		/// <summary>
		/// Either scrolls the current top list to the player's guild, or switches between the top
		/// view and the around-me view and requests a new board.
		/// </summary>
		void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.Root == null)
			{
				return;
			}
			var rank = this.GuildwarLeaderboard?.Rank;

			if (rank == null)
			{
				// No rank data at all disables the button until a board with a rank arrives.
				this.btn_findMe.MouseEnabled = false;
				return;
			}

			this.btn_findMe.MouseEnabled = rank.IsRanked;

			// Below rank 80 while showing the top list, the guild's row is scrolled to locally
			// with no request; for example own rank 30 with a first row of rank 1 displays from
			// index 28.
			if (rank?.Rank < 80)
			{
				if (!AroundMe && this.list_rankings.ItemCount > 0)
				{
					var firstEntryIndex = this.GuildwarLeaderboard.Ranks[0].Rank;
					var index = rank.Rank - firstEntryIndex - 1;

					this.list_rankings.DisplayList(index);
					return;
				}
			}

			// In every other case the view flips, and the label then offers the opposite action.
			this.AroundMe = !this.AroundMe;

			this.btn_findMe.LabelID = this.AroundMe ? "menu.rankings_btn_top_100" : "menu.rankings_btn_find_my_guild";

			this.Root.GetControl<Throbber>().TransactionBegin("LeaderboardFetchData");
			this.Root.GetBridge<LeaderboardsBridge>().GetGuildwarClanLeaderboardRequest(taskTokenSource.Token, LeaderBoardCallback, true, AroundMe);
		}

		void LogItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as GuildwarLogItem;
			if (item == null)
			{
				return;
			}

			// Row indices follow the descending EndDate order made in RefreshTabDisplay.
			item.Data = this.list_log_entries[e.ItemIndex];
			// Server time is handed to the row, so any times it shows are relative to the server
			// clock rather than the device clock.
			item.RefreshDisplay(Root.Profile.GetServerTime());
		}

		/// <summary>
		/// Fills one member row: contribution, combat stats, the shared GuildReward and a portrait,
		/// all looked up by the member's FedId.
		/// </summary>
		void ContributionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if (this.Root == null)
			{
				return;
			}

			// Rows can still be requested after the user lost the clan; those requests are
			// ignored.
			if (this.guildComponent == null || this.guildComponent.HasClan == false)
				return;

			var item = e.DisplayItem as ContributionListItem;
			if (item == null)
			{
				return;
			}
			// A missing profile gives zero contribution and default combat stats rather than a
			// null.
			item.Contribution = Root.Profile?.GW_GetContribution(guildComponent.Clan.Members[e.ItemIndex].FedId.ToString()) ?? 0;
			item.CombatStat = Root.Profile?.GW_GetCombatStats(guildComponent.Clan.Members[e.ItemIndex].FedId.ToString()) ?? new GuildwarInfo.CombatStats();
			item.PlayerInfo = this.guildComponent.Clan.Members[e.ItemIndex];
			item.Rewards = GuildReward;
			item.RefreshDisplay();

			// The player's own row shows the local profile name.
			if (this.Root.Profile?.FedId == item.PlayerInfo.FedId)
			{
				item.PlayerName = LocalizationManager.ApplyFontAsLengthEncode(Root.Profile?.PlayerName ?? "-");
			}

			// A member may have no avatar on the clan service: an empty portrait then.
			var portrait = this.guildComponent.Clan.Members[e.ItemIndex].GetAvatar() ?? string.Empty;
			// Reduces an avatar path to a hero file name, for example "heroPortraits/knight.png"
			// becomes "knight".
			var heroFile = portrait.Replace("heroPortraits/", "").Replace(".png", "");
			var heroData = Root.GameDataBase.GetHeroData(heroFile);

			if (heroData != null && heroData.Saga != Saga.None)
			{
				// For a hero tied to a saga, the lowercase saga name is removed from the file
				// name; if Saga.ToString() were "Alpha", "alphaknight" would become
				// "heroPortraits/knight.png".
				portrait = string.Format("heroPortraits/{0}.png", heroFile.Replace(heroData.Saga.ToString().ToLower(), ""));
			}

			item.PlayerPortrait = portrait;
		}

		/// <summary>
		/// Creates the tab button for one slot of _activeTabs; buttons are 296 pixels apart, so
		/// slot 2 sits at X 592.
		/// </summary>
		Ixtarex.Engine.UI.Flash.Display.DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			CommonTabButton btn_tab = new CommonTabButton();
			btn_tab.Name = "item_" + itemIndex;
			btn_tab.X = itemIndex * 296;

			btn_tab.SfxTouchEnd = "sfx_ui_tabs";

			switch (_activeTabs[itemIndex])
			{
				case GuildWarTabs.Contribution:
					btn_tab.LabelID = "guildwar.log_tab_contribution";
					break;
				case GuildWarTabs.Log:
					btn_tab.LabelID = "guildwar.log_tab_war_log";
					break;
				case GuildWarTabs.Ranking:
					btn_tab.LabelID = "menu.moba_rankings_tab_0";
					break;
				case GuildWarTabs.Rewards:
					btn_tab.LabelID = "menu.moba_rankings_tab_1";
					break;
			}

			return btn_tab;
		}
		void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// CurrentTab must be set before RefreshTabDisplay runs, because every branch there
			// reads it.
			CurrentTab = _activeTabs[list_tabs.SelectedIndex];
			var item = e.DisplayItem as CommonTabButton;
			if (item != null)
			{
				item.IsSelected = true;
			}
			RefreshTabDisplay();
			// Remembers the selected tab as its integer value.
			lastTab = (int)this.CurrentTab;
		}
		void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as CommonTabButton;
			if (item != null)
			{
				item.IsSelected = false;
			}
		}
		/// <summary>
		/// Tells the user they were removed from the guild; closing the popup returns to the root
		/// menu.
		/// </summary>
		void ShowKickedPopup()
		{
			this.Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc", "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", KickedFromGuildPopUpCloseHandler, false, false, null, null, true, true, false, false);
		}
		void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			if (this.Root == null)
			{
				return;
			}

			// Closes this menu and any others above the root menu class.
			this.MenuStack.PopAllAbove(this.Root.RootClass);
		}
	}
}
