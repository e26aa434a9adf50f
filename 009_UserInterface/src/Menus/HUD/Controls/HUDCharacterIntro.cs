/*
 * Builds and plays a HUD intro banner in which a character name and two decorative stripes with
 * effects sweep across the stage, hold briefly, then sweep out. The children are built once, when
 * the sprite is first added to the stage, and are sized from the stage rectangle in local space,
 * so Animate needs that to have happened first. Animate starts a chain of tweens: slide-in, then
 * hang-in, then slide-out, each started from the previous tween's onComplete. Every tween carries
 * TWEEN_TAG and the shared cancellation token. Normal completion, cancellation and removal from
 * stage all end in Clear, and OnComplete runs at most once per run because AnimationComplete
 * checks IsAnimating before clearing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;
using Languages = Ixtarex.Engine.LanguageInfo;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDCharacterIntro : Sprite, IFastAccess
	{
		/// <summary>
		/// Put on every tween started here so that Clear can stop the whole chain with one
		/// KillAllByTag call.
		/// </summary>
		private const int TWEEN_TAG = -1800;

		/// <summary>
		/// The token given to Animate, passed to each tween in the chain. Clear unsubscribes from
		/// it and sets it to null.
		/// </summary>
		[Fast]
		private TweenCancellationToken _cancellationToken;

		/// <summary>
		/// Resting X of the name container. It is applied straight away only while idle, so setting
		/// it during a run never snaps the tweened sprite.
		/// </summary>
		private float _textFieldX;

		private float _topStripeX;

		private float _bottomStripeX;

		private Sprite mc_character;

		private TextBase tf_characterName;

		private VFXBase mc_characterVfx;

		private VFXBase mc_clawVfx;

		private Sprite mc_topStripe;

		private VFXBase mc_topVfx;

		private Sprite mc_bottomStripe;

		private VFXBase mc_bottomVfx;

		public bool IsAnimating
		{
			get;
			set;
		}

		public string CharacterName
		{
			get{ return tf_characterName.StringID;}
			set{ tf_characterName.StringID = value; }
		}

		/// <summary>
		/// This and the other durations are passed unchanged as tween durations.
		/// </summary>
		public int DurationDelay
		{
			get;
			set;
		} = 200;

		public int DurationSlideIn
		{
			get;
			set;
		} = 150;

		public int DurationHangIn
		{
			get;
			set;
		} = 2000;

		public int DurationSlideOut
		{
			get;
			set;
		} = 250;

		/// <summary>
		/// Fraction of the span from BottomStripeX to the stage's right edge used as the overshoot.
		/// Example: right edge 1920, BottomStripeX 0 and 0.02 give 38.4, so the name slides in to
		/// TextFieldX - 38.4 and then drifts back to TextFieldX.
		/// </summary>
		public float DistanceHangIn
		{
			get;
			set;
		} = 0.02f;

		public float TextFieldX
		{
			get
			{
				return _textFieldX;
			}
			set
			{
				_textFieldX = value;

				if (!IsAnimating)
				{
					mc_character.X = _textFieldX;
				}
			}
		}

		public float TopStripeX
		{
			get
			{
				return _topStripeX;
			}
			set
			{
				_topStripeX = value;

				if (!IsAnimating)
				{
					mc_topStripe.X = _topStripeX;
				}
			}
		}

		public float BottomStripeX
		{
			get
			{
				return _bottomStripeX;
			}
			set
			{
				_bottomStripeX = value;

				if (!IsAnimating)
				{
					mc_bottomStripe.X = _bottomStripeX;
				}
			}
		}

		public Action OnComplete
		{
			get;
			set;
		}

		/// <summary>
		/// The getter reports whether a run could start. Assigning any value starts a run with a
		/// fresh token, but only while idle.
		/// </summary>
		public bool DebugPlayAnimation
		{
			get
			{
				return !IsAnimating;
			}
			set
			{
				if (!IsAnimating)
				{
					Animate(new TweenCancellationToken());
				}
			}
		}

		/// <summary>
		/// Assigning any value while idle snaps the parts to their resting positions without
		/// tweening.
		/// </summary>
		public bool DebugPlayHanginPosition
		{
			get
			{
				return !IsAnimating;
			}
			set
			{
				if (!IsAnimating)
				{
					DebugShowHanginPosition();
				}
			}
		}

		public HUDCharacterIntro()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// Unsubscribing keeps the children from being built twice if the sprite is added
			// again. RemovedFromStage stays subscribed.
			AddedToStage -= AddedToStageHandler;

			// Stage bounds converted into this sprite's space, so the stripes span the whole stage
			// wherever this sprite sits.
			Rectangle localRect = GlobalToLocal(Stage.StageRect);

			mc_bottomStripe = new Sprite();
			mc_bottomStripe.Name = "mc_bottomStripe";
			mc_bottomStripe.Y = localRect.Bottom;
			AddChild(mc_bottomStripe);

			BitmapBase bgBottomBmp = new BitmapBase(Assets.commonMisc.frame_bossCinematic_bottom);
			bgBottomBmp.Name = "mc_bottomStripe";
			bgBottomBmp.Width = localRect.Width;
			// Matching ScaleY to ScaleX keeps the bitmap's aspect ratio after stretching it to the
			// stage width.
			bgBottomBmp.ScaleY = bgBottomBmp.ScaleX;
			// A negative Y makes the bitmap hang upward from the stripe's origin, which sits at
			// the stage bottom.
			bgBottomBmp.Y = -bgBottomBmp.Height;
			mc_bottomStripe.AddChild(bgBottomBmp);

			mc_bottomVfx = new VFXBase("3d/VFX/menus/hud/vfx_menus_hud_boss_appear_bg.bdae");
			mc_bottomVfx.Name = "mc_bottomVfx";
			mc_bottomVfx.X = bgBottomBmp.Width * 0.5f;
			mc_bottomVfx.Y = Global.Master.Height * -0.5f - 35f;
			mc_bottomVfx.UniformScale = 100f;
			mc_bottomVfx.Loop = false;
			mc_bottomStripe.AddChild(mc_bottomVfx);

			mc_topStripe = new Sprite();
			mc_topStripe.Name = "mc_topStripe";
			mc_topStripe.Y = localRect.Y;
			AddChild(mc_topStripe);

			BitmapBase bgTopBmp = new BitmapBase(Assets.commonMisc.frame_bossCinematic_top);
			bgTopBmp.Name = "topStripeBg";
			bgTopBmp.Width = localRect.Width;
			bgTopBmp.ScaleY = bgTopBmp.ScaleX;
			mc_topStripe.AddChild(bgTopBmp);

			mc_topVfx = new VFXBase("3d/VFX/menus/hud/vfx_menus_hud_boss_appear_bg.bdae");
			mc_topVfx.Name = "mc_topVfx";
			mc_topVfx.X = bgTopBmp.Width * 0.5f;
			mc_topVfx.Y = Global.Master.Height * 0.5f + 25f;
			// Flipped on X so the top effect mirrors the bottom one.
			mc_topVfx.RotationX = 180f;
			mc_topVfx.UniformScale = 100f;
			mc_topVfx.Loop = false;
			mc_topStripe.AddChild(mc_topVfx);

			mc_clawVfx = new VFXBase("3d/VFX/menus/hud/vfx_menus_hud_boss_appear_claw.bdae");
			mc_clawVfx.Name = "mc_clawVfx";
			mc_clawVfx.X = localRect.Right - Global.Master.Width * 0.5f;
			mc_clawVfx.Y = localRect.Bottom - Global.Master.Height * 0.5f;
			mc_clawVfx.UniformScale = 100f;
			mc_clawVfx.Loop = false;
			AddChild(mc_clawVfx);

			mc_character = new Sprite();
			mc_character.Name = "mc_character";
			mc_character.Y = localRect.Bottom;
			AddChild(mc_character);

			mc_characterVfx = new VFXBase("3d/VFX/menus/hud/vfx_menus_hud_boss_appear_flare.bdae");
			mc_characterVfx.Name = "mc_characterVfx";
			mc_characterVfx.X = Global.Master.Width * 0.5f;
			mc_characterVfx.Y = Global.Master.Height * -0.5f;
			mc_characterVfx.UniformScale = 100f;
			mc_characterVfx.Loop = false;

			tf_characterName = new TextBase();
			tf_characterName.Name = "tf_characterName";
			tf_characterName.X = 450f;

			// Arabic text is placed higher than in other languages.
			if (LocalizationManager.CurrentLanguage.LanguageCode == Languages.ArabicModernStandard.LanguageCode)
			{
				tf_characterName.Y = -150f;
			}
			else
			{
				tf_characterName.Y = -85f;
			}

			// Horizontal space kept free of the name, with 100 more for four languages. With a
			// stage 1920 wide, English gives a width of min(2000, 1560) = 1560 and Russian gives
			// 1460.
			int MIN_WIDTH = 360;
			if (LocalizationManager.CurrentLanguage.LanguageCode == Languages.Thai.LanguageCode || LocalizationManager.CurrentLanguage.LanguageCode == Languages.Russian.LanguageCode || LocalizationManager.CurrentLanguage.LanguageCode == Languages.Spanish.LanguageCode || LocalizationManager.CurrentLanguage.LanguageCode == Languages.Portuguese.LanguageCode) {
				MIN_WIDTH += 100;
			}
			float width = Math.Min(2000f, localRect.Width - MIN_WIDTH);
			tf_characterName.Width = width;
			tf_characterName.RotationZ = -5.6f;
			tf_characterName.FontName = "BebasNeue";
			tf_characterName.FontSize = 160;
			tf_characterName.TextColor = 0xD5B7FF;
			tf_characterName.Filters = TextColors.DeepPurpleShadowLarge;
			tf_characterName.AntiSpillType = AntiSpillType.OUTER;
			tf_characterName.Text = "AlexanderTheOkay";

			mc_character.AddChild(tf_characterName);

			// These go through the setters while IsAnimating is false, so they are applied now.
			// The top stripe starts at the stage's left edge, and the bottom stripe's right edge
			// lines up with the stage's right edge.
			TextFieldX = 0f;
			TopStripeX = localRect.X;
			BottomStripeX = localRect.Right - bgBottomBmp.Width;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// The callback is dropped first, so the Clear that follows, or a later cancellation,
			// cannot call back into a removed control.
			OnComplete = null;

			Clear();
		}

		/// <summary>
		/// Returns to idle. It unhooks the cancel handler, clears the flag and kills all tagged
		/// tweens.
		/// </summary>
		private void Clear()
		{
			if (_cancellationToken != null)
			{
				_cancellationToken.CancellationEvent -= AnimationCancelHandler;
				_cancellationToken = null;
			}

			IsAnimating = false;

			TweenMax.KillAllByTag(TWEEN_TAG);
		}

		/// <summary>
		/// Rewinds the one-shot effects to time 0 so they play again. It parks the name entirely
		/// off the left edge, at its width plus 50 past the stage's left edge, and puts the stripes
		/// back at rest.
		/// </summary>
		public void Animate(TweenCancellationToken ct)
		{
			this._cancellationToken = ct;

			IsAnimating = true;

			Rectangle localRect = GlobalToLocal(Stage.StageRect);

			this.mc_clawVfx.VFX.Time = 0f;
			this.mc_topVfx.VFX.Time = 0f; 
			this.mc_bottomVfx.VFX.Time = 0f;

			mc_character.X = localRect.X - tf_characterName.Width-50;
			mc_topStripe.X = TopStripeX;
			mc_bottomStripe.X = BottomStripeX;

			float distance = (localRect.Right - BottomStripeX) * DistanceHangIn;
			PlaySlideIn(distance, localRect);

			// Subscribed after the tweens are started. Clear removes the subscription.
			_cancellationToken.CancellationEvent += AnimationCancelHandler;
		}

		private void PlaySlideIn(float distance, Rectangle viewport)
		{
			// Quintic ease-in to just short of the resting X, which is the overshoot point.
			TweenLite.To(mc_character, DurationSlideIn, new TweenLiteArgs(
				x: TextFieldX - distance,
				easing: Easing.Quintic.EaseIn,
				onComplete: delegate(ITween tween, object param)
				{
					PlayHangIn(distance, viewport);
				}
			), TWEEN_TAG, _cancellationToken);
		}

		private void PlayHangIn(float distance, Rectangle viewport)
		{
			// A slow linear drift across the overshoot distance back to the resting X, taking
			// DurationHangIn.
			TweenLite.To(mc_character, DurationHangIn, new TweenLiteArgs(
				x: TextFieldX,
				easing: Easing.Linear.EaseNone,
				onComplete: delegate(ITween tween, object param)
				{
					PlaySlideOut(distance, viewport);
				}
			), TWEEN_TAG, _cancellationToken);
		}

		private void PlaySlideOut(float distance, Rectangle viewport)
		{
			// The top stripe leaves off the left edge, while the bottom stripe and the name leave
			// off the right edge, all at the same time.
			TweenLite.To(mc_topStripe, DurationSlideOut, new TweenLiteArgs(
				x: viewport.X - mc_topStripe.Width,
				easing: Easing.Quintic.EaseOut
			), TWEEN_TAG, _cancellationToken);
			TweenLite.To(mc_bottomStripe, DurationSlideOut, new TweenLiteArgs(
				x: viewport.Right,
				easing: Easing.Quintic.EaseOut
			), TWEEN_TAG, _cancellationToken);
			TweenLite.To(mc_character, DurationSlideOut, new TweenLiteArgs(
				x: viewport.Right,
				easing: Easing.Quintic.EaseOut
			), TWEEN_TAG, _cancellationToken);
			// A tween with no properties acts as a timer, so AnimationComplete fires once the
			// slide-out duration has passed.
			TweenLite.To(this, DurationSlideOut, new TweenLiteArgs(
				onComplete: AnimationComplete
			), TWEEN_TAG, _cancellationToken);
		}

		private void AnimationCancelHandler(object sender, EventArgs e)
		{
			// Cancellation uses the same completion path, so OnComplete still runs if the run was
			// active.
			AnimationComplete(null, null);
		}

		private void AnimationComplete(ITween tween, object param)
		{
			// Only the first of completion or cancellation gets through, because Clear sets
			// IsAnimating to false.
			if (IsAnimating)
			{
				Clear();

				if (OnComplete != null)
				{
					OnComplete();
				}
			}
		}

		/// <summary>
		/// Places the parts at their resting positions at once and leaves IsAnimating unchanged.
		/// </summary>
		public void DebugShowHanginPosition()
		{
			mc_character.X = TextFieldX;
			mc_topStripe.X = TopStripeX;
			mc_bottomStripe.X = BottomStripeX;
		}
	}
}
