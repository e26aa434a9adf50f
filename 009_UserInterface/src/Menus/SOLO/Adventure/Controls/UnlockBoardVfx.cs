/*
 * Plays a one-shot "board completed / new board unlocked" celebration: a 3D effect from the root's
 * VfxManager, two localized text lines and a board icon, all timed by tweens over a dimmed
 * full-screen input blocker. ShowUnlockAnimation hands back leftover effects, shows the blocker,
 * awaits a new effect instance and then starts every tween at once. Tween delays and onComplete
 * callbacks chain the later fades and removals. When the effect's animator calls its handlers,
 * OnClipEndHandler releases the effects, fades the blocker out and invokes FinishedVfxAnimation.
 */
using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	class UnlockBoardVfx : Sprite
	{
		/// <summary>
		/// Children are added as blocker, effect holder, then icon holder, so the texts and icon
		/// stack above the effect.
		/// </summary>
		private WorldDisplay mc_unlockVfxHolder;
		private Sprite mc_inputBlocker;
		private Sprite mc_iconHolder;
		public delegate void VfxFinishedDelegate();
		public VfxFinishedDelegate FinishedVfxAnimation { get; set; }
		/// <summary>
		/// Delays use the same units as the tween durations below: icon pop-in delay, hold before
		/// the completed text fades, and delay before the icon slides and the new-board text
		/// appears.
		/// </summary>
		public int DebugIconShowDelay { get; set; } = 1300;
		public int DebugBoardCompleteTime { get; set; } = 450;
		public int DebugIconMov1Delay { get; set; } = 2550;

		public UnlockBoardVfx()
		{
			// Set up input blocker
			mc_inputBlocker = Utilities.Draw.DrawRectangle(Global.Master);
			mc_inputBlocker.Name = "mc_inputBlocker";
			mc_inputBlocker.Alpha = 0;
			mc_inputBlocker.Visible = false;
			AddChild(mc_inputBlocker);

			// Set up vfx holder
			mc_unlockVfxHolder = new WorldDisplay();
			mc_unlockVfxHolder.Name = "mc_unlockVfxHolder";
			AddChild(mc_unlockVfxHolder);

			// Set up icon holder
			mc_iconHolder = new Sprite();
			mc_iconHolder.Name = "mc_iconHolder";
			AddChild(mc_iconHolder);

			// Subscribe to events
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Dropping the callback means a detached control won't notify its former owner when
			// the clip later ends.
			FinishedVfxAnimation = null;
		}

		/// <summary>
		/// As async void this can't be awaited, so completion is reported only through
		/// FinishedVfxAnimation. Without a VfxManager nothing is shown and the callback never
		/// fires.
		/// </summary>
		public async void ShowUnlockAnimation(string icon)
		{
			var root = this.GetRoot();
			var vfxManager = root?.VfxManager;
			if (vfxManager != null)
			{
				// Clear board unlock vfx
				foreach (VFX currentVfx in mc_unlockVfxHolder.Children)
				{
					vfxManager.ReleaseInstance(currentVfx);
				}
				mc_unlockVfxHolder.RemoveAllChildren();

				// Show input blocker while awaiting
				mc_inputBlocker.Visible = true;
				// The blocker is shown before the await, so input stays blocked while the effect
				// loads.
				mc_inputBlocker.SetFullScreen(Stage, true);

				// Build board unlock notification vfx
				var onBoardAwardsUnlockVfxCreated = await vfxManager.GetInstanceAsync(new CancellationTokenSource().Token, "3d/VFX/menus/worldmap/vfx_menus_worldmap_board_unlock_noti.bdae");
				var boardUnlockVfx = onBoardAwardsUnlockVfxCreated;
				boardUnlockVfx.Name = "mc_instance";
				boardUnlockVfx.UniformScale = 100;
				boardUnlockVfx.Loop = false;
				boardUnlockVfx.X = Global.Master.Center.X;
				boardUnlockVfx.Y = 525;
				boardUnlockVfx.Z = -3850;
				// This subscription drives all cleanup and the finish callback.
				boardUnlockVfx.AnimatorComponent.EventHandlers += OnClipEndHandler;
				mc_unlockVfxHolder.AddChild(boardUnlockVfx);

				// Fade-in input blocker while animating
				TweenMax.To(mc_inputBlocker, 200, new { alpha = 0.4f, owner = this });

				// Build notification text
				var tf_boardComplete = new TextBase();
				tf_boardComplete.Name = "tf_boardComplete";
				tf_boardComplete.X = 420;
				tf_boardComplete.Y = 530;
				tf_boardComplete.Width = 1200;
				tf_boardComplete.FontSize = 100;
				tf_boardComplete.ScaleX = tf_boardComplete.ScaleY = 1;
				tf_boardComplete.StringID = "notifications.board_completed";
				tf_boardComplete.Filters = TextColors.DeepPurpleShadowLarge;
				tf_boardComplete.Alpha = 0;
				mc_iconHolder.AddChild(tf_boardComplete);

				// Build notification text
				var tf_newBoard = new TextBase();
				tf_newBoard.Name = "tf_newBoard";
				tf_newBoard.X = 420;
				tf_newBoard.Y = 530;
				tf_newBoard.Width = 1200;
				tf_newBoard.FontSize = 80;
				tf_newBoard.ScaleX = tf_boardComplete.ScaleY = 1;
				tf_newBoard.StringID = "notifications.board_unlocked";
				tf_newBoard.Filters = TextColors.DeepPurpleShadowLarge;
				tf_newBoard.Alpha = 0;
				mc_iconHolder.AddChild(tf_newBoard);

				// Build board unlock icon - must be added after text, so that it doesn`t overlap in vfx
				var mc_boardIcon = new BitmapBase(icon);
				mc_boardIcon.Name = "mc_boardIcon";
				mc_boardIcon.Center(0.5f);
				mc_boardIcon.X = 1024;
				mc_boardIcon.Y = 525;
				mc_boardIcon.Alpha = 0;
				mc_boardIcon.ScaleX = mc_boardIcon.ScaleY = 1;
				mc_iconHolder.AddChild(mc_boardIcon);

				// Completion callbacks are built first because the tweens below reference them.
				var onBoardTextCompleteLambda = new TweenDelegate((tween, param) =>
				{
					mc_iconHolder.RemoveChild(tf_boardComplete);
				});

				var onNewBoardUnlockCompleteLambda = new TweenDelegate((tween, param) =>
				{
					mc_iconHolder.RemoveChild(tf_newBoard);
					mc_iconHolder.RemoveChild(mc_boardIcon);
				});

				// Board icon and notification text fade out
				var onNewBoardUnlockShownLambda = new TweenDelegate((tween, param) =>
				{
					// Board icon
					TweenMax.To(mc_boardIcon, 150, new { alpha = 0, delay = 490, owner = this });

					// Board notification text
					TweenMax.To(tf_newBoard, 150,
						new
						{
							alpha = 0,
							delay = 500,
							onComplete = onNewBoardUnlockCompleteLambda,
							owner = this
						}
					);
				});

				// Animate completed board text
				var onBoardIconShownLambda = new TweenDelegate((tween, param) =>
				{
					// Fade-out complete board notification text
					TweenMax.To(tf_boardComplete, 150,
						new
						{
							alpha = 0,
							delay = DebugBoardCompleteTime,
							onComplete = onBoardTextCompleteLambda,
							owner = this
						}
					);
				});

				// Settles the icon from its 1.2 overshoot back to 1 over 800.
				var onBoardIconAppearLambda = new TweenDelegate((tween, param) =>
				{
					// Show achieved board icon below vfx
					TweenMax.To(mc_boardIcon, 800, new
					{
						scaleX = 1f,
						scaleY = 1f,
						owner = this,
						ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseInOut)
					});
				});

				// Complete board anim
				TweenMax.To(tf_boardComplete, 800,
					new
					{
						alpha = 1,
						scaleX = 0.8,
						scaleY = 0.8,
						x = 520,
						y = 525,
						onComplete = onBoardIconShownLambda,
						owner = this
					}
				);

				// Achieved board icon anim
				TweenMax.To(mc_boardIcon, 550,
					new
					{
						delay = DebugIconMov1Delay,
						scaleX = 0.8f,
						scaleY = 0.8f,
						x = 730,
						owner = this
					}
				);

				// Starting at 0.1 lets the 150 tween after DebugIconShowDelay (1300) pop the icon
				// to 1.2 while fading it in.
				mc_boardIcon.ScaleX = mc_boardIcon.ScaleY = 0.1f;
				TweenMax.To(mc_boardIcon, 150,
					new
					{
						delay = DebugIconShowDelay,
						scaleX = 1.2f,
						scaleY = 1.2f,
						alpha = 1,
						onComplete = onBoardIconAppearLambda,
						owner = this,
						ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Sine.EaseOut)
					}
				);

				// New board unlock notification text anim
				float nextPosX = 835 - ((tf_newBoard.Width) - tf_newBoard.TextWidth) / 2;
				// Alpha and x are two tweens with the same delay. Only the 500-long x tween chains
				// the final fades (icon after 490, text after 500) and the removal of both.
				TweenMax.To(tf_newBoard, 300,
					new
					{
						delay = DebugIconMov1Delay,
						alpha = 1,
						owner = this
					}
				);

				TweenMax.To(tf_newBoard, 500,
					new
					{
						delay = DebugIconMov1Delay,
						x = nextPosX,
						onComplete = onNewBoardUnlockShownLambda,
						owner = this
					}
				);

				// The sound starts as soon as the tweens are scheduled, not after their delays.
				root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_new_board_unlocked");
			}
		}

		private void OnClipEndHandler(object sender, AnimatorEventArgs e)
		{
			// Without a manager the effects stay in the holder, but the blocker still fades and
			// the callback still fires.
			var vfxManager = RootManager.RootInstance?.VfxManager;
			if (vfxManager != null)
			{
				foreach (VFX vfx in mc_unlockVfxHolder.Children)
				{
					// Unsubscribing before release keeps a reused instance from calling back into
					// this control.
					vfx.AnimatorComponent.EventHandlers -= OnClipEndHandler;
					vfxManager.ReleaseInstance(vfx);
				}
				mc_unlockVfxHolder.RemoveAllChildren();
			}

			// This needs to be wrapped due to parameter ambiguity
			TweenDelegate fadeOutCompleteDelegate = (tween, param) => { tween.Target.Visible = false; };

			// Fade-out input blocker while animating
			TweenMax.To(mc_inputBlocker, 200, new { alpha = 0f, onComplete = fadeOutCompleteDelegate, owner = this });

			// Fires at once, before the blocker's 200 fade-out finishes.
			FinishedVfxAnimation?.Invoke();
		}
	}
}
