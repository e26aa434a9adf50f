/*
 * Handles the HUD's reactions to gameplay events and touches: the end-of-level result flow, the
 * encounter banner, transitions that hide the interface and fade it back, error and warning
 * messages, joystick and control-mode changes, stage touches forwarded to the gamepad component,
 * and the speed, slow, auto and tactical buttons. Open transitions are counted in TransitionTypes:
 * each begin pushes one entry and each end pops one, and the interface comes back only when the
 * list is empty. Delayed calls and tweens tied to a transition run under _transitionCT, which the
 * skip button cancels and replaces with a fresh token.
 */
namespace UserInterface.Menus.HUD
{
	using Game;
	using Ixtarex.Aspects;
	using Ixtarex.Digicul;
	using Ixtarex.Engine;
	using Ixtarex.Engine.Math;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Gaia;
	using Ixtarex.Gaia.Delta;
	using Ixtarex.Model;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System.Collections.Generic;
	using UserInterface.Bridges;
	using UserInterface.Bridges.Gameplay;
	using UserInterface.Bridges.Mission;
	using UserInterface.Bridges.Sound;
	using UserInterface.Components;
	using UserInterface.Config;
	using static UserInterface.Config.Global;
	using UserInterface.Config.Scene;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.FreemiumBar;
	using UserInterface.Controls.GenericAlert;
	using UserInterface.Managers;
	using UserInterface.Menus.ActionResult;
	using UserInterface.Menus.HUD.Controls;
	using UserInterface.Menus.SOLO.Controls;
	using UserInterface.Menus.Setting;
	using UserInterface.Utilities;
	public partial class HUD : MenuBase, IFastAccess
	{
		protected virtual void ShowResultScreenDelayedCall(object param)
		{
			// Returns early when the HUD is off stage, has already exited, is not in an action
			// root, or gets no result, because every result screen below needs a live Root and
			// MenuStack.
			if ((Root == null) || (Stage == null) || (Parent == null) || (MenuStack == null) || Root is RootMeta || !(Root is RootAction) || param == null || HasExitedHUD)
				return;

			// Releases the joystick and pops every menu stacked above the HUD, so the result
			// screen opens from the HUD itself.
			btn_move.ReleaseHandle();
			MenuStack.PopAllAbove(GetType());

			if (Root.GetControl<GenericAlert>().Visible)
				Root.GetControl<GenericAlert>().Hide();

			// param carries the boxed win or loss value from HudComponent's result screen event.
			var result = (HudComponent.ResultScreenEventArgs.Result)param;
			// Guild war levels always show their own result screen after the victory delay,
			// whether the level was won or lost.
			if (GameplayBridge.LevelType == Game.LevelType.GuildWar)
			{
				Tween.DelayedCall(VictoryAnimationDelay, ShowGuildwarResultScreenDelayedCall, null, _transitionCT);
				return;
			}

			if (result == Game.HudComponent.ResultScreenEventArgs.Result.WIN)
			{
				// A won mission that has a scenario may first play its end-of-mission dialogs. The
				// HUD leaves for the Dialog menu only when dialogs with the EndMission trigger
				// exist, and it passes the result arguments on.
				if (GameplayBridge.LevelType == Game.LevelType.Mission && GameplayBridge.ScenarioID != "unassigned")
				{
					if (Root.GetBridge<MissionBridge>().HasNewDialog("unassigned", "unassigned"))
					{
						if ((Root.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", Game.DialogComponent.DialogTrigger.EndMission)?.Count ?? 0) > 0)
						{
							Root.GetControl<MinimizedChat>().Hide();
							Root.GetBridge<MissionBridge>().UpdateDialogFlag("unassigned", "unassigned");
							ExitHUD(typeof(Dialog), _resultScreenArgs);
							return;
						}
					}
					Root.GetBridge<SoundBridge>().PlayMusic("m_cin_victory_anim");
					Root.GetBridge<MissionBridge>().UpdateDialogFlag("unassigned", "unassigned");
					// The victory screen waits VictoryAnimationDelay under _transitionCT, so the
					// victory music has started before the screen opens.
					Tween.DelayedCall(VictoryAnimationDelay, ShowVictoryScreenDelayedCall, null, _transitionCT);
					return;
				}
				Root.GetBridge<SoundBridge>().PlayMusic("m_cin_victory_anim");
				Tween.DelayedCall(VictoryAnimationDelay, ShowVictoryScreenDelayedCall, null, _transitionCT);
			}
			else
			{
				// A loss goes straight to Defeat, with no delay.
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gameplay_objective_fail");
				ExitHUD(typeof(Defeat), _resultScreenArgs);
			}
		}

		private void ShowVictoryScreenDelayedCall(object param = null)
		{
			// Detaches the skip handler before exiting, so a later invoke of this token does not
			// run it on a HUD that has already left.
			if (_transitionCT != null)
				_transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;

			if (Root == null || Stage == null) return;
			ExitHUD(typeof(Victory), _resultScreenArgs);
		}

		/// <summary>
		/// Same order as the victory call: detach the skip handler first, then exit.
		/// </summary>
		private void ShowGuildwarResultScreenDelayedCall(object param = null)
		{
			if (_transitionCT != null)
				_transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;

			if (Root == null || Stage == null) return;
			ExitHUD(typeof(GuildWarResult), _resultScreenArgs);
		}

		private void ShowEncounterStartHandler(object sender, HudComponent.EncounterStartEventArgs e)
		{
			// In skirmish the string id is resolved and font-encoded here; in other levels the
			// text field is given the id and resolves it itself.
			if (GameplayBridge.LevelType == Game.LevelType.SKIRMISH)
				tf_encounterText.StringID = LocalizationManager.ApplyFontAsLengthEncode(LocalizationManager.FromStringID(e.StringToDisplay));
			else
				tf_encounterText.StringID = e.StringToDisplay;

			// Every banner restarts at scale 1, transparent and at mid-height. Both tweens below
			// use the same delay, so the fade and the motion begin together.
			tf_encounterText.X = 500;
			tf_encounterText.Y = Global.Master.Height * 0.5f;
			tf_encounterText.ScaleX = tf_encounterText.ScaleY = 1;
			tf_encounterText.Alpha = 0;
			tf_encounterText.Visible = true;

			TweenLite.To(tf_encounterText, 500, new TweenLiteArgs
			{
				Alpha = 1,
				Delay = _encounterAnimationDelay,
			}, int.MinValue, _transitionCT);

			TweenLite.To(tf_encounterText, _encounterAnimationDuration, new TweenLiteArgs
			{
				X = 500 + (tf_encounterText.Width - tf_encounterText.Width * _encounterAnimationScale) * 0.5f,
				Y = Global.Master.Height * 0.3f,
				ScaleX = _encounterAnimationScale,
				ScaleY = _encounterAnimationScale,
				Delay = _encounterAnimationDelay,
				Ease = Quadratic.EaseOut,
				TweenDelegates = new Dictionary<TweenType, TweenDelegate>()
				{
					{ TweenType.onComplete, EncounterFadeInComplete },
				},
			}, int.MinValue, _transitionCT);

			// A null sound plays nothing and also returns before the skirmish loading text is
			// removed. An empty sound plays the default objective effect.
			if (e.Sound == null)
				return;

			if (e.Sound == "")
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gameplay_objective");
			}
			else
			{
				Root.GetBridge<SoundBridge>().PlaySFX(e.Sound);
			}

			// In skirmish the first banner that has a sound removes the loading text and drops the
			// reference, so later banners skip this step.
			if (_gameMode == Game.GameMode.SKIRMISH && tf_loading != null)
			{
				tf_loading.Visible = false;
				tf_loading.Parent?.RemoveChild(tf_loading);
				tf_loading = null;
			}
		}

		private void EncounterFadeInComplete(ITween tween, object param)
		{
			// Second stage of the banner: it fades out while moving, then hides the text when the
			// fade completes.
			TweenLite.To(tf_encounterText, 500, new TweenLiteArgs
			{
				Y = Global.Master.Height * (100f / _encounterAnimationDuration),
				Alpha = 0,
				Ease = Quadratic.EaseIn,
				TweenDelegates = new Dictionary<TweenType, TweenDelegate>()
				{
					{ TweenType.onComplete, EncounterFadeOutComplete },
				},
			}, int.MinValue, _transitionCT);
		}

		private void EncounterFadeOutComplete(ITween tween, object param)
		{
			tf_encounterText.Visible = false;
		}

		private void ControlChangeEventHandler(object sender, Game.ControlChangeEventArgs e)
		{
			// Keeps the joystick's old visibility, so its touch zone is added or removed only when
			// the visibility actually changes.
			bool btn_moveIsVisible = btn_move.Visible;
			// The joystick shows in every control mode except Manual. On Windows, gamepad mode
			// hides the joystick and the cursor whatever the mode.
			btn_move.Visible = e.ControlMode != Game.ControlModeManager.ControlMode.Manual;
			if (PlatformId.WINDOWS == GameApplication.Instance.PlatformId)
			{
				if (Game.ControlModeManager.IsGamePadMode())
				{
					btn_move.Visible = false;
					InputManager.ShowCursor(false);
					HintMenuKeyboard.toggleHint = "True";
				}
				else
				{
					HintMenuKeyboard.toggleHint = "False";
				}
				RefreshKeyboardHint();
			}
			if (btn_moveIsVisible != btn_move.Visible)
			{
				if (btn_move.Visible)
				{
					HUDTouchZone joystickTouchZone = RegisterTouchMapTarget(btn_move);
					// The joystick's zone goes in at index 1 when the touch map already has
					// children, keeping it above the first child; an empty map takes it at index
					// 0.
					mc_touchMap.AddChildAt(joystickTouchZone, mc_touchMap.NumChildren > 0 ? 1 : 0);
				}
				else
				{
					UnregisterTouchMapTarget(btn_move);
				}
			}
		}

		private void CharacterChangedHandler(object sender, GameObject e)
		{
			RefreshSelectedChampionState(e);
			TutorialBridgeRef.DispatchAction("menu_hud_action_swap");
			// Skirmish skips only the select sound; the state refresh and the tutorial action
			// above still run.
			if (_gameMode == Game.GameMode.SKIRMISH)
				return;

			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
		}

		private void TransitionBeginHandler(object sender, HudComponent.SkipTransitionEventArgs e)
		{
			// An unskippable transition pushes DefaultIntroNoSkip. Because TransitionEndHandler
			// pops one entry per end, nested transitions keep the interface hidden until the last
			// one ends.
			TransitionTypes.Add(e.CanBeSkipped ? TransitionType.Default : TransitionType.DefaultIntroNoSkip);
			TransitionID = e.TransitionID;

			if (mc_skillDetail != null)
			{
				mc_skillDetail.Visible = false;
				mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
				mc_skillDetail = null;
			}

			// Releases every held control, so no move, attack or skill stays pressed through the
			// transition. The fourth and fifth skill buttons may be absent.
			btn_move.ReleaseHandle();
			btn_attack.CancelAndRelease();
			btn_skill1.CancelAndRelease();
			btn_skill2.CancelAndRelease();
			btn_skill3.CancelAndRelease();
			btn_skill4?.CancelAndRelease();
			btn_skill5?.CancelAndRelease();

			SetInterfaceVisibility();
		}

		private void TransitionEndHandler(object sender, HudComponent.SkipTransitionEventArgs e)
		{
			// A full-screen blocker at near-zero alpha covers the stage while the interface fades
			// back in; the completion callback of the inputs' fade hides it.
			mc_blocker.SetFullScreen(Stage, true);
			mc_blocker.Alpha = 0.0001f;
			mc_blocker.Visible = true;

			// Pops this transition's entry; ShowInterface then acts only if no other transition is
			// still open.
			UserInterface.Utilities.ListUtilities.Pop(TransitionTypes);
			ShowInterface();
		}

		private void ShowInterface(object param = null, bool noDelay = false)
		{
			// Runs only after the last transition has ended and while the interface is hidden, so
			// repeated calls do not restart the fade.
			if(TransitionTypes.Count == 0 && !mc_interfaceHolder.Visible)
			{
				SetInterfaceVisibility();
				mc_interfaceHolder.Alpha = 0;
				mc_inputsHolder.Alpha = 0;

				int transDuration = (TutorialBridgeRef?.IsTutorialRunning ?? false) ? 100 : 100;
				// The fade waits 1700 while a tutorial runs and 1200 otherwise; with noDelay set
				// it waits 0 in both cases.
				int transDelay = (TutorialBridgeRef?.IsTutorialRunning ?? false) ? noDelay ? 0 : 1700 : noDelay ? 0 : 1200; //increase delay for FTUE tutorial
				TweenLite.To(mc_interfaceHolder, transDuration, new TweenLiteArgs
				{
					Alpha = 1,
					Delay = transDelay
				});
				TweenLite.To(mc_inputsHolder, transDuration, new TweenLiteArgs
				{
					Alpha = 1,
					Delay = transDelay > 150 ? transDelay - 150 : transDelay,
					TweenDelegates = new Dictionary<TweenType, TweenDelegate>()
					{
						{ TweenType.onComplete, (tween, args) => {
							// Once the inputs are back, touches reach the HUD again. The
							// transition id is cleared, so a skip tap no longer targets the
							// finished transition.
							mc_blocker.Visible = false;
							TransitionID = "";
						}}
					}
				});
				// A paused world resumes here unless a generic alert is showing, in which case the
				// game stays paused behind it.
				if (Stage != null && Stage.World.Paused)
				{
					RootManager Root = this.Root;
					if ((Root == null || !Root.GetControl<GenericAlert>().Visible))
						Stage.World.ResumeGame();
				}
			}
		}

		private void ErrorMessageHandler(object sender, HudComponent.ErrorMessageEventArgs args)
		{
			if (args.Visible)
			{
				// With no id, the message goes to the skill error text. The tower warning kills
				// any running warning timer first, so the panel stays up 2500 after the latest
				// warning. Any other id shows nothing.
				if (string.IsNullOrEmpty(args.Id))
				{
					tf_skillError.DisplayStringID(args.Message);
					tf_skillError.Visible = true;
				}
				else if (args.Id == "tower_warning")
				{
					tf_warning.StringID = args.Message;
					mc_warning.Visible = true;

					if (tween_warning != null)
					{
						tween_warning.Kill();
						tween_warning = null;
					}

					// The callback given to this tween hides the panel and clears tween_warning
					// when the tween ends.
					tween_warning = TweenLite.To(mc_warning, 2500, new TweenLiteArgs(
						null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
						0, 0, false, false, null,
						(tween, param) => {
							mc_warning.Visible = false;
							tween_warning = null;
						},
						null, null, null, null, null, null, null, this));
				}
			}
			else
			{
				// A hide request clears both messages and stops any pending warning timer.
				tf_skillError.Visible = false;
				mc_warning.Visible = false;

				if (tween_warning != null)
				{
					tween_warning.Kill();
					tween_warning = null;
				}
			}
		}

		private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			var target = touchEvent.Target;
			// Only touches on the bare stage or on the map blocker count, so touches on HUD
			// controls never steer. No touch is taken while a transition is running.
			if ((target != Stage && target != mc_mapBlocker) || IsInTransition)
				return;

			// Stage touches steer only in Manual mode, with auto mode on, or when focus fire
			// applies.
			if(_controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Manual || _hudComponent.IsAutomodeEnabled() || _hudComponent.ShouldFocusFire())
			{
				// Tracks one touch at a time by its id. Removing the handlers before adding them
				// keeps a repeated begin from subscribing them twice.
				_touchMoveTouchID = touchEvent.TouchID;
				Stage.TouchMove -= StageTouchMoveHandler;
				Stage.TouchEnd -= StageTouchEndHandler;
				Stage.TouchMove += StageTouchMoveHandler;
				Stage.TouchEnd += StageTouchEndHandler;

				// The position is sent as a fraction of the stage size: a touch at (960, 540) on a
				// 1920 by 1080 stage gives (0.5, 0.5).
				_gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, true);
			}
		}

		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			// Moves made by other fingers are ignored.
			if (_touchMoveTouchID != touchEvent.TouchID)
				return;

