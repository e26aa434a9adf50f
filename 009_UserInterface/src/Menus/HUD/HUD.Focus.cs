/*
 * Drives the battle HUD's focus lifecycle and reacts to game-state events. OnPush resets the match
 * timer, picks the FPS-recording name from local storage and chooses the control mode. OnFocusIn
 * re-enables multitouch, restores button visibility, registers touch-map targets and runs one-time
 * data setup behind IsDataUpToDate; OnFocusOut undoes the multitouch and touch-map changes.
 * UnregisterFocusedListeners detaches the handlers, removes platform key bindings and kills the
 * buff tick tweens. The remaining handlers push potion, defend-monitor, chase-bar, kill-counter
 * and buff data into their HUD widgets.
 */
using Game;
using Game.KeyMapping;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using static Ixtarex.Engine.Keyboard;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase
    {
        /// <summary>
        /// Runs the base cleanup first, then detaches this HUD's handlers. btn_skill4, btn_skill5
        /// and btn_potion are null-checked because those controls can be absent.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // Releases the move handle and cancels skill buttons so that a press still in progress
            // does not stay held after the HUD loses focus.
            btn_move.ReleaseHandle();
            btn_skill1.CancelAndRelease(true);
            btn_skill2.CancelAndRelease(true);
            btn_skill3.CancelAndRelease(true);
            btn_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;
            btn_debug.TouchEnd -= DebugTouchEndHandler;
            btn_activeFPS.TouchEnd -= ActiveFPSTouchEndHandler;
            btn_onlineDisconnect.TouchEnd -= OnlineDisconnectTouchEndHandler;
            btn_autoMode.TouchEnd -= AutoModeTouchEndHandler;
            btn_slowMode.TouchEnd -= SlowModeTouchEndHandler;
            btn_speed.TouchEnd -= SpeedTouchEndHandler;
            btn_tacticalMode.TouchEnd -= TacticalModeTouchEndHandler;
            list_speedBtns.ItemSelect -= SpeedBtnsSelectHandler;
            btn_pause.TouchEnd -= PauseTouchEndHandler;
            btn_attack.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill1.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill2.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill3.JoystickChange -= SkillJoystickChangeHandler;
            btn_attack.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill1.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill2.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill3.DisplaySkillDetail -= DisplaySkillDetailHandler;
            if (btn_skill4 != null)
            {
                btn_skill4.JoystickChange -= SkillJoystickChangeHandler;
                btn_skill4.DisplaySkillDetail -= DisplaySkillDetailHandler;
            }
            if (btn_skill5 != null)
            {
                btn_skill5.JoystickChange -= SkillJoystickChangeHandler;
                btn_skill5.DisplaySkillDetail -= DisplaySkillDetailHandler;
            }
            Stage.TouchBegin -= StageTouchBeginHandler;
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;
            list_champions.ItemTouchEnd -= ChampionsItemTouchEndHandler;
            list_opponents.ItemTouchEnd -= OpponentsItemTouchEndHandler;
            if (btn_potion != null)
            {
                btn_potion.TouchEnd -= PotionTouchEndHandler;
            }
            _hudComponent.CharacterIntroEvent -= CharacterIntroEventHandler;
            TutorialBridgeRef.TutorialBegin -= TutorialBegunHandler;
            TutorialBridgeRef.TutorialIngameBegin -= TutorialStepBegunHandler;
            Root.GlobalEventDispatcher.OnGenericAlertShow -= GenericAlertShowHandler;
            Root.GlobalEventDispatcher.OnGenericAlertHide -= GenericAlertHideHandler;
            Root.GlobalEventDispatcher.OnThrobberShow -= ThrobberShowHandler;
            Root.GlobalEventDispatcher.OnThrobberHide -= ThrobberHideHandler;
            // Keyboard and gamepad bindings are removed only on the MODULE platform. The skill 4
            // and 5 gamepad bindings are removed only in tutorial mode.
            if (PlatformId.MODULE == GameApplication.Instance.PlatformId)
            {
                InputManager.OnHardKeyboardConnection -= OnHardKeyboardConnected;

                InputBindingHelper.UnbindKey(btn_skipTransition, Key.E);
                InputBindingHelper.UnbindKey(btn_skipTransition, InputSource.X);

                InputBindingHelper.UnbindKey(btn_autoMode, KeyMapHelper.GetKey(KBFUNC.AUTOPLAY));
                InputBindingHelper.UnbindKey(btn_autoMode, KeyMapHelper.GetSrc(GPFUNC.AUTOPLAY, DIRECTION.NONE));
                InputBindingHelper.UnbindKey(btn_tacticalMode, KeyMapHelper.GetKey(KBFUNC.KB_FUNC_TOGGLE_DEFENSE));
                InputBindingHelper.UnbindKey(btn_tacticalMode, KeyMapHelper.GetSrc(GPFUNC.TACTICAL_MODE, DIRECTION.NONE));
                if (btn_potion != null)
                {
                    InputBindingHelper.UnbindKey(btn_potion, KeyMapHelper.GetKey(KBFUNC.POTION));
                }
                if (btn_potion != null)
                {
                    InputBindingHelper.UnbindKey(btn_potion, KeyMapHelper.GetSrc(GPFUNC.POTION, DIRECTION.NONE));
                }
                InputBindingHelper.UnbindKey(btn_slowMode, KeyMapHelper.GetKey(KBFUNC.KB_FUNC_TOGGLE_SLOW_MOTION));
                InputBindingHelper.UnbindKey(btn_slowMode, KeyMapHelper.GetSrc(GPFUNC.SLOW_MOTION, DIRECTION.NONE));

                if (_gameMode == GameMode.Tutorial)
                {
                    if (btn_skill4 != null)
                    {
                        InputBindingHelper.UnbindKey(btn_skill4, KeyMapHelper.GetSrc(GPFUNC.SKILL_4, DIRECTION.NONE));
                    }
                    if (btn_skill5 != null)
                    {
                        InputBindingHelper.UnbindKey(btn_skill5, KeyMapHelper.GetSrc(GPFUNC.SKILL_5, DIRECTION.NONE));
                    }
                }
            }
            // Kill stops the periodic tick tweens, and the null-conditional calls cover the case
            // where they were never started. Nulling the fields afterwards means a killed tween is
            // not reused.
            tick_buff?.Kill();
            tick_debuffChanneling?.Kill();

            tick_buff = null;
            tick_debuffChanneling = null;
        }

        /// <summary>
        /// Resets the visible timer to zero and tells the HUD component the HUD is ready before FPS
        /// recording starts.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            tf_timer.Timer = Time.Zero;
            _hudComponent.OnHUDReady();
            LocalStorageComponent localStorage = base.Stage.World.GetGlobalComponent<LocalStorageComponent>();
            // Picks the FPS-recording name. If the "tracking_match_started" dictionary is stored,
            // its "mission" value is used, and the indexer throws if that key is missing.
            // Otherwise the name is "Arena" when the arena dictionary exists, and "Moba" in every
            // other case, including a missing LocalStorageComponent.
            Dictionary<string, string> tracking_match_started = (localStorage != null) ? localStorage.Get<Dictionary<string, string>>("tracking_match_started", null) : null;
            if (tracking_match_started != null)
            {
                HudComponent.recordFpsName = tracking_match_started["mission"];
            }
            else if (((localStorage != null) ? localStorage.Get<Dictionary<string, string>>("tracking_match_started_arena", null) : null) != null)
            {
                HudComponent.recordFpsName = "Arena";
            }
            else
            {
                HudComponent.recordFpsName = "Moba";
            }
            MenuManager.RecordFpsStart(HudComponent.recordFpsName);
            // Chooses the control mode. Gamepad mode hides the on-screen move stick and sets the
            // hint flag to "True". A supported keyboard also hides the stick and switches to
            // keyboard mode. Otherwise the stick is shown, the hint flag is set to "False" and the
            // default mode is restored. OnFocusIn repeats this block, so both paths must be
            // changed together.
            if (PlatformId.MODULE == GameApplication.Instance.PlatformId)
            {
                if (ControlModeManager.IsGamePadMode())
                {
                    btn_move.Visible = false;
                    UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "True";
                }
                else if (RootManager.IsKeyboardSupport)
                {
                    btn_move.Visible = false;
                    SetControlModeKeyboard();
                }
                else
                {
                    btn_move.Visible = true;
                    UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "False";
                    ControlModeManager.ControlMode_Default();
                }

                RefreshKeyboardHint();
            }
        }

        /// <summary>
        /// Called each time the HUD regains focus, for example after a popup closes. It rebuilds
        /// input and visibility state and performs the one-time data setup on the first call.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The chat icon is registered as a touch-map target, so touches on it are handled
            // while the HUD has focus.
            RegisterTouchMapTarget(Root.GetControl<MinimizedChat>().ChatIconAsset, false, 0);
            list_speedBtns.ItemCount = 3;
            // The world is unpaused only if the HUD was not paused explicitly, so closing a popup
            // does not resume a game the player paused.
            if (!HasBeenPaused)
            {
                Stage.World.Unpause();
            }
            // If there is no tactical component, tactical mode counts as unavailable. The button's
            // visibility and isTacticalActive both follow this flag.
            bool isTacticalAvailable = _tacticalModeComponent?.IsAvailable() ?? false;
            btn_tacticalMode.Visible = isTacticalAvailable;
            isTacticalActive = isTacticalAvailable;
            RefreshSelectedChampionState(_hudComponent.GetPlayerObject());
            RefreshAutomodeDisplay();
            RefreshTacticalDisplay();
            RefreshPauseDisplay();
            SetInterfaceVisibility();
            // EDGE multitouch on the map blocker, touch map and chat is turned on here and set
            // back to SINGLE in OnFocusOut; the two methods must stay symmetric.
            mc_mapBlocker.Multitouch = InteractiveObject.MultitouchMode.EDGE;
            mc_touchMap.Multitouch = InteractiveObject.MultitouchMode.EDGE;
            Stage.Component.MultiTouch = true;
            MinimizedChat minimizedChat = Root?.GetControl<MinimizedChat>();
            if (minimizedChat != null)
            {
                minimizedChat.Multitouch = InteractiveObject.MultitouchMode.EDGE;
            }

            // The debug button appears only when the profile allows cheat menus, and the FPS
            // button only when FPS measuring is enabled.
            btn_debug.Visible = Root.Profile.ShowCheatMenus;
            // While VideoCaptureDisplay is set, these controls get alpha 0, which hides them from
            // view without changing their Visible flag.
            btn_debug.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            btn_activeFPS.Visible = _hudComponent.IsEnableFPSMeasure();

            btn_onlineDisconnect.Visible = false;
            btn_onlineDisconnect.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            btn_autoMode.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            if (btn_skill4 != null)
            {
                btn_skill4.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            }
            if (btn_skill5 != null)
            {
                btn_skill5.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            }
            btn_pause.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            tf_timer.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            btn_skipTransition.Alpha = (RootManager.VideoCaptureDisplay ? 0 : 1);
            // The guild-war death threshold is re-read from the profile on every focus, so profile
            // changes take effect when the HUD is shown again.
            GuildWarDeathCountTreshold = GameCrmComponent.GuildwarHeroMaxDead(Root.Profile);

            ModifyTimer();
            // Everything in this block runs only until IsDataUpToDate is set. Kill counters are
            // initialized after a delay of 1000, and the defend monitor is initialized at once.
            if (!IsDataUpToDate)
            {
                if (_killCounterComponents != null)
                {
                    _killCounterComponents.ForEach(delegate (IKillCounter x)
                    {
                        Tween.DelayedCall(1000f, InitKillCounterComponent, x);
                    });
                }
                if (_defendMonitorComponent != null)
                {
                    InitDefendMonitorComponent(_defendMonitorComponent);
                }

                Root.GetBridge<SoundBridge>().StopLoadingMusic();

                List<string> currencies = Root.Profile.GetAllActiveEventCurrencies();
                foreach (string eventId in currencies)
                {
                    // Each event-currency icon request runs without being awaited and is tied to
                    // taskTokenSource's token, so the requests can be cancelled together.
                    MoreAsync.FireAndForgetTask(Root.GetBridge<PlayerProfileBridge>().GetEventCurrencyIconPathRequest(eventId, taskTokenSource.Token));
                }
                IsDataUpToDate = true;
            }

            // Clears any stale hover on the cancel zone. The touch map is shown only when no
            // tutorial is running and no popup sits on top of the stack.
            mc_cancelZone.IsOver = false;
            SetTouchMapVisibility(!TutorialBridgeRef.IsTutorialRunning && Root.PopUpStack.Top == null, "hud");

            RegisterTouchMapTarget(this.btn_debug, true, 0);
            RegisterTouchMapTarget(this.btn_onlineDisconnect, true, 0);
            RegisterTouchMapTarget(this.btn_activeFPS, true, 0);
            RegisterTouchMapTarget(this.btn_skipTransition, true, 0);
            if (PlatformId.MODULE == GameApplication.Instance.PlatformId)
            {
                if (ControlModeManager.IsGamePadMode())
                {
                    btn_move.Visible = false;
                    UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "True";
                }
                else if (RootManager.IsKeyboardSupport)
                {
                    btn_move.Visible = false;
                    SetControlModeKeyboard();
                }
                else
                {
                    btn_move.Visible = true;
                    UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "False";
                    ControlModeManager.ControlMode_Default();
                }
                RefreshKeyboardHint();
            }
        }

        /// <summary>
        /// Reverses the focus-in input changes. The chat is repositioned, multitouch returns to
        /// SINGLE, and the touch map is hidden.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            Root.GetControl<MinimizedChat>().SetPosition(false, 110f);
            Stage.Component.MultiTouch = false;
            mc_mapBlocker.Multitouch = InteractiveObject.MultitouchMode.SINGLE;
            mc_touchMap.Multitouch = InteractiveObject.MultitouchMode.SINGLE;
            MinimizedChat minimizedChat = Root?.GetControl<MinimizedChat>();
            if (minimizedChat != null)
            {
                minimizedChat.Multitouch = InteractiveObject.MultitouchMode.SINGLE;
            }
            // The skill-detail popup is hidden, detached and dropped, so a new one is created the
            // next time it is needed.
            if (mc_skillDetail != null)
            {
                mc_skillDetail.Visible = false;
                mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }
            SetTouchMapVisibility(false, "hud");
        }

        /// <summary>
        /// Removes the loading text when a multiplayer game starts. Nulling the field makes
        /// repeated calls do nothing.
        /// </summary>
        protected void OnStartMultiplayerGame(object sender, EventArgs e)
        {
            if (tf_loading != null)
            {
                tf_loading.Visible = false;
                tf_loading.Parent?.RemoveChild(tf_loading);
                tf_loading = null;
            }
        }

        /// <summary>
        /// Applies a time supplied from outside. The local countdown is paused first so it does not
        /// overwrite the value. For time = 75.5, _arenaTimer becomes 75500 and the text shows 75.5
        /// seconds formatted by FormatTime.
        /// </summary>
        private void UpdateTimer(float time)
        {
            if (!tf_timer.IsPaused)
            {
                tf_timer.PauseTimer();
            }
            
            _arenaTimer = time * 1000.0f;
            tf_timer.Textfield.Text = TextUtilities.FormatTime(Time.FromSeconds(time), true, true);
        }

        /// <summary>
        /// Opening chat is ignored while any held button is a skill button, so a skill press in
        /// progress is not interrupted. The touch map is hidden before the chat popup is pushed.
        /// </summary>
        public void OnMinimizedChatTouchEnd()
        {
            if (HoldedButtons.Exists((HUDJoystickButton x) => x is HUDSkillButton))
            {
                return;
            }
            SetTouchMapVisibility(false, "hud");
            Root.PopUpStack.Push(typeof(Menus.Chat.Chat), null);
        }

        /// <summary>
        /// Updates the crowd-control debuff bar from player health bars that are visible and
        /// showing buffs. The bar is visible only while the player has CC and health above zero.
        /// The fill scale is 1 minus the debuff progress, so progress 0.25 gives ScaleX 0.75. If
        /// several player bars match, the last one in the dictionary sets the final state.
        /// </summary>
        protected void OnRefreshDebuffsChanneling(ITween tween = null, object param = null)
        {
            foreach (KeyValuePair<GameObject, HUDHealthBar> keyValuePair in _healthBarsByGO)
            {
                HUDHealthBar healthBar = keyValuePair.Value;
                if (healthBar.CharacterRole == CharacterRole.Player && healthBar.Visible && healthBar.BuffsVisible)
                {
                    mc_debuffBar.Visible = (healthBar.HasGotCC && healthBar.Percent > 0f);
                    if (mc_debuffBar.Visible)
                    {
                        DisplayObject child = mc_debuffBar.GetChildByName("mc_debuffBarFill");
                        (mc_debuffBar.GetChildByName("mc_debuffIcon") as ImageLoaderBase).ImagePath = healthBar.GetCCDebuffIcon();
                        child.ScaleX = 1f - healthBar.GetCCDebuffProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Advances buff timers on visible health bars and champion portraits that carry at least
        /// one buff or debuff. Health bars also count legendary buffs; portraits check only the
        /// buff and debuff lists. The optional tween and param arguments let this method be used as
        /// a tween callback or called directly.
        /// </summary>
        protected virtual void OnRefreshBuffs(ITween tween = null, object param = null)
        {
            foreach (KeyValuePair<GameObject, HUDHealthBar> keyValuePair in _healthBarsByGO)
            {
                HUDHealthBar healthBar = keyValuePair.Value;
                if (healthBar.Visible && healthBar.BuffsVisible)
                {
                    if (healthBar.DebuffList.Count > 0 || healthBar.BuffList.Count > 0 || healthBar.LegendaryBuffList.Count > 0)
                    {
                        healthBar.UpdateBuffProgress();
                    }
                }
            }
            foreach (KeyValuePair<CharacterSpawnInfo, HUDChampionPortrait> keyValuePair in _portraitsByChampion)
            {
                HUDChampionPortrait portrait = keyValuePair.Value;
                if (portrait.Visible && portrait.HolderBuffs.Visible)
                {
                    if (portrait.DebuffList.Count > 0 || portrait.BuffList.Count > 0)
                    {
                        portrait.UpdateBuffProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when potions cannot be used or the button is absent. With zero HealthPotion
        /// left the cooldown flag is cleared, so an empty button never shows a cooldown; otherwise
        /// the cooldown state and the remaining seconds are copied onto the button.
        /// </summary>
        private void PotionsChangedEventHandler(object sender, EventArgs e)
        {
            if (_potionManagerComponent.CanUsePotions && btn_potion != null)
            {
                btn_potion.Quantity = _potionManagerComponent.GetCurrentPotionAmount("HealthPotion");
                if (btn_potion.Quantity > 0)
                {
                    btn_potion.IsInCooldown = _potionManagerComponent.IsInCooldown;
                    btn_potion.Cooldown = (int)_potionManagerComponent.RemainingCooldown.Seconds;
                    return;
                }
                btn_potion.IsInCooldown = false;
            }
        }

        /// <summary>
        /// Every change rewrites both counts and calls Show again.
        /// </summary>
        private void DefendMonitorChangedEventHandler(object sender, DefendMonitorChangedEventArgs e)
        {
            if (mc_crystalDefence != null)
            {
                mc_crystalDefence.TotalTargets = e.TotalNumberOfCharacters;
                mc_crystalDefence.CurrentTargets = e.NumberOfCharactersStillAlive;
                mc_crystalDefence.Show();
            }
        }

        /// <summary>
        /// Barricades are added only while the bar has none, so obstacle ratios from later events
        /// are not added a second time.
        /// </summary>
        private void PathProgressionUpdateEvent(object sender, CharacterPathProgressionEventArgs e)
        {
            if (mc_chaseBar != null)
            {
                if (mc_chaseBar.Barricades == 0)
                {
                    foreach (float ratio in e.ObstacleRatios)
                    {
                        mc_chaseBar.AddBarricade(ratio);
                    }
                    mc_chaseBar.Show();
                }
                // Only the prey mode uses the prey bar with a player marker; in other modes the bar
                // tracks only the enemy ratio.
                if (_gameMode == GameMode.Prey)
                {
                    (mc_chaseBar as HUDPreyBar).PlayerPercent = e.PlayerProgressRatio;
                }
                // The enemy ratio is applied in every mode.
                mc_chaseBar.Percent = e.EnemyProgressRatio;
            }
        }

        /// <summary>
        /// A faction that is missing or empty means the counter data is not ready yet.
        /// Initialization is then retried for the sender after a delay of 1000 and nothing is
        /// updated.
        /// </summary>
        private void KillCounterChangedHandler(object sender, KillCounterChangedEventArgs e)
        {
            if (e.Faction == null || e.Faction.CharactersInTheFaction == null || e.Faction.CharactersInTheFaction.Count() == 0)
            {
                Tween.DelayedCall(1000f, InitKillCounterComponent, sender);
                return;
            }
            if (mc_killcount != null)
            {
                // The required amount is set from any faction, but the kill count is set only from
                // player-faction events.
                mc_killcount.RequiredAmount = e.NumberOfEnemiesToKill;
                if (e.Faction.IsPlayerFaction)
                {
                    mc_killcount.KillCount = e.NumberOfEnemiesKilled;
                }
                if (!mc_killcount.Visible)
                {
                    mc_killcount.Show();
                }
            }
            if (mc_killRace != null)
            {
                if (e.Faction.IsPlayerFaction)
                {
                    // The race shows the first character of each faction as its hero. The earlier
                    // empty-faction check ensures FirstOrDefault finds an element here.
                    mc_killRace.PlayerHeroID = e.Faction.CharactersInTheFaction.FirstOrDefault<CharacterComponent>().HeroID;
                    mc_killRace.PlayerScore = e.NumberOfEnemiesKilled;
                }
                else
                {
                    mc_killRace.OpponentHeroID = e.Faction.CharactersInTheFaction.FirstOrDefault<CharacterComponent>().HeroID;
                    mc_killRace.OpponentScore = e.NumberOfEnemiesKilled;
                }
                if (!mc_killRace.Visible)
                {
                    mc_killRace.Show();
                }
            }
        }

        /// <summary>
        /// A potion is used only when it is off cooldown, at least one HealthPotion remains and
        /// CheckSomeoneWounded reports true. The sound plays before exactly one potion is spent.
        /// </summary>
        private void PotionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!_potionManagerComponent.IsInCooldown && _potionManagerComponent.GetCurrentPotionAmount("HealthPotion") >= 1 && CheckSomeoneWounded())
            {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_potion_use");
                _potionManagerComponent.SpendPotions("HealthPotion", 1);
            }
        }
    }
}
