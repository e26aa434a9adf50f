/*
 * Wires and unwires the MOBA HUD's event handlers and handles a few of those events itself: idle
 * warnings, the talent tree, the scoreboard and the end of a match. Base listeners (profile
 * rewards, talent selection, skill authorization, control mode) are kept apart from focused
 * listeners, which cover touch controls, multiplayer and ping events, Windows key bindings and
 * three repeating tweens that drive the latency, update and draw callbacks. The Unregister methods
 * detach what the Register methods attach. Focus, app-focus and throbber callbacks share one reset
 * sequence. Match end flows from ShowResultScreenHandler, possibly after a delay, into
 * ShowResultScreenDelayedCall, which picks the result menu.
 */
using System;
using Game;
using Game.KeyMapping;
using KeyMapping = Game.KeyMapping;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using System.Collections.Generic;
using UserInterface.Menus.Help;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using System.Linq;

namespace UserInterface.Menus.HUD
{
	public partial class MobaHUD : HUD
    {
        /// <summary>
        /// Attaches the listeners kept apart from the focused set: profile reward, talent
        /// selection, skill authorization and control-mode changes. UnregisterBaseListeners removes
        /// exactly these four.
        /// </summary>
        protected override void RegisterBaseListeners()
		{
			base.RegisterBaseListeners();
			this._mobaBridge.Profile.MobaRewardEarnedEvent += this.OnMobaRewardEarnedEventHandler;
			this._hudComponent.MOBATalentRequireSelectionEvent += this.OnMOBATalentRequireSelectionEventHandler;
			this._hudComponent.MOBAPlayerSkillNowAuthorizedEvent += this.OnMOBASkillAuthorizedHandler;
            _controlModeManager.ControlChangeEvent += this.ControlChangeEventHandler;
        }

