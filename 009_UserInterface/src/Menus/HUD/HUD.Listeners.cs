/*
 * Connects and disconnects the HUD to the game world for the menu's lifecycle.
 * RegisterBaseListeners attaches handlers to the HUD, health bar, potion, control mode, stage,
 * tutorial and optional objective components, and UnregisterBaseListeners removes the same set.
 * RegisterFocusedListeners wires touch controls, skill joysticks, global alert and throbber
 * events, keyboard and gamepad bindings, and starts two periodic refresh tweens. Destroy tears
 * down what remains and then sets the component fields to null, so UnregisterBaseListeners, which
 * dereferences _hudComponent and _controlModeManager, cannot run after Destroy without throwing.
 */
using System.Linq;

using Game;
using Game.KeyMapping;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using Ixtarex.Engine.Math;

using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Managers;
using UserInterface.Controls;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Bridges.Tutorial;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using Ixtarex.Engine.UI.Animation;


namespace UserInterface.Menus.HUD
{
    /******HUD menu
     * */
    public partial class HUD : MenuBase, IFastAccess
    {
        /// <summary>
        /// Releases the HUD's hooks and resources. It detaches component events both before and
        /// after base.Destroy, clears the controls and the health bar and combat text pools, and
        /// drops the component references.
        /// </summary>
        protected override void Destroy()
        {
            // These controls were exception targets for the tutorial bridge. Removing them stops
            // the bridge from holding references to controls of a destroyed HUD.
            TutorialBridgeRef.UnregisterExceptionTarget(btn_debug);
            TutorialBridgeRef.UnregisterExceptionTarget(btn_activeFPS);
            TutorialBridgeRef.UnregisterExceptionTarget(btn_skipTransition);
            TutorialBridgeRef.UnregisterExceptionTarget(mc_cancelZone);
            TutorialBridgeRef.UnregisterExceptionTarget(mc_AILockZone);
            // The alert is looked up on Root at teardown rather than stored, so the lookup must
            // return the same control instance that was registered.
            TutorialBridgeRef.UnregisterExceptionTarget(Root.GetControl<GenericAlert>());

            // The health bar events are detached here before base.Destroy, while
            // _healthBarsComponent is still set. The field is nulled a few lines below.
            _healthBarsComponent.HealthBarRegisterEvent -= HealthBarRegisterHandler;
            _healthBarsComponent.HealthBarInfoChangedEvent -= HealthBarUpdateHandler;

            base.Destroy();

            // This must come before the fields are nulled on the following lines. Otherwise the
            // unsubscription would dereference a null _hudComponent.
            _hudComponent.OnShowTimer -= UpdateTimer;

            // From here on, any HUD handler that reaches these fields will see null.
            _hudComponent = null;
            _healthBarsComponent = null;
            _gamepadComponent = null;
            _controlModeManager = null;

            btn_move.Clear();
            btn_attack.Clear();
            btn_skill1.Clear();
            btn_skill2.Clear();
            btn_skill3.Clear();
            // Skill slots 4 and 5 may be absent from the layout, which is why they use
            // null-conditional calls. RegisterFocusedListeners checks for null before wiring them
            // in the same way.
            btn_skill4?.Clear();
            btn_skill5?.Clear();

            // Kill stops the fade tween before the reference is dropped, so it does not keep
            // updating a destroyed HUD.
            if (tween_fade != null)
            {
                tween_fade.Kill();
                tween_fade = null;
            }

            // The pooled bars are cleared here. The loop below clears the bars currently parented
            // under mc_healthBarsHolder, so a bar is covered wherever it sits.
            foreach (HUDHealthBar health in _healthBarsPool)
            {
                health.Clear();
            }
            
            // Children may hold display objects other than health bars. Only HUDHealthBar
            // instances are cleared.
            foreach(DisplayObject display in mc_healthBarsHolder.Children)
            {
                if(display is HUDHealthBar)
                {
                    ((HUDHealthBar)display).Clear();
                }
            }

            _combatTextPool.Clear();

            ClearInteractiveMap();

            // By convention we should have the methods thet remove listeners at the same level as the ones that add them.
            if ((PlatformId)2 == GameApplication.Instance.PlatformId)
            {
                // Removal uses the same key lookup for DEBUG_HELP_HINT, so it must resolve to the
                // key the listeners were added with, or they stay attached.
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyPressListener(OnKeyPressShowHint, KeyMapHelper.GetKey(KBFUNC.DEBUG_HELP_HINT));
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyReleaseListener(OnKeyReleaseShowHint, KeyMapHelper.GetKey(KBFUNC.DEBUG_HELP_HINT));
            }

            // When gamepad mode is active on teardown, the cursor is made visible again.
            if(Game.ControlModeManager.IsGamePadMode())
                InputManager.ShowCursor(true);
        }

