/*
 * Shows the end screen of a two-round guild war attack. OnPush keeps the ResultScreenEventArgs.
 * The first OnFocusIn after that fills both GuildwarResultItem rows with rewards, loadouts and
 * win/loss labels, picks victory, draw or defeat from the round results, and starts music and an
 * emblem VFX. It then schedules four staged reveals (title, avatars, rounds, buttons) through
 * Tween.DelayedCall; the last stage either opens a LevelUpPopUp, whose close handler reveals the
 * buttons later, or reveals btn_next and btn_report at once. VFX instances are tracked and
 * released before new ones start and when the menu is popped, and cheat-only buttons replay the
 * intro with a forced outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.LevelUp;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.GuildWar;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Utilities;
using UInt32 = System.UInt32;
using UserInterface.Bridges.PlayerProfile;
using Game;
using UserInterface.Managers;
using UserInterface.Assets;
using System.Threading.Tasks;
using Ixtarex.Engine;
using System.Threading;
using UserInterface.Bridges.Gameplay;
using UserInterface.Menus.Quest.Controls;


namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// Layout uses fixed stage coordinates set in Init, and reshowAnimation resets to the same
	/// numbers: player holder X 250, opponent X 1645, rounds at X 245 and Y 608/892, btn_next at Y
	/// 1090. The tweens also animate from these values, so a change to one must be mirrored in the
	/// others.
	/// </summary>
	internal class GuildWarResult : MenuBase {
        /// <summary>
        /// Set by OnPush and read by OnFocusIn, the button reveal, the level-up handler and
        /// ReportTouchEndHandler; round results, death counts and mission status all come from it.
        /// </summary>
        private Game.HudComponent.ResultScreenEventArgs _resultScreenArgs;
        private GuildwarResultItem mc_round1;
        private GuildwarResultItem mc_round2;
        private Sprite mc_bannerHolder;
        private SimpleButton btn_next;
        private Sprite mc_playerHolder;
        private TextBase tf_playerGuild;
        private TextBase tf_playerName;
        private ImageLoaderBase mc_playerPortrait;
        private Sprite mc_opponentHolder;
        private TextBase tf_opponentLevel;
        private TextBase tf_opponentName;
        private ImageLoaderBase mc_opponentPortrait;
        /// <summary>
        /// Layer that receives every effect added by PlayVFX; ReleaseVFX empties it.
        /// </summary>
        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Effects created by PlayVFX, kept so ReleaseVFX can hand each back to the manager; its
        /// count also numbers the instance names.
        /// </summary>
        private List<VFX> list_vfxInstances;
        private Sprite mc_inputBlocker;
        private Sprite mc_titleHolder;
        private TextBase tf_victoryDeco;
        private TextBase tf_victory;
        private Sprite mc_decotitleHolder;
        private TextBase tf_decoVictory;
        /// <summary>
        /// Cheat-only buttons; each replays the intro with a forced outcome through
        /// reshowAnimation.
        /// </summary>
        private PlaceholderButton btn_debugVictoryAnimation;
        private PlaceholderButton btn_debugDefeatAnimation;
        private PlaceholderButton btn_debugDawAnimation;
        /// <summary>
        /// Popup pushed by ShowLevelUp, kept so LevelUpEndHandler can detach its handlers; set back
        /// to null there.
        /// </summary>
        private LevelUpPopUp mc_levelUpPopUp;
        private SimpleButton btn_report;

        public VFXManager VfxManager
        {
            // Reads the manager from Root and gives null when Root is null.
            get { return this?.Root?.VfxManager; }
            set { }
        }

        /// <summary>
        /// Outcome chosen in OnFocusIn or forced by reshowAnimation; PlayTitleAnimation reads it to
        /// add the draw-only tweens.
        /// </summary>
        private GuildwarResult AttackResult { get; set; }

        /// <summary>
        /// Round 1 and round 2 champions for each side, filled in OnFocusIn and passed to the
        /// loadout views of mc_round1 and mc_round2.
        /// </summary>
        private List<ChampionVO> opponentChampionListR1 = new List<ChampionVO>();
        private List<ChampionVO> opponentChampionListR2 = new List<ChampionVO>();
        private List<ChampionVO> playerChampionListR1 = new List<ChampionVO>();
        private List<ChampionVO> playerChampionListR2 = new List<ChampionVO>();

        /// <summary>
        /// Delays before each intro stage, passed to Tween.DelayedCall. Their rising order sets the
        /// reveal order title, avatars, rounds, buttons, so the level-up popup or the buttons come
        /// after everything else.
        /// </summary>
        public int TitleAnimatioDelay { get; set; } = 2430;
        public int AvatarAnimatioDelay { get; set; } = 3200;
        public int RoundAnimatioDelay { get; set; } = 3600;
        public int ButtonsAnimatioDelay { get; set; } = 4000;

        public GuildWarResult()
        {
            // Only identifies the menu and marks it full screen without the freemium bar; the
            // display objects are built in Init.
            Name = "menu_guild_war_result";
            TitleStrId = "GuildWar Result";
            ShowFreemiumBar = false;
            IsFullScreen = true;
            ViewId = "menu_guild_war_result";
        }

        /// <summary>
        /// Creates every display object once. Start values here, such as Alpha 0 and the resting
        /// positions, are what the intro tweens animate from.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Initial parent of the two avatar holders.
            mc_bannerHolder = new Sprite();
            mc_bannerHolder.Name = "banner";
            AddChild(mc_bannerHolder);

            // mc_playerHolder
            mc_playerHolder = new Sprite();
            mc_playerHolder.Name = "mc_playerHolder";
            mc_playerHolder.X = 250;
            mc_playerHolder.Y = 174;
            mc_playerHolder.Alpha = 0;
            mc_bannerHolder.AddChild(mc_playerHolder);

            // Inserted at index 0 so the blue backing sits behind the portrait; the portrait is
            // inset 5 on each side, since 142 plus 2 × 5 gives 152.
            Sprite playerBG = Draw.DrawRectangle(152, 152, 0x2E62B1, null);
            playerBG.Name = "bg";
            mc_playerHolder.AddChildAt(playerBG,0);

            mc_playerPortrait = new ImageLoaderBase(142, 142);
            mc_playerPortrait.Name = "mc_playerPortrait";
            mc_playerPortrait.X = 5;
            mc_playerPortrait.Y = 5;
            mc_playerPortrait.Graphics.Clear();
            mc_playerPortrait.BasePath = @"./Menus/assets/png/_loaded/";
            // Placeholder image until OnFocusIn sets the player avatar path.
            mc_playerPortrait.ImagePath = @"heroPortraits/ninjafrog_water.png";
            mc_playerHolder.AddChild(mc_playerPortrait);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 183;
            tf_playerName.Y = 61;
            tf_playerName.Width = 600;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 55;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.UseDefaultShadow = false;
            tf_playerName.IsUpperCase = true;
            tf_playerName.Align = TextFormatAlign.Left;
            tf_playerName.Text = "PlayersName";
            mc_playerHolder.AddChild(tf_playerName);

            tf_playerGuild = new TextBase();
            tf_playerGuild.Name = "tf_playerGuild";
            tf_playerGuild.X = 183;
            tf_playerGuild.Y = 105;
            tf_playerGuild.Width = 600;
            tf_playerGuild.FontName = "BebasNeue";
            tf_playerGuild.FontSize = 30;
            tf_playerGuild.TextColor = 0x9698F4;
            tf_playerGuild.UseDefaultShadow = false;
            tf_playerGuild.IsUpperCase = false;
            tf_playerGuild.Align = TextFormatAlign.Left;
            // Placeholder text; OnFocusIn replaces it with the player's clan name, or "-" without
            // a clan.
            tf_playerGuild.Text = "Level 1";
            mc_playerHolder.AddChild(tf_playerGuild);
            // mc_opponentHolder
            mc_opponentHolder = new Sprite();
            mc_opponentHolder.Name = "mc_opponentHolder";
            // Mirrors the player holder: PlayAvatarAnimation moves it 200 right while the player
            // holder moves 200 left.
            mc_opponentHolder.X = 1645;
            mc_opponentHolder.Y = 174;
            mc_opponentHolder.Alpha = 0;
            mc_bannerHolder.AddChild(mc_opponentHolder);

            Sprite opponentBG = Draw.DrawRectangle(152, 152, 0x2E62B1, null);
            opponentBG.Name = "bg";
            mc_opponentHolder.AddChild(opponentBG);

            mc_opponentPortrait = new ImageLoaderBase(142, 142);
            mc_opponentPortrait.Name = "mc_opponentPortrait";
            mc_opponentPortrait.X = 5;
            mc_opponentPortrait.Y = 5;
            mc_opponentPortrait.Graphics.Clear();
            mc_opponentPortrait.BasePath = @"./Menus/assets/png/_loaded/";
            mc_opponentPortrait.ImagePath = @"heroPortraits/ninjafrog_water.png";
            mc_opponentHolder.AddChild(mc_opponentPortrait);

            tf_opponentName = new TextBase();
            tf_opponentName.Name = "tf_opponentName";
            // The opponent texts sit left of the portrait. X -620 with width 600 and right
            // alignment puts their right edge 20 left of the holder's origin, mirroring the player
            // texts that start at X 183.
            tf_opponentName.X = -620;
            tf_opponentName.Y = 61;
            tf_opponentName.Width = 600;
            tf_opponentName.FontName = "BebasNeue";
            tf_opponentName.FontSize = 55;
            tf_opponentName.TextColor = 0xEAECF6;
            tf_opponentName.UseDefaultShadow = false;
            tf_opponentName.IsUpperCase = true;
            tf_opponentName.Align = TextFormatAlign.Right;
            tf_opponentName.Text = "PlayersName";
            mc_opponentHolder.AddChild(tf_opponentName);

            tf_opponentLevel = new TextBase();
            tf_opponentLevel.Name = "tf_opponentLevel";
            // OnFocusIn fills this with the opponent clan name, or an empty string.
            tf_opponentLevel.X = -620;
            tf_opponentLevel.Y = 105;
            tf_opponentLevel.Width = 600;
            tf_opponentLevel.FontName = "BebasNeue";
            tf_opponentLevel.FontSize = 30;
            tf_opponentLevel.TextColor = 0x9698F4;
            tf_opponentLevel.UseDefaultShadow = false;
            tf_opponentLevel.IsUpperCase = false;
            tf_opponentLevel.Align = TextFormatAlign.Right;
            tf_opponentLevel.Text = "Level 1";
            mc_opponentHolder.AddChild(tf_opponentLevel);

            // mc_round1
            mc_round1 = new GuildwarResultItem();
            mc_round1.Name = "mc_round1";
            mc_round1.X = 245;
            mc_round1.Y = 608;
            // The round number is passed to the localized label as the num parameter.
            mc_round1.Label = LocalizationManager.ParseStringID("guildwar.defense_round", new Dictionary<string, object> { { "num", "1" } });
            mc_round1.hasRewards = true;
            // Hidden until PlayRoundAnimation fades it in and lifts it 20, to Y 588.
            mc_round1.Alpha = 0;
            AddChild(mc_round1);

            // mc_round2
            mc_round2 = new GuildwarResultItem();
            mc_round2.Name = "mc_round2";
            mc_round2.X = 245;
            mc_round2.Y = 892;
            mc_round2.Label = LocalizationManager.ParseStringID("guildwar.defense_round", new Dictionary<string, object> { { "num", "2" } });
            mc_round2.hasRewards = true;
            mc_round2.Alpha = 0;
            AddChild(mc_round2);

            // mc_titleHolder
            mc_titleHolder = new Sprite();
            mc_titleHolder.Name = "mc_titleHolder";
            // Input is turned off so the large title text does not catch touches. The texts span X
            // -512 to 512, so they are centered on the holder, which sits at the stage center.
            mc_titleHolder.MouseEnabled = false;
            mc_titleHolder.MouseChildren = false;
            mc_titleHolder.X = Config.Global.Master.Center.X;
            mc_titleHolder.Y = 250;
            mc_titleHolder.Visible = false;
            // tf_victoryDeco
            tf_victoryDeco = new TextBase();
            // Decorative copy behind tf_victory, faded in and out by PlayTitleAnimation; OnFocusIn
            // sets its string together with tf_victory.
            tf_victoryDeco.Name = "tf_victoryDeco";
            tf_victoryDeco.X = -512;
            tf_victoryDeco.Y = -6;
            tf_victoryDeco.FontName = "BebasNeue";
            tf_victoryDeco.FontSize = 200;
            tf_victoryDeco.TextColor = 0xEAECF6;
            tf_victoryDeco.Width = 1024; 
            tf_victoryDeco.StringID = "menu.endscenario_victory";
            tf_victoryDeco.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xCC8340C1), 64, 32, 1, false) };
            tf_victoryDeco.Alpha = 0;
            mc_titleHolder.AddChild(tf_victoryDeco);
            // tf_victory
            tf_victory = new TextBase();
            tf_victory.Name = "tf_victory";
            tf_victory.X = -512;
            tf_victory.Y = -6;
            tf_victory.FontName = "BebasNeue";
            tf_victory.FontSize = 200;
            tf_victory.TextColor = 0xEAECF6;
            tf_victory.Width = 1024;
            tf_victory.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBB8340C1), 48, 24, 1, false) };
            tf_victory.StringID = "menu.endscenario_victory";
            mc_titleHolder.AddChild(tf_victory);
            // mc_decotitleHolder
            mc_decotitleHolder = new Sprite();
            // Third copy of the title in its own holder, added before mc_titleHolder so it lies
            // beneath; PlayTitleAnimation grows it to 4× while fading it out.
            mc_decotitleHolder.Name = "mc_decotitleHolder";
            mc_decotitleHolder.MouseEnabled = false;
            mc_decotitleHolder.MouseChildren = false;
            mc_decotitleHolder.X = Config.Global.Master.Center.X;
            mc_decotitleHolder.Y = 250;
            mc_decotitleHolder.Visible = false;
            // tf_decoVictory
            tf_decoVictory = new TextBase();
            tf_decoVictory.Name = "tf_decoVictory";
            tf_decoVictory.X = -512;
            tf_decoVictory.Y = -6;
            tf_decoVictory.FontName = "BebasNeue";
            tf_decoVictory.FontSize = 200;
            tf_decoVictory.TextColor = 0xEAECF6;
            tf_decoVictory.Width = 1024;
            tf_decoVictory.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBB8340C1), 48, 24, 1, false) };
            tf_decoVictory.StringID = "menu.endscenario_victory";
            mc_decotitleHolder.AddChild(tf_decoVictory);
            // btn_next
            btn_next = new SimpleButton(commonButton.btn_large);
            btn_next.Name = "btn_next";
            btn_next.X = 1535;
            btn_next.Y = 1090;
            btn_next.ScaleX = btn_next.ScaleY = 1.1f;
            btn_next.LabelID = "guildwar.map_next_writ";
            // Starts hidden at Y 1090 with alpha 0; the reveal tweens it up to Y 990.
            btn_next.Alpha = 0;
            btn_next.Visible = false;
            AddChild(btn_next);
            // mc_vfxHolder
            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            AddChild(mc_vfxHolder);
            // list_vfxInstances
            list_vfxInstances = new List<VFX>();

            // Added after mc_vfxHolder, so in display order these come above the VFX layer.
            AddChild(mc_decotitleHolder);
            AddChild(mc_titleHolder);
            AddChild(mc_playerHolder);
            AddChild(mc_opponentHolder);

            // btn_report
            btn_report = new SimpleButton(menuBattleReport.battleReport_btn, true);
            btn_report.Name = "btn_report";
            btn_report.X = 1937;
            btn_report.Y = 85;
            // Stays hidden until the buttons are revealed together with btn_next.
            btn_report.Visible = false;
            AddChild(btn_report);

            // mc_inputBlocker
            mc_inputBlocker = Draw.DrawRectangle(Config.Global.Master);
            mc_inputBlocker.Name = "mc_inputBlocker";
            mc_inputBlocker.Alpha = 0.001f;
            mc_inputBlocker.Visible = false;
            AddChild(mc_inputBlocker);

            // btn_debugVictoryAnimation
            btn_debugVictoryAnimation = new PlaceholderButton();
            btn_debugVictoryAnimation.Name = "btn_debugVictoryAnimation";
            btn_debugVictoryAnimation.Label = "Victory Animation";
            btn_debugVictoryAnimation.Multitouch = MultitouchMode.StartDrag;
            AddChild(btn_debugVictoryAnimation);
            // Bottom anchors at 300, 450 and 600 stack the three debug buttons in one column at X
            // 1868.
            btn_debugVictoryAnimation.Anchor(Control.VAnchorType.Bottom, 300);
            btn_debugVictoryAnimation.X = 1868;
            // btn_debugDefeatAnimation
            btn_debugDefeatAnimation = new PlaceholderButton();
            btn_debugDefeatAnimation.Name = "btn_debugDefeatAnimation";
            btn_debugDefeatAnimation.Label = "Defeat Animation";
            btn_debugDefeatAnimation.Multitouch = MultitouchMode.StartDrag;
            AddChild(btn_debugDefeatAnimation);
            btn_debugDefeatAnimation.Anchor(Control.VAnchorType.Bottom, 450);
            btn_debugDefeatAnimation.X = 1868;
            // btn_debugDawAnimation
            btn_debugDawAnimation = new PlaceholderButton();
            btn_debugDawAnimation.Name = "btn_debugDawAnimation";
            btn_debugDawAnimation.Label = "Draw Animation";
            btn_debugDawAnimation.Multitouch = MultitouchMode.StartDrag;
            AddChild(btn_debugDawAnimation);
            btn_debugDawAnimation.Anchor(Control.VAnchorType.Bottom, 600);
            btn_debugDawAnimation.X = 1868;
        }

        #region Event Handling

        /// <summary>
        /// Each handler attached here is detached in UnregisterFocusedListeners; keep the two lists
        /// matched so no handler stays attached after unregistering.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_next.TouchEnd += NextTouchEndHandler;
            btn_debugVictoryAnimation.TouchEnd += DebugShowVictoryTouchEndHandler;
            btn_debugDefeatAnimation.TouchEnd += DebugShowDefeatTouchEndHandler;
            btn_debugDawAnimation.TouchEnd += DebugShowDrawTouchEndHandler;
            // Both reward lists share one tap handler, which reads the reward from the tapped
            // item.
            mc_round1.RewardsList.ItemTap += RewardItemTapHandler;
            mc_round2.RewardsList.ItemTap += RewardItemTapHandler;
            btn_report.TouchEnd += ReportTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_next.TouchEnd -= NextTouchEndHandler;
            btn_debugVictoryAnimation.TouchEnd -= DebugShowVictoryTouchEndHandler;
            btn_debugDefeatAnimation.TouchEnd -= DebugShowDefeatTouchEndHandler;
            btn_debugDawAnimation.TouchEnd -= DebugShowDrawTouchEndHandler;
            mc_round1.RewardsList.ItemTap -= RewardItemTapHandler;
            mc_round2.RewardsList.ItemTap -= RewardItemTapHandler;
            btn_report.TouchEnd -= ReportTouchEndHandler;
        }
        #endregion

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Keeps the args only when Param is a ResultScreenEventArgs; any other Param leaves
            // the earlier value in place.
            if (e.Param != null && e.Param is Game.HudComponent.ResultScreenEventArgs)
            {
                _resultScreenArgs = (e.Param as Game.HudComponent.ResultScreenEventArgs);
            }
        }

        /// <summary>
        /// Fills the screen and starts the intro only while IsDataUpToDate is false, and expects
        /// OnPush to have supplied _resultScreenArgs, which it reads directly. The debug button
        /// state at the end is refreshed on every focus-in.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                PlayerProfileComponent.GuildwarOpponent previewOpponent = PlayerProfileComponent.GW_PreSelectedOpponent;
                PlayerProfileComponent.GuildwarData guilWarData = Root.Profile.GW_GetGuildwarData();

                // Set before the work, so later focus-ins skip this block and neither replay the
                // intro nor append the champions again.
                IsDataUpToDate = true;
                if (previewOpponent != null)
                {
                    // Base reward goes only to won rounds, and a missing entry counts as a loss.
                    // Example: results [true, false] give round 1 guilWarData.BaseReward and round
                    // 2 zero.
                    mc_round1.BaseRewards = (_resultScreenArgs.GuildWarRoundResults.Count > 0 && _resultScreenArgs.GuildWarRoundResults[0]) ? guilWarData.BaseReward : 0;
                    mc_round2.BaseRewards = (_resultScreenArgs.GuildWarRoundResults.Count > 1 && _resultScreenArgs.GuildWarRoundResults[1]) ? guilWarData.BaseReward : 0;

                    // The bonus follows the same rule, but its amount comes from the preselected
                    // opponent.
                    mc_round1.Rewards = (_resultScreenArgs.GuildWarRoundResults.Count > 0 && _resultScreenArgs.GuildWarRoundResults[0]) ? previewOpponent.BonusReward : 0;
                    mc_round2.Rewards = (_resultScreenArgs.GuildWarRoundResults.Count > 1 && _resultScreenArgs.GuildWarRoundResults[1]) ? previewOpponent.BonusReward : 0;
                    // Each row's reward list shows a single item.
                    mc_round1.RewardsList.ItemCount = mc_round2.RewardsList.ItemCount = 1;
                    tf_opponentName.Text = LocalizationManager.ApplyFontAsLengthEncode(previewOpponent.Name);
                    tf_opponentLevel.Text = LocalizationManager.ApplyFontAsLengthEncode(guilWarData?.OpponentClanName ?? "");             

                    // Builds the opponent's round 1 team from preview champions, overriding level
                    // and star with the values from the defense entry.
                    for (int i = 0; i < previewOpponent.Defense.HeroesDefenseList.Count; i++)
                    {
                        ChampionVO champion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(previewOpponent.Defense.HeroesDefenseList[i].ChampionID);
                        champion.Level = previewOpponent.Defense.HeroesDefenseList[i].Level;
                        // Star is Tier minus one, so a tier 3 defender shows as star 2.
                        champion.Star = previewOpponent.Defense.HeroesDefenseList[i].Tier-1;
                        opponentChampionListR1.Add(champion);
                    }

                    for (int i = 0; i < previewOpponent.Defense.HeroesDefenseList2.Count; i++)
                    {
                        ChampionVO champion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(previewOpponent.Defense.HeroesDefenseList2[i].ChampionID);
                        champion.Level = previewOpponent.Defense.HeroesDefenseList2[i].Level;
                        champion.Star = previewOpponent.Defense.HeroesDefenseList2[i].Tier - 1;
                        opponentChampionListR2.Add(champion);
                    }
                    mc_round1.OpponentLoadOut.SetLoadout(opponentChampionListR1);
                    mc_round1.OpponentLoadOut.SetLeader(previewOpponent.Defense.LeaderTraitIdxDefense);

                    mc_round2.OpponentLoadOut.SetLoadout(opponentChampionListR2);
                    mc_round2.OpponentLoadOut.SetLeader(previewOpponent.Defense.LeaderTraitIdxDefense2);
                }

                // Loadouts named with Round0 and Round1 feed the round 1 and round 2 rows
                // respectively.
                string round0Loadout = Root.GetBridge<PlayerProfileBridge>().GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Round0");
                string round1Loadout = Root.GetBridge<PlayerProfileBridge>().GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Round1");
                PlayerProfileComponent.Loadout playerTeamLoadoutR1 = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout(round0Loadout);
                PlayerProfileComponent.Loadout playerTeamLoadoutR2 = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout(round1Loadout);
                foreach (int uid in playerTeamLoadoutR1.TeamIds)
                {
                    // Negative ids are skipped and add no champion to the row.
                    if (uid >= 0)
                    {
                        ChampionVO champion = Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(uid);
                        // A champion is marked dead when its death count reaches the profile's
                        // GuildwarHeroMaxDead limit; an id with no entry stays alive. Example:
                        // with a limit of 2, a count of 2 marks it dead and 1 does not.
                        champion.Isdead = _resultScreenArgs.GuildWarPlayerDeathCount.Any(x => x.Key == uid && x.Value >= GameCrmComponent.GuildwarHeroMaxDead(Root.Profile));
                        playerChampionListR1.Add(champion);
                    }
                }

                foreach (int uid in playerTeamLoadoutR2.TeamIds)
                {
                    if (uid >= 0)
                    {
                        ChampionVO champion = Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(uid);
                        champion.Isdead = _resultScreenArgs.GuildWarPlayerDeathCount.Any(x => x.Key == uid && x.Value >= GameCrmComponent.GuildwarHeroMaxDead(Root.Profile));
                        playerChampionListR2.Add(champion);
                    }
                }

                mc_round1.TeamLoadOut.SetLoadout(playerChampionListR1);
                mc_round1.TeamLoadOut.SetLeader(playerTeamLoadoutR1.LeaderTraitIdx);
                
                mc_round2.TeamLoadOut.SetLoadout(playerChampionListR2);
                mc_round2.TeamLoadOut.SetLeader(playerTeamLoadoutR2.LeaderTraitIdx);

                // The clan component is looked up by the player's FedId; without a clan the guild
                // line shows "-".
                GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(Root.Profile.PlayerName);
                tf_playerGuild.Text = LocalizationManager.ApplyFontAsLengthEncode(clanComponent.HasClan ? clanComponent.Clan.Name : "-");

                #region Update Avatar

                // Only avatars under heroPortraits/ go through the saga lookup. Unknown heroes,
                // heroes without a saga and all other avatars keep the given path, and a missing
                // opponent gives an empty path.
                if (previewOpponent != null && previewOpponent.Avatar != null && previewOpponent.Avatar.Contains("heroPortraits/"))
                {
                    // Removes the folder prefix and the .png extension to get the hero name, e.g.
                    // heroPortraits/abc.png gives abc.
                    string heroName = previewOpponent.Avatar.Replace("heroPortraits/", "").Replace(".png", "");
                    var herodata = Root.GameDataBase.GetHeroData(heroName);
                    if (herodata != null && herodata.Saga != Saga.None)
                    {
                        // Every occurrence of the saga's lowercase name is removed from the hero
                        // name, then the folder and extension are put back.
                        mc_opponentPortrait.ImagePath = $"heroPortraits/{heroName.Replace(herodata.Saga.ToString().ToLower(), "")}.png";
                    }
                    else mc_opponentPortrait.ImagePath = previewOpponent?.Avatar ?? "";
                }
                else mc_opponentPortrait.ImagePath = previewOpponent?.Avatar ?? "";
                mc_playerPortrait.ImagePath = Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatar();

                #endregion

                // Same rule as the rewards: a won round gets the win string and color, anything
                // else the loss string and color.
                mc_round1.ResultLabel.StringID = _resultScreenArgs.GuildWarRoundResults.Count > 0 && _resultScreenArgs.GuildWarRoundResults[0] ? "guildwar.log_win" : "guildwar.log_loss";
                mc_round1.ResultLabel.TextColor = (UInt32)(_resultScreenArgs.GuildWarRoundResults.Count > 0 && _resultScreenArgs.GuildWarRoundResults[0] ? 0x65FA23 : 0xF63535);
                mc_round2.ResultLabel.StringID = _resultScreenArgs.GuildWarRoundResults.Count > 1 && _resultScreenArgs.GuildWarRoundResults[1] ? "guildwar.log_win" : "guildwar.log_loss";
                mc_round2.ResultLabel.TextColor = (UInt32)(_resultScreenArgs.GuildWarRoundResults.Count > 1 && _resultScreenArgs.GuildWarRoundResults[1] ? 0x65FA23 : 0xF63535);

                // Clears effects left from an earlier run before the emblem effect below starts.
                ReleaseVFX();

                SoundBridge sb = Root.GetBridge<SoundBridge>();
                // Two won entries make a victory, exactly one won and one lost a draw, anything
                // else a defeat. Examples: [true, true] is a victory, [true, false] a draw, and
                // [false, false], [true] or an empty list a defeat.
                if (_resultScreenArgs.GuildWarRoundResults.Count(x=>x) == 2)
                {
                    sb.PlayMusic("m_ui_victory");
                    sb.PlaySFX("sfx_ui_victory_wings");
                    AttackResult = GuildwarResult.victory;
                }
                else if (_resultScreenArgs.GuildWarRoundResults.Count(x => x) == 1 && _resultScreenArgs.GuildWarRoundResults.Count(x => !x) == 1)
                {
                    // A draw reuses the victory music but skips the wings sound.
                    sb.PlayMusic("m_ui_victory");
                    AttackResult = GuildwarResult.draw;
                }
                else
                {
                    sb.PlayMusic("m_ui_defeat");
                    AttackResult = GuildwarResult.defeat;
                }

                if (AttackResult == GuildwarResult.victory)
                {
                    // Both title copies and the deco holder's text get the same string, and the
                    // emblem effect matches the outcome.
                    tf_decoVictory.StringID = tf_victoryDeco.StringID ="menu.endscenario_victory";
                    tf_victory.StringID = "menu.endscenario_victory";
                    PlayVFX("Templates/vfx/menus/guildwars/victory/vfx_menus_guildwars_victory_emblem.tx", 1024, 570, 100, 0, 0);
                }
                else if (AttackResult == GuildwarResult.defeat)
                {
                    tf_decoVictory.StringID = tf_victoryDeco.StringID = "menu.endscenario_defeat";
                    tf_victory.StringID = "menu.endscenario_defeat";
                    PlayVFX("Templates/vfx/menus/guildwars/defeat/vfx_menus_guildwars_defeat_emblem.tx", 1024, 570, 100, 0, 0);
                }
                else
                {
                    tf_decoVictory.StringID = tf_victoryDeco.StringID = "guildwar.log_draw";
                    tf_victory.StringID = "guildwar.log_draw";
                    PlayVFX("Templates/vfx/menus/guildwars/draw/vfx_menus_guildwars_draw.tx", 1024, 570, 100, 0, 0);
                }


                // The background drops to 0.1 alpha at once, then tweens up to 0.8 over 500 while
                // the intro runs.
                Root.GetControl<Background>().Alpha = 0.1f;
                TweenMax.To(Root.GetControl<Background>(), 500, new { Alpha = .8f, Owner = this }, int.MinValue, null);
                // All four stages use tweenCancellationToken, which the delayed calls are
                // cancelled through.
                Tween.DelayedCall(TitleAnimatioDelay, PlayTitleAnimation, null, tweenCancellationToken);
                Tween.DelayedCall(AvatarAnimatioDelay, PlayAvatarAnimation, null, tweenCancellationToken);
                Tween.DelayedCall(RoundAnimatioDelay, PlayRoundAnimation, null, tweenCancellationToken);
                Tween.DelayedCall(ButtonsAnimatioDelay, PlayButtonAnimation, null, tweenCancellationToken);
            }

			// Runs on every focus-in: the debug buttons are visible only with cheat menus, and
			// fully transparent while video capture display is on.
			btn_debugDefeatAnimation.Visible = Root.Profile.ShowCheatMenus;
			btn_debugDefeatAnimation.Alpha = RootManager.VideoCaptureDisplay == true ? 0 : 1;
			btn_debugVictoryAnimation.Visible = Root.Profile.ShowCheatMenus;
			btn_debugVictoryAnimation.Alpha = RootManager.VideoCaptureDisplay == true ? 0 : 1;
			btn_debugDawAnimation.Visible = Root.Profile.ShowCheatMenus;
			btn_debugDawAnimation.Alpha = RootManager.VideoCaptureDisplay == true ? 0 : 1;
		}

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            // Effects are released whenever the menu leaves the stack.
            ReleaseVFX();
        }

        /// <summary>
        /// Loads the effect asynchronously and attaches it to mc_vfxHolder at the given position,
        /// scale and rotation. As an async void method it cannot be awaited, so the effect may
        /// appear after the call returns.
        /// </summary>
        public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            // If the request is cancelled, an OperationCanceledException will be thrown.
            // This is safe to ignore because we don't have anything else to complete
            // once the Task is cancelled.
            try
            {
                VfxManager = vfxManager != null ? vfxManager : VfxManager;
                if (VfxManager != null)
                {
                    CancellationToken tkn = taskTokenSource.Token;
                    // The token comes from taskTokenSource, and the instance is requested with the
                    // AT_MENU_EXIT release mode.
                    VFX wVFX = await VfxManager.GetInstanceAsync(tkn, filename, VFXManager.ReleaseMode.AT_MENU_EXIT);
                    // Checked again after the await, so a load that finishes after cancellation is
                    // never attached.
                    tkn.ThrowIfCancellationRequested();
                    // Names follow the list size: the first effect is mc_vfx_0, the next mc_vfx_1,
                    // and numbering restarts at 0 after ReleaseVFX.
                    wVFX.Name = "mc_vfx_" + list_vfxInstances.Count;
                    wVFX.UniformScale = scale;
                    // Plays once instead of looping.
                    wVFX.Loop = false;
                    wVFX.X = posX;
                    wVFX.Y = posY;
                    wVFX.RotationX = rotationX;
                    wVFX.RotationY = rotationY;
                    mc_vfxHolder.AddChild(wVFX);
                    list_vfxInstances.Add(wVFX);
                }
            }
            catch (OperationCanceledException) { }

        }

        public void ReleaseVFX()
        {
            // Does nothing while the menu is off the stage or Root or the manager is missing; the
            // tracked instances then stay in the list.
            if (Stage != null && Root != null && VfxManager != null)
            {
                foreach (VFX instance in list_vfxInstances)
                {
                    // Each instance goes back to Root's manager before the list and the holder are
                    // emptied.
                    Root.VfxManager.ReleaseInstance(instance);
                }
                list_vfxInstances.Clear();
                mc_vfxHolder.RemoveAllChildren();
            }
        }

        /// <summary>
        /// Final intro stage. With pending level-up data it calls ShowLevelUp after 100 and leaves
        /// the buttons hidden until LevelUpEndHandler; otherwise it reveals them here.
        /// </summary>
        void PlayButtonAnimation(object param)
        {
            if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null)
            {
                Tween.DelayedCall(100, ShowLevelUp, null, tweenCancellationToken);
            }
            else
            {
                btn_next.Visible = true;
                btn_report.Visible = true;
                TweenMax.From(btn_report, 300, new { Alpha = 0, Owner = this }, int.MinValue, null);
                // btn_next fades in while rising from Y 1090 to 990.
                TweenMax.To(btn_next, 200, new { Delay = 0, Alpha = 1, Y = 990 }, int.MinValue, null);

                // When the mission status is Expired, an alert with only the OK button appears
                // over the revealed buttons.
                if (_resultScreenArgs.MissionStatus == MissionResult.Status.Expired)
                {
                    Root?.GetControl<GenericAlert>().Alert("guildwar.error_war_ended_body", "guildwar.error_war_ended_title", "menu.common_btn_ok", "menu.common_btn_cancel", null,
                        showCancelButton: false);
                }
            }
        }

        void PlayRoundAnimation(object param)
        {
            // Both rounds fade in while rising 20 (608 to 588, 892 to 872), with round 2 starting
            // 200 later; at delays 1000 and 1200 each then slides left from X 245 to 110.
            TweenMax.To(mc_round1, 300, new { Delay = 0, Alpha = 1, Y = 588 }, int.MinValue, null);
            TweenMax.To(mc_round2, 300, new { Delay = 200, Alpha = 1, Y = 872 }, int.MinValue, null);
            TweenMax.To(mc_round1, 300, new { Delay = 1000, X = 110 }, int.MinValue, null);
            TweenMax.To(mc_round2, 300, new { Delay = 1200, X = 110 }, int.MinValue, null);
            mc_round1.Animate(100);
            mc_round2.Animate(200);
        }

        void PlayAvatarAnimation(object param)
        {
            // Fades in both avatar holders while moving them 200 apart each: the player from X 250
            // to 50, the opponent from 1645 to 1845.
            TweenMax.To(mc_playerHolder, 250, new { Delay = 0, Alpha = 1, X = 250 - 200 }, int.MinValue, null);
            TweenMax.To(mc_opponentHolder, 250, new { Delay = 0, Alpha = 1, X = 1645 + 200 }, int.MinValue, null);
        }

        void PlayTitleAnimation(object param)
        {
            // Places the title holder at Y 785 and scales it in from 4×, while the deco holder at
            // Y 765 grows to 4× and fades; after 220 the title rises to Y 725.
            mc_titleHolder.Y = 250 + 535;
            mc_titleHolder.Alpha = 1;
            mc_titleHolder.Visible = true;
            mc_decotitleHolder.Visible = true;
            mc_decotitleHolder.Y = 250 + 515;
            tf_victoryDeco.Alpha = 0;
            TweenMax.To(tf_victoryDeco, 500, new { Delay = 0, Alpha = 0.6f, Repeat = 1, Visible = true, Owner = this }, int.MinValue, null);
            TweenMax.From(mc_titleHolder, 200, new { Delay = 0, Alpha = 0f, ScaleX = 4f, ScaleY = 4f, Owner = this }, int.MinValue, null);
            TweenMax.To(mc_decotitleHolder, 300, new { Delay = 0, Alpha = 0f, ScaleX = 4f, ScaleY = 4f, Owner = this }, int.MinValue, null);
            TweenMax.To(mc_titleHolder, 375, new { Y = 250 + 475, Delay = 220 }, int.MinValue, null);
            // A draw also tweens the title holder, and later the deco text, to Y 945.
            if (AttackResult == GuildwarResult.draw)
            {
                TweenMax.To(mc_titleHolder, 375, new { Y = 695 + 250, Alpha = 1 }, int.MinValue, null);
            }
            // Both inner title texts move to Y 700 within the holder and fade out over 75.
            TweenMax.To(tf_victory, 75, new { Y = 250 + 450, Alpha = 0 }, int.MinValue, null);
            TweenMax.To(tf_victoryDeco, 75, new { Y = 250 + 450, Alpha = 0 }, int.MinValue, null);
            if (AttackResult == GuildwarResult.draw)
            {
                TweenMax.To(tf_victoryDeco, 375, new { Y = 695 + 250, Alpha = 1 }, int.MinValue, null);
            }
        }

        /// <summary>
        /// Pushes the level-up popup, hooks its close button and back key to LevelUpEndHandler, and
        /// hands it the pending level-up data.
        /// </summary>
        private void ShowLevelUp(object param = null)
        {
            // Clears the 2 bit of the world render filter mask when it is set, leaving the other
            // bits unchanged.
            if ((Stage.World.RenderFilterMask & 2) == 2)
                Stage.World.RenderFilterMask &= ~2;

            PlayerProfileBridge playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            MenuStack.Push(typeof(LevelUpPopUp), null);
            // The pushed instance is fetched back from the stack; if none is found, no handler is
            // attached and the level-up data is kept.
            mc_levelUpPopUp = MenuStack.GetMenuByType<LevelUpPopUp>();

            if (mc_levelUpPopUp != null)
            {
                mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;
                mc_levelUpPopUp.BackKeyPressed += LevelUpEndHandler;

                mc_levelUpPopUp.LevelUpVO = playerProfileBridge.PlayerLevelUpData;

                mc_levelUpPopUp.Show();

                mc_levelUpPopUp.PlayAnimation();

                //nullifing the level up to prevent showing it twice when reloaded the rewards
                playerProfileBridge.PlayerLevelUpData = null;
            }
        }

        #region Event Handling for button reset
        private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the stat report with the same args this screen was pushed with.
            MenuStack.Push(typeof(StatReport), _resultScreenArgs);
        }

        private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // Taps on items that are not a QuestRewardItem, or that carry no RewardVO, are
            // ignored.
            QuestRewardItem rewardItem = (e.DisplayItem as QuestRewardItem);
            if (rewardItem != null && rewardItem.RewardVO != null)
                Root?.GetBridge<PlayerProfileBridge>().ShowRewardDetails(rewardItem.RewardVO);
        }

        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Reached from the close button or the back key. Clearing mc_levelUpPopUp after
            // detaching both makes any later call do nothing. The reveal below matches
            // PlayButtonAnimation's, so a change to one belongs in both.
            if (mc_levelUpPopUp != null)
            {
                mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
                mc_levelUpPopUp.BackKeyPressed -= LevelUpEndHandler;
                mc_levelUpPopUp = null;
                btn_next.Visible = true;
                btn_report.Visible = true;
                TweenMax.From(btn_report, 300, new { Alpha = 0, Owner = this }, int.MinValue, null);
                TweenMax.To(btn_next, 200, new { Delay = 0, Alpha = 1, Y = 990 }, int.MinValue, null);

                if (_resultScreenArgs.MissionStatus == MissionResult.Status.Expired)
                {
                    Root?.GetControl<GenericAlert>().Alert("guildwar.error_war_ended_body", "guildwar.error_war_ended_title", "menu.common_btn_ok", "menu.common_btn_cancel", null,
                        showCancelButton: false);
                }
            }
        }

        private void NextTouchEndHandler(Object sender, TouchEventArgs touchEvent)
        {
            // Inside gameplay it notifies the tutorial bridge, stores GuildWarHub under
            // UI_Redirection in the temporary cache, and loads the hub. In menus it pops back to
            // the root menu when that menu is on the stack, and pushes it otherwise.
            if (Root.Environment == RootManager.EnvironmentTypes.Action)
            {
                TutorialBridgeRef.DispatchExitView(ViewId);
                Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(GuildWarHub));
                Root.GetBridge<GameplayBridge>().LoadHUB();
            }
            else if (MenuStack.GetMenuIndexInStack(Root.RootClass) != MenuStack.INVALID_INDEX)
            {
                MenuStack.PopAllAbove(Root.RootClass);
            }
            else
            {
                MenuStack.Push(Root.RootClass);
            }
        }

        private void DebugShowDefeatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each debug button replays the intro with a fixed outcome.
            reshowAnimation(GuildwarResult.defeat);
        }

        private void DebugShowVictoryTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            reshowAnimation(GuildwarResult.victory);
        }

        private void DebugShowDrawTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            reshowAnimation(GuildwarResult.draw);
        }

        void reshowAnimation(GuildwarResult result)
        {
            // Debug replay: puts every animated element back to its Init position and alpha, swaps
            // the emblem effect for the forced outcome, and reschedules the four stages with the
            // same delays as OnFocusIn.
            mc_round1.initiate();
            mc_round2.initiate();
            mc_playerHolder.Alpha = mc_opponentHolder.Alpha = 0;
            mc_playerHolder.X = 250;
            mc_opponentHolder.X = 1645;
            mc_round1.Alpha = 0;
            mc_round2.Alpha = 0;
            mc_round1.X = 245;
            mc_round2.X = 245;
            mc_round1.Y = 608;
            mc_round2.Y = 892;
            // btn_next returns to its hidden start, so PlayButtonAnimation can reveal it again.
            btn_next.Y = 1090;
            btn_next.Alpha = 0;
            btn_next.Visible = false;

            ReleaseVFX();

            // Set before the title stage runs, so PlayTitleAnimation adds the draw tweens for a
            // forced draw.
            AttackResult = result;
            if (result == GuildwarResult.victory)
            {
                PlayVFX("Templates/vfx/menus/guildwars/victory/vfx_menus_guildwars_victory_emblem.tx", 1024, 570, 100, 0, 0);
            }
            else if (result == GuildwarResult.defeat)
            {
                PlayVFX("Templates/vfx/menus/guildwars/defeat/vfx_menus_guildwars_defeat_emblem.tx", 1024, 570, 100, 0, 0);
            }
            else
            {
                PlayVFX("Templates/vfx/menus/guildwars/draw/vfx_menus_guildwars_draw.tx", 1024, 570, 100, 0, 0);
            }
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_victory_wings");
            Root.GetControl<Background>().Alpha = 0.1f;
            TweenMax.To(Root.GetControl<Background>(), 500, new { Alpha = .8f, Owner = this }, int.MinValue, null);
            Tween.DelayedCall(TitleAnimatioDelay, PlayTitleAnimation, null, tweenCancellationToken);
            Tween.DelayedCall(AvatarAnimatioDelay, PlayAvatarAnimation, null, tweenCancellationToken);
            Tween.DelayedCall(RoundAnimatioDelay, PlayRoundAnimation, null, tweenCancellationToken);
            Tween.DelayedCall(ButtonsAnimatioDelay, PlayButtonAnimation, null, tweenCancellationToken);
        }

        #endregion

        /// <summary>
        /// Outcome shown by this screen; being a private nested enum, it is usable only inside this
        /// class.
        /// </summary>
        private enum GuildwarResult
        {
            victory = 0,
            defeat = 1,
            draw = 2,
        }
    }
}
