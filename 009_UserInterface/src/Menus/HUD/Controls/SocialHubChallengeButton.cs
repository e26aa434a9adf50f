/*
 * Builds a tappable card for a social hub challenge. While the challenge is in progress the card
 * shows a title and a description. Once a reward is waiting to be claimed it shows a reward
 * preview, a completion caption and a claim button with a looping effect. Everything sits in
 * mc_holder, whose position and scale are tweened on touch, so the card shrinks when pressed and
 * grows slightly on release while its centre stays in place. Callers assign ChallengeItemVo, which
 * rebuilds the preview from the first reward, then set HasUnclaimedChallange and ShowRedDot to
 * switch what is visible. Dispose kills running tweens and detaches the handlers the constructor
 * attached.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.Tutorial;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Challenge card control that also reports a red-dot state through IHasRedDot.
	/// </summary>
	internal class SocialHubChallengeButton : Control, IHasRedDot
	{
		/// <summary>
		/// Running tweens, one per touch state. Every animation method kills all four before
		/// starting its own, so only one tween at a time drives mc_holder.
		/// </summary>
		protected ITween tween_press;

		protected ITween tween_release;

		protected ITween tween_over;

		protected ITween tween_out;

		/// <summary>
		/// Durations passed straight to TweenLite.To. Hovering reuses the press tween, so it runs
		/// with PressAnimationDuration.
		/// </summary>
		public int PressAnimationDuration { get; set; } = 200;

		public int ReleaseAnimationDuration { get; set; } = 80;

		public int OverAnimationDuration { get; set; } = 200;

		public int OutAnimationDuration { get; set; } = 80;

		/// <summary>
		/// Target scales: 0.95 shrinks the card on press and 1.05 grows it on release. The offset
		/// math in the animation methods uses 1 minus this value.
		/// </summary>
		public float PressAnimationScale { get; set; } = 0.95f;

		public float ReleaseAnimationScale { get; set; } = 1.05f;

		/// <summary>
		/// Forwards to tf_description. DescriptionID sets its string key, while Description below
		/// sets the literal text.
		/// </summary>
		public string DescriptionID
		{
			get
			{
				return tf_description.StringID;
			}
			set
			{
				tf_description.StringID = value;
			}
		}

		public string Description
		{
			get
			{
				return tf_description.Text;
			}
			set
			{
				tf_description.Text = value;
			}
		}

		/// <summary>
		/// Exposes the claim button so callers can hook its taps. The setter does nothing, so the
		/// button built in the constructor stays in place.
		/// </summary>
		public VFXButton ClaimButton
		{
			get
			{
				return btn_claim;
			}
			private set
			{
			}
		}

		/// <summary>
		/// Exposes the near-transparent hit rectangle. When the claim button is hidden,
		/// DisplayPulse centres the highlight on whatever sprite this holds.
		/// </summary>
		public Sprite ChallengeButton
		{
			get
			{
				return mc_hitzone;
			}
			set
			{
				mc_hitzone = value;
			}
		}

		private ChallengeItemVO _challengeItemVo;

		private Sprite mc_holder;

		private VFXButton btn_claim;

		private Sprite mc_hitzone;

		private NewsIcon mc_news;

		private BitmapBase mc_background;

		private Sprite mc_content;

		private Sprite mc_rewardHolder;

		private BitmapBase mc_rewardIcon;

		private ChampionPortraitItem mc_portrait;

		private ChampionShardsPortraitItem mc_championShardPortrait;

		private GearFullInfoItem mc_gearItem;

		private TextBase tf_rewardAmount;

		private BitmapBase mc_currencyBackground;

		private TextBase tf_description;

		private TextBase tf_title;

		private TutorialHighlight mc_pulse;

		private TextBase tf_missionComplete;

		/// <summary>
		/// When false, the animation methods kill running tweens without starting new ones.
		/// ReleaseAnimation still snaps mc_holder to scale 1 first.
		/// </summary>
		private bool AnimateOnMouseEvents = true;

		/// <summary>
		/// Reads back the claim button's visibility. Setting true shows the claim button, reward
		/// preview and completion caption, hides the title and description, and turns off
		/// MouseEnabled on this control. Setting false does the reverse.
		/// </summary>
		public bool HasUnclaimedChallange
		{
			get
			{
				return btn_claim.Visible;
			}
			set
			{
                // One shared value keeps the three claim-state pieces in step. RefreshReward also
                // sets mc_rewardHolder.Visible from whether a challenge is assigned, so whichever
                // of the two runs last decides it.
                btn_claim.Visible = mc_rewardHolder.Visible = tf_missionComplete.Visible = value;
				tf_description.Visible = !value;
				tf_title.Visible = !value;
				MouseEnabled = !value;
				if (btn_claim.Visible)
				{
					// The claim effect starts only when the button has no effect children yet, so
					// setting true repeatedly does not stack copies.
					if (btn_claim.VfxHolder == null || btn_claim.VfxHolder.NumChildren == 0)
					{
						btn_claim.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae", 0f, -10f, 110f, 0f, 0f);
					}
				}
				else
				{
					// Hiding the button also releases its effect, so the next true starts it
					// fresh.
					btn_claim.ReleaseVFX();
				}
			}
		}

		/// <summary>
		/// Reads and writes the red dot's visibility. The animation is played or released only when
		/// the value actually changes, so repeated sets do not restart it.
		/// </summary>
		public bool ShowRedDot
		{
			get
			{
				return mc_news.Visible;
			}
			set
			{
				if (mc_news.Visible != value)
				{
					mc_news.Visible = value;
					if (mc_news.Visible)
					{
						mc_news.PlayAnimation();
					}
					else
					{
						mc_news.ReleaseAnimation();
					}
				}
			}
		}

		/// <summary>
		/// Optional rectangle used in place of mc_holder's own bounds when computing the tween
		/// offsets. Only its Left and Top are read.
		/// </summary>
		public Rectangle? AnimationBounds { get; set; }

		/// <summary>
		/// Swaps the NewsIcon that ShowRedDot reads and animates.
		/// </summary>
		public NewsIcon AssetRedDot
		{
			get
			{
				return mc_news;
			}
			set
			{
				mc_news = value;
			}
		}

		/// <summary>
		/// Assigning a challenge rebuilds the reward preview at once through RefreshReward. Null
		/// hides the reward holder.
		/// </summary>
		public ChallengeItemVO ChallengeItemVo
		{
			get
			{
				return _challengeItemVo;
			}
			set
			{
				_challengeItemVo = value;
				RefreshReward();
			}
		}

        /// <summary>
        /// Builds the display tree. mc_holder is the scaled root. mc_content holds the background,
        /// texts, reward preview and hit rectangle. The claim button and red dot sit beside
        /// mc_content inside mc_holder, so they scale with the card but are not under mc_content,
        /// where the touch handlers are attached.
        /// </summary>
        public SocialHubChallengeButton()
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            mc_holder.AddChild(mc_content);
            mc_background = new BitmapBase(Assets.menuSocialHub.socialHub_frame_missions_02);
            mc_background.Name = "mc_background";
            // The background frame is created hidden, and nothing in this class shows it.
            mc_background.Visible = false;
            mc_content.AddChild(mc_background);
            tf_missionComplete = new TextBase();
            tf_missionComplete.Name = "tf_missionComplete";
            tf_missionComplete.X = 178f;
            tf_missionComplete.Y = 30f;
            tf_missionComplete.Multiline = true;
            tf_missionComplete.Width = 250f;
            tf_missionComplete.Height = 90f;
            tf_missionComplete.FontName = "BebasNeue";
            tf_missionComplete.FontSize = 42;
            tf_missionComplete.Align = TextFormatAlign.Center;
            tf_missionComplete.TextColor = 15396086u;
            tf_missionComplete.AntiSpillType = AntiSpillType.No;
            tf_missionComplete.IsUpperCase = true;
            // Caption made visible only in the unclaimed state, through HasUnclaimedChallange.
            tf_missionComplete.StringID = "menu.main_mission_complete";
            tf_missionComplete.Filters = TextColors.LightSkyBlueShadowLarge;
            mc_content.AddChild(tf_missionComplete);
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.MouseEnabled = false;
            tf_title.X = 40f;
            tf_title.Y = 10f;
            tf_title.Multiline = false;
            tf_title.Width = 380f;
            tf_title.Height = 90f;
            tf_title.FontName = "Roboto";
            tf_title.FontSize = 30;
            tf_title.Align = TextFormatAlign.Center;
            tf_title.TextColor = 15396086u;
            tf_title.AntiSpillType = AntiSpillType.No;
            tf_title.IsUpperCase = true;
            tf_title.StringID = "menu.main_mission_objectives";
            mc_content.AddChild(tf_title);
            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.MouseEnabled = false;
            tf_description.X = 40f;
            tf_description.Y = 65f;
            tf_description.Multiline = true;
            tf_description.Width = 380f;
            tf_description.Height = 90f;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 30;
            tf_description.Align = TextFormatAlign.Center;
            tf_description.TextColor = 9088746u;
            tf_description.AntiSpillType = AntiSpillType.Col_C;
            mc_content.AddChild(tf_description);
            // The reward preview starts hidden until RefreshReward sees a challenge. Mouse input
            // is off for the holder and for its children.
            mc_rewardHolder = new Sprite();
            mc_rewardHolder.Name = "mc_rewardHolder";
            mc_rewardHolder.X = 40f;
            mc_rewardHolder.Y = 35f;
            mc_rewardHolder.Visible = false;
            mc_rewardHolder.MouseEnabled = false;
            mc_rewardHolder.MouseChildren = false;
            mc_content.AddChild(mc_rewardHolder);
            mc_currencyBackground = new BitmapBase(Assets.commonMisc.frame_reward);
            mc_currencyBackground.Name = "mc_currencyBackground";
            mc_currencyBackground.ScaleX = mc_currencyBackground.ScaleY = 0.65f;
            mc_currencyBackground.X = -14f;
            mc_currencyBackground.Y = -8f;
            mc_rewardHolder.AddChild(mc_currencyBackground);
            mc_rewardIcon = new BitmapBase();
            mc_rewardIcon.Name = "mc_rewardIcon";
            mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = 0.7f;
            mc_rewardIcon.X = 71f;
            mc_rewardIcon.Y = 67f;
            mc_rewardHolder.AddChild(mc_rewardIcon);
            mc_portrait = new ChampionPortraitItem();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.ScaleX = 0.7f;
            mc_portrait.ScaleY = 0.7f;
            mc_portrait.X = 88f;
            mc_portrait.Y = 82f;
            mc_portrait.Visible = false;
            mc_portrait.UseTapEvent = true;
            mc_rewardHolder.AddChild(mc_portrait);
            mc_championShardPortrait = new ChampionShardsPortraitItem();
            mc_championShardPortrait.Name = "mc_championShardPortrait";
            mc_championShardPortrait.ScaleX = 0.8f;
            mc_championShardPortrait.ScaleY = 0.8f;
            mc_championShardPortrait.X = -15f;
            mc_championShardPortrait.Y = -5f;
            mc_championShardPortrait.Visible = false;
            mc_rewardHolder.AddChild(mc_championShardPortrait);
            mc_gearItem = new GearFullInfoItem();
            mc_gearItem.Name = "mc_gearItem";
            mc_gearItem.ScaleX = mc_gearItem.ScaleY = 0.75f;
            mc_gearItem.X = 5f;
            mc_gearItem.Visible = false;
            mc_rewardHolder.AddChild(mc_gearItem);
            tf_rewardAmount = new TextBase();
            tf_rewardAmount.Name = "tf_rewardAmount";
            tf_rewardAmount.MouseEnabled = false;
            tf_rewardAmount.X = -10f;
            tf_rewardAmount.Y = 125f;
            tf_rewardAmount.FontName = "BebasNeue";
            tf_rewardAmount.FontSize = 40;
            tf_rewardAmount.Width = 140f;
            tf_rewardAmount.Align = TextFormatAlign.Right;
            mc_rewardHolder.AddChild(tf_rewardAmount);
            // Near-transparent 456 by 215 rectangle added last to mc_content, so it lies above the
            // texts and reward items. Alpha 0.001 keeps it almost invisible while it still gives
            // the card its full size.
            mc_hitzone = Utilities.Draw.DrawRectangle(0f, 0f, 456f, 215f, 0u, null);
            mc_hitzone.Name = "mc_hitzone";
            mc_hitzone.Alpha = 0.001f;
            mc_content.AddChild(mc_hitzone);
            // Claim button, hidden until HasUnclaimedChallange is set true.
            btn_claim = new VFXButton(Assets.commonButton.btn_large_orange, true, 0.74f);
            btn_claim.Name = "btn_claim";
            btn_claim.X = 300f;
            btn_claim.Y = 168f;
            btn_claim.AssetBackground.ScaleX = 0.47f;
            btn_claim.AssetBackground.ScaleY = 0.47f;
            btn_claim.HeightBoundRatio = 0.74f;
            btn_claim.Center();
            btn_claim.Visible = false;
            btn_claim.LabelID = "menu.common_btn_claim";
            btn_claim.Textfield.Filters = TextColors.BasicShadow;
            btn_claim.Textfield.Width = 230f;
            btn_claim.Textfield.X = -113f;
            // For Arabic the label is raised to Y -23; other languages use Y -13.
            btn_claim.Textfield.Y = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? (-23) : (-13));
            btn_claim.Textfield.FontSize = 40;
            btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
            mc_holder.AddChild(btn_claim);
            // Red dot at the card's top-right, hidden until ShowRedDot is set true.
            mc_news = new NewsIcon(NewsIconType.New);
            mc_news.Name = "icon_news";
            mc_news.X = 450f;
            mc_news.Y = 20f;
            mc_news.Visible = false;
            mc_news.MouseChildren = false;
            mc_news.MouseEnabled = false;
            mc_holder.AddChild(mc_news);
            // No tweens exist yet, so this only puts mc_holder at the origin with scale 1.
            ResetAnimation();
            // Touch handlers sit on mc_content, so the card animates for touches anywhere on its
            // content. The gear item gets its own handler to open the reward details.
            mc_content.TouchBegin += MainChallengeButton_TouchBegin;
            mc_content.TouchEnd += MainChallengeButton_TouchEnd;
            mc_content.TouchOver += MainChallengeButton_TouchOver;
            mc_content.TouchOut += MainChallengeButton_TouchOut;
            mc_gearItem.TouchEnd += GearItemTouchEndHandler;
        }

        /// <summary>
        /// Calls the base first. It then kills any tweens, resets mc_holder and detaches the same
        /// five handlers the constructor attached.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ResetAnimation();
            mc_content.TouchBegin -= MainChallengeButton_TouchBegin;
            mc_content.TouchEnd -= MainChallengeButton_TouchEnd;
            mc_content.TouchOver -= MainChallengeButton_TouchOver;
            mc_content.TouchOut -= MainChallengeButton_TouchOut;
            mc_gearItem.TouchEnd -= GearItemTouchEndHandler;
        }

        /// <summary>
        /// Kills and clears every tween, then snaps mc_holder back to the origin at scale 1. It is
        /// virtual so subclasses can extend the reset.
        /// </summary>
        protected virtual void ResetAnimation()
        {
            if (tween_press != null)
            {
                tween_press.Kill();
                tween_press = null;
            }
            if (tween_release != null)
            {
                tween_release.Kill();
                tween_release = null;
            }
            if (tween_over != null)
            {
                tween_over.Kill();
                tween_over = null;
            }
            if (tween_out != null)
            {
                tween_out.Kill();
                tween_out = null;
            }
            mc_holder.X = (mc_holder.Y = 0f);
            mc_holder.ScaleX = (mc_holder.ScaleY = 1f);
        }

        /// <summary>
        /// Shrinks the card toward PressAnimationScale while keeping its centre in place. The tween
        /// clears tween_press itself when it completes.
        /// </summary>
        protected void PressAnimation()
        {
            if (tween_press != null)
            {
                tween_press.Kill();
            }
            tween_press = null;
            if (tween_release != null)
            {
                tween_release.Kill();
            }
            tween_release = null;
            if (tween_out != null)
            {
                tween_out.Kill();
            }
            tween_out = null;
            if (tween_over != null)
            {
                tween_over.Kill();
            }
            tween_over = null;
            if (!AnimateOnMouseEvents)
            {
                return;
            }
            // The holder is reset to scale 1 before measuring, so the bounds describe the unscaled
            // card.
            mc_holder.ScaleX = 1f;
            mc_holder.ScaleY = 1f;
            mc_holder.X = 1f;
            mc_holder.Y = 1f;
            // Bounds are taken relative to this control unless AnimationBounds overrides them.
            Rectangle rectangle = ((!AnimationBounds.HasValue) ? mc_holder.GetBounds(this) : AnimationBounds.Value);
            // Clears the field when the tween finishes, so a finished tween is not killed again
            // later.
            TweenDelegate tweenDelegate = delegate
            {
                tween_press = null;
            };
            // The holder is offset by half the size lost to scaling, which keeps the shrink
            // centred. For width 456, Left 0 and scale 0.95, X goes to 456 × 0.05 × 0.5 = 11.4; Y
            // is computed the same way from Height and Top.
            tween_press = TweenLite.To(mc_holder, PressAnimationDuration, new TweenLiteArgs((mc_holder.Width + rectangle.Left * 2f) * (1f - PressAnimationScale) * 0.5f, (mc_holder.Height + rectangle.Top * 2f) * (1f - PressAnimationScale) * 0.5f, PressAnimationScale, PressAnimationScale, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, tweenDelegate));
        }

		/// <summary>
		/// Mirrors PressAnimation but tweens toward ReleaseAnimationScale, growing the card
		/// slightly from scale 1.
		/// </summary>
		protected void ReleaseAnimation()
		{
			if (tween_release != null)
			{
				tween_release.Kill();
			}
			tween_release = null;
			if (tween_press != null)
			{
				tween_press.Kill();
			}
			tween_press = null;
			if (tween_out != null)
			{
				tween_out.Kill();
			}
			tween_out = null;
			if (tween_over != null)
			{
				tween_over.Kill();
			}
			tween_over = null;
            mc_holder.ScaleX = 1f;
            mc_holder.ScaleY = 1f;
            mc_holder.X = 1f;
            mc_holder.Y = 1f;
            Rectangle rectangle = ((!AnimationBounds.HasValue) ? mc_holder.GetBounds(this) : AnimationBounds.Value);
			float releaseAnimationScale = ReleaseAnimationScale;
			if (!AnimateOnMouseEvents)
			{
				return;
			}
			TweenDelegate tweenDelegate = delegate
			{
				tween_release = null;
			};
            Sprite sprite = mc_holder;
            int releaseAnimationDuration = ReleaseAnimationDuration;
			float boundsWidth = mc_holder.Width + rectangle.Left * 2f;
			float? scaleX = releaseAnimationScale;
			float? scaleY = releaseAnimationScale;
			// With scale 1.05 the factor 1 − 1.05 is negative. For width 456 and Left 0, the
			// holder moves to X = −11.4 while growing, so the centre stays fixed.
			float width = boundsWidth * (1f - releaseAnimationScale) * 0.5f;
            float height = (mc_holder.Height + rectangle.Top * 2f) * (1f - releaseAnimationScale) * 0.5f;
			tween_release = TweenLite.To(sprite, releaseAnimationDuration, new TweenLiteArgs(width, height, scaleX, scaleY, null, null, null, null, null, null, null, null, null, null, null, 0, 1, false, false, null, tweenDelegate));
		}

		/// <summary>
		/// Hovering plays the same shrink as pressing.
		/// </summary>
		protected void OverAnimation()
		{
			PressAnimation();
		}

		/// <summary>
		/// Kills all tweens and returns mc_holder to the origin at scale 1 over
		/// OutAnimationDuration. No completion callback clears tween_out, so it stays set until the
		/// next animation call or ResetAnimation.
		/// </summary>
		protected void OutAnimation()
		{
			if (tween_release != null)
			{
				tween_release.Kill();
			}
			tween_release = null;
			if (tween_press != null)
			{
				tween_press.Kill();
			}
			tween_press = null;
			if (tween_out != null)
			{
				tween_out.Kill();
			}
			tween_out = null;
			if (tween_over != null)
			{
				tween_over.Kill();
			}
			tween_over = null;
			if (AnimateOnMouseEvents)
			{
				tween_out = TweenLite.To(mc_holder, OutAnimationDuration, new TweenLiteArgs(0f, 0f, 1, 1f, null, null, null, null, null, null, null, null, null, null, null, 0, 0));
			}
		}

		/// <summary>
		/// Each content touch handler forwards to one animation method: out to OutAnimation, over
		/// to OverAnimation, end to ReleaseAnimation, begin to PressAnimation.
		/// </summary>
		private void MainChallengeButton_TouchOut(object sender, TouchEventArgs touchEvent)
		{
			OutAnimation();
		}

		private void MainChallengeButton_TouchOver(object sender, TouchEventArgs touchEvent)
		{
			OverAnimation();
		}

		private void MainChallengeButton_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			ReleaseAnimation();
		}

		private void MainChallengeButton_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			PressAnimation();
		}

		/// <summary>
		/// Adds a pulsing tutorial highlight over the card, unless a tutorial is already running.
		/// </summary>
		public void DisplayPulse()
		{
			// Skipped while a tutorial is running. When no root is found, the comparison is false
			// and the pulse is still added.
			if (DisplayObjectUtilities.GetRoot(this)?.GetBridge<TutorialBridge>().IsTutorialRunning == true)
			{
				return;
			}
			// Centres the highlight on the claim button when it is visible, otherwise on the hit
			// rectangle. Both are measured in this control's coordinates.
			Ixtarex.Engine.Vector2 vector = ((!btn_claim.Visible) ? mc_hitzone.GetBounds(this).Center : btn_claim.GetBounds(this).Center);
			// Each call creates a new highlight and overwrites mc_pulse, so RemovePulse detaches
			// only the latest one.
			mc_pulse = new TutorialHighlight
			{
				Name = "mc_pulse",
				X = vector.X,
				Y = vector.Y
			};
			AddChild(mc_pulse);
			mc_pulse.Show();
		}

		/// <summary>
		/// Detaches the highlight if one exists and is attached, then drops the reference. It does
		/// nothing when there is none.
		/// </summary>
		public void RemovePulse()
		{
			mc_pulse?.Parent?.RemoveChild(mc_pulse);
			mc_pulse = null;
		}

		/// <summary>
		/// Finds the root manager on the stage by its configured name and asks the player profile
		/// bridge to show details of the first reward. It relies on ChallengeItemVo and its first
		/// reward being set.
		/// </summary>
		private void GearItemTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			((RootManager)Stage.GetChildByName(UserInterface.Config.Global.RootName)).GetBridge<Bridges.PlayerProfile.PlayerProfileBridge>().ShowRewardDetails(this.ChallengeItemVo.Rewards[0]);
		}

		/// <summary>
		/// Rebuilds the reward preview from the first reward only. All reward visuals are hidden,
		/// then the amount text and the one visual that matches the reward type are shown and
		/// positioned.
		/// </summary>
		public void RefreshReward()
		{
			// The holder's visibility follows only whether a challenge exists. If a challenge's
			// first reward is null, the holder becomes visible but keeps the visuals from the
			// previous refresh.
			mc_rewardHolder.Visible = ChallengeItemVo != null;
            if (ChallengeItemVo != null && ChallengeItemVo.Rewards[0] != null)
            {
                mc_portrait.Visible = false;
                mc_gearItem.Visible = false;
                mc_rewardIcon.Visible = false;
                mc_currencyBackground.Visible = false;
                mc_championShardPortrait.Visible = false;
                tf_rewardAmount.Visible = true;
                // A positive RepresentRewardAmount overrides the reward's own Amount; zero or
                // negative falls back to Amount. Both are shown with a leading plus sign.
                if (ChallengeItemVo.RepresentRewardAmount > 0)
                {
                    tf_rewardAmount.Text = "+" + Utilities.TextUtilities.FormatNumber(ChallengeItemVo.RepresentRewardAmount, 4, 2, 1);
                }
                else
                {
                    tf_rewardAmount.Text = "+" + Utilities.TextUtilities.FormatNumber(ChallengeItemVo.Rewards[0].Amount, 4, 2, 1);
                }
                // Cases that return finish their own layout. Cases that break (Energy, EnergyPVP,
                // Hard, PlayerXP) and any type not listed continue to the shared sizing after the
                // switch.
                switch (ChallengeItemVo.Rewards[0].Type)
                {
                    case RewardType.PvpCurrency:
                        mc_rewardIcon.Img = Assets._loaded.Pvp;
                        // Icons are sized square, centred, then made 2 taller without centring
                        // again. Here that is 145 by 145, then 147 high.
                        mc_rewardIcon.Bitmap.Width = 145f;
                        mc_rewardIcon.Bitmap.Height = 145f;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 147f;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        // Currency-style rewards place the amount right-aligned at (−15, 122),
                        // over the reward frame.
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        return;
                    case RewardType.Energy:
                    case RewardType.EnergyPVP:
                        // The icon comes from the reward's own IconPath and is sized by the shared
                        // block after the switch.
                        mc_rewardIcon.Img = ChallengeItemVo.Rewards[0].IconPath;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        break;
                    case RewardType.Hard:
                        mc_rewardIcon.Img = Assets._loaded.icon_hard;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        break;
                    case RewardType.Soft:
                        mc_rewardIcon.Img = Assets._loaded.icon_soft;
                        mc_rewardIcon.Bitmap.Width = 145f;
                        mc_rewardIcon.Bitmap.Height = 145f;
                        mc_rewardIcon.Center();
                        // After centring, the bitmap is nudged 2 up and 2 left before its height
                        // grows to 147.
                        mc_rewardIcon.Bitmap.X -= 2f;
                        mc_rewardIcon.Bitmap.Y -= 2f;
                        mc_rewardIcon.Bitmap.Height = 147f;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        return;
                    case RewardType.PlayerXP:
                        mc_rewardIcon.Img = Assets._loaded.icon_doubleXP;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        break;
                    case RewardType.SummoningStone:
                    case RewardType.RareStone:
                    case RewardType.LegendaryStone:
                    case RewardType.FireStone:
                    case RewardType.WaterStone:
                    case RewardType.NatureStone:
                    case RewardType.LightDarkStone:
                        // All stone types share one layout. The icon path is looked up from the
                        // reward Id and prefixed with the loaded-assets folder, then sized 170 by
                        // 170 and made 172 high.
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ChallengeItemVo.Rewards[0].Id);
                        mc_rewardIcon.Bitmap.Width = 170f;
                        mc_rewardIcon.Bitmap.Height = 170f;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 172f;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        return;
                    case RewardType.Shard:
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ChallengeItemVo.Rewards[0].Id);
                        mc_rewardIcon.Bitmap.Width = 150f;
                        mc_rewardIcon.Bitmap.Height = 150f;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 152f;
                        mc_rewardIcon.Visible = true;
                        // Shards get no reward frame, and the amount is centred below the icon at
                        // (−10, 150).
                        mc_currencyBackground.Visible = false;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;
                    case RewardType.Essence:
                        mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ChallengeItemVo.Rewards[0].Id);
                        mc_rewardIcon.Bitmap.Width = 140f;
                        mc_rewardIcon.Bitmap.Height = 140f;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.Height = 142f;
                        // The reward frame stays hidden from the reset at the top, and the amount
                        // is centred below the icon.
                        mc_rewardIcon.Visible = true;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;
                    case RewardType.Champion:
                        // Shows a champion portrait instead of the icon; mc_rewardIcon stays
                        // hidden.
                        mc_portrait.ChampionVO = ChallengeItemVo.Rewards[0].ChampionVO;
                        mc_portrait.Visible = true;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;
                    case RewardType.Gear:
                        // Shows the gear item, whose TouchEnd opens the reward details through
                        // GearItemTouchEndHandler.
                        mc_gearItem.GearVO = ChallengeItemVo.Rewards[0].GearVO;
                        mc_gearItem.Visible = true;
                        tf_rewardAmount.Align = TextFormatAlign.Center;
                        tf_rewardAmount.X = -10;
                        tf_rewardAmount.Y = 150;
                        return;
                    case RewardType.GuildCurrency:
                        mc_rewardIcon.Img = Assets._loaded.GuildCurrency_small;
                        mc_rewardIcon.Bitmap.Width = 145f;
                        mc_rewardIcon.Bitmap.Height = 145f;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Bitmap.X -= 2f;
                        mc_rewardIcon.Bitmap.Y -= 2f;
                        mc_rewardIcon.Bitmap.Height = 147f;
                        mc_rewardIcon.Visible = true;
                        mc_currencyBackground.Visible = true;
                        tf_rewardAmount.X = -15f;
                        tf_rewardAmount.Y = 122f;
                        tf_rewardAmount.Align = TextFormatAlign.Right;
                        return;
                    case RewardType.ChampionShards:
                        // Only the shard portrait is set, from the reward Id. The amount text
                        // keeps the position and alignment from an earlier refresh, or the
                        // constructor's right-aligned (−10, 125).
                        mc_championShardPortrait.HeroId = ChallengeItemVo.Rewards[0].Id;
                        mc_championShardPortrait.Visible = true;
                        mc_rewardIcon.Visible = false;
                        return;
                }
                // Shared sizing for the break cases and unlisted types. For Hard, the icon is made
                // visible, set to 160 by 160, centred and then made 162 high, while the amount
                // position comes from its case.
                mc_rewardIcon.Visible = true;
                mc_rewardIcon.Bitmap.Width = 160f;
                mc_rewardIcon.Bitmap.Height = 160f;
                mc_rewardIcon.Center();
                mc_rewardIcon.Bitmap.Height = 162f;
            }
        }
    }
}