        /// <summary>
        /// base runs first so that the base class's listeners exist before the HUD-specific ones.
        /// Each += here has a matching -= in UnregisterBaseListeners. Calling this twice without
        /// unregistering in between would subscribe every handler twice, because C# events keep
        /// duplicate delegates.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();

            // Focus changes come from Stage.World rather than from a HUD component, so the HUD
            // receives them even while none of its own components fire.
            Stage.World.AppFocusLost += AppFocusLostHandler;
            Stage.World.AppFocusGained += AppFocusGainedHandler;
            
            // The movement joystick is wired here, with the base listeners. The skill joysticks
            // are wired in RegisterFocusedListeners.
            btn_move.JoystickChange += MoveJoystickMoveHandler;

            //Game.HudComponent
            _healthBarsComponent.HealthBarRegisterEvent += HealthBarRegisterHandler;
            _healthBarsComponent.HealthBarInfoChangedEvent += HealthBarUpdateHandler;
            // All these handlers depend on _hudComponent being non-null. Unlike the optional
            // components further down, it is not null-checked.
            _hudComponent.PlayerCharacterInfoUpdateEvent += CharacterInfoUpdateHandler;
            _hudComponent.SkillInfoUpdateEvent += SkillUpdateHandler;
            _hudComponent.SkillUsedByAIEvent += SkillUsedByAIHandler;
            _hudComponent.SkillMeterUpdateEvent += SkillMeterUpdateHandler;
            _hudComponent.FadeInFadeOutEvent += ScreenFadeHandler;
            _hudComponent.ShowResultScreenEvent += ShowResultScreenHandler;
            _hudComponent.SendResultScreenEvent += TrackingTimerDisplay;
            _hudComponent.ShowEncounterStartEvent += ShowEncounterStartHandler;
            _hudComponent.ChangeAutomodeAvailabilityEvent += ChangeAutomodeAvailabilityHandler;
            _hudComponent.CharacterChangedEvent += CharacterChangedHandler;
            _hudComponent.TransitionBeginEvent += TransitionBeginHandler;
            _hudComponent.TransitionEndEvent += TransitionEndHandler;
            _hudComponent.ErrorMessageEvent += ErrorMessageHandler;

            _hudComponent.UpdateCharacterComboEvent += UpdateCharacterComboEventHandler;
            _hudComponent.GuildWarLivesEvent += GuildwarLivesChangeHandler;

            // _potionManagerComponent is subscribed without a null check. This requires it to be
            // assigned before the base listeners are registered.
            _potionManagerComponent.PotionsChangedEvent += PotionsChangedEventHandler;

            _hudComponent.OrientationChangedEvent += OrientationChangedEventHandler;

            //Components.ControlModeManager
            _controlModeManager.ControlChangeEvent += ControlChangeEventHandler;

            // Stage resize is handled on the stage itself, so the layout reacts even when the
            // resize does not come through a game component.
            Stage.StageResized += StageResizedHandler;

            TutorialBridgeRef.TutorialStarted += TutorialStartedHandler;

            if ((PlatformId)2 == GameApplication.Instance.PlatformId)
            {
                // Raw input events are only listened to on platform id 2. The removal in
                // UnregisterBaseListeners uses the same platform check.
                InputManager.OnInputReceived += InputManager_OnInputReceived;
            }

            // Add delegates required by the debug function here (in order to avoid circular dependencies)
            _hudComponent.UpdateDebugText = UpdateDebugTextHandler;
            // These are plain delegate assignments, not event subscriptions. Each one replaces
            // whatever handler was set before, so only one HUD can own them at a time.
            // UnregisterBaseListeners resets them by assigning null.
            _hudComponent.RemoveDebugText = RemoveDebugTextHandler;
            _hudComponent.UpdateFPSText = UpdateFPSTextHandler;
            _hudComponent.OnRemoveParty = ClearCharacterPortraits;

