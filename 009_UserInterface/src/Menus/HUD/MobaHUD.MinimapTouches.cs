/*
 * Drives the touch and timer behaviour of the in-match MOBA HUD: the pre-match countdown
 * animation, camera dragging from the minimap, the death screen and a hidden drag zone, minimap
 * pings, quick chat, and a tween-callback refresh of latency, match clock, death state and
 * kill/death/assist counts. The minimap, death-screen and hidden-zone handlers share the
 * _isCameraMoving flag. Each begin handler subscribes its move and end/out handlers and sets the
 * flag, and the matching end/out handler unsubscribes them and clears it. Touch positions are
 * passed on normalized to the 0–1 range by dividing by the map or stage size.
 */
using System;
using System.Linq;

namespace UserInterface.Menus.HUD
{
	public partial class MobaHUD : HUD, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Restarts the countdown animation for each new value; all its tweens carry
		/// mc_countdownHolder as token so the next update can cancel them before resetting
		/// position, scale and alpha.
		/// </summary>
		private void OnCountdownUpdateHandler(object sender, Game.MultiplayerComponent.CountdownUpdateEvent e)
		{
			// After the final tick the holder is removed and set to null, so any later call stops
			// here.
			if(mc_countdownHolder == null || mc_countdownHolder.Parent == null)
			{
				return;
			}
			Utilities.TweenMax.KillAllByCancelationToken(mc_countdownHolder);
			mc_countdownHolder.Visible = true;
			mc_countdownDecoHolder.Visible = true;
			mc_countdownHolder.Alpha = 1;
			tf_countdownBg.Alpha = 0f;
			mc_countdownHolder.Y = 560;
			mc_countdownHolder.ScaleX = 1.5f;
			mc_countdownHolder.ScaleY = 1.5f;
			mc_countdownDecoHolder.Y = 560;
			mc_countdownDecoHolder.ScaleX = 1.5f;
			mc_countdownDecoHolder.ScaleY = 1.5f;
			mc_countdownDecoHolder.Alpha = 1;
			String countdownTime = e.NewValue.ToString();
			tf_countdown.Text = countdownTime;
			tf_countdownBg.Text = countdownTime;
			tf_countdownDeco.Text = countdownTime;
			// The background text fades to 0.6 alpha and back once (repeat 1 with yoyo), while the
			// number flies in from a large scale at y 0 and the deco copy flies out to that scale.
			Utilities.TweenLite.To(tf_countdownBg, 500, new Utilities.TweenLiteArgs(){alpha = 0.6f, repeat = 1, yoyo = true, token = mc_countdownHolder});
			Utilities.TweenLite.From(mc_countdownHolder, 500, new Utilities.TweenLiteArgs{scaleX = 6f, scaleY = 5f, y = 0f, token = mc_countdownHolder});
			Utilities.TweenLite.To(mc_countdownDecoHolder, 700, new Utilities.TweenLiteArgs{scaleX = 6f, scaleY = 5f, y = 0f, token = mc_countdownHolder});
			// At 1 or below this is the last update: the handler unsubscribes itself and the
			// holder is removed from the HUD once a tween of duration 1200 completes.
			if(e.NewValue <= 1)
			{
				_multiplayerComponent.OnCountdownUpdate -= OnCountdownUpdateHandler;
				Utilities.TweenLite.To(mc_countdownHolder, 1200, new Utilities.TweenLiteArgs{onComplete = delegate(Utilities.ITween tween, Object param){ this.RemoveChild(mc_countdownHolder); mc_countdownHolder = null;}});
			}
			if (Root != null)
			{
				Root.GetBridge<Bridges.Sound.SoundBridge>().PlaySFX("sfx_moba_preparing_countdown");
			}
			// The loading label is removed the first time a countdown value arrives; nulling it
			// makes later updates skip this block.
			if(tf_loading != null)
			{
				tf_loading.Visible = false;
				tf_loading.Parent?.RemoveChild(tf_loading);
				tf_loading = null;
			}
		}

