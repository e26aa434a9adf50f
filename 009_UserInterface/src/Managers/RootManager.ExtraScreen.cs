/*
 * Shows content on an extra root display tree, chosen by an integer screen id.
 * OnExtraScreenChanged finds or builds that second RootManager and removes what the previous
 * screen added. It then builds the new screen, either a player profile request or a pre-match
 * panel of portraits, element icons and skill details. mPreviousScreenID is the state shared
 * across calls: it decides what gets removed, which repeated calls are skipped, and whether
 * OnSecondScreenConnectDisconnect refreshes the profile. ShowExtraElementIcons fills the panel's
 * element holders for the COOP game mode.
 */
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UserInterface.Bridges;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.KingsChampions;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Components.KingsChampions;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.Banners;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Trophies;
using UserInterface.Controls.Social;
using UserInterface.Menus;
using UserInterface.Menus.HUD.Controls;

namespace UserInterface.Managers
{
    public partial class RootManager : MovieClip, IFastAccess
    {
        /// <summary>
        /// The integer is cast straight to ExtraScreen without a range check. An id matching none
        /// of the groups below builds nothing, but still runs the removal for the previous screen
        /// and becomes the new mPreviousScreenID.
        /// </summary>
        public override void OnExtraScreenChanged(int extraScreenID)
        {
            RootManager.ExtraScreen extraScreenId = (RootManager.ExtraScreen)extraScreenID;
            // With no stage the method only logs, so mPreviousScreenID and every other field stay
            // as they were.
            if (this.Stage == null)
            {
                Console.WriteLine("It's fail so bad!!!");
            }
            else
            {
                // A root already on the stage under the name assigned below is reused and made
                // visible, so repeated calls do not stack extra roots on the stage.
                if (this.mExtraRoot == null)
                {
                    RootManager child = this.Stage.GetChildByName("extra_root") as RootManager;
                    if (child != null)
                    {
                        this.mExtraRoot = child;
                        this.mExtraRoot.Visible = true;
                    }
                }
                if (this.mExtraRoot == null)
                {
                    // The new root is inserted at child index 0, the bottom of the stage's display
                    // order, so it draws beneath the stage's other children.
                    this.mExtraRoot = new RootManager(false);
                    this.mExtraRoot.Name = "extra_root";
                    this.Stage.AddChildAt(mExtraRoot, 0);
                    // The profile is taken from this root first. If that is null, it falls back to
                    // the profile component of the stage's world, and it stays null if that lookup
                    // finds nothing.
                    this.mExtraRoot.Profile = this.Profile;
                    if (this.mExtraRoot.Profile == null)
                    {
                        Game.PlayerProfileComponent profileComponent = Game.PlayerProfileSceneExtension.GetProfileComponent(this.Stage.World);
                        if (profileComponent != null)
                            this.mExtraRoot.Profile = profileComponent;
                    }
                    // The new root gets its own menu stacks and type lookups, so menus, controls
                    // and bridges registered on it stay separate from this root's.
                    this.mExtraRoot.MenuStack = new MenuStack();
                    this.mExtraRoot.PopUpStack = new MenuStack();
                    this.mExtraRoot.ControlsByType = new Dictionary<System.Type, Control>();
                    this.mExtraRoot.BridgesByType = new Dictionary<System.Type, Bridge>();
                    // MasterBounds is a rectangle the size of the master resolution, filled at
                    // alpha 0.1 and hidden. It is added before CreateLayers, so it is the root's
                    // first child and lies under the layers.
                    this.mExtraRoot.MasterBounds = new Sprite();
                    this.mExtraRoot.MasterBounds.Name = "MasterBounds";
                    this.mExtraRoot.MasterBounds.Graphics.BeginFill(Ixtarex.Engine.Color32.Cyan);
                    this.mExtraRoot.MasterBounds.Graphics.DrawRect(0.0f, 0.0f, UserInterface.Config.Global.Master.Width, UserInterface.Config.Global.Master.Height);
                    this.mExtraRoot.MasterBounds.Graphics.EndFill();
                    this.mExtraRoot.MasterBounds.Alpha = 0.1f;
                    this.mExtraRoot.MasterBounds.Visible = false;
                    this.mExtraRoot.AddChild(mExtraRoot.MasterBounds);
                    // CreateLayers must run before the lines that follow, because RegisterMenuType
                    // and the background step read layer_popUps and layer_background from it.
                    this.mExtraRoot.CreateLayers();
                    this.mExtraRoot.UpdateLayout();
                    // PlayerProfilePopUp is the only menu type registered on the extra root, and
                    // it is routed to the extra root's pop-up layer.
                    this.mExtraRoot.MenuStack.RegisterMenuType(typeof(PlayerProfilePopUp), mExtraRoot.layer_popUps);
                    this.mExtraRoot.ShowFiller();
                    // Mouse input is turned off on the background so it does not take clicks. The
                    // null-conditional skips adding it when there is no background layer.
                    BitmapBase defaultBackground = new BitmapBase(Assets.uiBackground.background_default);
                    defaultBackground.Name = "background_def";
                    defaultBackground.MouseChildren = false;
                    defaultBackground.MouseEnabled = false;
                    this.mExtraRoot.layer_background?.AddChild(defaultBackground);
                    // The field is held by this root, but the zero-size sprite is parented to the
                    // extra root. This method only ever sets its Visible flag to false.
                    this.mProfilePopUpVisibility = new Sprite();
                    this.mProfilePopUpVisibility.Name = "profile_popup_visibility";
                    this.mProfilePopUpVisibility.X = 0.0f;
                    this.mProfilePopUpVisibility.Y = 0.0f;
                    this.mProfilePopUpVisibility.Width = 0.0f;
                    this.mProfilePopUpVisibility.Height = 0.0f;
                    this.mProfilePopUpVisibility.Visible = false;
                    this.mExtraRoot.AddChild(mProfilePopUpVisibility);
                }
                if (this.mExtraRoot == null)
                {
                    Console.WriteLine("Another fail!!!");
                }
                else
                {
                    // A move inside the same group returns early and leaves mPreviousScreenID
                    // unchanged. For example, MainMenu then SinglePlayerResult returns at once,
                    // and the stored id stays MainMenu. Leaving the profile group pops the extra
                    // root's top menu.
                    if (this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenMainMenu || this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenSinglePlayerResult)
                    {
                        if (extraScreenId == RootManager.ExtraScreen.ExtraScreenMainMenu || extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerResult)
                            return;
                        this.mExtraRoot?.MenuStack.Pop();
                        this.mProfilePopUpVisibility.Visible = false;
                    }
                    else if (this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenSinglePlayerAP || this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenSinglePlayerIGM)
                    {
                        // Leaving the AP/IGM group removes every child of layer_menus, which is
                        // the whole pre-match panel built in the branch below. This lets the next
                        // AP/IGM entry rebuild it from scratch.
                        if (extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerAP || extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerIGM)
                            return;
                        this.mExtraRoot?.layer_menus?.RemoveAllChildren();
                    }
                    else if (this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenMultiPlayerAP && extraScreenId == RootManager.ExtraScreen.ExtraScreenMultiPlayerAP)
                        return;
                    // The throbber's visibility is saved in mThrobberVisibility before the
                    // throbber is hidden, so its earlier state is kept while a profile screen is
                    // shown.
                    if (extraScreenId == RootManager.ExtraScreen.ExtraScreenMainMenu || extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerResult)
                    {
                        this.mThrobberVisibility = this.layer_throbber.Visible;
                        this.layer_throbber.Visible = false;
                        this.mProfilePopUpVisibility.Visible = false;
                        // The profile request is answered through ShowExtraProfilePopUp, with the
                        // FedId of the extra root's profile.
                        Action<Game.MatcherComponent.MatcherPlayerProfileItem> matcherPlayerItem = new Action<Game.MatcherComponent.MatcherPlayerProfileItem>(ShowExtraProfilePopUp);
                        this.GetBridge<PlayerProfileBridge>().GetPlayerProfileRequest((string)this.mExtraRoot.Profile.FedId, matcherPlayerItem);
                        // Battle rating, XP and level are read from the extra root's Profile, the
                        // same one the request used.
                        this.mPlayerBR = this.mExtraRoot.Profile.GetPlayerProfileBattleRating();
                        this.mPlayerEXP = this.mExtraRoot.Profile.XP;
                        this.mPlayerLevel = this.mExtraRoot.Profile.GetPlayerLevel();
                    }
                    else if (extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerAP || extraScreenId == RootManager.ExtraScreen.ExtraScreenSinglePlayerIGM)
                    {
                        this.mc_extraSkillDetail = new HUDSkillDetail[4];
                        this.mc_fakeSkillButton = new HUDSkillButton[4];
                        this.scroll_description = new ScrollTextBase[4];
                        this._skillDescMap = new Dictionary<string, string>();
                        // The HUD component on the scene child named "UI" supplies both the
                        // title's objective string and the player character for the left portrait.
                        this._hudComponent = this.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<Game.HudComponent>();
                        // The background is sized to the master resolution. The title and both
                        // element labels take its width, and the element holders are placed at
                        // half that width.
                        this.mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, UserInterface.Config.Global.Master.Width, UserInterface.Config.Global.Master.Height, 2f);
                        this.mc_background.Name = "mc_background";
                        this.mc_background.MouseChildren = false;
                        this.mc_background.MouseEnabled = false;
                        this.mExtraRoot?.layer_menus.AddChild(mc_background);
                        this.tf_title = new TextBase();
                        this.tf_title.Name = "tf_title";
                        this.tf_title.FontName = "BebasNeue";
                        this.tf_title.FontSize = 80;
                        this.tf_title.TextColor = 13686517U;
                        this.tf_title.Filters = new Filter[1]
                        {
                            new GlowFilter(Ixtarex.Engine.Color32.FromARGB(2856795591U), 28f, 24f, 2f, false)
                        };
                        this.tf_title.MouseEnabled = false;
                        this.tf_title.Y = 80f;
                        this.tf_title.Width = this.mc_background.Width;
                        this.tf_title.StringID = this._hudComponent.GetCurrentMissionObjectiveString();
                        this.mExtraRoot?.layer_menus.AddChild(tf_title);
                        // The vertical separators sit at one, two and three quarters of the master
                        // width. With a width of 1920, that is X = 480, 960 and 1440.
                        this.mc_separatorV1 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator01);
                        this.mc_separatorV1.Name = "mc_separatorV1";
                        this.mc_separatorV1.X = UserInterface.Config.Global.Master.Width / 4f;
                        this.mc_separatorV1.Y = 500f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_separatorV1);
                        this.mc_separatorV2 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator01);
                        this.mc_separatorV2.Name = "mc_separatorV2";
                        this.mc_separatorV2.X = this.mc_separatorV1.X * 2f;
                        this.mc_separatorV2.Y = 500f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_separatorV2);
                        this.mc_separatorV3 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator01);
                        this.mc_separatorV3.Name = "mc_separatorV3";
                        this.mc_separatorV3.X = this.mc_separatorV1.X * 3f;
                        this.mc_separatorV3.Y = 500f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_separatorV3);
                        this.mc_separatorH1 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator01);
                        this.mc_separatorH1.Name = "mc_separatorH1";
                        // After the -90 degree rotation, the asset's native height runs
                        // horizontally. Subtracting half of it from half the master width centres
                        // the separator across the screen.
                        this.mc_separatorH1.X = UserInterface.Config.Global.Master.Width / 2f - this.mc_separatorH1.NativeHeight / 2f;
                        this.mc_separatorH1.Y = 420f;
                        this.mc_separatorH1.RotationZ = -90f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_separatorH1);
                        // The player portrait sits at (160, 176) at scale 1.15. When the HUD has
                        // no player character, its hero, element, life and game object are left
                        // unset, and mCharnullcounter is set to true either way.
                        this.mc_extraChampionPortrait = new HUDChampionPortrait();
                        this.mc_extraChampionPortrait.Name = "mc_extraChampionPortrait";
                        this.mc_extraChampionPortrait.X = 160f;
                        this.mc_extraChampionPortrait.Y = 176f;
                        this.mc_extraChampionPortrait.ScaleX = this.mc_extraChampionPortrait.ScaleY = 1.15f;
                        this.mc_extraChampionPortrait.GameMode = this.Stage.World.GetGlobalComponent<Game.GameplayComponent>().GameMode;
                        Game.CharacterComponent playerCharacter = this._hudComponent.GetPlayerCharacter();
                        this.mCharnullcounter = true;
                        if (playerCharacter != null)
                        {
                            Game.HealthComponent health = playerCharacter.Health;
                            this.mc_extraChampionPortrait.HeroID = playerCharacter.HeroID;
                            this.mc_extraChampionPortrait.Element = playerCharacter.Element;
                            this.mc_extraChampionPortrait.IsAlive = health.Alive;
                            this.mc_extraChampionPortrait.GameObject = playerCharacter.GameObject;
                        }
                        this.mExtraRoot?.layer_menus.AddChild(mc_extraChampionPortrait);
                        // The portrait's inner parts are found by child name. The picture is
                        // squashed to 0.85 height, and the HP bar shadow and health bar are
                        // hidden, because this panel shows no health.
                        Sprite championContent = this.mc_extraChampionPortrait?.GetChildByName("mc_content") as Sprite;
                        Sprite extraScalablesHolder = championContent?.GetChildByName("mc_scalablesHolder") as Sprite;
                        championContent.GetChildByName("mc_portrait").ScaleY = 0.85f;
                        championContent.GetChildByName("mc_hpBarShadow").Visible = false;
                        extraScalablesHolder.GetChildByName("mc_healthBar").Visible = false;
                        // The glow bars are children of the portrait, placed at Y = -33 above it
                        // and Y = 170 below it, with the portrait's width.
                        this.mc_championGlowBar = new BitmapBase(Assets.uiHeroPortrait.portrait_selected);
                        this.mc_championGlowBar.Name = "mc_championGlowBar";
                        this.mc_championGlowBar.X = -14f;
                        this.mc_championGlowBar.Y = -33f;
                        this.mc_championGlowBar.Width = this.mc_extraChampionPortrait.Width;
                        this.mc_extraChampionPortrait.AddChild(mc_championGlowBar);
                        BitmapBase bottomChampionGlowBar = new BitmapBase(Assets.uiHeroPortrait.portrait_selected);
                        bottomChampionGlowBar.Name = "bottomChampionGlowBar";
                        bottomChampionGlowBar.X = -14f;
                        bottomChampionGlowBar.Y = 170f;
                        bottomChampionGlowBar.Width = this.mc_extraChampionPortrait.Width;
                        this.mc_extraChampionPortrait.AddChild(bottomChampionGlowBar);

                        // The enemy loadout is requested with no level type, "unassigned"
                        // identifiers and the hardest difficulty (Nightmare).
                        List<ChampionVO> enemyLoadout = this.GetBridge<GameplayBridge>().GetEnemyLoadout(null, "unassigned", "unassigned", Game.Difficulty.Nightmare);
                        // The tutorial guardian is chosen only when a tutorial bridge exists, a
                        // tutorial is running, the profile XP is 0 and the enemy loadout is empty.
                        // In every other non-COOP case, the boss comes from the first loadout
                        // entry.
                        bool useTutorialGuardian = this.GetBridge<TutorialBridge>() != null && this.GetBridge<TutorialBridge>().IsTutorialRunning && (this.Profile.XP == 0 && enemyLoadout.Count == 0);
                        this.mc_extraBossPortrait = new HUDChampionPortrait();
                        this.mc_extraBossPortrait.Name = "mc_extraBossPortrait";
                        // The boss portrait mirrors the player's inset from the third separator,
                        // 10 units to the left. With a width of 1920, X = 1440 + 160 - 10 = 1590.
                        this.mc_extraBossPortrait.X = this.mc_separatorV3.X + this.mc_extraChampionPortrait.X - 10f;
                        this.mc_extraBossPortrait.Y = 176f;
                        this.mc_extraBossPortrait.ScaleX = this.mc_extraBossPortrait.ScaleY = 1.15f;
                        this.mc_extraBossPortrait.GameMode = this.Stage.World.GetGlobalComponent<Game.GameplayComponent>().GameMode;
                        if (this.Stage.World.GetGlobalComponent<Game.GameplayComponent>().GameMode == Game.GameMode.COOP)
                        {
                            // In COOP mode the hero id is built from the active boss event's
                            // element name in lower case. For example, Element.Nature gives
                            // "bossdragoncoop_nature".
                            this.mc_extraBossPortrait.HeroID = "bossdragoncoop_" + this.Profile.GetActiveCOOPBossEvent().BossElement.ToString().ToLower();
                            this.mc_extraBossPortrait.Element = this.Profile.GetActiveCOOPBossEvent().BossElement;
                        }
                        else
                        {
                            this.mc_extraBossPortrait.HeroID = useTutorialGuardian ? "mobaspiritguardian_nature" : enemyLoadout[0].HeroID;
                            this.mc_extraBossPortrait.Element = useTutorialGuardian ? Game.Element.Nature : enemyLoadout[0].Element;
                        }
                        this.mc_extraBossPortrait.IsAlive = true;
                        this.mExtraRoot?.layer_menus.AddChild(mc_extraBossPortrait);
                        Sprite bossContent = this.mc_extraBossPortrait?.GetChildByName("mc_content") as Sprite;
                        Sprite bossExtraScalablesHolder = bossContent?.GetChildByName("mc_scalablesHolder") as Sprite;
                        bossContent.GetChildByName("mc_portrait").ScaleY = 0.85f;
                        bossContent.GetChildByName("mc_hpBarShadow").Visible = false;
                        bossExtraScalablesHolder.GetChildByName("mc_healthBar").Visible = false;
                        this.mc_opponentGlowBar = new BitmapBase(Assets.uiHeroPortrait.portrait_selected);
                        this.mc_opponentGlowBar.Name = "mc_opponentGlowBar";
                        this.mc_opponentGlowBar.X = -14f;
                        this.mc_opponentGlowBar.Y = -33f;
                        this.mc_opponentGlowBar.Width = this.mc_extraBossPortrait.Width;
                        this.mc_extraBossPortrait.AddChild(mc_opponentGlowBar);
                        BitmapBase bottomOpponentGlowBar = new BitmapBase(Assets.uiHeroPortrait.portrait_selected);
                        bottomOpponentGlowBar.Name = "bottomOpponentGlowBar";
                        bottomOpponentGlowBar.X = -14f;
                        bottomOpponentGlowBar.Y = 170f;
                        bottomOpponentGlowBar.Width = this.mc_extraChampionPortrait.Width;
                        this.mc_extraBossPortrait.AddChild(bottomOpponentGlowBar);
                        string recommendedElementText = LocalizationManager.FromStringID("menu.scenario_recommended_element");
                        string recommendedElementLine = Regex.Replace(recommendedElementText, "\\u003Cbr>", " ");
                        this.tf_teamElementLabel = new TextBase();
                        this.tf_teamElementLabel.Name = "tf_teamElementLabel";
                        this.tf_teamElementLabel.FontName = "Roboto";
                        this.tf_teamElementLabel.FontSize = 30;
                        this.tf_teamElementLabel.TextColor = 15396086U;
                        this.tf_teamElementLabel.Y = 190f;
                        this.tf_teamElementLabel.Width = this.mc_background.Width;
                        this.tf_teamElementLabel.Text = recommendedElementLine;
                        this.mExtraRoot?.layer_menus.AddChild(tf_teamElementLabel);
                        // Each element holder is centred horizontally and placed 60 units below
                        // its label. The team holder lands at Y = 250 and the opponent holder at Y
                        // = 360.
                        this.mc_teamElementHolder = new Sprite();
                        this.mc_teamElementHolder.Name = "mc_teamElementHolder";
                        this.mc_teamElementHolder.X = this.mc_background.Width / 2f;
                        this.mc_teamElementHolder.Y = this.tf_teamElementLabel.Y + 60f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_teamElementHolder);
                        string enemyElementText = LocalizationManager.FromStringID("menu.scenario_enemy_element");
                        string enemyElementLine = Regex.Replace(enemyElementText, "\\u003Cbr>", " ");
                        this.tf_opponentElementLabel = new TextBase();
                        this.tf_opponentElementLabel.Name = "tf_opponentElementLabel";
                        this.tf_opponentElementLabel.FontName = "Roboto";
                        this.tf_opponentElementLabel.FontSize = 30;
                        this.tf_opponentElementLabel.TextColor = 15396086U;
                        this.tf_opponentElementLabel.Y = 300f;
                        this.tf_opponentElementLabel.Width = this.mc_background.Width;
                        this.tf_opponentElementLabel.Text = enemyElementLine;
                        this.mExtraRoot?.layer_menus.AddChild(tf_opponentElementLabel);
                        this.mc_opponentElementHolder = new Sprite();
                        this.mc_opponentElementHolder.Name = "mc_opponentElementHolder";
                        this.mc_opponentElementHolder.X = this.mc_background.Width / 2f;
                        this.mc_opponentElementHolder.Y = this.tf_opponentElementLabel.Y + 60f;
                        this.mExtraRoot?.layer_menus.AddChild(mc_opponentElementHolder);
                        // COOP mode takes its elements from the active boss event. Other modes
                        // pass the enemy loadout fetched above to the other overload.
                        if (this.Stage.World.GetGlobalComponent<Game.GameplayComponent>().GameMode == Game.GameMode.COOP)
                        {
                            this.ShowExtraElementIcons();
                        }
                        else
                        {
                            this.ShowExtraElementIcons(enemyLoadout);
                        }
                        this.ShowExtraSkillDetail();
                    }
                    // The id is recorded only after this call's work is done. Early returns and a
                    // missing stage leave the previous value in place.
                    this.mPreviousScreenID = extraScreenId;
                }
            }
        }

        /// <summary>
        /// Nothing happens while the second view is disconnected. On connect, the profile is
        /// refreshed only if the last recorded screen belongs to the profile group.
        /// </summary>
        public override void OnSecondScreenConnectDisconnect()
        {
            if (!Ixtarex.Engine.GameApplication.IsTwinViewConnected)
                return;
            if (this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenMainMenu || this.mPreviousScreenID == RootManager.ExtraScreen.ExtraScreenSinglePlayerResult)
                this.UpdateExtraPlayerProfile();
        }

        /// <summary>
        /// Adds the COOP boss's element icon to the opponent holder and the recommended
        /// counter-element icon to the team holder. Both icons are named "mc_element" and use half
        /// scale at X = 0. The opponent holder and the team label must already exist, so this runs
        /// only after OnExtraScreenChanged creates them.
        /// </summary>
        private void ShowExtraElementIcons()
        {
            MissionBridge missionBridge = this.GetBridge<MissionBridge>();
            Game.Element bossElement = this.Profile.GetActiveCOOPBossEvent().BossElement;
            this.tf_opponentElementLabel.Visible = true;
            // The label was made visible on the line above, so the boss icon is always added on
            // this path.
            if (this.tf_opponentElementLabel.Visible)
            {
                ElementIcon bossElementIcon = new ElementIcon();
                bossElementIcon.Name = "mc_element";
                bossElementIcon.Element = bossElement;
                bossElementIcon.ScaleX = 0.5f;
                bossElementIcon.ScaleY = 0.5f;
                bossElementIcon.X = 0.0f;
                this.mc_opponentElementHolder.AddChild(bossElementIcon);
            }
            // A neutral boss has no recommended element to show, so the team label is hidden.
            // The recommendation is still computed but no icon is added.
            this.tf_teamElementLabel.Visible = bossElement != Game.Element.Neutral;
            // The recommendation comes from the mission bridge based on the boss element. It is
            // looked up before the early return, so the lookup happens even for a neutral boss.
            Game.Element recommendedElement = missionBridge.GetRecommendedElement(bossElement);
            if (!this.tf_teamElementLabel.Visible)
                return;
            ElementIcon recommendedElementIcon = new ElementIcon();
            recommendedElementIcon.Name = "mc_element";
            recommendedElementIcon.Element = recommendedElement;
            recommendedElementIcon.ScaleX = 0.5f;
            recommendedElementIcon.ScaleY = 0.5f;
            recommendedElementIcon.X = 0.0f;
            this.mc_teamElementHolder.AddChild(recommendedElementIcon);
        }
    }
}