            // Path progression, kill counters, defend monitor and off-screen markers are optional
            // components. Each one is wired only when its field is non-null, and the same null
            // checks guard the unwiring.
            if (_characterPathProgressionComponent != null)
            {
                _characterPathProgressionComponent.CharacterPathProgressionUpdateEvent += PathProgressionUpdateEvent;
            }

            if (_killCounterComponents != null)
            {
                // Every kill counter component in the list gets the same handler, so
                // KillCounterChangedHandler receives changes from all of them. An empty list wires
                // nothing.
                _killCounterComponents.ForEach(x =>
                {
                    x.KillCounterChangedEvent += KillCounterChangedHandler;
                });
            }

            if (_defendMonitorComponent != null)
            {
                _defendMonitorComponent.DefendMonitorChangedEvent += DefendMonitorChangedEventHandler;
            }

            if (_offScreenMarkersComponent != null)
            {
                // The marker callbacks are assigned rather than added, so any previously set
                // callbacks are overwritten.
                _offScreenMarkersComponent.UpdateOffScreenMarker = UpdateOffScreenMarkerHandler;
                _offScreenMarkersComponent.RemoveOffScreenMarker = RemoveOffScreenMarkerHandler;
            }

            // Only the first active MainCharacterControlsComponent is used. If the world has none,
            // focus fire changes are simply not shown.
            MainCharacterControlsComponent mainCharacterControlComponent =
                GameApplication.Instance.World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();

            if (mainCharacterControlComponent != null)
            {
                mainCharacterControlComponent.FocusFireEvent += OpponentFocusChangedHandler;
            }
        }


        /// <summary>
        /// base runs first, mirroring RegisterBaseListeners. Removing a handler that was never
        /// added is a no-op for C# events, so the extra removals here do not throw.
        /// </summary>
        protected override void UnregisterBaseListeners()
        {
            // The health bar events are not detached here. Destroy detaches them before
            // base.Destroy.
            base.UnregisterBaseListeners();

            Stage.World.AppFocusLost -= AppFocusLostHandler;
            Stage.World.AppFocusGained -= AppFocusGainedHandler;

            btn_move.JoystickChange -= MoveJoystickMoveHandler;

            //Game.HudComponent
            _hudComponent.PlayerCharacterInfoUpdateEvent -= CharacterInfoUpdateHandler;
            _hudComponent.SkillInfoUpdateEvent -= SkillUpdateHandler;
            _hudComponent.SkillUsedByAIEvent -= SkillUsedByAIHandler;
            _hudComponent.SkillMeterUpdateEvent -= SkillMeterUpdateHandler;
            _hudComponent.FadeInFadeOutEvent -= ScreenFadeHandler;
            _hudComponent.ShowResultScreenEvent -= ShowResultScreenHandler;
            _hudComponent.SendResultScreenEvent -= TrackingTimerDisplay;
            _hudComponent.ChangeAutomodeAvailabilityEvent -= ChangeAutomodeAvailabilityHandler;
            _hudComponent.ShowEncounterStartEvent -= ShowEncounterStartHandler;
            _hudComponent.CharacterChangedEvent -= CharacterChangedHandler;
            _hudComponent.TransitionBeginEvent -= TransitionBeginHandler;
            _hudComponent.TransitionEndEvent -= TransitionEndHandler;
            _hudComponent.ErrorMessageEvent -= ErrorMessageHandler;

            _hudComponent.UpdateCharacterComboEvent -= UpdateCharacterComboEventHandler;
            _hudComponent.GuildWarLivesEvent -= GuildwarLivesChangeHandler;

            _potionManagerComponent.PotionsChangedEvent -= PotionsChangedEventHandler;

            _hudComponent.OrientationChangedEvent -= OrientationChangedEventHandler;

            //Components.ControlModeManager
            _controlModeManager.ControlChangeEvent -= ControlChangeEventHandler;

            Stage.StageResized -= StageResizedHandler;

            TutorialBridgeRef.TutorialStarted -= TutorialStartedHandler;

            // The null checks match those in RegisterBaseListeners. A component that was null at
            // registration time and is set later would be unsubscribed without ever having been
            // subscribed, which does nothing.
            if (_characterPathProgressionComponent != null)
            {
                _characterPathProgressionComponent.CharacterPathProgressionUpdateEvent -= PathProgressionUpdateEvent;
            }

            if (_killCounterComponents != null)
            {
                _killCounterComponents.ForEach(x =>
                {
                    x.KillCounterChangedEvent -= KillCounterChangedHandler;
                });
            }

            if (_defendMonitorComponent != null)
            {
                _defendMonitorComponent.DefendMonitorChangedEvent -= DefendMonitorChangedEventHandler;
            }

            if (_offScreenMarkersComponent != null)
            {
                // Setting the marker callbacks to null releases the component's references to this
                // HUD's methods.
                _offScreenMarkersComponent.UpdateOffScreenMarker = null;
                _offScreenMarkersComponent.RemoveOffScreenMarker = null;
            }

            // The component is looked up again rather than cached. The handler is removed only if
            // FirstOrDefault returns the same instance it was added to.
            MainCharacterControlsComponent mainCharacterControlComponent =
                GameApplication.Instance.World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();

            if (mainCharacterControlComponent != null)
            {
                mainCharacterControlComponent.FocusFireEvent -= OpponentFocusChangedHandler;
            }

            // The skip handler on _transitionCT exists only while a transition cancellation object
            // is set, hence the null check.
            if (_transitionCT != null)
            {
                _transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;
            }

            if ((PlatformId)2 == GameApplication.Instance.PlatformId)
            {
                InputManager.OnInputReceived -= InputManager_OnInputReceived;
            }


            // Clear delegates required by the debug function to (hopefully) avoid memory leaks:
            _hudComponent.UpdateDebugText = null;
            _hudComponent.RemoveDebugText = null;
            _hudComponent.UpdateFPSText = null;
            _hudComponent.OnRemoveParty = null;

            // The multiplayer component is fetched three times. When it is absent, neither
            // multiplayer event is touched.
            if (Stage.World.GetGlobalComponent<Game.MultiplayerComponent>() != null)
            {
                // The same OnStartMultiplayerGame handler is removed from both the pre-start and
                // the start events.
                Stage.World.GetGlobalComponent<Game.MultiplayerComponent>().OnPreStartMultiplayerGame -= OnStartMultiplayerGame;
                Stage.World.GetGlobalComponent<Game.MultiplayerComponent>().OnStartMultiplayerGame -= OnStartMultiplayerGame;
            }

        }

        
        /// <summary>
        /// These are the interactive wirings: buttons, lists, stage touches, global alert and
        /// throbber events, and input bindings. At the end it creates the two refresh tweens.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each button's TouchEnd goes to its own handler. The speed selector list reports
            // through ItemSelect instead.
            btn_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
            