		/// <summary>
		/// Starts a camera drag from the minimap; it is ignored while the ping button is hidden,
		/// that is while the ping-pick screen is shown.
		/// </summary>
		private void MinimapTouchBeginHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(Stage == null || btn_ping.Visible == false)
			{
				return;
			}
			// C# events keep duplicate delegates, so handlers left from an unfinished drag are
			// removed first to keep each one attached once.
			if(_isCameraMoving == true)
			{
				mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
				mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
				Stage.TouchEnd -= MinimapTouchEndHandler;
			}
			Stage.TouchEnd += MinimapTouchEndHandler;
			mc_miniMap.HitZone.TouchMove += MinimapTouchMoveHandler;
			mc_miniMap.HitZone.TouchOut += MinimapTouchOutHandler;
			_isCameraMoving = true;
			// Converts the touch to a fraction of the map, e.g. local (50, 30) on a 200 by 120 map
			// gives (0.25, 0.25).
			Ixtarex.Engine.Vector2 localPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
			localPos.X = localPos.X / mc_miniMap.MapWidth;
			localPos.Y = localPos.Y / mc_miniMap.MapHeight;
			_minimapComponent?.UpdateMinimapCameraMovement(true, localPos);
		}

		/// <summary>
		/// Moves the minimap camera while a drag is active, using the same normalization as the
		/// begin handler.
		/// </summary>
		private void MinimapTouchMoveHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_isCameraMoving == true)
			{
				Ixtarex.Engine.Vector2 localPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
				localPos.X = localPos.X / mc_miniMap.MapWidth;
				localPos.Y = localPos.Y / mc_miniMap.MapHeight;
				_minimapComponent?.UpdateMinimapCameraMovement(true, localPos);
			}
		}

		/// <summary>
		/// Leaving the minimap hit zone ends the drag, and the camera is handed back to the
		/// player's own minimap position when a living character exists.
		/// </summary>
		private void MinimapTouchOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
			mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
			Stage.TouchEnd -= MinimapTouchEndHandler;
			_isCameraMoving = false;
			if(_multiplayerComponent.MyPlayer != null && _multiplayerComponent.MyPlayer.Character != null && !_multiplayerComponent.MyPlayer.Character.IsDead)
			{
				Ixtarex.Engine.Vector2 myPlayerPosition = mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character);
				_minimapComponent?.UpdateMinimapCameraMovement(false, myPlayerPosition);
			}
		}

		/// <summary>
		/// Handles two cases: finishing a camera drag, or, when no drag is active and the minimap
		/// screen is shown, placing a ping at the touched point.
		/// </summary>
		private void MinimapTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(_isCameraMoving == true)
			{
				mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
				mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
				Stage.TouchEnd -= MinimapTouchEndHandler;
				_isCameraMoving = false;
				if(_multiplayerComponent.MyPlayer?.Character != null)
				{
					_minimapComponent?.UpdateMinimapCameraMovement(false, mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character));
				}
			}
			else if(mc_minimapScreen.Visible == true)
			{
				// This handler is detached from the hit zone here, so a single touch produces at
				// most one ping.
				mc_miniMap.HitZone.TouchEnd -= MinimapTouchEndHandler;
				// A ping is placed only while _pingLimit is above zero; at zero the touch does
				// nothing more and the minimap screen stays visible.
				if(_pingLimit > 0)
				{
					Ixtarex.Engine.Vector2 localPos = mc_miniMap.HitZone.GlobalToLocal(touchEvent.StagePos);
					localPos.X = localPos.X / mc_miniMap.MapWidth;
					localPos.Y = localPos.Y / mc_miniMap.MapHeight;
					// After the ping request, the minimap is returned to scale 1 with its anchor
					// and layout refreshed, the ping button is shown again and the hit zone is
					// registered as a touch target again.
					_pingComponent?.RequestMinimapPing(Game.MOBAPingType.Minimap, localPos);
					mc_miniMap.ScaleX = 1f;
					mc_miniMap.ScaleY = 1f;
					mc_miniMap.UpdateAnchorBound();
					mc_miniMap.UpdateLayout();
					btn_ping.Visible = true;
					mc_minimapScreen.Visible = false;
					RegisterTouchMapTarget(mc_miniMap.HitZone);
					// The first ping from a limit of 3 starts a tween of duration 5000 that calls
					// OnPingCountReset; then 3 → 2 → 1 → 0 over the next pings, after which pings
					// stop until the count is changed.
					if(_pingLimit == 3)
					{
						Utilities.TweenLite.To(this, 5000, new Utilities.TweenLiteArgs{onComplete = OnPingCountReset});
					}
					_pingLimit--;
				}
			}
		}

		/// <summary>
		/// Drags the camera on the death background; positions are divided by Stage.StageSize
		/// before being passed to the gamepad component.
		/// </summary>
		private void DeathScreenTouchBeginHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(Stage == null)
			{
				return;
			}
			// Removes any handlers from an earlier drag so they are not attached twice.
			if(_isCameraMoving == true)
			{
				mc_deathBg.TouchMove -= DeathScreenTouchMoveHandler;
				mc_deathBg.TouchOut -= DeathScreenTouchOutHandler;
			}
			mc_deathBg.TouchMove += DeathScreenTouchMoveHandler;
			mc_deathBg.TouchOut += DeathScreenTouchOutHandler;
			_isCameraMoving = true;
			_gamepadComponent.MOBACameraDragZone(touchEvent.StagePos/Stage.StageSize, true);
		}

		/// <summary>
		/// Passes each move straight on with the drag flag set to true.
		/// </summary>
		private void DeathScreenTouchMoveHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			_gamepadComponent.MOBACameraDragZone(touchEvent.StagePos/Stage.StageSize, true);
		}

		/// <summary>
		/// Ends the drag, sending the last normalized position with false.
		/// </summary>
		private void DeathScreenTouchOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			mc_deathBg.TouchMove -= DeathScreenTouchMoveHandler;
			mc_deathBg.TouchOut -= DeathScreenTouchOutHandler;
			_isCameraMoving = false;
			_gamepadComponent.MOBACameraDragZone(touchEvent.StagePos/Stage.StageSize, false);
		}

		/// <summary>
		/// Starts a drag that listens on the stage's capture events, so the whole stage follows the
		/// finger once the touch begins on the hidden zone.
		/// </summary>
		private void HiddenDragZoneTouchBeginHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			if(Stage == null)
			{
				return;
			}
			// Any running camera move is released before the capture handlers are attached.
			ReleaseCameraMoving(true);
			// Removing each handler before adding it keeps exactly one subscription when a new
			// touch begins before the previous one ended.
			Stage.CaptureTouchMove -= HiddenDragZoneTouchMoveHandler;
			Stage.CaptureTouchEnd -= HiddenDragZoneTouchOutHandler;
			Stage.CaptureTouchOver -= HiddenDragZoneTouchOverHandler;
			Stage.CaptureTouchOver += HiddenDragZoneTouchOverHandler;
			Stage.CaptureTouchMove += HiddenDragZoneTouchMoveHandler;
			Stage.CaptureTouchEnd += HiddenDragZoneTouchOutHandler;
			_isCameraMoving = true;
		}

		/// <summary>
		/// Stops over events during the drag so other objects on the stage do not react to them.
		/// </summary>
		private void HiddenDragZoneTouchOverHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropaggation();
		}

		private void HiddenDragZoneTouchMoveHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropaggation();
			// Here the position is divided by Stage.Size rather than Stage.StageSize as in the
			// death-screen handlers.
			_gamepadComponent.MOBACameraDragZone(touchEvent.StagePos/Stage.Size, true);
		}

		private void HiddenDragZoneTouchOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Capture end finishes the drag: handlers are detached, the flag cleared, the final
			// position sent with false and the camera released.
			touchEvent.StopImmediatePropaggation();
			Stage.CaptureTouchOver -= HiddenDragZoneTouchOverHandler;
			Stage.CaptureTouchMove -= HiddenDragZoneTouchMoveHandler;
			Stage.CaptureTouchEnd -= HiddenDragZoneTouchOutHandler;
			_isCameraMoving = false;
			_gamepadComponent.MOBACameraDragZone(touchEvent.StagePos/Stage.Size, false);
			ReleaseCameraMoving(true);
		}

		/// <summary>
		/// Opens quick chat and registers each of its display items as a touch target.
		/// </summary>
		private void CommandsChatTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			mc_quickChatScreen.Visible = true;
			mc_quickChat.Show();
			mc_quickChat.ChatItems.GetAllDisplayItems().ToList().ForEach(x => RegisterTouchMapTarget((Ixtarex.Engine.UI.Flash.Display.InteractiveObject)x));
		}

		private void OnLatencyUpdateHandler(Utilities.ITween tween, Object param)
		{
			// The update runs only for states of the play phase (PlayStart through PlayEnd), which relies
			// on the ordering of MobaHUDStates.
			if(_currentState >= MobaHUDStates.PlayStart && _currentState <= MobaHUDStates.PlayEnd)
			{
				// The latency text and the icon and colour are rewritten only when the bridge
				// reports a value different from the cached one.
				int latencyValue = _mobaBridge.GetLatencyValue();
				if (_prevLatencyValue != latencyValue)
				{
					_prevLatencyValue = latencyValue;
					tf_latency.Text = _prevLatencyValue.ToString();
				}
				int latencyCondition = _mobaBridge.GetLatencyCondition();
				if(_prevLatencyCondition != latencyCondition)
				{
					_prevLatencyCondition = latencyCondition;
					// Conditions 0, 1 and 2 select the green, yellow and red icons with their text
					// colours; any other value keeps the current icon and colour, though it is
					// still cached.
					switch(_prevLatencyCondition)
					{
						case 0:
							mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_green;
							tf_latency.TextColor = 4377938;
							break;
						case 1:
							mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_yellow;
							tf_latency.TextColor = 15459387;
							break;
						case 2:
							mc_latencyIcon.Img = Assets.menuHUDmoba.hudmoba_icon_settings_latency_red;
							tf_latency.TextColor = 14306123;
							break;
						default:
							break;
					}
				}
				// Formats the match clock as two-digit minutes and seconds, e.g. Minutes 5 and
				// Seconds 7 give "05:07".
				int elapsedTimeM = (int)_multiplayerComponent.GameTime.Minutes;
				int elapsedTimeS = (int)_multiplayerComponent.GameTime.Seconds % 60;
				tf_elapsedTime.Text = elapsedTimeM.ToString("d2") + ":" + elapsedTimeS.ToString("d2");
				// While the character is dead this block runs on every call; the full-screen
				// background and respawn text are refreshed each time.
				if(_myPlayerComponent.Character.IsDead == true)
				{
					Utilities.PositionUtilities.SetFullScreen(mc_deathBg, Stage, true);
					// One-time entry into the death layout, guarded by mc_death still being
					// hidden: the skill detail is closed, controls are released and marked as in
					// death, any minimap drag is ended and the camera returned to the player, and
					// the death-screen controls are registered as touch targets.
					if(mc_death.Visible == false)
					{
						if(mc_skillDetail != null)
						{
							mc_skillDetail.Visible = false;
							mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
							mc_skillDetail = null;
						}
						btn_move.ReleaseHandle();
						btn_attack.CancelAndRelease(false);
						btn_skill1.CancelAndRelease(false);
						btn_skill2.CancelAndRelease(false);
						btn_skill3.CancelAndRelease(false);
						btn_attack.IsPlayerInDeath = true;
						btn_skill1.IsPlayerInDeath = true;
						btn_skill2.IsPlayerInDeath = true;
						btn_skill3.IsPlayerInDeath = true;
						mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
						mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
						Stage.TouchEnd -= MinimapTouchEndHandler;
						_isCameraMoving = false;
						if(_multiplayerComponent.MyPlayer.Character != null)
						{
							Ixtarex.Engine.Vector2 myPlayerPosition = mc_miniMap.GetMinimapObjPosByCharacter(_multiplayerComponent.MyPlayer.Character);
							_minimapComponent?.UpdateMinimapCameraMovement(false, myPlayerPosition);
						}
						mc_death.Visible = true;
						mc_deathBg.Visible = true;
						RegisterTouchMapTarget(mc_deathBg);
						RegisterTouchMapTarget(btn_ping);
						RegisterTouchMapTarget(mc_miniMap.HitZone);
						RegisterTouchMapTarget(btn_attack);
						RegisterTouchMapTarget(btn_skill1);
						RegisterTouchMapTarget(btn_skill2);
						RegisterTouchMapTarget(btn_skill3);
						RegisterTouchMapTarget(btn_talents);
						if(mc_talentSelection.Visible == true)
						{
							mc_talentSelection.TalentItems.GetAllDisplayItems().ToList().ForEach(x => RegisterTouchMapTarget((Ixtarex.Engine.UI.Flash.Display.InteractiveObject)x));
						}
					}
					// Only the Seconds part of the remaining respawn time is shown, inserted into
					// the localized respawn string.
					int respawnTimeS = (int)_multiplayerComponent.GetRemainingTimeBeforeRespawn(_myPlayerComponent.Character.GameObject).Seconds;
					tf_respawnTime.Text = Managers.LocalizationManager.ParseStringID("hud.mobahud_respawntime", respawnTimeS);
					mc_debuffBar.Visible = false;
				}
				else if(mc_death.Visible == true)
				{
					// Leaving death, detected by mc_death still being visible while the character
					// is alive, undoes the death layout, resets the minimap to scale 1 and hides
					// the ping-pick screen.
					if(mc_skillDetail != null)
					{
						mc_skillDetail.Visible = false;
						mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
						mc_skillDetail = null;
					}
					btn_attack.IsPlayerInDeath = false;
					btn_skill1.IsPlayerInDeath = false;
					btn_skill2.IsPlayerInDeath = false;
					btn_skill3.IsPlayerInDeath = false;
					mc_death.Visible = false;
					mc_deathBg.Visible = false;
					UnregisterTouchMapTarget(mc_deathBg);
					mc_miniMap.ScaleX = 1f;
					mc_miniMap.ScaleY = 1f;
					mc_miniMap.UpdateAnchorBound();
					mc_miniMap.UpdateLayout();
					btn_ping.Visible = true;
					mc_minimapScreen.Visible = false;
					// Minimap drag handlers are detached only if a drag was active;
					// _isCameraMoving itself is not cleared here.
					if(_isCameraMoving == true)
					{
						mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
						mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
						Stage.TouchEnd -= MinimapTouchEndHandler;
					}
					RegisterTouchMapTarget(btn_ping);
					RegisterTouchMapTarget(mc_miniMap.HitZone);
					RegisterTouchMapTarget(btn_attack);
					RegisterTouchMapTarget(btn_skill1);
					RegisterTouchMapTarget(btn_skill2);
					RegisterTouchMapTarget(btn_skill3);
					RegisterTouchMapTarget(btn_talents);
					// Each control is re-registered as a touch target before the camera is
					// released back to normal.
					ReleaseCameraMoving(true);
				}
				// Each score field writes the new count into the cache and the text in one
				// expression, so a field is only redrawn when its count changes.
				if(_playerScore.KillCount != _myPlayerComponent.Kills)
				{
					tf_playerKill.Text = (_playerScore.KillCount = _myPlayerComponent.Kills).ToString();
				}
				if(_playerScore.DeathCount != _myPlayerComponent.Deaths)
				{
					tf_playerDeath.Text = (_playerScore.DeathCount = _myPlayerComponent.Deaths).ToString();
				}
				if(_playerScore.AssistCount != _myPlayerComponent.Assists)
				{
					tf_playerAssist.Text = (_playerScore.AssistCount = _myPlayerComponent.Assists).ToString();
				}
			}
		}
	}
}
