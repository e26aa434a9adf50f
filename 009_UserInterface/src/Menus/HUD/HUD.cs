/*
 * Builds the battle HUD's display tree and wiring when the menu initializes. It first looks up the
 * scene and global components the HUD reads from, then creates holders, the movement joystick,
 * skill buttons, drag zones, status bars, the timer and debug controls, adding each in stacking
 * order. Creation order matters because later steps use earlier objects: the cancel and AI-lock
 * zones must exist before skill buttons attach them, the channeling bar is attached only after the
 * buttons exist, and the combat-text pool is filled before the health-bar pool that shares it.
 * Game mode picks the ultimate button type and whether anchoring is refreshed. Setup ends by
 * registering controls with the tutorial bridge and the stage-level touch map, and on WinRT by
 * choosing a gamepad, keyboard or touch layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using Game.KeyMapping;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Setting;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, Ixtarex.Aspects.IFastAccess
    {
        #region Initialization methods

        /// <summary>
        /// Init expects Stage.World to be loaded already. The scene child named UI is dereferenced
        /// directly for three lookups, and _hudComponent is used without a check when the timer is
        /// subscribed further down.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // A new token is created on every Init rather than reused. The transition tweens of
            // this setup use it.
            _transitionCT = new TweenCancellationToken();

            // The gamepad, health-bar and HUD components all come from the same UI scene child, so
            // that child must exist before Init runs.
            _gamepadComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudGamepadComponent>();
            _healthBarsComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudHealthBarsComponent>();
            _controlModeManager = Stage.World.GetGlobalComponent<ControlModeManager>();
            _tacticalModeComponent = Stage.World.GetGlobalComponent<TacticalModeComponent>();
            _combatTextAnimationComponent = Stage.World.GetGlobalComponent<CombatTextAnimationComponent>();
            _offScreenMarkersComponent = Stage.World.GetGlobalComponent<OffScreenMarkersComponent>();

            // FirstOrDefault leaves this field null when no component implements the interface.
            // The kill-counter list instead comes back empty, so both "absent" and "zero" are
            // possible results.
            _characterPathProgressionComponent = Stage.World.Root.AllComponents.OfType<ICharacterPathProgression>().FirstOrDefault();
            _killCounterComponents = Stage.World.Root.AllComponents.OfType<IKillCounter>().ToList();
            _hudComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudComponent>();

            _potionManagerComponent = Stage.World.GetGlobalComponent<PotionManagerComponent>();
            // Like the path-progression lookup, this is null when no component implements
            // IDefendMonitor.
            _defendMonitorComponent = Stage.World.Root.AllComponents.OfType<IDefendMonitor>().FirstOrDefault();

            // Game mode is read once here. It decides the skill3 button type, whether
            // RefreshAnchoring runs, and the extra gamepad bindings added just below.
            _gameMode = Stage.World.GetGlobalComponent<GameplayComponent>().GameMode;

            // Only the first active main-character controls component receives the mode-specific
            // gamepad bindings. When none is active, binding is skipped and the field stays null.
            maincharcomp = Stage.World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();
            if (maincharcomp != null)
            {
                maincharcomp.AddExtraGamepadBindings(_gameMode);
            }

            // The iPhone X offsets are computed before any control is created or positioned.
            if (Root.IsDeviceIphoneX)
            {
                CalculateIphonexOffsets();
            }

            #region Decor graphics
            mc_healthBarsHolder = new Sprite { Name = "mc_healthBarsHolder" };
            // The holder is offset by the negated root position. For example, a root at (100, 40)
            // gives Y -40 and X -100, or X -135 on an iOS screen wider than the master layout.
            mc_healthBarsHolder.Y = Root.Y * -1;

            if ((Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.IOS) && Root.IsWiderThanMaster)
            {
                mc_healthBarsHolder.X = Root.X * -1.35f;
            }

            else
            {
                mc_healthBarsHolder.X = Root.X * -1;
            }
            
            // Health bars ignore touches, so a bar drawn over a control never takes its input.
            mc_healthBarsHolder.MouseEnabled = mc_healthBarsHolder.MouseChildren = false;
            AddChild(mc_healthBarsHolder);

            mc_debugTextHolder = new Sprite { Name = "mc_debugTextHolder" };
            mc_debugTextHolder.MouseEnabled = mc_debugTextHolder.MouseChildren = false;
            AddChild(mc_debugTextHolder);

            mc_offScreenIndicatorsHolder = new Sprite { Name = "mc_offScreenIndicatorsHolder", MouseChildren = false, MouseEnabled = false };
            AddChild(mc_offScreenIndicatorsHolder);

            #region Move button

            btn_move = new HUDJoystickButton(this) { Name = "btn_move" };
            var bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle();
            // The anchor area scales with the master size. For a 2000-wide, 1370-high master:
            // Width 660, Height 1000, X -198, Y -750, so the bounds start left of and above the
            // joystick origin.
            bounds.Width = (int)(UserInterface.Config.Global.Master.Width * 0.33f);
            bounds.Height = (int)(UserInterface.Config.Global.Master.Height - 370);
            bounds.X = bounds.Width * -0.3f;
            bounds.Y = bounds.Height * -0.75f;
            btn_move.AnchorBounds = bounds;
            btn_move.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            AddChild(btn_move);
            // Layout is refreshed only after AnchorBounds is set and the button is on the display
            // list, so it sees both.
            btn_move.UpdateLayout();

            #endregion

            #region Cancel zone

            // The input holder is added after the joystick, so every button and zone placed inside
            // it stacks above the joystick.
            mc_inputsHolder = new Sprite { Name = "mc_inputsHolder", MouseEnabled = false };
            AddChild(mc_inputsHolder);

            // Both drag zones are built before any skill button, because each button receives them
            // through AddCancelZone and AddAILockZone. Both zones start hidden.
            mc_AILockZone = new HUDDragZone(menuHUD.hud_locked_grey, menuHUD.hud_locked_yellow) { Name = "mc_AILockZone", Visible = false };
            mc_inputsHolder.AddChild(mc_AILockZone);

            mc_cancelZone = new HUDDragZone(menuHUD.hud_cancel_grey, menuHUD.hud_cancel_red) { Name = "mc_cancelZone", Visible = false };
            mc_cancelZone.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_inputsHolder.AddChild(mc_cancelZone);
            #endregion

            #region Attack button

            // The attack button is the only one marked as a normal attack, and it gets no cancel
            // or AI-lock zone. At scale 1.15 it is the largest input button.
            btn_attack = new HUDSkillButton(this) { Name = "btn_attack", ScaleX = 1.15f, ScaleY = 1.15f };
            btn_attack.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Attack;
            btn_attack.IsDirectionalButton = true;
            btn_attack.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            btn_attack.IsNormalAttack = true;
            mc_inputsHolder.AddChild(btn_attack);

            #endregion

            #region Skill buttons

            // In MOBA mode the ultimate slot uses a VFX button built from the given unlocked-skill
            // effect path; other modes use a plain skill button.
            if (_gameMode == GameMode.MOBA)
            {
                btn_skill3 = new MobaHUDSkillVfxButton(this, "3d/VFX/menus/hud/vfx_menus_hud_skill_unlocked.bdae");
            }
            else
            {
                btn_skill3 = new HUDSkillButton(this);
            }

            // The shared setup below works on whichever type was created. Skill3 alone is flagged
            // as the ultimate and is scaled 0.9, against 0.8 for skills 1 and 2.
            btn_skill3.Name = "btn_skill3"; btn_skill3.ScaleX = btn_skill3.ScaleY = 0.9f;
            btn_skill3.AddCancelZone(mc_cancelZone);
            btn_skill3.AddAILockZone(mc_AILockZone);
            btn_skill3.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Skill3;
            btn_skill3.IsDirectionalButton = true;
            btn_skill3.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            btn_skill3.IsUltimate = true;
            mc_inputsHolder.AddChild(btn_skill3);

            btn_skill2 = new HUDSkillButton(this) { Name = "btn_skill2" };
            btn_skill2.ScaleX = btn_skill2.ScaleY = 0.8f;
            btn_skill2.AddCancelZone(mc_cancelZone);
            btn_skill2.AddAILockZone(mc_AILockZone);
            btn_skill2.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Skill2;
            btn_skill2.IsDirectionalButton = true;
            btn_skill2.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_inputsHolder.AddChild(btn_skill2);

            btn_skill1 = new HUDSkillButton(this) { Name = "btn_skill1" };
            btn_skill1.ScaleX = btn_skill1.ScaleY = 0.8f;
            btn_skill1.AddCancelZone(mc_cancelZone);
            btn_skill1.AddAILockZone(mc_AILockZone);
            btn_skill1.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Skill1;
            btn_skill1.IsDirectionalButton = true;
            btn_skill1.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_inputsHolder.AddChild(btn_skill1);

            // Skill4 uses a VFX button from a revive template. It gets a cancel zone but no
            // AI-lock zone, starts hidden like skill5, and is registered later under the tutorial
            // ID hud_btn_revive.
            btn_skill4 = new HUDSkillVfxButton(this, "Templates/vfx/menus/hud/visual/v_vfx_menus_hud_button_revive.tx") { Name = "btn_skill4" };
            btn_skill4.ScaleX = btn_skill4.ScaleY = 0.65f;
            btn_skill4.AddCancelZone(mc_cancelZone);
            btn_skill4.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Skill4;
            btn_skill4.IsDirectionalButton = true;
            btn_skill4.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_inputsHolder.AddChild(btn_skill4);
            btn_skill4.Visible = false;

            btn_skill5 = new HUDSkillButton(this) { Name = "btn_skill5" };
            btn_skill5.ScaleX = btn_skill5.ScaleY = 0.65f;
            btn_skill5.AddCancelZone(mc_cancelZone);
            btn_skill5.AddAILockZone(mc_AILockZone);
            btn_skill5.SkillButtonId = HudGamepadComponent.HudSkillButtonId.Skill5;
            btn_skill5.IsDirectionalButton = true;
            btn_skill5.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_inputsHolder.AddChild(btn_skill5);
            btn_skill5.Visible = false;

            #endregion

            #region UI interface

            // The interface holder is added after the input holder, so status widgets and menu
            // buttons draw over the skill buttons.
            mc_interfaceHolder = new Sprite { Name = "mc_interfaceHolder" };
            mc_inputsHolder.MouseEnabled = false;
            AddChild(mc_interfaceHolder);

            #region Tactical mode
            mc_tacticalMode = new ContainerBase { Name = "mc_tacticalMode" };
            mc_interfaceHolder.AddChild(mc_tacticalMode);

            var leftStroke = new BitmapBase(menuHUD.hud_tacticalMode_separator) { Name = "leftStroke", X = 478, Y = 54 };
            mc_tacticalMode.AddChild(leftStroke);

            // ScaleX -1 mirrors the same separator bitmap, so one asset serves both sides of the
            // tactical-mode label.
            var rightStroke = new BitmapBase(menuHUD.hud_tacticalMode_separator) { Name = "rightStroke", X = 1579, Y = 54, ScaleX = -1 };
            mc_tacticalMode.AddChild(rightStroke);

            // This first copy sits two pixels right of and below the second copy. The second is
            // added later, so it draws on top and this one shows as an offset layer behind it.
            tf_tacticalMode = new TextBase
            {
                Name = "tf_tacticalMode",
                X = 762,
                Y = 56,
                Width = 540,
                FontName = "BebasNeue",
                FontSize = 70,
                TextColor = 3814706,
                UseDefaultShadow = false,
                Text = LocalizationManager.FromStringID("hud.hud_tactical_mode")
            };
            mc_tacticalMode.AddChild(tf_tacticalMode);

            // Reassigning the field leaves it pointing at the upper copy. The lower copy is still
            // reachable through mc_tacticalMode.
            tf_tacticalMode = new TextBase
            {
                Name = "tf_tacticalMode",
                X = 760,
                Y = 54,
                Width = 540,
                FontName = "BebasNeue",
                FontSize = 70,
                TextColor = 15396086,
                UseDefaultShadow = false,
                Text = LocalizationManager.FromStringID("hud.hud_tactical_mode")
            };
            mc_tacticalMode.AddChild(tf_tacticalMode);
            #endregion

            #region List champions
            list_champions = new ListBase { Name = "list_champions" };
            // Items in this list are built by CreateListHeroesItem whenever the list needs them.
            list_champions.CreateItemFunction = CreateListHeroesItem;
            mc_interfaceHolder.AddChild(list_champions);
            #endregion

            #region List opponent

            list_opponents = new ListBase { Name = "list_opponents" };
            list_opponents.CreateItemFunction = CreateListOpponentItem;
            mc_interfaceHolder.AddChild(list_opponents);

            #endregion

            #region Guildwar stuff

            mc_guildwarScore = new HUDGuildWarScore { Name = "mc_guildwarScore" };
            // The score widget's origin sits at the horizontal middle of the master layout. It
            // starts hidden and ignores touches, and TotalLives is preset to 9.
            mc_guildwarScore.X = UserInterface.Config.Global.Master.Width * 0.5f;
            mc_guildwarScore.MouseEnabled = false;
            mc_guildwarScore.MouseChildren = false;
            mc_guildwarScore.Visible = false;
            mc_guildwarScore.TotalLives = 9;
            mc_interfaceHolder.AddChild(mc_guildwarScore);

            #endregion

            #region Speed buttons

            // The list is set to one selectable item with DeselectOldest on and
            // DeselectWhenSelected off. Its items come from CreateSpeedButtons, and it starts
            // hidden.
            list_speedBtns = new ListBase { Name = "list_speedBtns" };
            list_speedBtns.MaxSelectableItems = 1; 
            list_speedBtns.DeselectOldest = true;
            list_speedBtns.DeselectWhenSelected = false;
            list_speedBtns.CreateItemFunction = CreateSpeedButtons;
            list_speedBtns.Visible = false;
            mc_interfaceHolder.AddChild(list_speedBtns);

            btn_autoMode = new HUDAutomodeButton { Name = "btn_autoMode" };
            btn_autoMode.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_interfaceHolder.AddChild(btn_autoMode);

            btn_slowMode = new SimpleButton(menuHUD.hud_tacticalMode_frame) { Name = "btn_slowMode" };
            btn_slowMode.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;

            // The glow is offset to the top-left of the frame and starts hidden. The slow-mode
            // label itself is a local text fixed at x0.5.
            var slowModeGlow = new BitmapBase(menuHUD.hud_tacticalMode_glow) { Name = "mc_glow", X = -36, Y = -37 };
            btn_slowMode.Content.AddChild(slowModeGlow);
            slowModeGlow.Visible = false;

            var slowModeLabel = new TextBase { Name = "tf_half", Width = 60, Text = "x0.5", X = 23, Y = 50, IsUpperCase = false };
            btn_slowMode.Content.AddChild(slowModeLabel);

            mc_interfaceHolder.AddChild(btn_slowMode);

            btn_speed = new SimpleButton(menuHUD.hud_tacticalMode_frame) { Name = "btn_speed" };
            btn_speed.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;

            var speedGlow = new BitmapBase(menuHUD.hud_tacticalMode_glow) { Name = "mc_glow", X = -36, Y = -37 };
            btn_speed.Content.AddChild(speedGlow);
            speedGlow.Visible = false;

            // Unlike the slow-mode label, the speed label is kept in a field. The speed button
            // itself starts hidden while the slow-mode button stays visible.
            tf_speed = new TextBase { Name = "tf_speed", Width = 60, Text = "x1", X = 23, Y = 50, IsUpperCase = false };
            btn_speed.Content.AddChild(tf_speed);
            btn_speed.Visible = false;

            mc_interfaceHolder.AddChild(btn_speed);

            cmp_channelingBar = new ProgressBar(menuPowerUp.powerUp_expBar_background, menuPowerUp.powerUp_expBar_fill) { Name = "cmp_channelingBar" };
            // Centering uses the bar's own width. For example, a 2000-wide master and a 370-wide
            // bar give X = 815.
            cmp_channelingBar.X = (UserInterface.Config.Global.Master.Width - cmp_channelingBar.Width) * 0.5f;
            cmp_channelingBar.Visible = false;
            cmp_channelingBar.TextfieldLabel.FontSize = 30;
            cmp_channelingBar.TextfieldLabel.TextColor = 0xFFDD76;
            cmp_channelingBar.TextfieldLabel.Y = 14f;
            cmp_channelingBar.Label = "Channeling";
            cmp_channelingBar.MouseChildren = false;
            cmp_channelingBar.MouseEnabled = false;
            mc_interfaceHolder.AddChild(cmp_channelingBar);

            mc_debuffBar = new ControlBase { Name = "mc_debuffBar" };
            // The debuff bar stacks a full-width 465x15 background, a desaturated fill of the same
            // size above it, and a 44x44 icon set 60 pixels to its left.
            var mc_debuffBarEmpty = Draw.DrawRectangle(465, 15, 0);
            mc_debuffBarEmpty.Name = "mc_debuffBarEmpty";
            mc_debuffBarEmpty.Width = 465;
            mc_debuffBarEmpty.Height = 15;
            mc_debuffBar.AddChild(mc_debuffBarEmpty);

            mc_debuffBarFill = Draw.DrawRectangle(465, 15, 0xCCCCCC);
            mc_debuffBarFill.Name = "mc_debuffBarFill";
            mc_debuffBarFill.Width = 465;
            mc_debuffBarFill.Height = 15;
            mc_debuffBar.AddChild(mc_debuffBarFill);
            Colorize.Desaturate(mc_debuffBarFill);

            mc_debuffIcon = new ImageLoaderBase(44, 44) { Name = "mc_debuffIcon", X = -60, Y = -10 };
            mc_debuffBar.AddChild(mc_debuffIcon);
            mc_debuffBar.X = (UserInterface.Config.Global.Master.Width - mc_debuffBar.Width) * 0.5f;
            mc_debuffBar.Visible = false;
            mc_interfaceHolder.AddChild(mc_debuffBar);

            // All skill buttons share this one channeling bar, which is why it is attached only
            // after every button has been created.
            btn_skill1.AddChannelingProgressBar(cmp_channelingBar);
            btn_skill2.AddChannelingProgressBar(cmp_channelingBar);
            btn_skill3.AddChannelingProgressBar(cmp_channelingBar);

            if (btn_skill4 != null)
            {
                btn_skill4.AddChannelingProgressBar(cmp_channelingBar);
            }
            
            if (btn_skill5 != null)
            {
                btn_skill5.AddChannelingProgressBar(cmp_channelingBar);
            }

            var channelingProgressBarStroke = new BitmapBase(menuHeroInventory.xpBar_stoke) { Name = "mc_stroke", X = -6, Y = -5, Width = 378, Height = 47 };
            // Inserting the stroke at index 0 places it behind the bar's existing children. It is
            // offset by (-6, -5) so it frames the bar.
            cmp_channelingBar.AddChildAt(channelingProgressBarStroke,0);

            #endregion

            #region Miscelleanous

            btn_tacticalMode = new HUDTacticalButton { Name = "btn_tacticalMode" };
            btn_tacticalMode.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_interfaceHolder.AddChild(btn_tacticalMode);

            btn_pause = new SimpleButton(uiFreemiumBar.icon_settings, true) { Name = "btn_pause" };
            
            btn_pause.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            // Setting SfxTouchEnd to null leaves the pause button with no sound assigned for touch
            // end.
            btn_pause.SfxTouchEnd = null;
            mc_interfaceHolder.AddChild(btn_pause);

            mc_timerSeparator = new AssetBase(menuHUD.hud_timer_separator) { Name = "mc_timerSeparator" };
            // The separator is placed 70 pixels left of the pause button and centered vertically
            // on the button's Y, using that button's position at this point in Init.
            mc_timerSeparator.X = mc_timerSeparator.X = btn_pause.X - 70;
            mc_timerSeparator.Y = btn_pause.Y - mc_timerSeparator.Height * 0.5f;
            mc_interfaceHolder.AddChild(mc_timerSeparator);

            // Width and X both leave a 500-pixel margin on each side. For a 2000-wide master: X
            // 500, width 1000.
            tf_skillError = new FadingText { Name = "tf_skillError", X = (UserInterface.Config.Global.Master.Width - 1000) * 0.5f, Y = 900, Width = UserInterface.Config.Global.Master.Width - 1000, FontName = "BebasNeue", FontSize = 50, TextColor = 0xF63535, MouseEnabled = false };
            mc_interfaceHolder.AddChild(tf_skillError);

            mc_warning = new Sprite { Name = "mc_warning", X = UserInterface.Config.Global.Master.Center.X, Y = 310, Visible = false, MouseEnabled = false, MouseChildren = false };
            mc_interfaceHolder.AddChild(mc_warning);

            // A 1024-wide field at X -512 centers the warning text on mc_warning, which sits at
            // the master center X.
            tf_warning = new TextBase { Name = "tf_warning", Width = 1024, X = -512, FontName = "BebasNeue", FontSize = 80, TextColor = 0xF63535, Filters = TextColors.BasicShadow };
            mc_warning.AddChild(tf_warning);

            #endregion

            #region Timer
            tf_timer = new TimerText() { Name = "tf_timer", Delimiter = ":" };
            tf_timer.Textfield.Width = 200;
            tf_timer.Textfield.FontName = "BebasNeue";
            tf_timer.Textfield.FontSize = 50;
            tf_timer.Textfield.TextColor = 0xEAECF6;
            tf_timer.Textfield.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.RIGHT;
            tf_timer.Textfield.Filters = TextColors.LightBlueShadow;
            // The timer shows a formatted zero time until UpdateTimer receives its first value.
            tf_timer.Textfield.Text = TextUtilities.FormatTime(Ixtarex.Engine.Time.FromSeconds(0), true, true);
            tf_timer.MouseEnabled = tf_timer.MouseChildren = false;
            mc_interfaceHolder.AddChild(tf_timer);
            #endregion
            
            #region FPS && Combos
            // The FPS readout starts hidden with empty text and ignores touches.
            tf_fps = new TextBase { Name = "tf_fps", X = 100, Y = 250, Width = 400, Height = 400, FontName = "BebasNeue", FontSize = 80, TextColor = 0xEAECF6, UseDefaultShadow = false, Text = "", Visible = false };
            tf_fps.Multitouch = InteractiveObject.MultitouchMode.LIMITED_POINTS;
            tf_fps.MouseEnabled = false;
            mc_interfaceHolder.AddChild(tf_fps);

            mc_comboText = new HUDComboText() { Name = "mc_comboText" };
            mc_comboText.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            mc_comboText.ScaleX = mc_comboText.ScaleY = 0.7f;
            // Layout is updated after the 0.7 scale is applied. Percent then starts at 1.
            mc_comboText.UpdateLayout();
            mc_comboText.Percent = 1f;
            mc_interfaceHolder.AddChild(mc_comboText);
            #endregion

            // Off-screen indicators are keyed by game object, so each object has at most one
            // indicator.
            _offScreenIndicators = new Dictionary<GameObject, HUDChampionOffScreenIndicator>();
            #endregion
            
            #region Debug buttons
            // FPSBtn
            btn_activeFPS = new PlaceholderButton(150, 100, 0xD36300, 50, false)
            {
                Name = "btn_activeFPS",
                Label = "FPS",
                Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH
            };

            // The debug and transition controls are added straight to the HUD after the interface
            // holder, so they draw above it.
            AddChild(btn_activeFPS);

            // Characterintro
            mc_characterIntro = new HUDCharacterIntro() { Name = "mc_characterIntro", Visible = false };
            // The intro starts hidden. CharacterIntroComplete is called through OnComplete when it
            // finishes.
            mc_characterIntro.OnComplete = CharacterIntroComplete;


            // Blocker
            mc_blocker = Draw.DrawRectangle(UserInterface.Config.Global.Master, 0);
            mc_blocker.Name = "mc_blocker";
            // The full-master blocker starts hidden and fully transparent, so it has no visible or
            // input effect until it is shown.
            mc_blocker.Alpha = 0;
            mc_blocker.Visible = false;

            AddChild(mc_blocker);

            // Transition
            tf_encounterText = new TextBase
            {
                Name = "tf_encounterText",
                X = 500,
                Y = 500,
                Width = UserInterface.Config.Global.Master.Width - 1000,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xEAECF6,
                UseDefaultShadow = true,
                IsUpperCase = true,
                Visible = false,
                MouseEnabled = false
            };
            AddChild(tf_encounterText);

            btn_skipTransition = new SimpleButton(commonButton.btn_large) { Name = "btn_skipTransition" };
            btn_skipTransition.ScaleX = btn_skipTransition.ScaleY = 0.75f;
            btn_skipTransition.Textfield.UseDefaultShadow = true;
            btn_skipTransition.AssetBackground.Visible = false;
            btn_skipTransition.LabelID = "hud.hud_skip";
            btn_skipTransition.Visible = false;
            btn_skipTransition.Multitouch = InteractiveObject.MultitouchMode.EXCLUSIVE_TOUCH;
            btn_skipTransition.SfxTouchEnd = "sfx_ui_confirm";
            AddChild(btn_skipTransition);

            var skipLabel = btn_skipTransition.Textfield;
            // The backing box is 40 pixels larger than the text in each direction. For a label at
            // X 0 that is 300 wide with 100-wide text: box X = 0 + 100 - 20 = 80 and width 140,
            // leaving 20 pixels of padding on either side of the text.
            var bg = Draw.DrawRectangle(0, 0, skipLabel.TextWidth + 40, skipLabel.TextHeight + 40, 0);
            bg.Name = "background";
            bg.X = skipLabel.X + (skipLabel.Width - skipLabel.TextWidth) * 0.5f - 20;
            bg.Y = skipLabel.Y - (skipLabel.TextHeight) * 0.5f - 20;
            bg.Alpha = 0.4f;
            // Index 0 keeps the translucent box behind the label.
            btn_skipTransition.Content.AddChildAt(bg, 0);
            Rectangle bounds2 = bg.GetBounds(btn_skipTransition);
            // Only Width grows and X stays the same, so the extra 100 pixels of hit area extend to
            // the right of the box.
            bounds2.Width += 100f; // Widens the hit area of the skip button
            btn_skipTransition.HitRect = bounds2;


            // DebugBtn
            btn_debug = new PlaceholderButton(150, 100, 0xD36300, 50, false)
            {
                Name = "btn_debug",
                Label = "Debug",
                Multitouch = InteractiveObject.MultitouchMode.LIMITED_POINTS,
                Visible = false
            };

            AddChild(btn_debug);

            btn_onlineDisconnect = new PlaceholderButton(150, 100, 0xD36300, 50, false)
            {
                Name = "btn_onlineDisconnect",
                Label = "Disconnect",
                Multitouch = InteractiveObject.MultitouchMode.LIMITED_POINTS,
                Visible = false
            };
            AddChild(btn_onlineDisconnect);
            #endregion
            
            // Mode-specific controls are added after the shared ones and before tutorial and
            // touch-map registration, since those steps use btn_potion.
            AddSpecificGameModeUIs();

            #endregion

            // These lookup tables start empty on every Init and are filled as portraits, debug
            // texts and health bars are created.
            _touchMap = new Dictionary<HUDTouchZone, InteractiveObject>();
            _portraitsByChampion = new Dictionary<CharacterSpawnInfo, HUDChampionPortrait>();
            _debugTextByID = new Dictionary<string, TextBase>();
            _healthBarsByGO = new Dictionary<GameObject, HUDHealthBar>();

            //setup pool elements
            _combatTextPool = new List<HUDCombatText>();
            // The pool is filled up to 10 combat texts before the health-bar pool is built,
            // because each health bar takes this list.
            while (_combatTextPool.Count < 10)
            {
                _combatTextPool.Add(new HUDCombatText());
            }

            _healthBarsPool = new List<HUDHealthBar>();
            while (_healthBarsPool.Count < 10)
            {
                // Every health bar receives the same combat-text list object, so all bars draw
                // from one shared pool, together with the animation component found earlier.
                _healthBarsPool.Add(new HUDHealthBar(_combatTextPool, _combatTextAnimationComponent));
            }

            // Timer updates arrive through the HUD component's OnShowTimer event from here on.
            _hudComponent.OnShowTimer += UpdateTimer;

            // Auto mode is locked if any one condition holds: it is unavailable, it is not
            // unlocked, or the cache's AutoReplay flag is true. A missing flag reads as false.
            btn_autoMode.IsLocked = !_hudComponent.IsAutomodeAvailable || !_hudComponent.IsAutomodeUnlocked() || Stage.World.TemporaryCache.GetData("AutoReplay", false);

            // These controls are registered as exception targets with the tutorial bridge,
            // alongside the generic alert from Root.
            TutorialBridgeRef.RegisterExceptionTarget(btn_debug);
            TutorialBridgeRef.RegisterExceptionTarget(btn_activeFPS);
            TutorialBridgeRef.RegisterExceptionTarget(btn_skipTransition);
            TutorialBridgeRef.RegisterExceptionTarget(mc_cancelZone);
            TutorialBridgeRef.RegisterExceptionTarget(mc_AILockZone);
            TutorialBridgeRef.RegisterExceptionTarget(Root.GetControl<GenericAlert>());
            
            // Only the move button is registered with an offset (-65, 135). The other targets use
            // the helper's defaults.
            RegisterTutorialTarget("hud_btn_move", btn_move, -65, 135);
            RegisterTutorialTarget("hud_btn_attack", btn_attack);
            RegisterTutorialTarget("hud_btn_skill1", btn_skill1);
            RegisterTutorialTarget("hud_btn_skill2", btn_skill2);
            RegisterTutorialTarget("hud_btn_skill3", btn_skill3);

            if (btn_skill4 != null)
            {
                RegisterTutorialTarget("hud_btn_revive", btn_skill4);
            }

            if (btn_skill5 != null)
            {
                RegisterTutorialTarget("hud_btn_skill5", btn_skill5);
            }

            RegisterTutorialTarget("hud_btn_pause", btn_pause);
            RegisterTutorialTarget("hud_btn_tactical", btn_tacticalMode);
            RegisterTutorialTarget("hud_btn_autoMode", btn_autoMode);
            RegisterTutorialTarget("hud_btn_slow", btn_slowMode);
            RegisterTutorialTarget("hud_list_champion", list_champions);
            RegisterTutorialTarget("hud_btn_potion", btn_potion);

            // On WinRT, pressing and releasing the key mapped to SETTINGS calls the show-hint
            // handlers.
            if (Ixtarex.Engine.PlatformId.WINRT == Ixtarex.Engine.GameApplication.Instance.PlatformId)
            {
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().AddKeyPressListener(OnKeyPressShowHint, KeyMapHelper.GetKey(KBFUNC.SETTINGS));
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().AddKeyReleaseListener(OnKeyReleaseShowHint, KeyMapHelper.GetKey(KBFUNC.SETTINGS));
            }
            // In gamepad mode the cursor is hidden when the HUD starts.
            if (ControlModeManager.IsGamePadMode())
            {
                InputManager.ShowCursor(false);
            }

          #region MinimapData
            // The touch-map sprite goes onto Stage rather than into the HUD. Its alpha of 0.001
            // keeps it nearly invisible.
            mc_touchMap = new Sprite { Name = "mc_touchMap", Alpha = 0.001f };
            Stage.AddChild(mc_touchMap);

            mc_mapBlocker = Draw.DrawRectangle(UserInterface.Config.Global.Master, 0);
            mc_mapBlocker.Name = "blocker";
            mc_touchMap.AddChild(mc_mapBlocker);

            // The blocker is resized to fill the whole stage, not just the master rectangle it was
            // drawn with.
            PositionUtilities.SetFullScreen(mc_mapBlocker, Stage);

            // Anchoring is refreshed here in every mode except MOBA.
            if (_gameMode != GameMode.MOBA)
            {
                RefreshAnchoring();
            }

            // Each interactive control is registered with the touch map. The potion button is
            // added only when a mode-specific step created it.
            RegisterTouchMapTarget(btn_move);
            RegisterTouchMapTarget(btn_attack);
            RegisterTouchMapTarget(btn_skill1);
            RegisterTouchMapTarget(btn_skill2);
            RegisterTouchMapTarget(btn_skill3);

            if (btn_skill4 != null)
            {
                RegisterTouchMapTarget(btn_skill4);
            }

            if (btn_skill5 != null)
            {
                RegisterTouchMapTarget(btn_skill5);
            }

            RegisterTouchMapTarget(btn_pause);
            RegisterTouchMapTarget(btn_tacticalMode);
            RegisterTouchMapTarget(btn_autoMode);
            RegisterTouchMapTarget(btn_slowMode);
            RegisterTouchMapTarget(btn_speed);
         
            if (btn_potion != null)
            {
                RegisterTouchMapTarget(btn_potion);
            }
            RegisterTouchMapTarget(mc_cancelZone);

            // The WinRT layout is chosen by precedence: gamepad first, then keyboard support, then
            // touch. Touch is the only layout that keeps the move joystick visible.
            if (Ixtarex.Engine.PlatformId.WINRT == Ixtarex.Engine.GameApplication.Instance.PlatformId)
            {
                SetupHint();

                if (ControlModeManager.IsGamePadMode())
                {
                    btn_move.Visible = false;
                    HintMenuKeyboard.toggleHint = "True";
                }
                else if (RootManager.IsKeyboardSupport)
                {
                    btn_move.Visible = false;
                    SetControlModeKeyboard();
                }
                else
                {
                    btn_move.Visible = true;
                    HintMenuKeyboard.toggleHint = "False";
                    // Without a gamepad or keyboard, the touch layout shows the joystick, turns
                    // the hint off and resets to the default control mode.
                    ControlModeManager.ControlMode_Default();
                }
                // The hint is refreshed after whichever branch ran, so it matches the control mode
                // just chosen.
                RefreshKeyboardHint();
            }
          #endregion
        }

        #endregion
    }
}