            btn_debug.TouchEnd += DebugTouchEndHandler;
            btn_activeFPS.TouchEnd += ActiveFPSTouchEndHandler;
            btn_onlineDisconnect.TouchEnd += OnlineDisconnectTouchEndHandler;

            btn_autoMode.TouchEnd += AutoModeTouchEndHandler;
            btn_slowMode.TouchEnd += SlowModeTouchEndHandler;
            btn_speed.TouchEnd += SpeedTouchEndHandler;

            btn_tacticalMode.TouchEnd += TacticalModeTouchEndHandler;

            list_speedBtns.ItemSelect += SpeedBtnsSelectHandler;

            btn_pause.TouchEnd += PauseTouchEndHandler;

            // All skill joysticks share one handler, and all skill buttons share one detail
            // handler. Each handler therefore receives events from up to six buttons.
            btn_attack.JoystickChange += SkillJoystickChangeHandler;
            btn_skill1.JoystickChange += SkillJoystickChangeHandler;
            btn_skill2.JoystickChange += SkillJoystickChangeHandler;
            btn_skill3.JoystickChange += SkillJoystickChangeHandler;
            //-----------------
            btn_attack.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill1.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill2.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill3.DisplaySkillDetail += DisplaySkillDetailHandler;

            // Slots 4 and 5 are optional. When they are null, only attack and skills 1 to 3 are
            // wired.
            if (btn_skill4 != null)
            {
                btn_skill4.JoystickChange += SkillJoystickChangeHandler;
                btn_skill4.DisplaySkillDetail += DisplaySkillDetailHandler;
            }

            if (btn_skill5 != null)
            {
                btn_skill5.JoystickChange += SkillJoystickChangeHandler;
                btn_skill5.DisplaySkillDetail += DisplaySkillDetailHandler;
            }

            // Stage.TouchBegin fires for touches anywhere on the stage, not only on HUD controls.
            Stage.TouchBegin += StageTouchBeginHandler;