		/// <summary>
		/// Attaches touch, joystick, component and key handlers and starts the repeating tweens.
		/// UnregisterFocusedListeners undoes all of this, so calls to the two should alternate.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.btn_move.TouchBegin += this.MoveTouchBeginHandler;
			if (base.Stage != null)
			{
				// The nullable is true only when the preferences component exists and its flag is
				// true. A missing component gives null, and GetValueOrDefault then gives false, so
				// the attack buttons get no handlers.
				bool? isAdvancedHudOn = base.Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn;
				if ((isAdvancedHudOn.GetValueOrDefault() && isAdvancedHudOn != null))
				{
					this.btn_attack.TouchBegin += this.AttackTouchBeginHandler;
					this.btn_attackMinion.TouchBegin += this.AttackTouchBeginHandler;
					this.btn_attackBuilding.TouchBegin += this.AttackTouchBeginHandler;
					this.btn_attackBuilding.JoystickChange += this.SkillJoystickChangeHandler;
					this.btn_attackMinion.JoystickChange += this.SkillJoystickChangeHandler;
				}
			}
			this.btn_skill4.JoystickChange += this.SkillJoystickChangeHandler;
			this.btn_skill5.JoystickChange += this.SkillJoystickChangeHandler;
			this.btn_skill4.DisplaySkillDetail += this.DisplaySkillDetailHandler;
			this.btn_skill5.DisplaySkillDetail += this.DisplaySkillDetailHandler;
			this._hudComponent.MOBATeamScoreChanged += this.OnMOBATeamScoreChanged;
			this._hudComponent.MOBAKillNotificationEvent += this.OnMOBAKillNotificationHandler;
			// This is an assignment, not an event subscription, so it replaces any delegate held
			// before. Unregister clears it by setting null.
			this._minimapComponent.UpdateMinimap = new MinimapComponent.UpdateMinimapDelegate(this.OnUpdateMiniMap);
			this._multiplayerComponent.OnCountdownUpdate += this.OnCountdownUpdateHandler;
			this._multiplayerComponent.OnEnterMobaBeginnerMode += this.OnEnterMobaBeginnerModeHandler;
			this._multiplayerComponent.OnPlayerActivityStateChangedEvent += this.OnPlayerActivityStateChangedEvent;
			if (this._pingComponent != null)
			{
				this._pingComponent.MOBAPingEvent += this.MOBAPingEventHandler;
			}
			// The buff and debuff-channeling tweens are killed and their fields cleared. The
			// repeating ticks below take their place in driving the HUD.
			this.tick_buff.Kill();
			this.tick_buff = null;
			this.tick_debuffChanneling.Kill();
			this.tick_debuffChanneling = null;
			this.mc_miniMap.HitZone.TouchBegin += this.MinimapTouchBeginHandler;
			this.mc_deathBg.TouchBegin += this.DeathScreenTouchBeginHandler;
			this.mc_deathBg.TouchEnd += this.DeathScreenTouchOutHandler;
			this.mc_hiddenDragZone.TouchBegin += this.HiddenDragZoneTouchBeginHandler;
			this.mc_minimapScreen.TouchEnd += this.MinimapScreenTouchEnd;
			this.btn_ping.TouchEnd += this.PingTouchEndHandler;
			this.btn_commandsAttack.TouchEnd += this.CommandsAttackTouchEndHandler;
			this.btn_commandsDefence.TouchEnd += this.CommandsDefenceTouchEndHandler;
			this.btn_commandsRally.TouchEnd += this.CommandsRallyTouchEndHandler;
			this.btn_commandsChat.TouchEnd += this.CommandsChatTouchEndHandler;
			// Attached to TouchBegin despite the handler's name, so the talent tree opens as soon
			// as the button is pressed.
			this.btn_talents.TouchBegin += this.TalentsBtnTouchEndHandler;
			this.mc_teamScoreBg.TouchBegin += this.TeamScoreTouchBeginHandler;
			// Only on Windows are the ping-command and talent buttons bound to mapped keys and
			// gamepad input observed. Unregister repeats the same platform check to unbind them.
			if (GameApplication.Instance.PlatformId == PlatformId.Windows)
			{
				InputBindingHelper.BindKey(this.btn_commandsAttack, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_ATTACK, DIRECTION.NONE), null, 1);
				InputBindingHelper.BindKey(this.btn_commandsDefence, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_RETREAT, DIRECTION.NONE), null, 1);
				InputBindingHelper.BindKey(this.btn_commandsRally, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_GATHER, DIRECTION.NONE), null, 1);
				InputBindingHelper.BindKey(this.btn_talents, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.START_TALENT, DIRECTION.NONE), null, 1);
				InputManager.OnGamepadInputReceived += this.CommandsSelfGamepadKeyHandler;
			}
			this.mc_quickChatScreen.TouchEnd += this.QuickChatScreenTouchEnd;
			this.mc_quickChat.ChatItems.ItemSelect += this.QuickChatItemSelectHandler;
			// Each tick is a TweenLite on this HUD whose callback (latency, update, draw) is
			// driven at its own interval field. The returned tweens are stored so Unregister can
			// kill them.
			this.tick_ping = TweenLite.To(this, _pingCheckInterval, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, new TweenDelegate(this.OnLatencyUpdateHandler), null, this), int.MinValue, null);
			this.tick_update = TweenLite.To(this, _updateInterval, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, new TweenDelegate(this.OnUpdate), null, this), int.MinValue, null);
			this.tick_draw = TweenLite.To(this, _drawInterval, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, new TweenDelegate(this.OnDraw), null, this), int.MinValue, null);
			base.Stage.StageResized += this.StageResizedHandler;
		}

        /// <summary>
        /// Tracks the shown idle state in current, so the warning text only changes when the idle
        /// kind changes. Any event without idle bits clears the warning and returns to Active.
        /// </summary>
        private void OnPlayerActivityStateChangedEvent(object sender, PlayerActivityState e)
        {
            if ((e & PlayerActivityState.IdleStates) != 0)
            {
                
                // Repeated idle events are ignored while current shares a bit with e. For example,
                // current IdleAFK with e IdleAFK changes nothing, but current IdleOOA with e
                // IdleAFK switches the text to away-from-controls.
                if (current == PlayerActivityState.Active || ((current & e) == 0))
                {
                    // AFK is tested first, so an event carrying both AFK and OOA bits shows the
                    // AFK warning.
                    if ((e & PlayerActivityState.IdleAFK) != 0)
                    {
                        tf_IdleWarning.Visible = true;
                        tf_IdleWarning.StringID = "menu.moba_inactivity_away_from_controls";
                        current = PlayerActivityState.IdleAFK;
                    }
                    else if ((e & PlayerActivityState.IdleOOA) != 0)
                    {
                        current = PlayerActivityState.IdleOOA;
                        tf_IdleWarning.Visible = true;
                        tf_IdleWarning.StringID = "menu.moba_inactivity_out_of_action";
                    }
                    else
                    {
                        // The event has idle bits but neither AFK nor OOA. Setting current to the
                        // whole IdleStates mask makes every later idle event intersect it, so only
                        // a non-idle event resets the state.
                        tf_IdleWarning.Visible = false;
                        current = PlayerActivityState.IdleStates;
                    }
                }
                return;
            }
            
            tf_IdleWarning.Visible = false;
            current = PlayerActivityState.Active;
        }

		/// <summary>
		/// Mirror of RegisterBaseListeners. It removes the same four handlers.
		/// </summary>
		protected override void UnregisterBaseListeners()
		{
			base.UnregisterBaseListeners();
			this._mobaBridge.Profile.MobaRewardEarnedEvent -= this.OnMobaRewardEarnedEventHandler;
			this._hudComponent.MOBATalentRequireSelectionEvent -= this.OnMOBATalentRequireSelectionEventHandler;
			this._hudComponent.MOBAPlayerSkillNowAuthorizedEvent -= this.OnMOBASkillAuthorizedHandler;
            _controlModeManager.ControlChangeEvent -= this.ControlChangeEventHandler;
        }

		/// <summary>
		/// Detaches everything RegisterFocusedListeners attached, plus the move, out and end touch
		/// handlers of the minimap, death screen and stage capture. This way none of them stays
		/// attached, whichever touch stage the HUD is in.
		/// </summary>
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.btn_move.TouchBegin -= this.MoveTouchBeginHandler;
			if (base.Stage != null)
			{
				// The preference is read again here rather than stored, so the attack-button
				// handlers are removed only if the flag is still true now.
				bool? isAdvancedHudOn = base.Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn;
				if ((isAdvancedHudOn.GetValueOrDefault() && isAdvancedHudOn != null))
				{
					this.btn_attack.TouchBegin -= this.AttackTouchBeginHandler;
					this.btn_attackMinion.TouchBegin -= this.AttackTouchBeginHandler;
					this.btn_attackBuilding.TouchBegin -= this.AttackTouchBeginHandler;
					this.btn_attackBuilding.JoystickChange -= this.SkillJoystickChangeHandler;
					this.btn_attackMinion.JoystickChange -= this.SkillJoystickChangeHandler;
				}
			}
			this.btn_skill4.JoystickChange -= this.SkillJoystickChangeHandler;
			this.btn_skill5.JoystickChange -= this.SkillJoystickChangeHandler;
			this.btn_skill4.DisplaySkillDetail -= this.DisplaySkillDetailHandler;
			this.btn_skill5.DisplaySkillDetail -= this.DisplaySkillDetailHandler;
			this._hudComponent.MOBATeamScoreChanged -= this.OnMOBATeamScoreChanged;
			this._hudComponent.MOBAKillNotificationEvent -= this.OnMOBAKillNotificationHandler;
			this._multiplayerComponent.OnCountdownUpdate -= this.OnCountdownUpdateHandler;
			this._multiplayerComponent.OnEnterMobaBeginnerMode -= this.OnEnterMobaBeginnerModeHandler;
			this._multiplayerComponent.OnPlayerActivityStateChangedEvent -= this.OnPlayerActivityStateChangedEvent;
			if (this._pingComponent != null)
			{
				this._pingComponent.MOBAPingEvent -= this.MOBAPingEventHandler;
			}
			this.mc_miniMap.HitZone.TouchEnd -= this.MinimapTouchEndHandler;
			this.mc_miniMap.HitZone.TouchBegin -= this.MinimapTouchBeginHandler;
			this.mc_miniMap.HitZone.TouchMove -= this.MinimapTouchMoveHandler;
			this.mc_miniMap.HitZone.TouchOut -= this.MinimapTouchOutHandler;
			this.mc_deathBg.TouchBegin -= this.DeathScreenTouchBeginHandler;
			this.mc_deathBg.TouchMove -= this.DeathScreenTouchMoveHandler;
			this.mc_deathBg.TouchOut -= this.DeathScreenTouchOutHandler;
			this.mc_deathBg.TouchEnd -= this.DeathScreenTouchOutHandler;
			this.mc_hiddenDragZone.TouchBegin -= this.HiddenDragZoneTouchBeginHandler;
			base.Stage.CaptureTouchMove -= this.HiddenDragZoneTouchMoveHandler;
			base.Stage.CaptureTouchEnd -= this.HiddenDragZoneTouchOutHandler;
			base.Stage.CaptureTouchOver -= this.HiddenDragZoneTouchOverHandler;
			this.mc_minimapScreen.TouchEnd -= this.MinimapScreenTouchEnd;
			this.btn_ping.TouchEnd -= this.PingTouchEndHandler;
			this.btn_commandsAttack.TouchEnd -= this.CommandsAttackTouchEndHandler;
			this.btn_commandsDefence.TouchEnd -= this.CommandsDefenceTouchEndHandler;
			this.btn_commandsRally.TouchEnd -= this.CommandsRallyTouchEndHandler;
			this.btn_commandsChat.TouchEnd -= this.CommandsChatTouchEndHandler;
			if (GameApplication.Instance.PlatformId == PlatformId.Windows)
			{
				InputBindingHelper.UnbindKey(this.btn_commandsAttack, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_ATTACK, DIRECTION.NONE), null);
				InputBindingHelper.UnbindKey(this.btn_commandsDefence, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_RETREAT, DIRECTION.NONE), null);
				InputBindingHelper.UnbindKey(this.btn_commandsRally, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.PING_GATHER, DIRECTION.NONE), null);
				InputBindingHelper.UnbindKey(this.btn_talents, KeyMapping.KeyMapHelper.GetSrc(GPFUNC.START_TALENT, DIRECTION.NONE), null);
				InputManager.OnGamepadInputReceived -= this.CommandsSelfGamepadKeyHandler;
			}
			this.btn_talents.TouchBegin -= this.TalentsBtnTouchEndHandler;
			this.mc_teamScoreBg.TouchBegin -= this.TeamScoreTouchBeginHandler;
			this.mc_quickChatScreen.TouchEnd -= this.QuickChatScreenTouchEnd;
			this.mc_quickChat.ChatItems.ItemSelect -= this.QuickChatItemSelectHandler;
			// Clears the delegate assigned during registration so the minimap component no longer
			// calls into this HUD.
			this._minimapComponent.UpdateMinimap = null;
			// The null-conditional calls let this run even if the ticks were never started.
			// Nulling the fields afterwards lets a later registration create fresh tweens.
			this.tick_ping?.Kill();
			this.tick_update?.Kill();
			this.tick_draw?.Kill();
			this.tick_ping = null;
			this.tick_update = null;
			this.tick_draw = null;
			base.Stage.StageResized -= this.StageResizedHandler;
		}

		/// <summary>
		/// Camera movement is released both on gaining and on losing focus, so a drag in progress
		/// never carries across a focus change.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			this.ReleaseCameraMoving(true);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
			this.ReleaseCameraMoving(true);
		}

        /// <summary>
        /// Refreshes the scoreboard from the multiplayer component before showing it, so it opens
        /// with current scores.
        /// </summary>
        private void TeamScoreTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_scoreboard.RefreshData(this._multiplayerComponent);
            this.mc_scoreboard.Show();
        }

		/// <summary>
		/// Shared reset sequence: release the camera, reset the ping count, close the minimap
		/// screen as if touched, and drop the minimap touch-end handler from both the hit zone and
		/// the stage. OnFocusRegained and OnSystemThrobberEnd run the same steps.
		/// </summary>
		protected override void AppFocusGainedHandler()
		{
			base.AppFocusGainedHandler();
			this.ReleaseCameraMoving(true);
			this.OnPingCountReset(null, null);
			this.MinimapScreenTouchEnd(null, null);
			this.mc_miniMap.HitZone.TouchEnd -= this.MinimapTouchEndHandler;
			base.Stage.TouchEnd -= this.MinimapTouchEndHandler;
		}

		protected override void AppFocusLostHandler()
		{
			base.AppFocusLostHandler();
			this.ReleaseCameraMoving(true);
		}

		public override void OnFocusRegained()
		{
			base.OnFocusRegained();
			this.ReleaseCameraMoving(true);
			this.OnPingCountReset(null, null);
			this.MinimapScreenTouchEnd(null, null);
			this.mc_miniMap.HitZone.TouchEnd -= this.MinimapTouchEndHandler;
			base.Stage.TouchEnd -= this.MinimapTouchEndHandler;
		}

		/// <summary>
		/// Unlike the other two reset paths, this does not call the base method first.
		/// </summary>
		public override void OnSystemThrobberEnd()
		{
			this.ReleaseCameraMoving(true);
			this.OnPingCountReset(null, null);
			this.MinimapScreenTouchEnd(null, null);
			this.mc_miniMap.HitZone.TouchEnd -= this.MinimapTouchEndHandler;
			base.Stage.TouchEnd -= this.MinimapTouchEndHandler;
		}

		/// <summary>
		/// Opens the talent tree for the first active main-character HUD component. It returns
		/// early when there is no stage or world.
		/// </summary>
		private void TalentsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (base.Stage == null || base.Stage.World == null)
			{
				return;
			}
			MainCharacterHudInterfaceComponent mainCharacterHudInterfaceComponent = base.Stage.World.EnumerateActiveComponents<MainCharacterHudInterfaceComponent>(default(ComponentGroupOptions)).FirstOrDefault<MainCharacterHudInterfaceComponent>();
			if (mainCharacterHudInterfaceComponent != null)
			{
				// With fresh talent info, the tree is refreshed with all talents and the chosen
				// names before showing. Without it, the tree is shown only if an earlier refresh
				// left items in it.
				MainCharacterHudInterfaceComponent.MOBATalentTreeHUDInformation mobatalentTreeInformation = mainCharacterHudInterfaceComponent.GetMOBATalentTreeInformation();
				if (mobatalentTreeInformation != null)
				{
					this.mc_talentTree.RefreshData(mobatalentTreeInformation.AllTalents, mobatalentTreeInformation.ChosenTalentNames);
					this.mc_talentTree.Show();
				}
				else if (this.mc_talentTree.TalentItems.ItemCount > 0)
				{
					this.mc_talentTree.Show();
				}
				// The confirm sound plays whenever the component exists, even when the tree stays
				// hidden.
				this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			}
		}

		/// <summary>
		/// The empty body makes champion list touches do nothing on this HUD instead of running the
		/// base handling.
		/// </summary>
		protected override void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// A timeout goes straight to the base handling. A result without animation opens the
		/// result menu at once. Otherwise a blocker and a victory or defeat text are shown first,
		/// and the menu follows after a delay.
		/// </summary>
		protected override void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
		{
			if (e.IsTimeout)
			{
				base.ShowResultScreenHandler(sender, e);
			}
			else if (!e.PlayAnimation)
			{
				this.ShowResultScreenDelayedCall(e);
			}
			else
			{
				// The blocker covers the stage, starts invisible at zero alpha and is then
				// tweened, so the fade begins from fully transparent.
				this.mc_blocker.SetFullScreen(base.Stage, true);
				this.mc_blocker.Alpha = 0f;
				this.mc_blocker.Visible = true;
				TweenLite.To(this.mc_blocker, 300f, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0.2f, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, null);
				if (e.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
				{
					this.ShowEncounterText("hud.moba_victory", null);
				}
				else
				{
					_soundBridge?.PlaySFX("sfx_ui_gameplay_objective_fail");
					this.ShowEncounterText("hud.moba_defeat", null);
				}
				// The same args object is passed as the delayed call's parameter, so the delayed
				// path and the immediate path receive identical input.
				Tween.DelayedCall(2000U, new Tween.DelayedDelegate(this.ShowResultScreenDelayedCall), e, null);
			}
			// Runs on every branch, including timeout. Each null-conditional skips the call when
			// Root or the sound bridge is missing.
			this.Root?.GetBridge<SoundBridge>()?.PushSnapshot("MENU_END_GAME");
		}

		/// <summary>
		/// The parameter must be a ResultScreenEventArgs, or the cast throws. The move joystick is
		/// released before leaving the HUD, and the result is kept in _gameResultArgs.
		/// </summary>
		protected override void ShowResultScreenDelayedCall(object param)
		{
			this.btn_move.ReleaseHandle();
			HudComponent.ResultScreenEventArgs resultScreenEventArgs = this._gameResultArgs = (HudComponent.ResultScreenEventArgs)param;
			// When reward args report no rewards, the score menu opens and receives only whether
			// the game was won. If no reward args were stored, it falls through to the victory or
			// defeat menu with a null argument.
			if (this._mobaRewardArgs != null && this._mobaRewardArgs.NoRewards)
			{
				this.ExitHUD(typeof(MobaScore), resultScreenEventArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory);
				return;
			}
			if (resultScreenEventArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
			{
				this.ExitHUD(typeof(MobaVictory), this._mobaRewardArgs);
				return;
			}
			this.ExitHUD(typeof(MobaDefeat), this._mobaRewardArgs);
		}

		/// <summary>
		/// In gamepad mode the cursor is shown first, so the help menu pushed onto the stack can be
		/// used with a pointer.
		/// </summary>
		private void OnEnterMobaBeginnerModeHandler(object sender, EventArgs e)
		{
			if (ControlModeManager.IsGamePadMode())
			{
				InputManager.ShowCursor(true);
			}
			this.MenuStack.Push(typeof(MOBAHelp), null);
		}
    }
}
