/*
 * Builds and drives the guild-war hub menu. Init creates the map, progression panel, navigation
 * buttons, writ-of-war counter, defense-reward widget, state banner and debug buttons.
 * RefreshDisplay later sets their visibility, labels, timers and music from the profile's
 * guild-war status and matchup status. Input and profile listeners are attached and removed as a
 * matched set in RegisterFocusedListeners and UnregisterFocusedListeners, while timer-completion
 * handlers are attached during refreshes and removed in OnPop. Server calls run as fire-and-forget
 * tasks wrapped in Throbber transactions, and AutoAttackRequest and FinishWarRequest hand off to
 * LoadGuildwarRequest. That method fetches only when the profile reports its data outdated, then
 * calls RefreshDisplay, so timer expiries, focus changes, profile events and popup answers all
 * converge on the same reload-and-refresh path.
 */
namespace UserInterface.Menus.GuildWar
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Util;
    using Game;
    using UserInterface.Bridges.Animation;
    using UserInterface.Bridges.Chat;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Bridges.Shop;
    using UserInterface.Bridges.Sound;
    using UserInterface.Components;
    using UserInterface.Controls;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Controls.GenericAlert;
    using UserInterface.Controls.Rewards;
    using UserInterface.Controls.Throbber;
    using UserInterface.Managers;
    using UserInterface.Menus.GuildWar.Controls;
    using UserInterface.Menus.Help;
    using UserInterface.Menus.Main.Controls;
    using UserInterface.Menus.Shop;

    using static Game.PlayerProfileComponent;

    using assetsCommonIcons = UserInterface.Assets._loaded;
    using assetsGuildwar = UserInterface.Assets.menuGuildwars;
    using assetsButton = UserInterface.Assets.commonButton;

    #region GuildWarHub
    /// <summary>
    /// Hub menu for the guild war. Its state lives mostly in the profile (Root.Profile); the
    /// properties below hold the values copied from it on the latest RefreshDisplay.
    /// </summary>
    class GuildWarHub : MenuBase
    {
        /// <summary>
        /// Battle results shown as icons in list_result. RefreshDisplay replaces this list and sets
        /// list_result.ItemCount to its Count, so ListResultItemDataHandler can index it by
        /// ItemIndex without bounds checks as long as both are set together.
        /// </summary>
        public List<Game.PlayerProfileComponent.GuildwarBattleResult> LastGuildAttacks { get; private set; }
        /// <summary>
        /// Clan component for the current user, looked up in Init and set to null in OnPop. The
        /// kicked checks in RefreshDisplay, FinishWarRequest and WarAnimationEndHandler only fire
        /// while it is non-null, so they are skipped after the menu has been popped.
        /// </summary>
        private GameClanComponent guildComponent;

        /// <summary>
        /// One shared Ticker instance for every hub. Update is added to its Tick event on focus and
        /// removed on unfocus, so the mouse wheel only scrolls the map while this menu holds focus.
        /// </summary>
        internal static Ticker ticker = Ticker.Instance;

        /// <summary>
        /// Event phase copied from Root.Profile.GuildwarEventStatus in RefreshDisplay.
        /// RefreshStateBanner and TimerEndDelayedCall read this copy rather than the profile, so
        /// they see the value from the most recent refresh.
        /// </summary>
        public Game.PlayerProfileComponent.GuildwarStatus GuildWarStatus { get; private set; }
        /// <summary>
        /// Matchup phase copied from the profile in RefreshDisplay. Combined with GuildWarStatus it
        /// selects the layout: AfterMatchup with None shows the writ-of-war counter and matchup
        /// button, and AfterMatchup with any other value shows opponents, progression and results.
        /// </summary>
        public Game.PlayerProfileComponent.GuildwarMatchupStatus MatchupStatus { get; private set; }

        private SocialHubRoundButton btn_attack;
        private SocialHubRoundButton btn_defense;
        private SocialHubRoundButton btn_guild;
        private SocialHubRoundButton btn_guardian;
        private SocialHubRoundButton btn_Shop;
        private GuildwarProgression mc_progression;
        private GuildwarMap mc_guildMap;

        private PurchaseButton2 btn_selectWarriors;

        private SimpleButton btn_surrender;

        private Sprite mc_writOfWarHolder;
        private TextBase tf_writOfWarLabel;
        private BitmapBase tf_writOfWarIcon;
        private TextBase tf_writOfWarCounterLabel;
        private TimerText mc_nextRefreshTimer;

        private Sprite mc_result;
        private BitmapBase mc_attackIcon;
        private ListBase list_result;

        private Sprite mc_defenceRewardHolder;
        private TextBase tf_defenseReward;
        private SimpleButton btn_claim;
        private SimpleButton btn_hint;

        private Sprite mc_stateHolder;
        private TimerText mc_nextstate;
        private TextBase tf_state;
        private SimpleButton btn_autoAttack;

        /// <summary>
        /// Cheat button in debug mode.
        /// </summary>
        protected PlaceholderButton btn_debug;

        /// <summary>
        /// Cheat button in debug mode, show info.
        /// </summary>
        private PlaceholderButton btn_debug_info;
        /// <summary>
        ///  Cheat button in debug mode, go to Battle menu.
        /// </summary>
        private PlaceholderButton btn_debug_battle;
        /// <summary>
        ///  Cheat button in debug mode, go to registration.
        /// </summary>
        private PlaceholderButton btn_debug_register;

        private StartWarPopup mc_StartWarPopUp;

        /// <summary>
        /// Picture for "Resource per Match" asset
        /// </summary>
        private BitmapBase mc_writOfWarBg = null;

        /// <summary>
        /// Starting animation sequence.
        /// </summary>
        private Tween StartAnimationTween = null;

        /// <summary>
        /// Reusable offset for MoveMapBy. Update resets X to 0 before each use and never writes Y,
        /// so every wheel step moves the map only horizontally by exactly 100.
        /// </summary>
        private Vector2 move = new Vector2(0, 0);

        /// <summary>
        /// Translucent backing rectangle for the state banner. RefreshStateBanner resets it to Y 0
        /// and height 300 on every call before a case enlarges or shrinks it, so one message's
        /// sizing never carries over to the next.
        /// </summary>
        private Sprite mc_stateBg;
        #region GuildWarHub and Menu methods

        /// <summary>
        /// Sets menu identity and the top-bar resources: one energy type and three currencies
        /// (Soft, Hard, WarToken). It also turns on the minimized chat for this menu.
        /// </summary>
        public GuildWarHub()
        {
            this.Name = "menu_guild_war_hub";
            this.TitleStrId = "guildwar.guildwar_title";
            this.Energies = new List<string>()
            {
                "Energy"
            };
            List<string> currenciesBuffer = new List<string>()
            {
                "Soft",
                "Hard",
                "WarToken"
            };
            this.Currencies = currenciesBuffer;
            this.ViewId = "menu_guild_war_hub";
            this.ShowMinimizedChat = true;
        }

        /// <summary>
        /// Creates every child once. Nothing is populated with guild-war data here; visibility,
        /// text and timers are filled in later by RefreshDisplay, so most holders start hidden.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Looks up the clan component for the current player's FedId. It is later asked
            // HasClan, CanRegisterGuildwar and CanStartGuildwarMatchup to decide which buttons are
            // shown.
            this.guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            // Guild map
            this.mc_guildMap = new GuildwarMap();
            // The map is added first, so in display-list order every later child (buttons,
            // banners, widgets) is drawn over it.
            this.mc_guildMap.Name = "mc_guildMap";
            this.mc_guildMap.Y = 40;
            this.AddChild(this.mc_guildMap);
            mc_guildMap.Show();

            // Guild progression
            this.mc_progression = new GuildwarProgression();
            this.mc_progression.Name = "mc_progression";
            // The progression panel stays hidden until RefreshDisplay finds an active matchup
            // (AfterMatchup with MatchupStatus other than None).
            this.mc_progression.X = 612;
            this.mc_progression.Y = 112;
            this.mc_progression.Visible = false;
            this.AddChild(this.mc_progression);

            // Buttons holder
            BitmapBase mc_buttonBg = new BitmapBase(assetsGuildwar.guildwars_battle_buttonFrame);
            mc_buttonBg.Name = "mc_buttonBg";
            this.AddChild(mc_buttonBg);
            mc_buttonBg.X = 751;
            mc_buttonBg.Y = 971;

            #region Buttons

            // Attack
            this.btn_attack = new SocialHubRoundButton(assetsGuildwar.guildwars_btn_battles);
            // The five round buttons below share one styling recipe: label at Y 66, size 46, a
            // red-dot badge scaled to 0.75 at (64, -64) showing a number, and a 44-high label
            // backing. They are spaced 232 apart on X (989, 1221, 1453, 1685, 1917) at Y 1013.
            this.btn_attack.Name = "btn_attack";
            this.btn_attack.Textfield.Y = 66;
            this.btn_attack.Textfield.FontSize = 46;
            this.btn_attack.Textfield.TextColor = 0xCADEFE;
            this.btn_attack.LabelID = "guildwar.map_btn_battle";
            this.btn_attack.AssetRedDot.X = 64;
            this.btn_attack.AssetRedDot.Y = -64;
            this.btn_attack.AssetRedDot.ScaleX = this.btn_attack.AssetRedDot.ScaleY = 0.75f;
            this.btn_attack.AssetRedDot.SetType(NewsIconType.Number);
            this.btn_attack.mc_labelBackground.Height = 44;
            this.btn_attack.mc_labelBackground.Y = 45;
            this.btn_attack.SfxTouchEnd = "sfx_ui_tap_adventure";
            AddChild(this.btn_attack);
            this.btn_attack.X = 989;
            this.btn_attack.Y = 1013;

            // War log
            this.btn_guild = new SocialHubRoundButton(assetsGuildwar.guildwars_btn_warlogs);
            this.btn_guild.Name = "btn_guild";
            this.btn_guild.Textfield.Y = 66;
            this.btn_guild.Textfield.FontSize = 46;
            this.btn_guild.Textfield.TextColor = 0xCADEFE;
            this.btn_guild.LabelID = "guildwar.map_btn_log";
            this.btn_guild.AssetRedDot.X = 64;
            this.btn_guild.AssetRedDot.Y = -64;
            this.btn_guild.AssetRedDot.ScaleX = this.btn_guild.AssetRedDot.ScaleY = 0.75f;
            this.btn_guild.AssetRedDot.SetType(NewsIconType.Number);
            this.btn_guild.mc_labelBackground.Height = 44;
            this.btn_guild.mc_labelBackground.Y = 45;
            this.btn_guild.SfxTouchEnd = "sfx_ui_confirm";
            this.AddChild(this.btn_guild);
            this.btn_guild.X = 1221;
            this.btn_guild.Y = 1013;

            // Defense
            this.btn_defense = new SocialHubRoundButton(assetsGuildwar.guildwars_btn_defense);
            this.btn_defense.Name = "btn_defense";
            this.btn_defense.Textfield.Y = 66;
            this.btn_defense.Textfield.FontSize = 46;
            this.btn_defense.Textfield.TextColor = 0xCADEFE;
            this.btn_defense.LabelID = "menu.arena_defense";
            this.btn_defense.AssetRedDot.X = 64;
            this.btn_defense.AssetRedDot.Y = -64;
            this.btn_defense.AssetRedDot.ScaleX = this.btn_defense.AssetRedDot.ScaleY = 0.75f;
            this.btn_defense.AssetRedDot.SetType(NewsIconType.Number);
            this.btn_defense.mc_labelBackground.Height = 44;
            this.btn_defense.mc_labelBackground.Y = 45;
            this.btn_defense.SfxTouchEnd = "sfx_ui_confirm";
            this.AddChild(this.btn_defense);
            this.btn_defense.X = 1453;
            this.btn_defense.Y = 1013;

            // Guardian
            this.btn_guardian = new SocialHubRoundButton(assetsGuildwar.guildwars_btn_guardian);
            this.btn_guardian.Name = "btn_guardian";
            this.btn_guardian.Textfield.Y = 66;
            this.btn_guardian.Textfield.FontSize = 46;
            this.btn_guardian.Textfield.TextColor = 0xCADEFE;
            this.btn_guardian.LabelID = "guildwar.map_btn_guardian";
            this.btn_guardian.AssetRedDot.X = 64;
            this.btn_guardian.AssetRedDot.Y = -64;
            this.btn_guardian.AssetRedDot.ScaleX = this.btn_guardian.AssetRedDot.ScaleY = 0.75f;
            this.btn_guardian.AssetRedDot.SetType(NewsIconType.Number);
            this.btn_guardian.mc_labelBackground.Height = 44;
            this.btn_guardian.mc_labelBackground.Y = 45;
            this.btn_guardian.SfxTouchEnd = "sfx_ui_confirm";
            this.AddChild(this.btn_guardian);
            this.btn_guardian.X = 1685;
            this.btn_guardian.Y = 1013;

            // GW Shop
            this.btn_Shop = new SocialHubRoundButton(assetsGuildwar.guildwars_btn_shop);
            this.btn_Shop.Name = "btn_Shop";
            this.btn_Shop.Textfield.Y = 66;
            this.btn_Shop.Textfield.FontSize = 46;
            this.btn_Shop.Textfield.TextColor = 0xCADEFE;
            this.btn_Shop.LabelID = "menu.shop_title";
            this.btn_Shop.AssetRedDot.X = 64;
            this.btn_Shop.AssetRedDot.Y = -64;
            this.btn_Shop.AssetRedDot.ScaleX = this.btn_Shop.AssetRedDot.ScaleY = 0.75f;
            this.btn_Shop.AssetRedDot.SetType(NewsIconType.Number);
            this.btn_Shop.mc_labelBackground.Height = 44;
            this.btn_Shop.mc_labelBackground.Y = 45;
            this.btn_Shop.SfxTouchEnd = "sfx_ui_confirm";
            this.AddChild(this.btn_Shop);
            // Only the shop button shifts its background up and resets its touch bounds. The
            // rectangle starts at (-105, -130) and is 210 by 241, so touches register from X -105
            // to 105 and from Y -130 to 111 around the button's origin.
            this.btn_Shop.AssetBackground.Y = -152.5f;
            this.btn_Shop.ResetBound(new Rectangle(-105f, -130f, 210f, 241f));
            this.btn_Shop.X = 1917;
            this.btn_Shop.Y = 1013;
            #endregion Buttons

            #region Last hits
            // Result holder
            this.mc_result = new Sprite();
            // Holder for the recent battle results strip, shown only during an active matchup.
            this.mc_result.Name = "mc_result";
            this.mc_result.X = 34f;
            this.mc_result.Y = 1020;
            this.mc_result.Visible = false;
            this.AddChild(this.mc_result);

            BitmapBase resultBg = new BitmapBase(assetsGuildwar.guildwars_attack_log_attackBG);
            resultBg.Name = "resultBg";
            this.mc_result.AddChild(resultBg);

            // Result holder - Title
            this.mc_attackIcon = new BitmapBase(assetsGuildwar.guildwars_icon_battle);
            this.mc_attackIcon.Name = "mc_attackIcon";
            this.mc_attackIcon.X = 45;
            this.mc_attackIcon.Y = 14;
            this.mc_result.AddChild(this.mc_attackIcon);

            // Result holder - List
            this.list_result = new ListBase();
            this.list_result.Name = "list_result";
            this.list_result.X = 175;
            this.list_result.Y = 50;
            // The list builds its items through ResultItemCreateHandler. The icons are then
            // swapped per result in ListResultItemDataHandler, registered with the other
            // listeners.
            this.list_result.CreateItemFunction = this.ResultItemCreateHandler;
            this.mc_result.AddChild(this.list_result);
            #endregion Last Hits

            #region Writ of WAr
            // Writ of war holder
            this.mc_writOfWarHolder = new Sprite();
            // Writ-of-war counter group. RefreshDisplay shows it only in AfterMatchup with no
            // matchup and when the clan component allows starting a matchup.
            this.mc_writOfWarHolder.Name = "mc_writOfWarHolder";
            this.mc_writOfWarHolder.X = 80;
            this.mc_writOfWarHolder.Y = 900;
            this.mc_writOfWarHolder.Visible = false;
            this.AddChild(mc_writOfWarHolder);

            // Background resource per match
            mc_writOfWarBg = new BitmapBase(assetsGuildwar.guildwars_hub_bg_currencies);
            mc_writOfWarBg.Name = "mc_writOfWarBg";
            mc_writOfWarBg.X = -50;
            mc_writOfWarBg.Y = -45;
            this.mc_writOfWarHolder.AddChild(mc_writOfWarBg);

            // Writ Of War holder
            this.tf_writOfWarLabel = new TextBase();
            this.tf_writOfWarLabel.Name = "tf_writOfWarLabel";
            this.tf_writOfWarLabel.X = 0;
            this.tf_writOfWarLabel.Y = 40;
            this.tf_writOfWarLabel.Width = 250;
            this.tf_writOfWarLabel.FontName = "Roboto";
            this.tf_writOfWarLabel.FontSize = 30;
            this.tf_writOfWarLabel.TextColor = 0xEAECF6;
            this.tf_writOfWarLabel.Align = TextFormatAlign.Left;
            this.tf_writOfWarLabel.Multiline = true;
            this.tf_writOfWarLabel.StringID = "menu.common_currency_writ_of_war_pl";
            this.mc_writOfWarHolder.AddChild(this.tf_writOfWarLabel);

            this.tf_writOfWarIcon = new BitmapBase(assetsCommonIcons.WritOfWar);
            this.tf_writOfWarIcon.Name = "tf_writOfWarIcon";
            // Places the icon at the label's rendered text width, so it sits right after the text.
            // The counter then follows at the icon's right edge plus 10; for example, a text width
            // of 180 and an icon width of 80 would put the counter at X 270.
            this.tf_writOfWarIcon.X = this.tf_writOfWarLabel.TextWidth;
            this.tf_writOfWarIcon.Y = 0;
            this.tf_writOfWarIcon.ScaleX = this.tf_writOfWarIcon.ScaleY = 0.8f;
            this.mc_writOfWarHolder.AddChild(this.tf_writOfWarIcon);

            this.tf_writOfWarCounterLabel = new TextBase();
            this.tf_writOfWarCounterLabel.Name = "tf_writOfWarCounterLabel";
            this.tf_writOfWarCounterLabel.X = this.tf_writOfWarIcon.X + this.tf_writOfWarIcon.Width + 10;
            this.tf_writOfWarCounterLabel.Y = 40;
            this.tf_writOfWarCounterLabel.Width = 200;
            this.tf_writOfWarCounterLabel.FontName = "BebasNeue";
            this.tf_writOfWarCounterLabel.FontSize = 50;
            this.tf_writOfWarCounterLabel.TextColor = 0xEAECF6;
            this.tf_writOfWarCounterLabel.Align = TextFormatAlign.Left;
            this.tf_writOfWarCounterLabel.Multiline = true;
            // RefreshDisplay overwrites this through Text with the live "energy/max" pair, such as
            // "3/9", whenever the counter group is shown.
            this.tf_writOfWarCounterLabel.StringID = "8/9";
            this.mc_writOfWarHolder.AddChild(this.tf_writOfWarCounterLabel);

            this.mc_nextRefreshTimer = new TimerText();
            this.mc_nextRefreshTimer.Name = "mc_nextRefreshTimer";
            this.mc_nextRefreshTimer.X = 0;
            this.mc_nextRefreshTimer.Y = -30;
            this.mc_nextRefreshTimer.Textfield.Width = 490;
            this.mc_nextRefreshTimer.Textfield.Align = TextFormatAlign.Left;
            this.mc_nextRefreshTimer.Textfield.FontName = "BebasNeue";
            this.mc_nextRefreshTimer.Textfield.FontSize = 50;
            this.mc_nextRefreshTimer.Textfield.TextColor = 0xEAECF6;
            this.mc_nextRefreshTimer.Textfield.AntiSpillType = AntiSpillType.EaseOut;
            // The prefix is a small Roboto font run holding the localized caption, followed by a
            // space, ahead of the countdown the TimerText renders.
            this.mc_nextRefreshTimer.Prefix = string.Format("<font size='{0}' face='{1}'>{2}</font> ", 35, "Roboto", LocalizationManager.FromStringID("guildwar.map_next_writ"));
            this.mc_nextRefreshTimer.IsRewinding = true;
            this.mc_writOfWarHolder.AddChild(this.mc_nextRefreshTimer);
            #endregion Writ of WAr

            #region Buttons Register Matchup, Surrender, Claim reward, 

            // Matchup, view-defenders or confirm-defense button, depending on state. It costs 1
            // WritOfWar only in the AfterMatchup/no-matchup layout; RefreshDisplay clears the
            // currency and hides the cost in the other layouts.
            this.btn_selectWarriors = new PurchaseButton2(100, 100, 268, 11);
            this.btn_selectWarriors.Name = "btn_selectWarriors";
            this.btn_selectWarriors.X = 0;
            this.btn_selectWarriors.Y = 985;
            this.btn_selectWarriors.CurrencyId = "WritOfWar";
            this.btn_selectWarriors.LabelID = "guildwar.map_btn_matchup";
            this.btn_selectWarriors.Cost = 1;
            this.btn_selectWarriors.SfxTouchEnd = "sfx_ui_button_special";
            this.btn_selectWarriors.Visible = false;
            this.AddChild(this.btn_selectWarriors);

            // Highlight effect attached at creation. RefreshDisplay releases it in DecoyPeriod and
            // plays it again in every other status.
            this.btn_selectWarriors.PlayVFX("3d/VFX/menus/guildwars/guardian_menu/vfx_menus_guildwars_menu_matchup_highlight.bdae", 262, 67, 118);

            // Surrender or claim-victory button. RefreshDisplay picks the label from
            // GW_IsMatchupVictory and shows it only during an active matchup when both the clan
            // component and the profile allow an early end.
            this.btn_surrender = new SimpleButton(assetsButton.btn_large);
            this.btn_surrender.Name = "btn_surrender";
            this.btn_surrender.X = 20;
            this.btn_surrender.Y = 130;
            this.btn_surrender.ScaleX = this.btn_surrender.ScaleY = 0.8f;
            this.btn_surrender.LabelID = "guildwar.map_btn_surrender";
            this.btn_surrender.Visible = false;
            this.AddChild(this.btn_surrender);

            // Widget for banked war tokens from defense. It is visible only while GW_WarTokenBank
            // is above 0, and holds btn_claim, which starts ClaimRewardTask.
            this.mc_defenceRewardHolder = new Sprite();
            this.mc_defenceRewardHolder.Name = "mc_defenceRewardHolder";
            this.mc_defenceRewardHolder.X = 1670;
            this.mc_defenceRewardHolder.Y = 600;
            this.mc_defenceRewardHolder.Visible = false;
            this.AddChild(this.mc_defenceRewardHolder);

            BitmapBase rewardHolderBg = new BitmapBase(assetsGuildwar.guildwars_hub_widget_bg02);
            rewardHolderBg.Name = "rewardHolderBg";
            rewardHolderBg.Y = -50;
            rewardHolderBg.ScaleY = 1.2f;
            this.mc_defenceRewardHolder.AddChild(rewardHolderBg);

            TextBase tf_defenseRewardLabel = new TextBase();
            tf_defenseRewardLabel.Name = "tf_defenseRewardLabel";
            tf_defenseRewardLabel.X = 73;
            tf_defenseRewardLabel.Y = -12;
            tf_defenseRewardLabel.Width = 300;
            tf_defenseRewardLabel.FontName = "BebasNeue";
            tf_defenseRewardLabel.FontSize = 35;
            tf_defenseRewardLabel.TextColor = 0xEAECF6;
            tf_defenseRewardLabel.Align = TextFormatAlign.Center;
            tf_defenseRewardLabel.StringID = "guildwar.map_defense_rewards";
            this.mc_defenceRewardHolder.AddChild(tf_defenseRewardLabel);

            BitmapBase rewardBg = new BitmapBase(assetsGuildwar.guildwars_hub_widget_bg);
            rewardBg.Name = "rewardBg";
            rewardBg.X = 110;
            this.mc_defenceRewardHolder.AddChild(rewardBg);

            BitmapBase rewardIcon = new BitmapBase(assetsCommonIcons.WarToken);
            rewardIcon.Name = "rewardIcon";
            rewardIcon.X = 145;
            rewardIcon.Y = 38;
            this.mc_defenceRewardHolder.AddChild(rewardIcon);

            this.tf_defenseReward = new TextBase();
            this.tf_defenseReward.Name = "tf_defenseReward";
            this.tf_defenseReward.X = 230;
            this.tf_defenseReward.Y = 90;
            this.tf_defenseReward.Width = 75;
            this.tf_defenseReward.FontName = "BebasNeue";
            this.tf_defenseReward.FontSize = 45;
            this.tf_defenseReward.TextColor = 0xEAECF6;
            this.tf_defenseReward.Align = TextFormatAlign.Center;
            this.mc_defenceRewardHolder.AddChild(this.tf_defenseReward);

            #endregion Buttons Register Matchup, Surrender, Claim reward

            // No start-war popup exists yet; ShowStartWarAnimation sets this when it pushes one
            // and WarAnimationEndHandler clears it.
            this.mc_StartWarPopUp = null;

            // State banner
            this.mc_stateHolder = new Sprite();
            this.mc_stateHolder.Name = "mc_stateHolder";
            this.mc_stateHolder.X = 575f;
            this.mc_stateHolder.Y = 420;
            // The banner is informational, so it takes no touches itself or in its children,
            // leaving the map and buttons around it usable.
            this.mc_stateHolder.MouseChildren = this.mc_stateHolder.MouseEnabled = false;
            this.mc_stateHolder.Visible = false;
            this.AddChild(mc_stateHolder);

            mc_stateBg = new Sprite();
            mc_stateBg.Name = "mc_stateBg";
            mc_stateBg.Graphics.BeginFill(0x222755);
            mc_stateBg.Graphics.DrawRect(0, 0, 900, 300);
            mc_stateBg.Graphics.EndFill();
            mc_stateBg.Alpha = 0.7f;
            this.mc_stateHolder.AddChild(mc_stateBg);

            this.tf_state = new TextBase();
            this.tf_state.Name = "tf_state";
            this.tf_state.X = 25;
            this.tf_state.Y = 120;
            this.tf_state.Width = 850;
            this.tf_state.FontName = "BebasNeue";
            this.tf_state.FontSize = 50;
            this.tf_state.TextColor = 0xEAECF6;
            this.tf_state.Align = TextFormatAlign.Center;
            this.tf_state.AntiSpillType = AntiSpillType.LessAntiSpill;
            this.mc_stateHolder.AddChild(this.tf_state);

            this.mc_nextstate = new TimerText();
            this.mc_nextstate.Name = "mc_nextstate";
            this.mc_nextstate.X = 25;
            this.mc_nextstate.Y = 230;
            this.mc_nextstate.Textfield.Width = 850;
            this.mc_nextstate.Textfield.Align = TextFormatAlign.Center;
            this.mc_nextstate.Textfield.FontName = "BebasNeue";
            this.mc_nextstate.Textfield.FontSize = 50;
            this.mc_nextstate.Textfield.TextColor = 0xEAECF6;
            this.mc_nextstate.Textfield.AntiSpillType = AntiSpillType.EaseOut;
            this.mc_nextstate.IsRewinding = true;
            // Default caption; RefreshStateBanner replaces this prefix for each status, using a
            // different colour and size of 30.
            this.mc_nextstate.Prefix = string.Format("<font size='{0}' face='{1}'>{2}</font> ", 35, "Roboto", LocalizationManager.FromStringID("guildwar.map_guild_war_starts_in"));
            this.mc_nextstate.Visible = false;
            this.mc_stateHolder.AddChild(this.mc_nextstate);

            #region Claim reward button
            // Added to the defense-reward holder, so it shows and hides with that widget rather
            // than on its own.
            this.btn_claim = new SimpleButton(assetsButton.btn_large);
            this.btn_claim.Name = "btn_claim";
            this.btn_claim.X = 110f;
            this.btn_claim.Y = 165;
            this.btn_claim.ScaleX = this.btn_claim.ScaleY = 0.6f;
            this.btn_claim.LabelID = "guildwar.map_btn_claim";
            this.mc_defenceRewardHolder.AddChild(this.btn_claim);
            #endregion Claim reward button

            #region Help button
            this.btn_hint = new SimpleButton(assetsButton.button_help, true);
            this.btn_hint.Name = "btn_hint";
            this.btn_hint.X = 1960;
            this.btn_hint.Y = 265f;
            this.btn_hint.SfxTouchEnd = null;
            this.AddChild(this.btn_hint);
            #endregion

            #region Refresh matchups
            // Refresh icon placed inside the auto-attack button's Content, scaled 1.5 to fill the
            // small square button, which is itself scaled to 0.6.
            BitmapBase mc_icon = new BitmapBase(Assets.commonIcons.icon_refresh);
            mc_icon.Name = "mc_icon";
            mc_icon.ScaleX = mc_icon.ScaleY = 1.5f;
            mc_icon.X = 17;
            mc_icon.Y = 23;

            this.btn_autoAttack = new SimpleButton(assetsButton.btn_square_small);
            this.btn_autoAttack.Name = "btn_autoAttack";
            this.btn_autoAttack.X = 1920f;
            this.btn_autoAttack.Y = 330f;
            this.btn_autoAttack.ScaleX = this.btn_autoAttack.ScaleY = 0.6f;
            this.btn_autoAttack.SfxTouchEnd = "sfx_ui_confirm";
            this.AddChild(this.btn_autoAttack);

            this.btn_autoAttack.Content.AddChild(mc_icon);
            #endregion

            #region Power Cheat Menu
            // Debug and power cheat
            this.btn_debug_register = new PlaceholderButton(150, 70, 0xD36300, 50, false);
            this.btn_debug_register.Name = "btn_register";
            this.btn_debug_register.Label = "Register";
            this.btn_debug_register.Multitouch = InteractiveObject.MultitouchMode.SIMULATE_MULTITOUCH;
            this.AddChild(btn_debug_register);
            this.btn_debug_register.Visible = false;
            this.btn_debug_register.X = 30;
            this.btn_debug_register.Y = 590;

            this.btn_debug_info = new PlaceholderButton(150, 70, 0xD36300, 50, false);
            this.btn_debug_info.Name = "btn_info";
            this.btn_debug_info.Label = "Info";
            this.btn_debug_info.Multitouch = InteractiveObject.MultitouchMode.SIMULATE_MULTITOUCH;
            this.AddChild(this.btn_debug_info);
            this.btn_debug_info.Visible = false;
            this.btn_debug_info.Y = 670;
            this.btn_debug_info.X = 30;

            this.btn_debug_battle = new PlaceholderButton(150, 70, 0xD36300, 50, false);
            this.btn_debug_battle.Name = "btn_battle";
            this.btn_debug_battle.Label = "Battle";
            this.btn_debug_battle.Multitouch = InteractiveObject.MultitouchMode.SIMULATE_MULTITOUCH;
            this.btn_debug_battle.Visible = false;
            this.AddChild(this.btn_debug_battle);
            this.btn_debug_battle.Y = 750;
            this.btn_debug_battle.X = 30;

            this.btn_debug = new PlaceholderButton(150, 100, 0xD36300, 50, false);
            this.btn_debug.Name = "btn_debug";
            this.btn_debug.Label = "Debug";
            this.btn_debug.Multitouch = InteractiveObject.MultitouchMode.SIMULATE_MULTITOUCH;
            this.AddChild(this.btn_debug);
            // This line targets btn_debug_battle, so btn_debug keeps its default visibility until
            // OnFocusIn assigns it from ShowCheatMenus.
            this.btn_debug_battle.Visible = false;
            this.btn_debug.Anchor(Control.VAnchorType.CENTER, 450);
            this.btn_debug.X = 1868;
            #endregion
        }
        #endregion

        /// <summary>
        /// Every handler attached here has a matching removal in UnregisterFocusedListeners; keep
        /// the two lists in step when adding a button or event. Timer-complete handlers are managed
        /// separately by RefreshDisplay, RefreshStateBanner and OnPop.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            this.btn_attack.TouchEnd += this.AttackTouchEndHandler;
            this.btn_defense.TouchEnd += this.DefenseTouchEndHandler;
            this.btn_guild.TouchEnd += this.GuildTouchEndHandler;
            this.btn_guardian.TouchEnd += this.GuardianTouchEndHandler;
            this.btn_Shop.TouchEnd += this.ShopTouchEndHandler;
            this.list_result.ItemData += this.ListResultItemDataHandler;

            this.btn_claim.TouchEnd += this.ClaimButtonTouchEndHandler;
            this.btn_autoAttack.TouchEnd += this.AutoAttackButtonTouchEndHandler;
            this.btn_hint.TouchEnd += this.HelpTouchEndHandler;
            this.btn_selectWarriors.TouchEnd += this.SelectWarriorsTouchEndHandler;
            this.btn_surrender.TouchEnd += this.SurrenderTouchEndHandler;

            this.btn_debug_battle.TouchEnd += this.BattleDebugTouchEndHandler;
            this.btn_debug_register.TouchEnd += this.RegisterDebugTouchEndHandler;
            this.btn_debug_info.TouchEnd += this.ShowInfoButtonTouchEnd;
            this.btn_debug.TouchEnd += this.DebugTouchEndHandler;

            // Profile events drive reloads. Outdated triggers a fetch, and Updated re-renders,
            // both only while this menu is on top and no alert is open.
            Root.Profile.OnGuildwarOutdated += this.GuildwarOutdatedHandler;
            Root.Profile.OnGuildwarUpdated += this.GuildwarUpdatedHandler;

            this.Stage.World.AppFocusLost += this.AppFocusLostHandler;

            // Per-frame hook used only for mouse-wheel scrolling of the map.
            ticker.Tick += this.Update;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            this.btn_attack.TouchEnd -= this.AttackTouchEndHandler;
            this.btn_defense.TouchEnd -= this.DefenseTouchEndHandler;
            this.btn_guild.TouchEnd -= this.GuildTouchEndHandler;
            this.btn_guardian.TouchEnd -= this.GuardianTouchEndHandler;
            this.btn_Shop.TouchEnd -= this.ShopTouchEndHandler;
            this.list_result.ItemData -= this.ListResultItemDataHandler;

            this.btn_claim.TouchEnd -= this.ClaimButtonTouchEndHandler;
            this.btn_autoAttack.TouchEnd -= this.AutoAttackButtonTouchEndHandler;
            this.btn_hint.TouchEnd -= this.HelpTouchEndHandler;
            this.btn_selectWarriors.TouchEnd -= this.SelectWarriorsTouchEndHandler;
            this.btn_surrender.TouchEnd -= this.SurrenderTouchEndHandler;

            this.btn_debug_battle.TouchEnd -= this.BattleDebugTouchEndHandler;
            this.btn_debug_register.TouchEnd -= this.RegisterDebugTouchEndHandler;
            this.btn_debug_info.TouchEnd -= this.ShowInfoButtonTouchEnd;
            this.btn_debug.TouchEnd -= this.DebugTouchEndHandler;

            Root.Profile.OnGuildwarOutdated -= this.GuildwarOutdatedHandler;
            Root.Profile.OnGuildwarUpdated -= this.GuildwarUpdatedHandler;

            this.Stage.World.AppFocusLost -= this.AppFocusLostHandler;

            ticker.Tick -= this.Update;
        }

        /// <summary>
        /// Converts the mouse wheel into horizontal map scrolling. Any negative wheel value moves
        /// the map by -100 on X and any positive value by +100, regardless of how far the wheel
        /// turned. Nothing happens when there is no mouse device or the wheel is 0.
        /// </summary>
        private void Update(object sender, EventArgs e)
        {
            if (Ixtarex.Engine.InputManager.Mouse != null)
            {
                if (InputManager.Mouse.Wheel != 0)
                {
                    move.X = 0;
                    if (InputManager.Mouse.Wheel < 0)
                    {
                        move.X -= 100;
                        this.mc_guildMap.MoveMapBy(move);
                    }
                    else if (InputManager.Mouse.Wheel > 0)
                    {
                        move.X += 100;
                        this.mc_guildMap.MoveMapBy(move);
                    }
                }
            }
        }

        #region Callbacks

        /// <summary>
        /// Losing application focus schedules a reload with display refresh, so the hub is
        /// re-evaluated against current server data.
        /// </summary>
        private void AppFocusLostHandler()
        {
            MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
        }

        /// <summary>
        /// Preloads the forest inventory background effect for the Guardians room and switches chat
        /// to guild-war mode; OnPop sets chat back to Default.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            Root.GetBridge<AnimationBridge>().PreloadVFXs("3d/VFX/menus/inventory/vfx_menus_inventory_background_forest.bdae", RoomTypes.Guardians);

            ChatBridge chatBridge = Root.GetBridge<ChatBridge>();
            chatBridge.ChatGameMode = ChatGameMode.Guildwar;
        }

        /// <summary>
        /// Tears down what lives outside the focused-listener pair: the three timer-complete
        /// subscriptions, the chat mode and the hub music, which is switched back to the main menu
        /// track. It also drops guildComponent.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            mc_progression.RemainingTimeAssets.TimerComplete -= RemainingTimeTimerComplete;
            this.mc_nextRefreshTimer.TimerComplete -= Mc_nextRefreshTimerComplete;

            this.mc_nextstate.TimerComplete -= this.StartWarTimerComplete;

            ChatBridge chatBridge = Root.GetBridge<ChatBridge>();
            chatBridge.ChatGameMode = ChatGameMode.Default;

            Root.GetBridge<SoundBridge>().StopLoadingMusic();
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_hub");

            guildComponent = null;
        }
        /// <summary>
        /// On every focus gain this method sets the cheat buttons' visibility and alpha (0 during
        /// video capture) and re-enables map throw scrolling, which OnFocusOut sets to 0. When an
        /// automatic matchup is possible it starts AutoAttackRequest and returns early; that
        /// request's non-success path repeats the reload and animation check below. Otherwise it
        /// reloads when data is stale, either by the IsDataUpToDate flag or by the profile's
        /// outdated check.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            this.btn_debug_battle.Visible = this.btn_debug_info.Visible = this.btn_debug.Visible = Root.Profile.ShowCheatMenus;

            this.btn_debug.Alpha = this.btn_debug_battle.Alpha = this.btn_debug_info.Alpha = (this.btn_debug_register.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1);

            this.mc_guildMap.MapSrollPane.ThrowMultiplier = 0.85f;

            if (Root.Profile.GW_CanAutoMatchup())
            {
                MoreAsync.FireAndForgetTask(this.AutoAttackRequest(this.taskTokenSource.Token));
                return;
            }
            else if (!IsDataUpToDate || this.Stage.World.GetProfile().GW_IsGuildwarDataOutdated())
            {
                // The flag is set before the reload starts, so another focus event while the
                // request is in flight does not queue a second reload through this branch.
                IsDataUpToDate = true;
                MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
            }
            #region state animation check
            // When the stack's TargetMenu is the Rewards menu (which ClaimRewardsRequest pushes),
            // a new unseen matchup is marked seen and its start animation is scheduled after a
            // delay of 100. The StartAnimationTween check prevents scheduling while a stored tween
            // is still pending.
            if (this.MenuStack.TargetMenu is Rewards)
            {
                if (Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true)
                {
                    if (this.StartAnimationTween == null)
                    {
                        Root?.Profile?.GW_SetGuildwarMatchupSeen();
                        Tween.DelayedCall(100, this.ShowStartWarAnimation, null, this.tweenCancellationToken);
                    }
                }
            }
            #endregion
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            this.mc_guildMap.MapSrollPane.ThrowMultiplier = 0;
        }

        /// <summary>
        /// Runs only while this menu is the top of the stack and no GenericAlert is showing. If
        /// Root is null, the `?? true` makes the check pass, and LoadGuildwarRequest then skips its
        /// fetch by itself. It passes refresh false, so this path only fetches and leaves rendering
        /// to other callers.
        /// </summary>
        private void GuildwarOutdatedHandler()
        {
            if (this.MenuStack?.Top == this)
            {
                if (!Root?.GetControl<GenericAlert>().Visible ?? true)
                {
                    MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(false, this.taskTokenSource.Token));
                }
            }
        }

        /// <summary>
        /// Re-renders from profile data when the profile signals an update, with the same
        /// top-of-stack and no-alert conditions, then marks the data up to date so the next
        /// OnFocusIn does not reload.
        /// </summary>
        private void GuildwarUpdatedHandler()
        {
            if (this.MenuStack?.Top == this)
            {
                if (!Root?.GetControl<GenericAlert>().Visible ?? true)
                {
                    this.RefreshDisplay();

                    IsDataUpToDate = true;
                }
            }
        }

        /// <summary>
        /// Asks the server whether the matchup has ended. On success with a non-empty reward list
        /// it wraps each reward in a RewardVO and pushes the Rewards menu; an empty list does
        /// nothing visible. Failure and timeout show the matching generic alert.
        /// </summary>
        private async Task ClaimRewardsRequest()
        {
            this.Root.GetControl<Throbber>().TransactionBegin("ClaimRewards");

            var res = await this.Stage.World.GetProfile().GW_CheckMatchupEndTask();

            switch (res.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.Success:
                    {
                        if (res.rewardList.Count > 0)
                        {
                            List<RewardVO> rewardsVO_List = new List<RewardVO>();
                            InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
                            foreach (var item in res.rewardList)
                            {
                                RewardVO rewardVO = new RewardVO(item, inventory, false);
                                rewardsVO_List.Add(rewardVO);
                            }
                            this.MenuStack.Push(typeof(Rewards), new RewardsParams(rewardsVO_List, false, null, false));
                        }
                        break;
                    }
                case Game.UserInterfaceRequestResponse.RequestStatus.Failure:
                    this.Root.UnknownAlert(false);
                    break;

                case Game.UserInterfaceRequestResponse.RequestStatus.Timeout:
                    this.Root.TimeoutAlert(false);
                    break;
            }

            this.Root.GetControl<Throbber>().TransactionEnd("ClaimRewards");
        }

        /// <summary>
        /// Central render pass from profile state, called after loads and on update events. Order
        /// matters: the kicked check runs first and aborts everything, GetGuildwarInfo runs before
        /// the statuses are read, and the banner is refreshed from those fresh statuses before the
        /// buttons and panels. The final chain picks one outcome by priority: pending matchup
        /// rewards, then disqualification warning, then new-matchup animation, else just the music.
        /// </summary>
        private void RefreshDisplay()
        {
            // If the clan component says the player no longer has a clan, only the kicked popup is
            // shown and the rest of the display is left as it was.
            if (Root != null && guildComponent != null && !guildComponent.HasClan)
            {
                this.ShowKickedPopup();
                return;
            }

            Root.Profile.GetGuildwarInfo();

            this.GuildWarStatus = Root.Profile.GuildwarEventStatus;
            this.MatchupStatus = Root.Profile.GuildwarMatchupEventStatus;

            this.RefreshStateBanner();

            // boolean state management

            this.mc_defenceRewardHolder.Visible = Root.Profile.GW_WarTokenBank > 0;
            this.tf_defenseReward.Text = Root.Profile.GW_WarTokenBank.ToString();

            // set surrender btn Label
            this.btn_surrender.LabelID = Root.Profile.GW_IsMatchupVictory() ? "guildwar.attack_claim_victory" : "guildwar.map_btn_surrender";
            // Surrender/claim is shown only during an active matchup. Interactivity is computed
            // separately below, so a hidden button is also never touchable.
            if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus != GuildwarMatchupStatus.None)
            {
                this.btn_surrender.Visible = guildComponent.CanStartGuildwarMatchup() && Root.Profile.GW_CanPrematuredEndMatchup();
            }
            else
            {
                this.btn_surrender.Visible = false;
            }
            this.btn_surrender.MouseChildren = this.btn_surrender.MouseEnabled = this.btn_surrender.Visible && Root.Profile.GW_CanPrematuredEndMatchup();

            this.btn_debug_register.Visible = GuildWarStatus == GuildwarStatus.Unregistration && guildComponent?.CanRegisterGuildwar() == true && Root?.Profile?.ShowCheatMenus == true;
            // Re-enables the matchup button that StartWarTimerComplete disables when a phase
            // countdown ends, so a refresh after the reload makes it usable again.
            this.btn_selectWarriors.MouseEnabled = true;

            if (this.GuildWarStatus == GuildwarStatus.DecoyPeriod)
            {
                this.btn_selectWarriors.ReleaseVFX();
            }
            else
            {
                this.btn_selectWarriors.PlayVFX("3d/VFX/menus/guildwars/guardian_menu/vfx_menus_guildwars_menu_matchup_highlight.bdae", 262, 67, 118);
            }

            // During DecoyPeriod the button is always shown (labelled "view defenders"); during
            // Registration only when the clan component allows registration. The writ-of-war
            // counter is hidden in both.
            if (this.GuildWarStatus == GuildwarStatus.DecoyPeriod || this.GuildWarStatus == GuildwarStatus.Registration)
            {
                // Button Show
                this.btn_selectWarriors.Visible = guildComponent.CanRegisterGuildwar() || this.GuildWarStatus == GuildwarStatus.DecoyPeriod;

                // Counter Hide
                this.mc_writOfWarHolder.Visible = false;
            }
            else if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus == GuildwarMatchupStatus.None)
            {
                this.btn_selectWarriors.Visible = guildComponent.CanStartGuildwarMatchup();
                this.mc_writOfWarHolder.Visible = guildComponent.CanStartGuildwarMatchup();
                // Shows current and maximum energy, e.g. "3/9", and then arms the refill countdown
                // below.
                this.tf_writOfWarCounterLabel.Text = string.Format("{0}/{1}", Root.Profile.GW_GetEnergy(), Root.Profile.GW_GetEnergyMax());

                var rate = Root.Profile.GW_GetEnergyRefillRate();
                var curDateTime = Root.Profile.GetServerTime();
                // Seconds to the next refill are the refill date minus server time, truncated to
                // int. For example, a refill 90.7 s away gives 90; a date already passed gives 0
                // or less, which hides the timer and moves the background from Y -45 down to -10.
                var interval = Root.Profile.GW_GetEnergyRefillDate() - curDateTime;
                int setInterval = (int)interval.TotalSeconds;

                this.mc_nextRefreshTimer.Visible = setInterval > 0;
                this.mc_writOfWarBg.Y = this.mc_nextRefreshTimer.Visible ? -45 : -10;

                // Removing before adding keeps exactly one subscription however many times
                // RefreshDisplay runs.
                this.mc_nextRefreshTimer.TimerComplete -= this.Mc_nextRefreshTimerComplete;
                this.mc_nextRefreshTimer.TimerComplete += this.Mc_nextRefreshTimerComplete;
                this.mc_nextRefreshTimer.Timer = Time.FromSeconds(setInterval);
                this.mc_nextRefreshTimer.ResumeTimer();
            }
            else
            {
                this.btn_selectWarriors.Visible = this.mc_writOfWarHolder.Visible = false;
            }

            // Matchup button Label
            if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus == GuildwarMatchupStatus.None)
            {
                this.btn_selectWarriors.CurrencyId = "WritOfWar";
                this.btn_selectWarriors.IconAsset.Visible = true;
                this.btn_selectWarriors.CostAsset.Visible = true;
                this.btn_selectWarriors.LabelID = "guildwar.map_btn_matchup";
                this.btn_selectWarriors.SfxTouchEnd = "sfx_ui_button_special";
            }
            else
            {
                this.btn_selectWarriors.CurrencyId = "";
                this.btn_selectWarriors.IconAsset.Visible = false;
                this.btn_selectWarriors.CostAsset.Visible = false;
                this.btn_selectWarriors.LabelID = this.GuildWarStatus == GuildwarStatus.DecoyPeriod ? "guildwar.map_btn_view_defenders" : "guildwar.register_btn_confirm_defense";
            }

            // Manages attack management
            this.LastGuildAttacks = Root.Profile.GW_GetMyMatchupResults();
            // ItemCount is set from the freshly fetched list so the list creates one icon per
            // result before ListResultItemDataHandler indexes LastGuildAttacks.
            this.list_result.ItemCount = this.LastGuildAttacks.Count;

            // The map always gets a list of opponents, an empty list outside an active matchup,
            // and Show is called in both branches so it rebuilds from the list just assigned.
            if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus != GuildwarMatchupStatus.None)
            {
                var data = Root.Profile.GW_GetGuildwarData();
                this.mc_guildMap.ListOpponent = data.Opponents;
                this.mc_guildMap.Show();
                this.mc_result.Visible = true;
            }
            else
            {
                this.mc_guildMap.ListOpponent = new List<PlayerProfileComponent.GuildwarOpponent>();
                this.mc_guildMap.Show();
                this.mc_result.Visible = false;
            }

            this.mc_progression.Visible = this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus != GuildwarMatchupStatus.None;
            this.mc_progression.HP = Root.Profile.GW_GetMatchupHP();
            this.mc_progression.ThresholdHP = Root.Profile.GW_GetMatchupThresholdHP();

            var matchupEndDtime = Root.Profile.GW_GetMatchupEndDate();
            // DateTime.MinValue means there is no matchup end date, so the countdown is hidden.
            // Otherwise the countdown is the end date minus server time in seconds, and its
            // completion handler is attached once (removed then added).
            if (matchupEndDtime == DateTime.MinValue)
            {
                this.mc_progression.RemainingTimeAssets.Visible = false;
            }
            else
            {
                DateTime serverTime = Root.Profile.GetServerTime();
                this.mc_progression.RemainingTimeAssets.Visible = true;
                this.mc_progression.RemainingTime = Time.FromSeconds((float)(matchupEndDtime - serverTime).TotalSeconds);
                this.mc_progression.RemainingTimeAssets.TimerComplete -= RemainingTimeTimerComplete;
                this.mc_progression.RemainingTimeAssets.TimerComplete += RemainingTimeTimerComplete;
            }

            // Pending matchup rewards take priority: the music is chosen by whether a matchup is
            // active, then ClaimRewardsRequest runs. In this case neither the disqualification
            // warning nor the start animation is handled in the same pass.
            if (Root != null && Root.Profile?.GW_MatchupRewardsAvailable() == true)
            {
                if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus == GuildwarMatchupStatus.Active)
                {
                    Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_hub_guildwar_war");
                }
                else
                {
                    Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_hub_guildwar_idle");
                }

                MoreAsync.FireAndForgetTask(this.ClaimRewardsRequest());
            }
            else if (Root?.Profile?.GW_IsDisqualified() == true && Root?.Profile?.GW_ShowDsqWarning() == true)
            {
                btn_surrender.Visible = false;
                Root.GetControl<GenericAlert>().Alert("guildwar.disqualify_body", "guildwar.disqualify_title", "menu.common_btn_ok", "menu.common_btn_cancel");
            }
            else if (Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true)
            {
                if (this.StartAnimationTween == null)
                {
                    Root?.Profile?.GW_SetGuildwarMatchupSeen();
                    // Unlike the other scheduling sites, this one stores the tween, so further
                    // refreshes skip scheduling until ShowStartWarAnimation clears the field.
                    this.StartAnimationTween = Tween.DelayedCall(100, this.ShowStartWarAnimation, null, this.tweenCancellationToken);
                }
            }
            else
            {
                if (this.GuildWarStatus == GuildwarStatus.AfterMatchup && this.MatchupStatus == GuildwarMatchupStatus.Active)
                {
                    Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_hub_guildwar_war");
                }
                else
                {
                    Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_hub_guildwar_idle");
                }
            }
        }

        /// <summary>
        /// Fills the central banner. Two countdowns are derived from server time: endInSec to the
        /// end of the current status, and nextInSec to the next automatic matchup. The
        /// disqualification warning overrides every status. Otherwise each status case shows its
        /// message and, when its countdown is positive, a timer that calls StartWarTimerComplete on
        /// expiry.
        /// </summary>
        private void RefreshStateBanner()
        {
            var end = Root.Profile.GuildwarStatusEndDate;
            var next = Root.Profile.GW_GetNextAutomatchupTime();
            var curTime = Root.Profile.GetServerTime();
            var interval = end - curTime;

            // Both intervals are truncated to whole seconds; an end time 0.5 s away gives 0, which
            // hides the timer because the cases require a value above 0.
            int endInSec = (int)interval.TotalSeconds;

            interval = next - curTime;
            int nextInSec = (int)interval.TotalSeconds;

            this.mc_stateBg.Y = 0;
            this.mc_stateBg.Height = 300;
            if (Root?.Profile?.GW_IsDisqualified() == true && Root?.Profile?.GW_ShowDsqWarning() == true)
            {
                this.mc_stateHolder.Visible = true;
                this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_not_enough_defenders");

                this.mc_nextstate.Visible = false;
                // The disqualification text needs a taller backing, so the rectangle is raised to
                // Y -95 and stretched to 440 high.
                this.mc_stateBg.Y = -95;
                this.mc_stateBg.Height = 440;
            }
            else
            {
                // Removed first so that each case below, which adds the handler at most once,
                // leaves a single subscription.
                this.mc_nextstate.TimerComplete -= this.StartWarTimerComplete;

                switch (GuildWarStatus)
                {
                    case GuildwarStatus.Registration:
                        this.mc_stateHolder.Visible = true;
                        this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_register");

                        this.mc_nextstate.Prefix = string.Format("<font color='#a1bffe' size='{0}' face='{1}'>{2}</font> ", 30, "Roboto", LocalizationManager.FromStringID("guildwar.status_message_timer_next_war"));

                        this.mc_nextstate.Visible = endInSec > 0;
                        if (this.mc_nextstate.Visible)
                        {
                            this.mc_nextstate.Timer = Time.FromSeconds(endInSec);
                            this.mc_nextstate.ResumeTimer();
                            this.mc_nextstate.TimerComplete += this.StartWarTimerComplete;
                        }
                        break;
                    case GuildwarStatus.DecoyPeriod:
                        this.mc_stateHolder.Visible = true;
                        this.tf_state.Text = Root.Profile.GW_IsAutoMatchupEnabled() ? LocalizationManager.FromStringID("guildwar.status_message_auto_declare_war") : LocalizationManager.FromStringID("guildwar.status_message_wait_war");

                        this.mc_nextstate.Prefix = string.Format("<font color='#a1bffe' size='{0}' face='{1}'>{2}</font> ", 30, "Roboto", LocalizationManager.FromStringID("guildwar.status_message_timer_next_war"));

                        this.mc_nextstate.Visible = endInSec > 0;
                        if (this.mc_nextstate.Visible)
                        {
                            this.mc_nextstate.Timer = Time.FromSeconds(endInSec);
                            this.mc_nextstate.ResumeTimer();
                            this.mc_nextstate.TimerComplete += this.StartWarTimerComplete;
                        }
                        break;
                    case GuildwarStatus.AfterMatchup:
                        // After the matchup phase begins, the banner shows only while there is no
                        // matchup. Its timer counts to the next automatic matchup, and only when
                        // auto matchup is enabled; without a timer the backing shrinks to 243.
                        this.mc_stateHolder.Visible = this.MatchupStatus == GuildwarMatchupStatus.None;

                        this.mc_nextstate.Visible = Root.Profile.GW_IsAutoMatchupEnabled() && nextInSec > 0;
                        this.mc_nextstate.Prefix = string.Format("<font color='#a1bffe' size='{0}' face='{1}'>{2}</font> ", 30, "Roboto", LocalizationManager.FromStringID("guildwar.status_message_auto_declare_war"));
                        this.mc_stateBg.Height = this.mc_nextstate.Visible ? 300 : 243;

                        if (this.MatchupStatus == GuildwarMatchupStatus.WithoutMe)
                        {
                            this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_matchup_without_you");
                        }
                        else if (Root.Profile.GW_IsAutoMatchupEnabled())
                        {
                            this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_auto_declare_war_title");
                        }
                        else
                        {
                            this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_no_matchup");

                            // The no-matchup message gets a taller backing (Y -30, height 455),
                            // overriding the height set just above.
                            this.mc_stateBg.Y = -30;
                            this.mc_stateBg.Height = 455;
                        }

                        if (this.mc_nextstate.Visible)
                        {
                            this.mc_nextstate.Timer = Time.FromSeconds(nextInSec);
                            this.mc_nextstate.ResumeTimer();
                            this.mc_nextstate.TimerComplete += this.StartWarTimerComplete;
                        }
                        break;
                    case GuildwarStatus.Unregistration:
                        this.mc_stateHolder.Visible = true;
                        this.tf_state.Text = LocalizationManager.FromStringID("guildwar.status_message_unregistered_war");

                        this.mc_nextstate.Prefix = string.Format("<font color='#a1bffe' size='{0}' face='{1}'>{2}</font> ", 30, "Roboto", LocalizationManager.FromStringID("guildwar.status_message_timer_next_registration"));

                        this.mc_nextstate.Visible = endInSec > 0;
                        if (this.mc_nextstate.Visible)
                        {
                            this.mc_nextstate.Timer = Time.FromSeconds(endInSec);
                            this.mc_nextstate.ResumeTimer();
                            this.mc_nextstate.TimerComplete += this.StartWarTimerComplete;
                        }
                        break;
                    // Any other status hides the banner entirely.
                    default:
                        this.mc_stateHolder.Visible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// When a phase countdown ends, the matchup button is disabled right away to stop purchases
        /// on a stale phase. After a delay of 300, TimerEndDelayedCall decides what to request;
        /// RefreshDisplay re-enables the button.
        /// </summary>
        private void StartWarTimerComplete(object sender, object param)
        {
            this.btn_selectWarriors.MouseEnabled = false;
            Tween.DelayedCall(300, this.TimerEndDelayedCall, this, this.tweenCancellationToken);
        }

        /// <summary>
        /// If an automatic matchup is possible it is started, but only in AfterMatchup or
        /// DecoyPeriod; in other statuses nothing is requested. Without auto matchup the hub
        /// reloads and refreshes.
        /// </summary>
        private void TimerEndDelayedCall(object param)
        {
            if (Root.Profile.GW_CanAutoMatchup())
            {
                if (this.GuildWarStatus == GuildwarStatus.AfterMatchup || this.GuildWarStatus == GuildwarStatus.DecoyPeriod)
                {
                    MoreAsync.FireAndForgetTask(this.AutoAttackRequest(this.taskTokenSource.Token));
                }
            }
            else
            {
                MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
            }
        }

        /// <summary>
        /// Re-arms the writ-of-war refill countdown with the same interval rule as RefreshDisplay.
        /// A refill date already reached hides the timer and lowers the background to Y -10.
        /// </summary>
        private void Mc_nextRefreshTimerComplete(object sender, object param)
        {
            var rate = Root.Profile.GW_GetEnergyRefillRate();
            var curDateTime = Root.Profile.GetServerTime();
            var interval = Root.Profile.GW_GetEnergyRefillDate() - curDateTime;
            int setInterval = (int)interval.TotalSeconds;

            this.mc_nextRefreshTimer.Visible = setInterval > 0;
            this.mc_writOfWarBg.Y = this.mc_nextRefreshTimer.Visible ? -45 : -10;

            this.mc_nextRefreshTimer.TimerComplete -= this.Mc_nextRefreshTimerComplete;
            this.mc_nextRefreshTimer.TimerComplete += this.Mc_nextRefreshTimerComplete;
            this.mc_nextRefreshTimer.Timer = Time.FromSeconds(setInterval);
            this.mc_nextRefreshTimer.ResumeTimer();
        }

        /// <summary>
        /// The matchup countdown ended. Data is marked outdated first, because LoadGuildwarRequest
        /// fetches only when the profile's outdated check reports true; the reload follows after a
        /// delay of 50.
        /// </summary>
        private void RemainingTimeTimerComplete(object sender, object param)
        {
            this.ForceCriticalUpdate();
            Tween.DelayedCall(50, this.GuildwarFinishedDelayedCall, this);
        }

        private void GuildwarFinishedDelayedCall(object param)
        {
            MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
        }

        /// <summary>
        /// Starts an automatic matchup on the server. On success it marks data up to date and
        /// reloads with refresh. On any other status it falls back to what OnFocusIn does when no
        /// auto matchup is possible: reload if stale and, when Rewards is the target menu, schedule
        /// the new-matchup animation. Cancellation is checked right after the await.
        /// </summary>
        private async Task AutoAttackRequest(CancellationToken ct)
        {
            this.Root?.GetControl<Throbber>().TransactionBegin("StartAutoMatchUp");

            var res = await this.Stage.World.GetProfile().StartAutoMatchupTask();

            ct.ThrowIfCancellationRequested();

            switch (res.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.Success:
                    {
                        this.IsDataUpToDate = true;
                        MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));

                        break;
                    }
                default:
                    {
                        if (!IsDataUpToDate || this.Stage.World.GetProfile().GW_IsGuildwarDataOutdated())
                        {
                            IsDataUpToDate = true;
                            MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
                        }

                        if (this.MenuStack.TargetMenu is Rewards)
                        {
                            if (Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true)
                            {
                                if (this.StartAnimationTween == null)
                                {
                                    Root?.Profile?.GW_SetGuildwarMatchupSeen();
                                    Tween.DelayedCall(100, this.ShowStartWarAnimation, null, this.tweenCancellationToken);
                                }
                            }
                        }
                        break;
                    }
            }

            this.Root?.GetControl<Throbber>().TransactionEnd("StartAutoMatchUp");
        }

        /// <summary>
        /// Fetches guild-war data only when Stage and Root exist and the profile reports its data
        /// outdated; otherwise it goes straight to the optional refresh. A timeout shows an alert,
        /// and other failures fall through silently.
        /// </summary>
        private async Task LoadGuildwarRequest(bool refresh_display, CancellationToken ct)
        {
            if (this.Stage != null && this.Root != null && this.Stage.World.GetProfile()?.GW_IsGuildwarDataOutdated() == true)
            {
                this.Root?.GetControl<Throbber>().TransactionBegin("GetGuildwarData");

                var res = await this.Stage.World.GetProfile()?.GetGuildwarDataTask();
                ct.ThrowIfCancellationRequested();

                switch (res.Status)
                {
                    case UserInterfaceRequestResponse.RequestStatus.Success:
                        {
                            if (refresh_display)
                            {
                                // When the response says the guild war was updated, this method
                                // skips its own RefreshDisplay. GuildwarUpdatedHandler is the
                                // handler in this class that re-renders on the profile's update
                                // event.
                                if (res.WasGuildwarUpdated)
                                {
                                    refresh_display = false;
                                }
                            }
                            break;
                        }
                    case UserInterfaceRequestResponse.RequestStatus.Timeout:
                        this.Root?.TimeoutAlert(false);
                        break;
                }
            }

            // Runs whether or not a transaction was begun above, with the same "GetGuildwarData"
            // key.
            this.Root?.GetControl<Throbber>().TransactionEnd("GetGuildwarData");

            if (refresh_display)
            {
                this.RefreshDisplay();
            }
        }
        #endregion

        #region Events

        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var parms = new HintParams("guildwar_hub");
            this.MenuStack.Push(typeof(Hints), parms);
        }

        /// <summary>
        /// Swaps each result icon to match LastGuildAttacks at the item's index, then centers it on
        /// its midpoint. A result outside the four handled values keeps whatever image the item
        /// already had, and a display item that is not a BitmapBase is ignored.
        /// </summary>
        private void ListResultItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item_bg = e.DisplayItem as BitmapBase;
            if (item_bg == null)
                return;

            switch (this.LastGuildAttacks[e.ItemIndex])
            {
                case Game.PlayerProfileComponent.GuildwarBattleResult.Win:
                    item_bg.Img = assetsGuildwar.guildwars_icon_battle_win;
                    break;
                case Game.PlayerProfileComponent.GuildwarBattleResult.Draw:
                    item_bg.Img = assetsGuildwar.guildwars_icon_battle_tie;
                    break;
                case Game.PlayerProfileComponent.GuildwarBattleResult.Loss:
                    item_bg.Img = assetsGuildwar.guildwars_icon_battle_loss;
                    break;
                case Game.PlayerProfileComponent.GuildwarBattleResult.Empty:
                    item_bg.Img = assetsGuildwar.guildwars_icon_battle_empty;
                    break;
            }

            item_bg.Center(0.5f);
        }

        /// <summary>
        /// Opens warrior selection with "isAuto" set to true; the plain matchup button pushes the
        /// same menu without parameters.
        /// </summary>
        private void AutoAttackButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms["isAuto"] = true;
            this.MenuStack.Push(typeof(GuildWarWarriorsSelection), parms);
        }

        private void ClaimButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MoreAsync.FireAndForgetTask(this.ClaimRewardTask(this.taskTokenSource.Token));
        }

        /// <summary>
        /// Claims banked defense war tokens. The bank is read before the request, so the reward
        /// animation shows the claimed amount even though the holder's visibility is re-read from
        /// the bank afterwards. Failure passes the response text to the alert, and any status other
        /// than the three listed also shows the unknown alert.
        /// </summary>
        private async Task ClaimRewardTask(CancellationToken ct)
        {
            if (this.Root != null)
            {
                int rewards = Root.Profile.GW_WarTokenBank;

                this.Root.GetControl<Throbber>().TransactionBegin("GuildwarClaimRewards", this.btn_claim);
                var res = await this.Stage.World.GetProfile()?.GW_ClaimWarTokenFromBanckTask();
                ct.ThrowIfCancellationRequested();

                switch (res.Status)
                {
                    case UserInterfaceRequestResponse.RequestStatus.Success:
                        {
                            this.PlayRewardAnimation(rewards);
                            this.mc_defenceRewardHolder.Visible = Root.Profile?.GW_WarTokenBank > 0;
                            break;
                        }
                    case UserInterfaceRequestResponse.RequestStatus.Failure:
                        this.Root.UnknownAlert(false, res.ToString());
                        break;
                    case UserInterfaceRequestResponse.RequestStatus.Timeout:
                        this.Root.TimeoutAlert(false);
                        break;
                    default:
                        this.Root.UnknownAlert(false);
                        break;
                }

                this.Root.GetControl<Throbber>().TransactionEnd("GuildwarClaimRewards");
            }
        }

        /// <summary>
        /// Plays a one-off war-token reward effect near the claim widget. The offsets put it at
        /// holder position plus (210, 90), e.g. (1880, 690) with the holder at (1670, 600). Text
        /// filters are cleared and the amount field is widened to 120.
        /// </summary>
        private void PlayRewardAnimation(int rewards)
        {
            SimpleReward animation = new SimpleReward(new RewardVO() { Amount = rewards, Type = RewardType.WarToken }, 1, 50);
            animation.X = this.mc_defenceRewardHolder.X + 210;
            animation.Y = this.mc_defenceRewardHolder.Y + 90;
            animation.AssetReward.AmountField.Width = 120;
            animation.AssetReward.AmountField.AntiSpillType = AntiSpillType.EaseOut;
            animation.AssetReward.AmountField.Filters = new Filter[] { };
            this.AddChild(animation);
            animation.PlayAnimation();
        }

        /// <summary>
        /// Every item starts with the win icon; ListResultItemDataHandler replaces it per result.
        /// Items are laid out 80 apart on X, so index 3 sits at X 240.
        /// </summary>
        private DisplayObject ResultItemCreateHandler(int itemIndex, object[] args)
        {
            BitmapBase item;

            item = new BitmapBase(assetsGuildwar.guildwars_icon_battle_win);
            item.Name = "item_" + itemIndex;
            item.X = 80 * itemIndex;

            return item;
        }

        private void GuardianTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildwarGuardians));
        }

        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Dictionary<string, object> dataObj = new Dictionary<string, object>();
            // Opens the shop on the tab whose index ShopBridge reports for the guild-war category.
            dataObj.Add("tabIndex", Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_guildwar"));
            this.MenuStack.Push(typeof(ShopView), dataObj);
        }

        private void GuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildWar));
        }

        private void DefenseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildWarDefense));
        }

        private void AttackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildWarAttack));
        }

        private void SelectWarriorsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildWarWarriorsSelection));
        }

        /// <summary>
        /// Picks alert strings by two flags: whether auto matchup is on and whether the matchup
        /// counts as a victory. The body key passed first differs per case (the auto versions warn
        /// that auto-declare is active), while the confirm label is the claim or surrender text. By
        /// position, the variable named title fills the slot the other Alert calls here use for the
        /// body.
        /// </summary>
        private void SurrenderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string btn_ok_label;
            string title;
            string content;

            if (Root.Profile.GW_IsAutoMatchupEnabled())
            {
                if (Root.Profile.GW_IsMatchupVictory())
                {
                    btn_ok_label = "guildwar.attack_claim_victory";
                    title = "guildwar.error_auto_declare_active_claim_body";
                    content = btn_ok_label;
                }
                else
                {
                    btn_ok_label = "guildwar.map_btn_surrender";
                    title = "guildwar.error_auto_declare_active_surrender_body";
                    content = btn_ok_label;
                }
            }
            else
            {
                if (Root.Profile.GW_IsMatchupVictory())
                {
                    btn_ok_label = "guildwar.attack_claim_victory";
                    title = "guildwar.attack_btn_confirm_victory_body";
                    content = "guildwar.attack_claim_victory";
                }
                else
                {
                    btn_ok_label = "guildwar.map_btn_surrender";
                    title = "guildwar.attack_btn_confirm_surrender_body";
                    content = "guildwar.map_btn_surrender";
                }
            }

            this.Root.GetControl<GenericAlert>().Alert(
              title, btn_ok_label, content, "menu.common_btn_cancel", ConfirmationCallBack, true);
        }

        /// <summary>
        /// On confirm, ends the matchup early. Victory is re-read from the profile at the moment of
        /// confirmation, not taken from when the alert opened. Cancel does nothing.
        /// </summary>
        private void ConfirmationCallBack(object sender, PopUpAnswer args)
        {
            if (this.Root == null) return;

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                MoreAsync.FireAndForgetTask(this.FinishWarRequest(Root.Profile.GW_IsMatchupVictory(), this.taskTokenSource.Token));
            }
        }

        /// <summary>
        /// After the "already ended" alert closes, with any answer, it fetches fresh data without
        /// rendering.
        /// </summary>
        private void SurrenderOverCallBack(object sender, PopUpAnswer args)
        {
            MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(false, this.taskTokenSource.Token));
        }

        /// <summary>
        /// Clears IsDataUpToDate so the next OnFocusIn reloads. It also passes true to
        /// GW_SetGuildwarDataOutdated.
        /// </summary>
        public void ForceCriticalUpdate()
        {
            this.IsDataUpToDate = false;
            Root.Profile.GW_SetGuildwarDataOutdated(true);
        }

        /// <summary>
        /// Ends the current matchup early as a surrender or claimed victory. On success it starts
        /// an automatic matchup when possible, else reloads with refresh. Failure subcases: already
        /// ended shows an alert whose close triggers a fetch; forbidden surrender only forces a
        /// critical update for the next focus or load; anything else shows the substatus in an
        /// unknown alert.
        /// </summary>
        private async Task FinishWarRequest(bool isVictory, CancellationToken ct)
        {
            if (this.Root != null && guildComponent != null && !guildComponent.HasClan)
            {
                this.ShowKickedPopup();
                return;
            }

            this.Root.GetControl<Throbber>().TransactionBegin("GuildwarEndMatchup", this.btn_surrender);
            var res = await this.Stage.World.GetProfile().PrematuredEndMatchupTask(isVictory);
            ct.ThrowIfCancellationRequested();

            switch (res.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.Success:
                    {
                        if (Root.Profile.GW_CanAutoMatchup())
                        {
                            MoreAsync.FireAndForgetTask(this.AutoAttackRequest(this.taskTokenSource.Token));
                        }
                        else
                        {
                            MoreAsync.FireAndForgetTask(this.LoadGuildwarRequest(true, this.taskTokenSource.Token));
                        }
                        break;
                    }
                case Game.UserInterfaceRequestResponse.RequestStatus.Failure:
                    {
                        if (res.SubStatus == Game.PlayerProfileComponent.PrematuredEndMatchupResponse.EndMatchupStatus.VictoryAlreadyEnded)
                        {
                            string title = Root?.Profile.GW_IsMatchupVictory() == true ? "guildwar.error_claim_victory_failed" : "guildwar.error_surrender_failed";
                            Root.GetControl<GenericAlert>().Alert("guildwar.error_surrender_or_claim_fail_already_ended",
                                title, "menu.common_btn_ok", "menu.common_btn_cancel", this.SurrenderOverCallBack);
                        }
                        else if (res.SubStatus == Game.PlayerProfileComponent.PrematuredEndMatchupResponse.EndMatchupStatus.SurrenderForbidden)
                        {
                            this.ForceCriticalUpdate();
                        }
                        else
                        {
                            Root.UnknownAlert(false, res.SubStatus.ToString());
                        }
                        break;
                    }
                case Game.UserInterfaceRequestResponse.RequestStatus.Timeout:
                    {
                        this.Root.TimeoutAlert(false);
                        break;
                    }
            }

            this.Root.GetControl<Throbber>().TransactionEnd("GuildwarEndMatchup");
        }
        #endregion

        private void BattleDebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Push(typeof(GuildWarBattle));
        }

        /// <summary>
        /// Cheat path into warrior selection with "isCheatOn" set, reached only from the register
        /// debug button.
        /// </summary>
        private void RegisterDebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms["isCheatOn"] = true;
            this.MenuStack.Push(typeof(GuildWarWarriorsSelection), parms);
        }

        private void ShowInfoButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            PlayerProfileComponent.GW_ShowInfoCheat("Debug", "");
        }

        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.PushDebugMenu("Guildwar");
        }

        #region Common
        /// <summary>
        /// Animate the WarName.
        /// Show text "Guildwar" with custom written.
        /// </summary>
        /// <param name="param">Empty param.</param>
        private void ShowStartWarAnimation(object param)
        {
            this.MenuStack.Push(typeof(StartWarPopup));
            this.mc_StartWarPopUp = this.MenuStack.GetMenuByType<StartWarPopup>();

            if (this.mc_StartWarPopUp != null)
            {
                this.mc_StartWarPopUp.CloseButton.TouchEnd += this.WarAnimationEndHandler;
                this.mc_StartWarPopUp.Show();
                this.mc_StartWarPopUp.PlayAnimation();

                Tween.DelayedCall(3000, this.StartGuildWarMusic, null, this.tweenCancellationToken);
            }

            this.StartAnimationTween = null;
        }

        private void StartGuildWarMusic(object param)
        {
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_hub_guildwar_war");
        }

        /// <summary>
        /// Detaches from the popup's close button so the popup instance is not kept subscribed,
        /// then, if the player has lost their clan, shows the kicked popup.
        /// </summary>
        private void WarAnimationEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.mc_StartWarPopUp != null)
            {
                this.mc_StartWarPopUp.CloseButton.TouchEnd -= this.WarAnimationEndHandler;
                this.mc_StartWarPopUp = null;
            }

            if (this.Root != null && this.guildComponent != null && !this.guildComponent.HasClan)
            {
                this.ShowKickedPopup();
                return;
            }
        }

        /// <summary>
        /// Shown whenever the clan component reports no clan. Closing it with either button leaves
        /// the guild-war menus.
        /// </summary>
        private void ShowKickedPopup()
        {
            this.Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc",
                        "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", this.KickedFromGuildPopUpCloseHandler);
        }

        /// <summary>
        /// Pops every menu above the root class for any answer, returning the player out of the
        /// guild-war flow.
        /// </summary>
        private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
        {
            if (Root == null) return;

            base.MenuStack.PopAllAbove(Root.RootClass);
        }

        #endregion

    }
    #endregion
}