            list_champions.ItemTouchEnd += ChampionsItemTouchEndHandler;
            list_opponents.ItemTouchEnd += OpponentsItemTouchEndHandler;

            // The potion button may be absent. Its touch handler and its key bindings below are
            // all guarded by the same null check.
            if (btn_potion != null) // item button
            {
                btn_potion.TouchEnd += PotionTouchEndHandler;
            }

            _hudComponent.CharacterIntroEvent += CharacterIntroEventHandler;

            // TUTORIALBRIDGE
            TutorialBridgeRef.TutorialBegin += TutorialBegunHandler;
            TutorialBridgeRef.TutorialIngameBegin += TutorialStepBegunHandler;

            Root.GlobalEventDispatcher.OnGenericAlertShow += GenericAlertShowHandler;
            Root.GlobalEventDispatcher.OnGenericAlertHide += GenericAlertHideHandler;
            Root.GlobalEventDispatcher.OnThrobberShow += ThrobberShowHandler;
            Root.GlobalEventDispatcher.OnThrobberHide += ThrobberHideHandler;

            // Keyboard and gamepad bindings apply only on platform id 2. Most actions get both a
            // keyboard key and a gamepad source, resolved through KeyMapHelper.
            if ((PlatformId)2 == GameApplication.Instance.PlatformId)
            {
                InputManager.OnHardKeyboardConnection += OnHardKeyboardConnected;

                // action skip transition
                InputBindingHelper.BindKey(btn_skipTransition, Keyboard.Key.ESCAPE, null);

                InputBindingHelper.BindKey(btn_skipTransition, InputSource.B, null);

                //action bind for auto battle
                InputBindingHelper.BindKey(btn_autoMode, KeyMapHelper.GetKey(KBFUNC.AUTOPLAY), null);

                // DIRECTION.NONE requests the gamepad source for AUTOPLAY without a directional
                // variant.
                InputBindingHelper.BindKey(btn_autoMode, KeyMapHelper.GetSrc(GPFUNC.AUTOPLAY, DIRECTION.NONE), null);

                //action bind for tactical mode
                InputBindingHelper.BindKey(btn_tacticalMode, KeyMapHelper.GetKey(KBFUNC.TACTICAL_MODE), null);

                InputBindingHelper.BindKey(btn_tacticalMode, KeyMapHelper.GetSrc(GPFUNC.TACTICAL_MODE, DIRECTION.NONE), null);

                //action bind for potion
                if (btn_potion != null)
                {
                    InputBindingHelper.BindKey(btn_potion, KeyMapHelper.GetKey(KBFUNC.POTION), null);
                }

                if (btn_potion != null)
                {
                    InputBindingHelper.BindKey(btn_potion, KeyMapHelper.GetSrc(GPFUNC.POTION, DIRECTION.NONE), null);
                }

                //action extra speed
                InputBindingHelper.BindKey(btn_slowMode, KeyMapHelper.GetKey(KBFUNC.SPEED), SpeedGamepadKeyEndHandler);

                InputBindingHelper.BindKey(btn_slowMode, KeyMapHelper.GetSrc(GPFUNC.SPEED, DIRECTION.NONE), SpeedGamepadKeyEndHandler);

                // Skills 4 and 5 get gamepad bindings only in Scenario mode, and they get no
                // keyboard binding at all.
                if (this._gameMode == GameMode.Scenario)
                {
                    //action other skills
                    if (btn_skill4 != null)
                    {
                        InputBindingHelper.BindKey(btn_skill4, KeyMapHelper.GetSrc(GPFUNC.SKILL_4, DIRECTION.NONE), null);
                    }

                    if (btn_skill5 != null)
                    {
                        InputBindingHelper.BindKey(btn_skill5, KeyMapHelper.GetSrc(GPFUNC.SKILL_5, DIRECTION.NONE), null);
                    }
                }
            }

            // The tween's onUpdate runs OnRefreshBuffs while it plays. Its handle is stored in
            // tick_buff.
            tick_buff = TweenLite.To(this, 100, new TweenLiteArgs(onUpdate: OnRefreshBuffs), int.MinValue, this);

            // A second tween, with a duration of 30 instead of 100, drives
            // OnRefreshDebuffsChanneling. Its handle is stored in tick_debuffChanneling.
            tick_debuffChanneling = TweenLite.To(this, 30, new TweenLiteArgs(onUpdate: OnRefreshDebuffsChanneling), int.MinValue, this);
        }
    }
}
