/*
 * Positions, shows and hides HUD controls in answer to game, tutorial and screen events. A
 * character intro queues a transition type and sets interface visibility at once, then passes a
 * callback to a 2000-long tween on the HUD that shows the intro clip. CharacterIntroComplete
 * unqueues it and brings the interface back once the queue is empty. Orientation and stage-resize
 * events both lead to RefreshAnchoring, which first computes the notch offsets and then anchors
 * each control using them. HealthBarRegisterHandler fills pooled health bars for newly registered
 * owners, keeps them in _healthBarsByGO, and on unregister removes them, waiting for any running
 * bar animation to end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Aspects.Structs;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Components;
using Ixtarex.Engine.Morpheme.Graph;
using Ixtarex.Engine.MorphemeUI;
using Ixtarex.Engine.Scripting;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Utilities;
using MinimizedChat = UserInterface.Controls.FreemiumBar.MinimizedChat;

namespace UserInterface.Menus.HUD
{
	public partial class HUD : MenuBase, IFastAccess
	{
		private void CharacterIntroEventHandler(object sender, CharacterIntroEventArgs args)
		{
			// TransitionTypes works as a queue of pending transitions, and CanBeSkipped picks
			// which intro type goes on it.
			TransitionTypes.Add((args.CanBeSkipped ? TransitionType.CharacterIntroSkip : TransitionType.CharacterIntroNoSkip));
			// With no TransitionID, the ID becomes "CharacterIntro_" plus the name, so
			// CharacterIntroComplete's "CharacterIntro" test is true for it.
			ChampionIntroID = args.TransitionID ?? "CharacterIntro_" + args.CharacterName;
			// Runs at once, with the new transition already queued, while the intro clip itself
			// only appears in the tween callback below.
			SetInterfaceVisibility();
			TweenLite.To(this, 2000, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, delegate(ITween tween, object param)
			{
				// The clip is added only once. Inserting it at btn_activeFPS's current index puts
				// it just beneath that button in the display order.
				if (mc_characterIntro.Parent == null)
				{
					AddChildAt(mc_characterIntro, GetChildIndex(btn_activeFPS));
				}
				mc_characterIntro.CharacterName = args.CharacterName;
				// The intro animation gets the same _transitionCT token as the HUD's other
				// transitions.
				mc_characterIntro.Animate(_transitionCT);
				mc_characterIntro.Visible = true;
			}, null, null, null, null, null, null, null, tweenCancellationToken), int.MinValue, null);
		}

		private void CharacterIntroComplete()
		{
			mc_characterIntro.Visible = false;
			// One queued transition is removed, and the skip button then stays visible only while
			// others remain.
			UserInterface.Utilities.ListUtilities.Pop(TransitionTypes);
			btn_skipTransition.Visible = (TransitionTypes.Count > 0);
			if (TransitionTypes.Count == 0)
			{
				// The second argument is true for default intro IDs ("CharacterIntro_Hero" gives
				// true) or when TransitionID contains "boss".
				ShowInterface(null, ChampionIntroID.Contains("CharacterIntro") || TransitionID.Contains("boss"));
			}
		}

		private void TutorialStartedHandler(object sender, UITutorialEventArgs args)
		{
			SetMinimizedChatVisibility();
		}

		private void TutorialBegunHandler(object sender, UITutorialEventArgs args)
		{
			// Drops any held move input and cancels every skill button, so nothing stays pressed
			// when the tutorial takes over. Skill 4 and 5 buttons may be absent, hence the null
			// checks.
			btn_move.ReleaseHandle();
			btn_attack.CancelAndRelease(false);
			btn_skill1.CancelAndRelease(false);
			btn_skill2.CancelAndRelease(false);
			btn_skill3.CancelAndRelease(false);
			if (btn_skill4 != null)
			{
				btn_skill4.CancelAndRelease(false);
			}
			if (btn_skill5 != null)
			{
				btn_skill5.CancelAndRelease(false);
			}
			// With cheat menus on, slow mode showing and no tutorial running, the speed button
			// takes the slow-mode button's place. In every other case btn_speed is detached, and
			// the null-conditional covers a button that is already detached.
			if (Root.Profile.ShowCheatMenus && btn_slowMode.Visible && !TutorialBridgeRef.IsTutorialRunning)
			{
				btn_slowMode.Visible = false;
				btn_speed.Visible = true;
			}
			else
			{
				btn_speed.Parent?.RemoveChild(btn_speed);
			}
		}

		private void TutorialStepBegunHandler(object sender, UITutorialEventArgs args)
		{
			// Same input release as TutorialBegunHandler but without the speed-button swap, so
			// each tutorial step starts with no held input.
			btn_move.ReleaseHandle();
			btn_attack.CancelAndRelease(false);
			btn_skill1.CancelAndRelease(false);
			btn_skill2.CancelAndRelease(false);
			btn_skill3.CancelAndRelease(false);
			if (btn_skill4 != null)
			{
				btn_skill4.CancelAndRelease(false);
			}
			if (btn_skill5 != null)
			{
				btn_skill5.CancelAndRelease(false);
			}
		}

		private void OrientationChangedEventHandler(object sender, MainLoop.Orientation e)
		{
			RefreshAnchoring();
		}

		protected virtual void StageResizedHandler(object sender, EventArgs e)
		{
			RefreshAnchoring();
		}

		/// <summary>
		/// Records btn_skill5's text Y the first time RefreshAnchoring runs with that button. It
		/// stays null until then.
		/// </summary>
		private float? _skill5TextfieldBaseY;

		protected virtual void RefreshAnchoring()
		{
			// Must run first, because almost every anchor below adds one of these offsets.
			CalculateIphonexOffsets();
			Root.UpdateLayoutByRequest();
			Root.GetControl<MinimizedChat>().UpdateLayout();
			mc_guildwarScore.Anchor(Control.VAnchorType.Top, 0f);
			// Right-side inputs move in by IphonexRightInputOffset: 55 from the right edge
			// normally, 255 on an iPhone X (55 + 200).
			btn_attack.Anchor(Control.HAnchorType.Right, 55 + IphonexRightInputOffset);
			btn_attack.Anchor(Control.VAnchorType.Bottom, 55f);
			if (btn_skill4 != null)
			{
				btn_skill4.Anchor(Control.HAnchorType.Right, 550 + IphonexRightInputOffset);
			}
			if (btn_skill4 != null)
			{
				btn_skill4.Anchor(Control.VAnchorType.Bottom, 25f);
			}
			if (btn_skill5 != null)
			{
				if (!_skill5TextfieldBaseY.HasValue)
				{
					_skill5TextfieldBaseY = btn_skill5.Textfield.Y;
				}
				btn_skill5.Anchor(Control.HAnchorType.Right, 730 + IphonexRightInputOffset);
				btn_skill5.Anchor(Control.VAnchorType.Bottom, 25f);
				// In an arena the skill 5 label sits at a fixed Y of 2 with a larger font.
				if (GameplayBridge.LevelType == LevelType.Arena)
				{
					btn_skill5.Textfield.Y = 2f;
					btn_skill5.Textfield.FontSize = 80;
				}
				else
				{
					// Outside arena the text sits 95 below its original Y, whatever the number of
					// refreshes.
					btn_skill5.Textfield.Y = _skill5TextfieldBaseY.Value + 95f;
					btn_skill5.Textfield.FontSize = 50;
				}
			}
			btn_skill3.Anchor(Control.HAnchorType.Right, 28 + IphonexRightInputOffset);
			btn_skill3.Anchor(Control.VAnchorType.Bottom, 300f);
			btn_skill2.Anchor(Control.HAnchorType.Right, 255 + IphonexRightInputOffset);
			btn_skill2.Anchor(Control.VAnchorType.Bottom, 240f);
			// In GM_VISION, skill 1 is scaled to 1.15 and placed near the corner slot, while the
			// attack button is hidden.
			if (_gameMode == GameMode.GM_VISION)
			{
				btn_skill1.ScaleX = 1.15f;
				btn_skill1.ScaleY = 1.15f;
				btn_skill1.Anchor(Control.HAnchorType.Right, 100 + IphonexRightInputOffset);
				btn_skill1.Anchor(Control.VAnchorType.Bottom, 100f);
				btn_attack.Visible = false;
			}
			else
			{
				btn_skill1.Anchor(Control.HAnchorType.Right, 350 + IphonexRightInputOffset);
				btn_skill1.Anchor(Control.VAnchorType.Bottom, 45f);
			}
			if (btn_potion != null)
			{
				// Example: on an iPhone X in non-LEFT landscape the right camera offset is 90,
				// giving 70 + 90 + 20 = 180. Without an offset it stays 70.
				btn_potion.HPadding = 70 + IphonexRightCameraOffset + ((IphonexRightCameraOffset > 0) ? 20 : 0);
				btn_potion.HAnchor = Control.HAnchorType.Right;
				btn_potion.VAnchor = Control.VAnchorType.Bottom;
				btn_potion.UpdateLayout();
			}
			if (mc_chaseBar != null)
			{
				// Objective-style panels move in only by the camera offset on the right, and each
				// one is optional.
				mc_chaseBar.HPadding = IphonexRightCameraOffset;
				mc_chaseBar.UpdateLayout();
			}
			if (mc_killcount != null)
			{
				mc_killcount.HPadding = IphonexRightCameraOffset;
				mc_killcount.UpdateLayout();
			}
			if (mc_objectives != null)
			{
				mc_objectives.HPadding = IphonexRightCameraOffset;
				mc_objectives.UpdateLayout();
			}
			if (mc_escort != null)
			{
				mc_escort.HPadding = IphonexRightCameraOffset;
				mc_escort.UpdateLayout();
			}
			if (mc_crystalDefence != null)
			{
				mc_crystalDefence.HPadding = IphonexRightCameraOffset;
				mc_crystalDefence.UpdateLayout();
			}
			list_champions.AnchorBounds = new Rectangle(0, 0, 400, 800);
			// During the tutorial the champions list sits at a fixed 122 from the left. Otherwise
			// it is 32 plus the left camera offset.
			list_champions.Anchor(Control.HAnchorType.Left, TutorialBridgeRef.IsTutorialRunning ? 122 : (32 + IphonexLeftCameraOffset));
			list_champions.Anchor(Control.VAnchorType.Top, 42f);
			list_opponents.AnchorBounds = new Rectangle(-300, 0, 400, 800);
			list_opponents.Anchor(Control.HAnchorType.Right, 32 + IphonexRightCameraOffset);
			list_opponents.Anchor(Control.VAnchorType.Top, 92f);
			list_speedBtns.AnchorBounds = new Rectangle(0, 0, 400, 106);
			list_speedBtns.Anchor(Control.HAnchorType.Left, 32f);
			list_speedBtns.Anchor(Control.VAnchorType.Bottom, 100f);
			// Cancels the root's X shift for the percent anchor, and moves the button 50 further
			// in Training mode.
			float autoModePadding = -Root.X - ((_gameMode == GameMode.Training) ? 50 : 0);
			btn_autoMode.Anchor(Control.HAnchorType.Percent, autoModePadding);
			btn_autoMode.Anchor(Control.VAnchorType.Bottom, 26f);
			RefreshBossHealthBars();
			cmp_channelingBar.Anchor(Control.VAnchorType.Bottom, 300f);
			mc_debuffBar.Anchor(Control.VAnchorType.Bottom, 170f);
			btn_tacticalMode.Anchor(Control.HAnchorType.Right, 38 + IphonexEdgeOffset);
			btn_tacticalMode.Anchor(Control.VAnchorType.Top, 285f);
			btn_pause.Anchor(Control.HAnchorType.Right, 38f);
			btn_pause.Anchor(Control.VAnchorType.Top, 20f);
			// Relative to btn_pause's new position, so it has to follow the pause anchors: 70 to
			// its left and vertically centred on its Y.
			mc_timerSeparator.X = btn_pause.X - 70f;
			mc_timerSeparator.Y = btn_pause.Y - mc_timerSeparator.Height * 0.5f;
			// Dungeon and arena timers use percent anchors that move further on wide iPhones and
			// iPhone X. Other levels anchor right, at 50 in GM_BATTLEOFHEROES and 130 otherwise.
			if (GameplayBridge.LevelType == LevelType.Dungeon)
			{
				if ((PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IPHONE && Root.IsWiderThanMaster) || Root.IsDeviceIphoneX)
				{
					tf_timer.Anchor(Control.HAnchorType.Percent, Root.IsDeviceIphoneX ? -370 : -310);
				}
				else
				{
					tf_timer.Anchor(Control.HAnchorType.Percent, -170f);
				}
				tf_timer.Anchor(Control.VAnchorType.Top, 30f);
			}
			else if (GameplayBridge.LevelType == LevelType.Arena)
			{
				if ((PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IPHONE && Root.IsWiderThanMaster) || Root.IsDeviceIphoneX)
				{
					tf_timer.Anchor(Control.HAnchorType.Percent, Root.IsDeviceIphoneX ? -195 : -160);
				}
				else
				{
					tf_timer.Anchor(Control.HAnchorType.Percent, 0f);
				}
				tf_timer.Anchor(Control.VAnchorType.Top, 7f);
			}
			else
			{
				tf_timer.Anchor(Control.HAnchorType.Right, (_gameMode == GameMode.GM_BATTLEOFHEROES) ? 50 : 130);
				tf_timer.Anchor(Control.VAnchorType.Top, 52f);
			}
			btn_move.Anchor(Control.HAnchorType.Left, 70 + IphonexLeftInputOffset);
			btn_move.Anchor(Control.VAnchorType.Bottom, 60f);
			btn_debug.Anchor(Control.HAnchorType.Left, 700f);
			btn_debug.Anchor(Control.VAnchorType.Bottom, 70f);
			btn_activeFPS.Anchor(Control.HAnchorType.Right, 450f);
			btn_activeFPS.Anchor(Control.VAnchorType.Top, 250f);
			btn_onlineDisconnect.Anchor(Control.HAnchorType.Left, 700f);
			btn_onlineDisconnect.Anchor(Control.VAnchorType.Bottom, 180f);
			btn_skipTransition.Anchor(Control.HAnchorType.Right, 25 + IphonexRightInputOffset);
			btn_skipTransition.Anchor(Control.VAnchorType.Top, 150f);
			mc_cancelZone.Anchor(Control.HAnchorType.Right, 390 + IphonexRightInputOffset);
			mc_cancelZone.Anchor(Control.VAnchorType.Top, 380f);
			mc_AILockZone.Anchor(Control.HAnchorType.Right, 60 + IphonexRightInputOffset);
			mc_AILockZone.Anchor(Control.VAnchorType.Top, 460f);
			mc_comboText.HAnchor = Control.HAnchorType.Left;
			mc_comboText.VAnchor = Control.VAnchorType.Bottom;
			mc_comboText.VPadding = 400f;
			mc_comboText.HPadding = 380f;
			mc_comboText.UpdateLayout();
			// The slow-mode and speed buttons share one slot 130 to the right of btn_autoMode,
			// which must already be anchored. TutorialBegunHandler shows only one of them.
			btn_slowMode.X = btn_autoMode.X + 130f;
			btn_slowMode.Y = btn_autoMode.Y;
			btn_speed.X = btn_autoMode.X + 130f;
			btn_speed.Y = btn_autoMode.Y;
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IPHONE)
			{
				// The map blocker is stretched over the whole stage only on iPhone.
				PositionUtilities.SetFullScreen(mc_mapBlocker, base.Stage, 0f, 0f, 0f, 0f);
			}
			RefreshInteractiveMap();
		}

		public override void UpdateLayout()
		{
			base.UpdateLayout();
			// The move button needs its own layout pass after the base layout, and it may be
			// absent.
			btn_move?.UpdateLayout();
		}

		protected void CalculateIphonexOffsets()
		{
			if (Root.IsDeviceIphoneX)
			{
				// On an iPhone X, input offsets are fixed at 250 left and 200 right. The 90 camera
				// offset goes to the left side in LEFT orientation and to the right side
				// otherwise.
				bool isOrientationLeft = MainLoop.GetOrientation() == MainLoop.Orientation.LEFT;
				IphonexLeftInputOffset = 250;
				IphonexRightInputOffset = 200;
				IphonexLeftCameraOffset = (isOrientationLeft ? 90 : 0);
				IphonexRightCameraOffset = (isOrientationLeft ? 0 : 90);
				IphonexEdgeOffset = 90;
				// In UP orientation the camera offsets come from the cutout safe insets for sides
				// 0 and 1 instead.
				if (MainLoop.GetOrientation() == MainLoop.Orientation.UP)
				{
					IphonexLeftCameraOffset = MenuManager.GetCutoutSafeInset(0);
					IphonexRightCameraOffset = MenuManager.GetCutoutSafeInset(1);
					return;
				}
			}
			else
			{
				// Every other device clears all five offsets to zero.
				IphonexEdgeOffset = (IphonexLeftInputOffset = (IphonexRightInputOffset = (IphonexLeftCameraOffset = (IphonexRightCameraOffset = 0))));
			}
		}

		protected virtual void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
		{
			// IsNew registers a bar for e.Owner. Otherwise the owner's bar is unregistered.
			if (e.IsNew)
			{
				// Bars show health and shield over the combined maximum. Example: 60 health + 20
				// shield against 100 + 60 gives 0.5, with a shield share of 20/160 = 0.125.
				float healthAndShield = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
				float maxHealthAndShield = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
				// Share of base health lost from the maximum. Example: MaxHealth 750 against a
				// base of 1000 gives 0.25.
				float witheredPercent = 1f - e.UpdateInfo.MaxHealth / ((CharacterComponent)e.UpdateInfo.Damageable).Stats.GetCalculatedStats(CalculatedStatLevel.Base).Health;
				if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.ESCORT && mc_escort != null)
				{
					mc_escort.HeroID = e.Owner.GetComponent<CharacterComponent>().HeroID;
					mc_escort.UpdateHealth(healthAndShield / maxHealthAndShield, e.UpdateInfo.ShieldAmount / maxHealthAndShield);
					mc_escort.Show();
				}
				UserInterface.Menus.HUD.Controls.HUDHealthBar healthBar;
				// Only a newly created bar is scaled to 0.75 and wired to the combat-text
				// component. A bar popped from the pool keeps the settings it already has.
				if (_healthBarsPool.Count == 0)
				{
					healthBar = new UserInterface.Menus.HUD.Controls.HUDHealthBar(_combatTextPool);
					healthBar.ScaleX = (healthBar.ScaleY = 0.75f);
					healthBar.CombatTextAnimationComponent = _combatTextAnimationComponent;
				}
				else
				{
					healthBar = UserInterface.Utilities.ListUtilities.Pop(_healthBarsPool);
				}
				// Index 0 draws the new bar beneath the bars already shown.
				mc_healthBarsHolder.AddChildAt(healthBar, 0);
				healthBar.Name = "mc_healthBar_" + e.Owner.Name;
				// A pooled bar is only rebuilt when its type or role differs. Ally bars are
				// refreshed in either case.
				if (healthBar.CharacterType != e.UpdateInfo.HealthBarType || healthBar.CharacterRole != e.UpdateInfo.CharacterRole)
				{
					healthBar.CharacterType = e.UpdateInfo.HealthBarType;
					healthBar.CharacterRole = e.UpdateInfo.CharacterRole;
					healthBar.RefreshBar();
					if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.ALLY && e.UpdateInfo.CharacterRole != CharacterRole.MASTER)
					{
						UserInterface.Menus.HUD.Controls.HUDBossHealthBar bossHealthBar = GetBossHealthBar(e.UpdateInfo.BossHealthBarIndex);
						// The boss bar shows when ShowBossHealthBar is set and either the role is
						// SHADOW, or the bar is visible and the mode is not Scenario. Its percent
						// uses health alone, and its shield is zeroed.
						bossHealthBar.Visible = ((RootManager.ShowBossHealthBar && e.UpdateInfo.CharacterRole == CharacterRole.SHADOW) || (RootManager.ShowBossHealthBar && e.HealthBarVisible && _gameMode != GameMode.Scenario));
						bossHealthBar.CharacterType = e.UpdateInfo.HealthBarType;
						bossHealthBar.CharacterRole = e.UpdateInfo.CharacterRole;
						bossHealthBar.PercentOfShield = 0f;
						bossHealthBar.Percent = e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
						bossHealthBar.WitheredPercent = witheredPercent;
						bossHealthBar.LoadBossPortrait(e.Owner.GetComponent<CharacterComponent>());
						bossHealthBar.CharacterComponent = (e.UpdateInfo.Damageable as CharacterComponent);
						if (e.UpdateInfo.BuffsToUpdate != null)
						{
							bossHealthBar.RefreshBuffs(e.UpdateInfo.BuffsToUpdate);
						}
					}
				}
				else if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.ALLY)
				{
					healthBar.RefreshBar();
				}
				// Vector2.Zero marks the modifier as unset, so it is worked out from the first bar
				// and reused after that.
				if (HealthBarPositionModifier == Vector2.Zero)
				{
					HealthBarPositionModifier = GetPositionModifier(healthBar);
				}
				healthBar.PositionOfTop = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
				healthBar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
				healthBar.BuffsVisible = (e.BuffIconsVisible && e.UpdateInfo.HealthBarType != HudHealthBarsComponent.HealthBarType.ALLY);
				healthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHealthAndShield;
				healthBar.EnduredDmgPercent = e.UpdateInfo.DamageEnduredAmount / maxHealthAndShield;
				healthBar.Percent = healthAndShield / maxHealthAndShield;
				healthBar.WitheredPercent = witheredPercent;
				healthBar.AmountPerSmallNotch = e.SmallNotches;
				healthBar.AmountPerLargeNotch = e.LargeNotches;
				// Notch counts are the combined maximum over each notch amount. Example: 1600 with
				// large notches of 400 gives 4.
				healthBar.LargeNotches = maxHealthAndShield / e.LargeNotches;
				healthBar.SmallNotches = maxHealthAndShield / e.SmallNotches;
				healthBar.RefreshNotches();
				CharacterComponent character = e.Owner.GetComponent<CharacterComponent>();
				// Owners without a CharacterComponent get a Neutral element.
				healthBar.Element = ((character != null) ? character.Element : Element.Neutral);
				healthBar.PlayerName = e.PlayerName;
				if (healthBar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
				{
					healthBar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
				}
				if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
				{
					List<CombatText> list = new List<CombatText>();
					using (List<CombatText>.Enumerator enumerator = e.UpdateInfo.CombatTexts.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							CombatText combatText = enumerator.Current;
							// Texts merge when the type matches and an earlier text equals this
							// one's text; the first one seen is kept and its StackNum grows. Two
							// "Crit" texts of one type become one entry stacked twice.
							CombatText text = list.Find((CombatText x) => x.Type == combatText.Type && x.Text == combatText.Text);
							if (text != null)
							{
								text.StackNum++;
							}
							else
							{
								list.Add(combatText);
							}
						}
					}
					// The merged list goes to the bar in first-seen order.
					healthBar.AddCombatTexts(list);
				}
				healthBar.BarHolder.Visible = e.HealthBarVisible;
				// Each owner holds one bar at a time. Dictionary.Add throws if the owner is
				// registered again before being unregistered.
				_healthBarsByGO.Add(e.Owner, healthBar);
				healthBar.Visible = true;
				// Meters start hidden, and only enemy bars get their meters updated.
				healthBar.MeterVisible = false;
				if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.ENEMY)
				{
					healthBar.UpdateMeters(e.UpdateInfo.MetersToUpdate);
					return;
				}
			}
			else
			{
				UserInterface.Menus.HUD.Controls.HUDHealthBar hudhealthBar;
				// Unregistering an owner with no bar does nothing.
				_healthBarsByGO.TryGetValue(e.Owner, out hudhealthBar);
				if (hudhealthBar != null)
				{
					// Buff links are cleared before the bar can go back into use.
					hudhealthBar.BuffComponent = null;
					_healthBarsByGO.Remove(e.Owner);
					if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.ALLY)
					{
						// An ally's boss bar at the same index is hidden along with it.
						GetBossHealthBar(e.UpdateInfo.BossHealthBarIndex).Visible = false;
					}
					// A bar still animating is hidden now, and RemoveHealthBar runs through
					// AnimationEndHandler when the animation ends. Otherwise it is removed at
					// once.
					if (hudhealthBar.IsAnimating)
					{
						hudhealthBar.HealthBarVisible = false;
						hudhealthBar.AnimationEndHandler = new Action<UserInterface.Menus.HUD.Controls.HUDHealthBar>(RemoveHealthBar);
						return;
					}
					RemoveHealthBar(hudhealthBar);
				}
			}
		}
	}
}
