/*
 * Styles the HUD timer, drives tactical mode and the pause/slow/normal speed buttons, and routes
 * touch, keyboard, joystick and gamepad input for champion portraits and skill buttons. Tactical
 * mode is entered through EnableTacticalMode, which pushes a PAUSE_MENU sound snapshot, subscribes
 * OnTacticalModeDisabled and registers the three speed buttons and the AI lock zone as touch map
 * targets; the disabled handler pops the snapshot, resumes the world, restores speed 1 and
 * unsubscribes. The speed buttons built by CreateSpeedButtons map index 0, 1 and 2 to pause, half
 * speed and normal speed in SpeedBtnsSelectHandler, which touch, number keys and the gamepad all
 * reach. HasBeenPaused is the shared flag that keeps snapshot pushes and pops, and world pause and
 * resume, paired across these paths.
 */
using Game;
using Game.KeyMapping;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using GameComp = Game;
using HUDKeyHintManager = UserInterface.Utilities.HintIconManager;

namespace UserInterface.Menus.HUD {
    // Loads the HUD components
    public partial class HUD : MenuBase, IFastAccess {
        /// <summary>
        /// Restyles and repositions tf_timer only for Arena and HORDE_MODE levels; any other level
        /// type leaves the timer untouched. The Arena branch also adds two decorative swoosh
        /// bitmaps to mc_interfaceHolder on each call.
        /// </summary>
        protected virtual void ModifyTimer() {
            // modify arena timer, this should be in derived class but for now its easier to just add the if block here
            if (UserInterface.Bridges.Gameplay.GameplayBridge.LevelType == LevelType.Arena) {
                // Clearing the delimiter and default shadow lets the large Arena font use its own
                // light blue shadow filter instead of the standard timer look.
                this.tf_timer.Delimiter = null;
                this.tf_timer.Textfield.UseDefaultShadow = false;
                this.tf_timer.Textfield.Width = 500;
                this.tf_timer.Textfield.FontName = "BebasNeue";
                this.tf_timer.Textfield.FontSize = 80;
                this.tf_timer.Textfield.TextColor = 0xCADEFE;
                this.tf_timer.Textfield.Filters = Config.TextColors.LightBlueShadowLarge;
                this.tf_timer.Textfield.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.AST_noAntiSpill;
                this.tf_timer.Textfield.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;

                // determine timer coordinate out here based on whether iPad/iPhone or native res is being run
                if ((Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.IOS && Root.IsWiderThanMaster) || Root.IsDeviceIphoneX) {
                    // Wide iOS screens and iPhone X shift the timer further left of centre (-310
                    // and -370) than the -170 used on other displays.
                    this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.HAnchorType.Center, Root.IsDeviceIphoneX ? -370 : -310);
                }
                else {
                    this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.HAnchorType.Center, -170);
                }
                this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.VAnchorType.Top, 30);
                // _arenaTimer is divided by 1000 to turn milliseconds into seconds. The text is
                // set before the swooshes are placed so TextWidth reflects the formatted time.
                this.tf_timer.Textfield.Text = UserInterface.Utilities.TextUtilities.FormatTime(Ixtarex.Engine.Time.FromSeconds(_arenaTimer / 1000f), true, true);

                // right swoosh (small swoosh on top of arena timer)
                BitmapBase rSwoosh = new BitmapBase(Assets.menuMoba.moba_queuePopup_timer);
                rSwoosh.Name = "mc_timerDecoRight";
                // Places the swoosh at the right edge of the centred text: with a 500 wide field
                // and 200 wide text, (500 - 200) / 2 = 150, so X = timer X + 500 - 150 = timer X +
                // 350.
                rSwoosh.X = this.tf_timer.X + this.tf_timer.Textfield.Width - ((this.tf_timer.Textfield.Width - this.tf_timer.Textfield.TextWidth) / 2);
                rSwoosh.Y = this.tf_timer.Y + 70f;
                rSwoosh.ScaleX = .5f;
                // A negative ScaleY flips the bitmap vertically; both swooshes sit 70 below the
                // timer's top.
                rSwoosh.ScaleY = -1f;
                mc_interfaceHolder.AddChild(rSwoosh);