			_gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, true);
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_touchMoveTouchID != touchEvent.TouchID)
				return;

			// -1 means no touch is being tracked. The final position is sent with false to end the
			// press.
			_touchMoveTouchID = -1;
			Stage.TouchMove -= StageTouchMoveHandler;
			Stage.TouchEnd -= StageTouchEndHandler;
			_gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, false);
		}

		private void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The same tap skips both a running transition and a champion intro.
			if (!string.IsNullOrEmpty(TransitionID))
			{
				_hudComponent.OnSkipTransition(TransitionID);
			}
			if (!string.IsNullOrEmpty(ChampionIntroID))
			{
				_hudComponent.OnSkipTransition(ChampionIntroID);
			}

			btn_skipTransition.Visible = false;
			tf_encounterText.Visible = false;
			// Kills every tween and delayed call under both tokens and invokes the old transition
			// token so its listeners are notified. It then replaces the token, so later animations
			// are not caught by this cancellation.
			TweenMax.KillAllByCancelationToken(_transitionCT);
			TweenMax.KillAllByCancelationToken(tweenCancellationToken);
			_transitionCT?.Invoke();
			_transitionCT = new TweenCancellationToken();
		}

		private void ActiveFPSTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Each tap flips the FPS display and starts the measure again.
			tf_fps.Visible = !tf_fps.Visible;
			_hudComponent.StartMeasureFPS();
		}

		private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.PushDebugMenu(null);
		}

		private void OnlineDisconnectTouchEndHandler(object sender, TouchEventArgs touchEvent) {
		}

		private void AutoModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Ignored while any skill button is held. A locked button only shows its locked
			// bubble.
			if (HoldedButtons.Exists(x => x is HUDSkillButton))
				return;

			if(btn_autoMode.IsLocked)
			{
				btn_autoMode.ShowLockedBubble();
				return;
			}

			ToggleAutomode();
		}

		private void SlowModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (HoldedButtons.Exists(x => x is HUDSkillButton))
				return;

			// The glow's visibility holds the slow mode state: glow on runs the world at speed
			// 0.5, glow off at speed 1.
			BitmapBase mc_glow = btn_slowMode.Content.GetChildByName("mc_glow") as BitmapBase;
			if (mc_glow != null)
			{
				mc_glow.Visible = !mc_glow.Visible;
				Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = mc_glow.Visible ? 0.5f : 1.0f;
			}
		}

		private void SpeedTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (HoldedButtons.Exists(x => x is HUDSkillButton))
				return;

			var mc_glow = btn_speed.Content.GetChildByName("mc_glow") as BitmapBase;
			if (mc_glow != null)
			{
				// Cycles the speed 1 → 2 → 0.5 → 1, and the label shows the new speed. The glow
				// shows for every speed except 1. Any other speed leaves everything unchanged.
				var gameSpeed = Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed;

				if (gameSpeed == 2)
				{
					tf_speed.Text = "x0.5";
					Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 0.5f;
					mc_glow.Visible = true;
				}
				else if (gameSpeed == 1)
				{
					tf_speed.Text = "x2";
					Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 2f;
					mc_glow.Visible = true;
				}
				else if (gameSpeed == 0.5f)
				{
					tf_speed.Text = "x1";
					Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 1f;
					mc_glow.Visible = false;
				}
			}
		}

		private void ToggleAutomode()
		{
			// The display is refreshed before the tutorial is told whether auto mode is now on or
			// off.
			_hudComponent.ToggleAutomode();

			RefreshAutomodeDisplay();

			if (_hudComponent.IsAutoModeEnabled())
			{
				TutorialBridgeRef.DispatchAction("menu_hud_action_automode_on");
			}
			else
			{
				TutorialBridgeRef.DispatchAction("menu_hud_action_automode_off");
			}
		}

		private void TacticalModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			ToggleTacticalMode();
			speedMode = 0;
		}

		private void ToggleTacticalMode()
		{
			// Leaving tactical mode restores the game speed from the visible control: from the
			// speed label's text when cheat menus are shown, otherwise from the slow mode glow.
			// The timer then resumes.
			if (_tacticalModeComponent.IsTacticalModeEnabled)
			{
				DisableTacticalMode();
				if (Root.Profile.ShowCheatMenus)
				{
					btn_slowMode.Visible = false;
					btn_speed.Visible = true;
					switch (tf_speed.Text)
					{
						case "x0.5":
							Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 0.5f;
							break;
						case "x1":
							Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 1f;
							break;
						case "x2":
							Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 2;
							break;
					}
				}
				else
				{
					btn_slowMode.Visible = true;
					BitmapBase mc_glow = btn_slowMode.Content.GetChildByName("mc_glow") as BitmapBase;
					if (mc_glow != null)
					{
						Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = mc_glow.Visible ? 0.5f : 1.0f;
					}
				}

				tf_timer.ResumeTimer();
			}
			else
			{
				// Entering tactical mode hides both speed buttons and turns off the tactical
				// button's touches; EnableTacticalMode runs after a delay of 100.
				btn_slowMode.Visible = false;
				btn_speed.Visible = false;
				btn_tacticalMode.MouseEnabled = false;
				Tween.DelayedCall(100f, EnableTacticalMode);
			}
		}
	}
}
