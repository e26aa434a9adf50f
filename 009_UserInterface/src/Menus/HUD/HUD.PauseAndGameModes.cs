/*
 * Handles pausing and resuming a match for the HUD, and builds the widgets each game mode needs.
 * Pause freezes the world, pushes a pause sound snapshot, releases held inputs and opens a generic
 * alert. The alert's answer goes to PauseConfirmationHandler, which either resumes or opens a
 * give-up alert handled by QuitConfirmationHandler. HasBeenPaused is set by Pause, cleared on
 * resume or give-up, and checked by OnBackKeyPress so the back key cannot reopen the alert while
 * it is shown. Boss health bars are created on demand per index, kept in BossHealthBars and
 * positioned by that same index.
 */
using System;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using Control = Ixtarex.Engine.UI.Controls.Control;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using Global = UserInterface.Config.Global;
using PopUpAnswer = UserInterface.Controls.GenericAlert.PopUpAnswer;

namespace UserInterface.Menus.HUD
{
	using Controls;

	public partial class HUD : MenuBase, IFastAccess
	{
		/// <summary>
		/// Callers must pass a target that already has a parent, since Parent is dereferenced with
		/// no null check.
		/// </summary>
		protected Vector2 GetPositionModifier(DisplayObject target)
		{
			// The HUD is laid out against a fixed 1024x768 master size. The stage's full size, scaled
			// by the master size, is converted into the target parent's local space and divided back
			// by the master size, giving the stage's size in that space, by which callers multiply a
			// screen ratio. For example, a stage of 1024x768 with an unscaled parent gives (1024, 768).
			var masterSize = new Vector2(1024f, 768f);
			return target.Parent.GlobalToLocal(masterSize * new Vector2(Stage.StageWidth, Stage.StageHeight)) / masterSize;
		}

		protected virtual void Pause()
		{
			// && binds tighter than ||, so this reads Boss || (Paused && !IsTacticalModeOn). Boss
			// mode never pauses from here. A world that is already paused only reopens the menu
			// while tactical mode is on.
			if (_gameMode == GameMode.Boss || Stage.World.Paused && !IsTacticalModeOn)
			{
				return;
			}

			// The snapshot pushed here is popped in Resume's non-tactical branch. The world is not
			// resumed on give-up through that path, so the snapshot stays pushed there.
			Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");

			Stage.World.PauseGame();
			HasBeenPaused = true;
			MenuManager.RecordFpsPause();

			// Every held control is released so no move or skill stays active across the pause.
			// The fourth and fifth skill buttons may be null, hence the null-conditional calls.
			btn_move.ReleaseHandle();
			btn_attack.CancelAndRelease(false);
			btn_skill1.CancelAndRelease(false);
			btn_skill2.CancelAndRelease(false);
			btn_skill3.CancelAndRelease(false);
			btn_skill4?.CancelAndRelease(false);
			btn_skill5?.CancelAndRelease(false);

			// An open skill detail popup is detached and the field cleared, so it is not left
			// behind the alert.
			if (mc_skillDetail != null)
			{
				mc_skillDetail.Visible = false;
				mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
				mc_skillDetail = null;
			}

			// The alert's final flag is true only when no tutorial is running and no throbber is
			// shown.
			var isTutorialModeFull = !TutorialBridgeRef.IsTutorialRunning;

			if (Root.GetControl<UserInterface.Controls.Throbber.Throbber>()?.Shown == true)
			{
				isTutorialModeFull = false;
			}

			var gameplayBridge = Root.GetBridge<GameplayBridge>();
			var levelName = gameplayBridge.GetScenarioName();
			// A scenario with no name falls back to the generic paused title key.
			if (string.IsNullOrEmpty(levelName))
			{
				levelName = "hud.hud_pause_popup_paused_title";
			}

			var genericAlert = Root.GetControl<GenericAlert>();
			// Resume is the confirm button and give up is the cancel button.
			// PauseConfirmationHandler relies on this mapping when it treats Cancel as give-up.
			genericAlert.Alert(gameplayBridge.GetTip(), levelName, "hud.hud_pause_resume",
				"hud.hud_pause_giveup", PauseConfirmationHandler, isTutorialModeFull);

			// The tutorial layer is hidden unless the alert itself sits on it.
			// PauseConfirmationHandler shows the layer again when the player resumes.
			if (TutorialBridgeRef.IsTutorialRunning && Root.LayerTutorial != genericAlert.Parent)
			{
				Root.LayerTutorial.Visible = false;
			}

			RefreshPauseDisplay();
			Root.GetControl<MinimizedChat>().Hide();

			// The iOS touch map is hidden while paused; Resume shows it again unless a tutorial is
			// running.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				SetTouchMapVisibility(false, "hud");
			}
			// Gamepad players need the cursor to use the alert; Resume hides it again.
			if (Game.ControlModeManager.IsGamePadMode())
			{
				InputManager.ShowCursor(true);
			}
		}