                // left swoosh (small swoosh on top of arena timer)
                BitmapBase lSwoosh = new BitmapBase(Assets.menuMoba.moba_queuePopup_timer);
                lSwoosh.Name = "mc_timerDecoLeft";
                // Mirrors the right swoosh: with the same numbers the left edge of the text is
                // timer X + 150.
                lSwoosh.X = this.tf_timer.X + ((this.tf_timer.Textfield.Width - this.tf_timer.Textfield.TextWidth) / 2);
                lSwoosh.Y = this.tf_timer.Y + 70f;
                // Negative ScaleX mirrors this swoosh horizontally so the pair faces outwards at
                // half width.
                lSwoosh.ScaleX = -.5f;
                lSwoosh.ScaleY = -1f;
                mc_interfaceHolder.AddChild(lSwoosh);
            }

            // modify horde timer placement
            if (UserInterface.Bridges.Gameplay.GameplayBridge.LevelType == LevelType.HORDE_MODE) {
                this.tf_timer.Textfield.UseDefaultShadow = false;
                this.tf_timer.Textfield.Filters = Config.TextColors.BasicShadow;

                // determine timer coordinate out here based on whether iPad/iPhone or native res is being run
                if ((Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.IOS && Root.IsWiderThanMaster) || Root.IsDeviceIphoneX) {
                    // Horde uses smaller shifts (-160 wide iOS, -195 iPhone X, 0 elsewhere) and
                    // sits 7 from the top instead of Arena's 30.
                    this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.HAnchorType.Center, Root.IsDeviceIphoneX ? -195 : -160);
                }
                else {
                    this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.HAnchorType.Center, 0);
                }
                this.tf_timer.Anchor(Ixtarex.Engine.UI.Controls.Control.VAnchorType.Top, 7);
            }
        }

        // I use private methods here so the instance of these event handlers remain the object when
        // adding or removing the Delegate to .

        private void InitKillCounterComponent(object param) {
            (param as IKillCounter).OnKillCounterChanged();
        }

        /// <summary>
        /// Casts the parameter to IDefendMonitor and tells it to refresh; a parameter of another
        /// type yields null and the call throws.
        /// </summary>
        private void InitDefendMonitorComponent(object param) {
            (param as IDefendMonitor).OnDefendMonitorChanged();
        }

        /// <summary>
        /// Does nothing if the HUD is not attached to a Root and Stage. Otherwise pauses sound,
        /// marks the HUD paused and selects the OFF speed button when the component reports that
        /// tactical mode was entered.
        /// </summary>
        private void EnableTacticalMode(object param) {
            if (Root == null || Stage == null) return;
            btn_tacticalMode.MouseEnabled = true;

            // always pass in /PAUSE_MENU/ unless you specifically need a different one
            Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");
            // Setting HasBeenPaused here lets a later SLOW or NORMAL selection pop this same
            // snapshot and resume the world.
            HasBeenPaused = true;
            if (_tacticalModeComponent.EnterTacticalMode()) {
                list_speedBtns.SelectedIndex = 0;
            }

            // Paired with the unsubscribe in OnTacticalModeDisabled, so each enable adds exactly
            // one handler as long as each disable event fires.
            _tacticalModeComponent.TacticalModeDisabledEvent += OnTacticalModeDisabled;

            // Hide the auto attack when enabling tactical mode.
            var skillBtn = GetSkillButton(GameComp.SkillComponent.SkillHudPositionId.AUTO_ATTACK);
            skillBtn.HideAutoAttackUsed();

            // Refreshes the tactical display after the component state, the selected speed button
            // and the auto attack have changed.
            this.RefreshTacticalDisplay();

            // register touch map targets (on speed buttons and AI lock zone)
            this.RegisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(0) as InteractiveObject);
            this.RegisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(1) as InteractiveObject);
            this.RegisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(2) as InteractiveObject);
            this.RegisterTouchMapTarget(this.mc_AILockZone);
        }


        /// <summary>
        /// Exits tactical mode in the component and removes the touch map targets that
        /// EnableTacticalMode registered; sound, world resume and speed reset happen in
        /// OnTacticalModeDisabled.
        /// </summary>
        private void DisableTacticalMode() {
            _tacticalModeComponent.ExitTacticalMode();

            // remove the touch map targets
            this.UnregisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(0) as InteractiveObject);
            this.UnregisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(1) as InteractiveObject);
            this.UnregisterTouchMapTarget(this.list_speedBtns.GetItemByDataIndex(2) as InteractiveObject);
            this.UnregisterTouchMapTarget(this.mc_AILockZone);
        }

        /// <summary>
        /// Returns true when any champion portrait shows less than full health (HealthPercent below
        /// 1); with no portraits it returns false.
        /// </summary>
        private bool CheckSomeoneWounded() {
            bool someoneWounded = false;
            for (int i = 0; i < list_champions.ItemCount; i++) {
                HUDChampionPortrait portrait = list_champions.GetItemByDataIndex(i) as HUDChampionPortrait;
                someoneWounded = someoneWounded || portrait.HealthPercent < 1;
            }
            return someoneWounded;
        }

        /// <summary>
        /// Reverses EnableTacticalMode: pops the PAUSE_MENU snapshot, resumes the world and clears
        /// HasBeenPaused.
        /// </summary>
        private void OnTacticalModeDisabled(object sender, EventArgs e) {
            Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");
            this.Stage.World.ResumeGame();
            HasBeenPaused = false;

            // Return speed in case it was last on "SLOW mode".
            Root.Stage.World.GetGlobalComponent<Game.GameSpeedComponent>().BaseSpeed = 1.0f;

            // Removing the handler keeps the next EnableTacticalMode from subscribing it a second
            // time and running this reset twice.
            _tacticalModeComponent.TacticalModeDisabledEvent -= OnTacticalModeDisabled;

            RefreshTacticalDisplay();
        }

        /// <summary>
        /// Touch entry point for the speed list; it forwards the item index to the integer overload
        /// unless a skill button is being held.
        /// </summary>
        private void SpeedBtnsSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) {
            if (HoldedButtons.Exists(x => x is HUDSkillButton)) {
                // Selecting another button while keeping a skill button pressed.
                return;
            }

            SpeedBtnsSelectHandler(e.ItemIndex);
        }

        /// <summary>
        /// Shared by touch, number keys and gamepad. Index 0 pauses and returns early; 1 and 2 set
        /// base speed 0.5 or 1 and then resume the world if an earlier pause is still recorded.
        /// </summary>
        private void SpeedBtnsSelectHandler(int itemIndex) {
            // Checks if there is other menus opened in order to not allow this button to get
            // the focus
            MenuBase focusedMenu = Root.GetFocusedMenu();
            // The focus check runs only when a popup is on the popup layer; the throbber and
            // tutorial checks are therefore skipped when that layer is empty.
            if (Root.LayerPopUps.NumChildren >= 1) {
                string lastInsertedMenuName = Root.LayerPopUps.Children[Root.LayerPopUps.NumChildren - 1].Name;
                if (focusedMenu.Name.Equals(lastInsertedMenuName) || (Root.GetControl<UserInterface.Controls.Throbber.Throbber>()?.Shown ?? false) || (Root.GetBridge<TutorialBridge>()?.IsTutorialRunning ?? false)) {
                    // FOCUS ACQUIRED BY OTHER MENU
                    return;
                }
            }

            // Focus not acquired by other menus and can continue to change the GameSpeed

            for (int i = 0; i < list_speedBtns.ItemCount; ++i) {
                // Looks up the glow child by the name CreateSpeedButtons gave it; in gamepad mode
                // only the selected index keeps its glow visible.
                DisplayObject glow = (list_speedBtns.GetItemByDataIndex(i) as UserInterface.Controls.CommonButtons.SimpleButton).Content.GetChildByName("mc_tacticalGlow");

                if (GameComp.ControlModeManager.IsGamePadMode()) {
                    if (glow != null) {
                        glow.Visible = i == itemIndex;
                    }
                }
            }

            switch (itemIndex) {
                case 0: // OFF
                    // OFF pushes the sound snapshot, pauses the world and stops the portraits'
                    // danger tweens, then returns so the resume block below is not reached.
                    Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");
                    this.Stage.World.PauseGame();
                    this.HasBeenPaused = true;
                    _tacticalModeComponent?.PauseInTacticalMode();
                    for (int i = 0; i < list_champions.ItemCount; ++i) {
                        (list_champions.GetItemByDataIndex(i) as HUDChampionPortrait).KillInDangerTweens();
                    }
                    return;

                case 1: // SLOW
                    // Half speed; living portraits refresh their health bars with the default
                    // argument, while NORMAL passes false.
                    Root.Stage.World.GetGlobalComponent<GameComp.GameSpeedComponent>().BaseSpeed = 0.5f;
                    tf_timer.ResumeTimer();
                    for (int i = 0; i < list_champions.ItemCount; ++i) {
                        HUDChampionPortrait portrait = list_champions.GetItemByDataIndex(i) as HUDChampionPortrait;
                        if (portrait.IsAlive) {
                            portrait.RefreshHealthBarDisplay();
                        }
                    }
                    break;

                case 2: // NORMAL
                    Root.Stage.World.GetGlobalComponent<GameComp.GameSpeedComponent>().BaseSpeed = 1f;
                    tf_timer.ResumeTimer();
                    for (int i = 0; i < list_champions.ItemCount; ++i) {
                        HUDChampionPortrait portrait = list_champions.GetItemByDataIndex(i) as HUDChampionPortrait;
                        if (portrait.IsAlive) {
                            portrait.RefreshHealthBarDisplay(false);
                        }
                    }
                    break;
            }

            // Only runs after a pause from OFF or from EnableTacticalMode, so each PAUSE_MENU push
            // is matched by one pop here.
            if (this.HasBeenPaused) {
                Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");
                this.Stage.World.ResumeGame();
                this.HasBeenPaused = false;
                tf_timer.ResumeTimer();
                _tacticalModeComponent?.PlayInTacticalMode();
            }
        }

        /// <summary>
        /// Number key shortcuts: 4 selects OFF, 9 selects NORMAL, 3 toggles auto mode and 6 shows
        /// an error popup; SLOW has no key here.
        /// </summary>
        private void OnKeyPress(Ixtarex.Engine.Keyboard.Key key) {
            if (key == Ixtarex.Engine.Keyboard.Key.NUMBER_4) {
                this.SpeedBtnsSelectHandler(0);
            } else if (key == Ixtarex.Engine.Keyboard.Key.NUMBER_9) {
                this.SpeedBtnsSelectHandler(2);
            } else if (key == Ixtarex.Engine.Keyboard.Key.NUMBER_3) {
                ToggleAutomode();
            } else if (key == Ixtarex.Engine.Keyboard.Key.NUMBER_6) {
                _hudComponent.OnShowErrorPopup("Test", "Let's see if we can get around this damn touchmap", true, new List<GameComp.HudComponent.ButtonAction>(), null, true);
            }
        }

        /// <summary>
        /// Adapts the HudComponent key event to OnKeyPress.
        /// </summary>
        private void KeyPressHandler(object sender, GameComp.HudComponent.KeyPressEventArgs key) {
            OnKeyPress(key.key);
        }

        /// <summary>
        /// Sets the keyboard Button hints on the all the HUD portraits.
        /// For now this is only applicable to the target lock.
        /// </summary>
        /// <param name="item">Display item for with the binding hint icon will be set.</param>
        /// <param name="itemIndex">Index of the portrait in the list</param>
        private void SetKeyboardHintIDPortrait(HUDChampionPortrait item, int itemIndex) {
            // Looks up the name of the source bound to FOCUS_TARGET; any name containing "D" is
            // shown as "D-Pad".
            GPFUNC gpFunc = GPFUNC.FOCUS_TARGET;
            string keyID = Game.KeyMapping.KeyMapHelper.GetSourceName(gpFunc);
            keyID = keyID.Contains("D") ? "D-Pad" : keyID;
            // Attaches the hint at offset (-2, 1) at 0.4 scale, passing whether gamepad mode is
            // active.
            HUDKeyHintManager.AddHintIcon(item, -2, 1, .4f, .4f, keyID, GameComp.ControlModeManager.IsGamePadMode());
        }

        /// <summary>
        /// Ignored while a skill button is held. Pauses when neither the world nor the HUD is
        /// paused, or when tactical mode is on and the HUD already paused itself.
        /// </summary>
        private void PauseTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            if (HoldedButtons.Exists(x => x is HUDSkillButton)) {
                // Selecting another button while keeping a skill button pressed.
                return;
            }
            if ((!Stage.World.Paused && !HasBeenPaused) || (IsTacticalModeOn && HasBeenPaused)) {
                Pause();
            }
        }

        /// <summary>
        /// Forwards the movement joystick's ratio and drag state to the gamepad component.
        /// </summary>
        private void MoveJoystickMoveHandler(object sender, JoystickEventArgs e) {
            _gamepadComponent.UpdateJoystickButton(e.Ratio, e.IsDragging);
        }

        /// <summary>
        /// Skips the update while HudComponent reports that skills may not be refreshed.
        /// </summary>
        protected void SkillJoystickChangeHandler(object sender, JoystickEventArgs e) {
            if (!_hudComponent.ShouldUpdateSkills()) {
                // When trying to update the UI for skills, make sure no skills are currently being updated
                // Otherwise, there is a high chance a skill is no longer available, causing a AccessViolationException
                return;
            }

            HUDSkillButton button = (HUDSkillButton)sender;
            // Only buttons other than MOD0, MOD1 and MOD2 report cancel and AI lock zones; the MOD
            // buttons always clear both flags.
            if (button.SkillButtonId != GameComp.HudGamepadComponent.HudSkillButtonId.MOD0 && button.SkillButtonId != GameComp.HudGamepadComponent.HudSkillButtonId.MOD1 && button.SkillButtonId != GameComp.HudGamepadComponent.HudSkillButtonId.MOD2) {
                _gamepadComponent.IsInCancelZone = button.IsCancelling;
                _gamepadComponent.IsInLockZone = e.IsAILocked;
            } else {
                _gamepadComponent.IsInCancelZone = false;
                _gamepadComponent.IsInLockZone = false;
            }

            // The zone flags are set first so this update sees the current cancel and lock state.
            _gamepadComponent.UpdateSkillButton(button.SkillButtonId, e.Ratio, e.IsDragging, e.IsDisabled);

            if (e.Type == UserInterface.Menus.HUD.Controls.JoystickEventArgs.JoystickEventType.CANCEL_RELEASE) {
                TutorialBridgeRef.DispatchAction("menu_hud_action_skillCancel");
            }
        }

        /// <summary>
        /// Shows a detail panel for the sending skill button, replacing any panel already shown, or
        /// removes the panel when the event says hide.
        /// </summary>
        protected void DisplaySkillDetailHandler(object sender, HUDSkillDetailEventArgs e) {
            HUDSkillButton skillBtn = sender as HUDSkillButton;

            if (e.Show) {
                TutorialBridgeRef.DispatchEnterView("menu_hud_skillDetail", true);
                if (mc_skillDetail != null) {
                    this.RemoveChild(mc_skillDetail);
                }

                mc_skillDetail = new HUDSkillDetail(skillBtn.SkillData);
                mc_skillDetail.Name = "mc_skillDetail";
                mc_skillDetail.Multitouch = InteractiveObject.MultitouchMode.NATIVE_GESTURES;
                mc_skillDetail.MouseChildren = false;
                // Mouse input is turned off so the panel does not intercept touches meant for the
                // buttons under it.
                mc_skillDetail.MouseEnabled = false;

                var mainCharacterHudInterfaceComponent = Stage.World.EnumerateActiveComponents<Game.MainCharacterHudInterfaceComponent>().FirstOrDefault();
                // The level comes from the first active MainCharacterHudInterfaceComponent; with
                // none active this call throws.
                mc_skillDetail.Level = mainCharacterHudInterfaceComponent.GetSkillLevel(skillBtn.SkillData.SkillID);
                // Description lookup order: the cached _skillDescMap entry, then the localized
                // string filled with skill constants, then the plain localized string. A null
                // DescriptionLocId is looked up as an empty string.
                if (_skillDescMap.ContainsKey(skillBtn.SkillData.DescriptionLocId ?? "")) {
                    mc_skillDetail.SkillDescription = _skillDescMap[skillBtn.SkillData.DescriptionLocId];
                } else {
                    var skillConstants = mainCharacterHudInterfaceComponent.GetSkillConstants(skillBtn.SkillData.SkillID);
                    if (skillConstants != null && skillConstants.Count > 0) {
                        mc_skillDetail.SkillDescription = UserInterface.Managers.LocalizationManager.ParseStringID(skillBtn.SkillData.DescriptionLocId ?? "", skillConstants);
                    }
                    else {
                        mc_skillDetail.SkillDescription = UserInterface.Managers.LocalizationManager.FromStringID(skillBtn.SkillData.DescriptionLocId ?? "");
                    }
                }

                // Puts the panel left of the button with an 80 gap and its bottom edge at the
                // button's top.
                mc_skillDetail.X = skillBtn.X - mc_skillDetail.Width - 80;
                mc_skillDetail.Y = skillBtn.Y - mc_skillDetail.Height;

                this.AddChild(mc_skillDetail);
            } else if (mc_skillDetail != null) {
                // Hiding does nothing when no panel exists, so DispatchExitView is sent only for a
                // shown panel.
                TutorialBridgeRef.DispatchExitView("menu_hud_skillDetail");
                this.RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }
        }

        /// <summary>
        /// Builds one hero portrait at 0.65 scale, stacked 132 apart from Y 44: index 2 gives 2 *
        /// 132 + 44 = 308.
        /// </summary>
        protected virtual Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateListHeroesItem(int itemIndex, params object[] args) {
            HUDChampionPortrait itemToAdd = new HUDChampionPortrait();
            itemToAdd.Name = "mc_hero_" + itemIndex;
            itemToAdd.X = 0;
            itemToAdd.Y = itemIndex * 132 + 44;
            itemToAdd.ScaleX = itemToAdd.ScaleY = 0.65f;
            itemToAdd.Multitouch = Ixtarex.Engine.UI.Flash.Display.InteractiveObject.MultitouchMode.NATIVE_GESTURES;
            itemToAdd.GameMode = _gameMode;
            itemToAdd.SfxTouchEnd = null;

            list_champions.AddChild(itemToAdd);
            list_champions.UpdateLayout();

            // Keyboard hints are added only on the Microsoft platform and outside Training mode.
            if (_gameMode != GameMode.Training && Ixtarex.Engine.GameApplication.Instance.PlatformId == Ixtarex.Engine.PlatformId.MICROSOFT) {
                this.SetKeyboardHintIDPortrait(itemToAdd, itemIndex);
            }

            return itemToAdd;
        }

        /// <summary>
        /// Builds one opponent portrait at 0.6 scale, stacked 122 apart from Y 44: index 2 gives 44
        /// + 2 * 122 = 288. IsOpponent marks it for the opponent list.
        /// </summary>
        protected virtual Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateListOpponentItem(int itemIndex, params object[] args) {
            HUDChampionPortrait itemToAdd = new HUDChampionPortrait();
            itemToAdd.Name = "mc_hero_" + itemIndex;
            itemToAdd.X = 0;
            itemToAdd.Y = 44 + itemIndex * 122;
            itemToAdd.ScaleX = itemToAdd.ScaleY = 0.6f;
            itemToAdd.Multitouch = Ixtarex.Engine.UI.Flash.Display.InteractiveObject.MultitouchMode.NATIVE_GESTURES;
            itemToAdd.GameMode = _gameMode;
            itemToAdd.SfxTouchEnd = null;
            itemToAdd.IsOpponent = true;
            
            list_opponents.AddChild(itemToAdd);
            list_opponents.UpdateLayout();
            return itemToAdd;
        }

        /// <summary>
        /// Switches the controlled character to the touched portrait, unless a skill button is
        /// held.
        /// </summary>
        protected virtual void ChampionsItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) {
            if (HoldedButtons.Exists(x => x is HUDSkillButton)) {
                // Selecting another button while keeping a skill button pressed.
                return;
            }

            HUDChampionPortrait portrait = (HUDChampionPortrait)e.DisplayItem;
            _gamepadComponent.OnSwitchCharacter(portrait.CharacterSpawnInfo);

            // During a tutorial an open skill detail panel is closed when switching characters.
            if (Root.GetBridge<TutorialBridge>().IsTutorialRunning && mc_skillDetail != null) {
                // Hide the skill detail in the middle of tutorial
                TutorialBridgeRef.DispatchExitView("menu_hud_skillDetail");
                this.RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }
        }

        /// <summary>
        /// Focuses the health bars on the touched opponent's CharacterComponent, unless a skill
        /// button is held.
        /// </summary>
        protected virtual void OpponentsItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) {
            if (HoldedButtons.Exists(x => x is HUDSkillButton)) {
                // Selecting another button while keeping a skill button pressed.
                return;
            }

            HUDChampionPortrait portrait = (HUDChampionPortrait)e.DisplayItem;
            _healthBarsComponent.FocusTarget(portrait.GameObject.GetComponent<Game.CharacterComponent>());
        }

        /// <summary>
        /// Builds one speed button spaced 100 apart on X; index 0 shows the off icon, 1 the "x0.5"
        /// text and 2 the on icon, matching the OFF, SLOW and NORMAL cases in
        /// SpeedBtnsSelectHandler.
        /// </summary>
        private DisplayObject CreateSpeedButtons(int itemIndex, params object[] args) {
            UserInterface.Controls.CommonButtons.SimpleButton itemToAdd = new UserInterface.Controls.CommonButtons.SimpleButton(Assets.menuHUD.hud_tacticalMode_frame);
            itemToAdd.Name = "mc_speedBtn_" + itemIndex;
            itemToAdd.X = itemIndex * 100;

            BitmapBase glowMC = new BitmapBase(Assets.menuHUD.hud_tacticalMode_glow);
            // This name is what SpeedBtnsSelectHandler searches for to toggle the glow.
            glowMC.Name = "mc_tacticalGlow";
            glowMC.X = -36;
            glowMC.Y = -37;
            itemToAdd.Content.AddChild(glowMC);

            // icon is the arrows, icons, and x0.5 text
            BitmapBase icon = new BitmapBase();
            icon.Name = "mc_icon";

            switch (itemIndex) {
                case 0:
                    icon.Img = Assets.menuHUD.hud_automod_off;
                    icon.X = 35.5f;
                    icon.Y = 35;
                    itemToAdd.Content.AddChild(icon);
                    break;

                case 1:
                    // For index 1 the icon bitmap is not added; the button shows this text field
                    // instead.
                    TextBase tfHalf = new TextBase();
                    tfHalf.Name = "tf_half";
                    tfHalf.Width = 60;
                    tfHalf.Text = "x0.5";
                    tfHalf.X = 23;
                    tfHalf.Y = 50;
                    tfHalf.IsUpperCase = false;
                    itemToAdd.Content.AddChild(tfHalf);
                    break;

                case 2:
                    icon.Img = Assets.menuHUD.hud_automod_on;
                    icon.X = 37;
                    icon.Y = 34;
                    itemToAdd.Content.AddChild(icon);
                    break;
                default:
                    break;
            }

            // Every speed button gets a hint icon at offset (0, -30) at 0.4 scale.
            HUDKeyHintManager.AddHintIcon(itemToAdd, 0, -30, .4f, .4f, "", true);

            return itemToAdd;
        }

        #region Gamepad handlers

        /// <summary>
        /// A value of 1 means the key is down. On release, when the speed list is touchable,
        /// speedMode cycles 0, 1, 2: from 2 it becomes 3 % 3 = 0, selecting OFF.
        /// </summary>
        private void SpeedGamepadKeyEndHandler(object sender, int inputSrc, float value) {
            bool isKeyPressed = (value == 1.0F);

            if (Managers.InputBindingHelper.CanTouchable(this.list_speedBtns) && !isKeyPressed) {
                // Speed Mode  button
                this.speedMode = ++this.speedMode % 3;
                this.SpeedBtnsSelectHandler(this.speedMode);
                return;
            }

            // Slow Mode
            if (Managers.InputBindingHelper.CanTouchable(this.btn_slowMode)) {
                Managers.MouseBindingHelper.SimulateMousePress(this.btn_slowMode, isKeyPressed);
            }
        }

        /// <summary>
        /// Online games use the default control mode; every other mode uses touch control.
        /// </summary>
        private void SetControlModeKeyboard() {
            // Set control mode for keyboard
            if (_gameMode == GameMode.Online) {
                GameComp.ControlModeManager.ControlMode_Default();
            } else {
                GameComp.ControlModeManager.ControlMode_Touch();
            }
        }

        #endregion Gamepad handlers
    }
}