		private void PauseConfirmationHandler(object sender, PopUpAnswer args)
		{
			// Cancel is the give-up button. It opens a second alert rather than quitting straight
			// away.
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				Root.GetControl<GenericAlert>().Alert("hud.hud_pause_popup_giveup_body", "hud.hud_pause_popup_giveup_title",
					"menu.common_btn_no", "menu.common_btn_yes", QuitConfirmationHandler, true);
				// In this alert the cancel button carries the yes label, so the two sounds are
				// swapped: yes plays the confirm sound and no plays the back sound.
				Root.GetControl<GenericAlert>().ButtonCancel.SfxTouchEnd = "sfx_ui_confirm";
				Root.GetControl<GenericAlert>().ButtonConfirm.SfxTouchEnd = "sfx_ui_back";
			}
			else
			{
				if (TutorialBridgeRef.IsTutorialRunning)
				{
					Root.LayerTutorial.Visible = true;
				}
				Resume();
			}
		}

		private void QuitConfirmationHandler(object sender, PopUpAnswer args)
		{
			// Cancel here means "yes, give up". The world is resumed directly, not through Resume,
			// so the sound snapshot and the pause display are left as they are; it is resumed first,
			// as the give-up takes the HUD off the stage.
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				Stage.World.ResumeGame();
				// Clearing the flag here lets OnBackKeyPress respond again if the HUD keeps
				// receiving input.
				HasBeenPaused = false;
				_hudComponent.PlayerGiveUp();
			}
			else
			{
				Resume();
			}
		}

		/// <summary>
		/// Reverses Pause. While tactical mode is enabled, this method itself does not pop the
		/// snapshot, resume the world or clear HasBeenPaused; it only reapplies the currently
		/// selected speed button.
		/// </summary>
		private void Resume()
		{
			if (_hudComponent != null && _hudComponent.IsTacticalModeEnabled())
			{
				SpeedBtnsSelectHandler(list_speedBtns.SelectedIndex);
			}
			else
			{
				// The cursor is hidden for gamepad mode or whenever it is visible, undoing the
				// ShowCursor(true) in Pause.
				if (Game.ControlModeManager.IsGamePadMode() || InputManager.IsCursorVisible())
				{
					InputManager.ShowCursor(false);
				}

				Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");

				Stage.World.ResumeGame();
				HasBeenPaused = false;

				RefreshPauseDisplay();
				SetMinimizedChatVisibility();

				MenuManager.RecordFpsResume();
			}

			// Runs in both branches, so iOS always restores the touch map unless a tutorial is
			// running.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				SetTouchMapVisibility(!TutorialBridgeRef.IsTutorialRunning, "hud");
			}
		}

		protected virtual void SetMinimizedChatVisibility()
		{
			// Chat shows only when every condition holds. If the bridge lookup returns null, the
			// null-conditional yields null, which is not equal to false, so the chat stays hidden.
			ShowMinimizedChat = !Managers.RootManager.ProducerCaptureDisplay && TransitionTypes.Count == 0
				&& !TutorialBridgeRef.IsTutorialRunning
				&& GameplayBridge.LevelType != LevelType.DUNGEON_CHALLENGE
				&& Root.GetBridge<GameplayBridge>()?.Profile.IsUnderLegalRestrictions == false;
			RefreshMinimizedChatDisplay();
		}

		private void AddSpecificGameModeUIs()
		{
			// The potion button's right padding grows on devices with a right camera offset. An
			// offset of 0 gives 100; an offset of 44 gives 100 + 44 + 30 = 174.
			if (_potionManagerComponent.CanUsePotions)
			{
				btn_potion = new HUDPotionButton();
				btn_potion.Name = "btn_potion";
				btn_potion.ScaleX = 0.9f;
				btn_potion.ScaleY = 0.9f;
				btn_potion.Multitouch = InteractiveObject.MultitouchMode.SingleTouch;
				btn_potion.HPadding = 100 + IphonexRightCameraOffset + (IphonexRightCameraOffset > 0 ? 30 : 0);
				btn_potion.VPadding = 570;
				btn_potion.HAnchor = Control.HAnchorType.Right;
				btn_potion.VAnchor = Control.VAnchorType.Bottom;
				btn_potion.UpdateLayout();
				mc_inputsHolder.AddChild(btn_potion);
				btn_potion.Show();
				btn_potion.Quantity = _potionManagerComponent.GetCurrentPotionAmount("HealthPotion");
			}
			btn_slowMode.Visible = true;

			// The chat gets a default top-right position here; Arena and GuildWar move it to
			// 190/31. None of these take effect until the UpdateLayout call at the end of the
			// method.
			var chatToHide = Root.GetControl<MinimizedChat>();
			chatToHide.HAnchor = Control.HAnchorType.Right;
			chatToHide.VAnchor = Control.VAnchorType.Top;
			chatToHide.HPadding = 44.46f;
			chatToHide.VPadding = 120f;
			mc_guildwarScore.Visible = false;

			switch (_gameMode)
			{
				case GameMode.Arena:
					chatToHide.HPadding = 190f;
					chatToHide.VPadding = 31f;
					break;
				case GameMode.GuildWar:
					mc_guildwarScore.Visible = true;

					chatToHide.HPadding = 190f;
					chatToHide.VPadding = 31f;
					// Timer centring offsets: iPhone X gives -195, other wide iOS screens give
					// -160, and everything else gives 0.
					if ((PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS && Root.IsWiderThanMaster) || Root.IsDeviceIphoneX)
					{
						tf_timer.Anchor(Control.HAnchorType.Center, Root.IsDeviceIphoneX ? -200 + 5 : -160);
					}
					else
					{
						tf_timer.Anchor(Control.HAnchorType.Center, 0);
					}
					tf_timer.Anchor(Control.VAnchorType.Top, 7);
					break;
				case GameMode.Boss:
					btn_autoMode.Visible = false;
					btn_pause.Visible = false;
					btn_slowMode.Visible = false;
					mc_timerSeparator.Visible = false;
					tf_timer.Anchor(Control.HAnchorType.Right, 50);
					// The waiting text is created only once and spans 1024 px, so X is the master
					// centre minus 512 to centre it.
					if (tf_loading == null)
					{
						tf_loading = new TextBase();
						tf_loading.Name = "tf_warning";
						tf_loading.Width = 1024;
						tf_loading.X = Global.Master.Center.X - 512f;
						tf_loading.Y = Global.Master.Center.Y - 256f;
						tf_loading.FontName = "BebasNeue";
						tf_loading.FontSize = 100;
						tf_loading.TextColor = 0xEAECF6;
						tf_loading.Filters = Config.TextColors.BasicShadow;
						tf_loading.StringID = "hud.hud_coop_waiting_for_players";
						AddChild(tf_loading);
					}

					((HUDSkillVfxButton)btn_skill4).SetLabel("skills.coop_revive_name");
					// The same handler is subscribed to both the pre-start and start events, so it
					// runs on each.
					Stage.World.GetGlobalComponent<MultiplayerComponent>().OnPreStartMultiplayerGame += OnStartMultiplayerGame;
					Stage.World.GetGlobalComponent<MultiplayerComponent>().OnStartMultiplayerGame += OnStartMultiplayerGame;
					break;
				case GameMode.MOBA:
					btn_slowMode.Visible = false;
					Stage.World.GetGlobalComponent<MultiplayerComponent>().OnStartMultiplayerGame += OnStartMultiplayerGame;
					break;
				case GameMode.Tutorial:
					btn_autoMode.Visible = false;
					// Tutorial only adds the hidden auto button on top of the Scenario setup, then
					// shares that setup through this jump.
					goto case GameMode.Scenario; // mission objectives
				case GameMode.Scenario:
				case GameMode.NonStoryCombat:
				case GameMode.Survival:
					mc_objectives = new HUDObjectives();
					mc_objectives.Name = "mc_objectives";
					mc_objectives.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_objectives.HAnchor = Control.HAnchorType.Right;
					mc_objectives.VAnchor = Control.VAnchorType.Top;
					mc_objectives.VPadding = 210;
					mc_objectives.HPadding = IphonexRightCameraOffset + 0;
					mc_objectives.UpdateLayout();
					mc_interfaceHolder.AddChild(mc_objectives);
					mc_objectives.MouseChildren = mc_objectives.MouseEnabled = false;
					mc_objectives.Show();
					break;
				case GameMode.EscortHordeCombat:
					btn_skill1.ScaleX = 1.15f;
					btn_skill1.ScaleY = 1.15f;
					btn_skill1.Anchor(Control.HAnchorType.Right, 100 + IphonexRightInputOffset);
					btn_skill1.Anchor(Control.VAnchorType.Bottom, 100f);
					btn_attack.Visible = false;
					break;
				case GameMode.KillRace:
					mc_objectives = new HUDObjectives();
					mc_objectives.Name = "mc_objectives";
					mc_objectives.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_objectives.HAnchor = Control.HAnchorType.Right;
					mc_objectives.VAnchor = Control.VAnchorType.Top;
					mc_objectives.VPadding = 210;
					mc_objectives.HPadding = IphonexRightCameraOffset + 0;
					mc_objectives.UpdateLayout();
					mc_interfaceHolder.AddChild(mc_objectives);
					mc_objectives.MouseChildren = mc_objectives.MouseEnabled = false;
					mc_objectives.Show();
					// The kill race timer starts paused.
					tf_timer.PauseTimer();

					mc_killRace = new HUDKillRaceScore();
					mc_killRace.Name = "mc_killRace";
					mc_killRace.HAnchor = Control.HAnchorType.Center;
					mc_killRace.VAnchor = Control.VAnchorType.Top;
					// The score is centred with a horizontal padding of minus Root.X.
					mc_killRace.HPadding = -Root.X;
					mc_killRace.VPadding = 0;
					mc_killRace.UpdateLayout();
					mc_killRace.MouseChildren = mc_killRace.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_killRace);

					break;
				case GameMode.EscortHordeKillCount:
					mc_killcount = new HUDKillCount();
					mc_killcount.Name = "mc_killcount";
					mc_killcount.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_killcount.HAnchor = Control.HAnchorType.Right;
					mc_killcount.VAnchor = Control.VAnchorType.Top;
					mc_killcount.HPadding = IphonexRightCameraOffset + 0;
					mc_killcount.VPadding = 210;
					mc_killcount.UpdateLayout();
					mc_killcount.MouseChildren = mc_killcount.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_killcount);
					break;
				case GameMode.Escort:
					mc_escort = new HUDEscort();
					mc_escort.Name = "mc_escort";
					mc_escort.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_escort.ScaleX = 0.9f;
					mc_escort.ScaleY = 0.9f;
					mc_escort.HAnchor = Control.HAnchorType.Right;
					mc_escort.VAnchor = Control.VAnchorType.Top;
					mc_escort.HPadding = IphonexRightCameraOffset + 0;
					mc_escort.VPadding = 210;
					mc_escort.UpdateLayout();
					mc_escort.MouseChildren = mc_escort.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_escort);
					break;
				case GameMode.Chase:
					mc_chaseBar = new HUDChaseBar();
					mc_chaseBar.Name = "mc_chaseBar";
					mc_chaseBar.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_chaseBar.ScaleX = 0.9f;
					mc_chaseBar.ScaleY = 0.9f;
					mc_chaseBar.HAnchor = Control.HAnchorType.Right;
					mc_chaseBar.VAnchor = Control.VAnchorType.Top;
					mc_chaseBar.VPadding = 210;
					mc_chaseBar.HPadding = IphonexRightCameraOffset + 0;
					mc_chaseBar.UpdateLayout();
					mc_chaseBar.MouseChildren = mc_chaseBar.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_chaseBar);
					break;
				case GameMode.Prey:
					// Prey reuses the mc_chaseBar field with a HUDPreyBar, so only one of Chase or
					// Prey can own that field.
					mc_chaseBar = new HUDPreyBar();
					mc_chaseBar.Name = "mc_preyBar";
					mc_chaseBar.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_chaseBar.ScaleX = 0.9f;
					mc_chaseBar.ScaleY = 0.9f;
					mc_chaseBar.HAnchor = Control.HAnchorType.Right;
					mc_chaseBar.VAnchor = Control.VAnchorType.Top;
					mc_chaseBar.HPadding = IphonexRightCameraOffset + 0;
					mc_chaseBar.VPadding = 210;
					mc_chaseBar.UpdateLayout();
					mc_chaseBar.MouseChildren = mc_chaseBar.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_chaseBar);
					break;
				case GameMode.Defend:
					mc_crystalDefence = new HUDDefence();
					mc_crystalDefence.Name = "mc_crystalDefence";
					mc_crystalDefence.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
					mc_crystalDefence.ScaleX = 0.9f;
					mc_crystalDefence.ScaleY = 0.9f;
					mc_crystalDefence.HAnchor = Control.HAnchorType.Right;
					mc_crystalDefence.VAnchor = Control.VAnchorType.Top;
					mc_crystalDefence.VPadding = 210;
					mc_crystalDefence.HPadding = IphonexRightCameraOffset + 0;
					mc_crystalDefence.UpdateLayout();
					mc_crystalDefence.MouseChildren = mc_crystalDefence.MouseEnabled = false;
					mc_interfaceHolder.AddChild(mc_crystalDefence);
					break;
			}

			// With cheat menus enabled, the speed button replaces the slow mode button. This
			// happens only in modes that left slow mode visible (not Boss or MOBA) and only
			// outside a tutorial.
			if (Root.Profile.ShowCheatMenus && btn_slowMode.Visible && !TutorialBridgeRef.IsTutorialRunning)
			{
				btn_slowMode.Visible = false;
				btn_speed.Visible = true;
			}

			chatToHide.UpdateLayout();
		}

		/// <summary>
		/// Reapplies the index-based anchors to every bar already created.
		/// </summary>
		private void RefreshBossHealthBars()
		{
			foreach (var mc_healthBar in BossHealthBars)
			{
				SetBossHealthBarPosition(mc_healthBar.Value, mc_healthBar.Key);
			}
		}

		private TextFormatAlign GetBossHealthBarAlign(int index)
		{
			// Index 1 aligns left and index 2 aligns right. Index 0 and every other index align
			// centre, matching the positions below.
			switch (index)
			{
				case 1:
					return TextFormatAlign.LEFT;
				case 2:
					return TextFormatAlign.RIGHT;
			}
			return TextFormatAlign.CENTER;
		}

		private void SetBossHealthBarPosition(HUDBossHealthBar hpBar, int index)
		{
			// Index 0 and any index other than 1 or 2 share the top-centre slot, so such bars
			// overlap.
			switch (index)
			{
				case 1:
					hpBar.Anchor(Control.HAnchorType.Left, 730);
					hpBar.Anchor(Control.VAnchorType.Top, 220);
					break;
				case 2:
					hpBar.Anchor(Control.HAnchorType.Right, -40);
					hpBar.Anchor(Control.VAnchorType.Top, 220);
					break;
				default:
					hpBar.Anchor(Control.HAnchorType.Center, 430);
					hpBar.Anchor(Control.VAnchorType.Top, 60);
					break;
			}
		}

		public override void OnBackKeyPress()
		{
			// The back key acts like the pause button only while that button is visible, no
			// transition runs and the game is not already paused. It passes nulls, so the touch
			// handler must not read its arguments.
			if (btn_pause.Visible && !IsInTransition && !HasBeenPaused)
			{
				PauseTouchEndHandler(null, null);
			}
		}

		public HUDBossHealthBar GetBossHealthBar(int index)
		{
			// Bars are created lazily: a repeated call returns the stored instance, so the bar is
			// added to the holder and registered as a touch map target once per index. Only index
			// 0 gets true as the first constructor argument. New bars start hidden.
			if (!BossHealthBars.Keys.Contains(index))
			{
				var hpBar = new HUDBossHealthBar(index == 0, GetBossHealthBarAlign(index));
				hpBar.Name = "mc_bossHealthBar_" + index;
				hpBar.BossIndex = index;
				hpBar.Visible = false;
				hpBar.AnchorBounds = new Rectangle(0, 0, 730, 248);
				SetBossHealthBarPosition(hpBar, index);
				mc_healthBarsHolder.AddChild(hpBar);
				BossHealthBars[index] = hpBar;
				RegisterTouchMapTarget(hpBar, false, 0);
			}
			return BossHealthBars[index];
		}
	}
}
