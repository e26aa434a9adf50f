/*
 * Builds and animates the level-up pop-up. Init assembles a fixed display tree of reward
 * backgrounds, layered level texts, a VFX holder and a confirm button, and assigning LevelUpVO
 * fills in the level number and the reward list. PlayAnimation hides everything, then chains
 * cancelable delay tweens that reveal the background, level text, rewards and finally the button,
 * while one VFX plays from the start. While the pop-up has focus, a tick tween can count down an
 * auto-replay timer that ends in the same close path as the OK button: it pops the menu stack and
 * raises PopUpClosed. The Fast Access region maps numeric tokens to fields and properties, and
 * hands unknown or inherited tokens to PopUpMenu.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Game;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;

using UserInterface.Assets;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Command;
using UserInterface.Command.MenuCommands.ClosePopUp;
using UserInterface.Command.MenuCommands.OpenMenu.MenuInitializers;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Utilities;

using static UserInterface.Config.Global;

using Ixtarex.Aspects;

namespace UserInterface.Controls.LevelUp
{
	/// <summary>
	/// Implements IVFXPlayable through PlayVFX and ReleaseVFX, and IFastAccess through the token
	/// switches at the end. The animation tweens are started with this instance as cancelation
	/// token, so one call in Destroy can kill them.
	/// </summary>
	public class LevelUpPopUp : PopUpMenu,  IVFXPlayable, IFastAccess
	{
		#region _DELAY_FOR_
		/// <summary>
		/// Delays share the units of the tween durations used below. PlaySignature1 reads the
		/// background-flash, reward and level delays, and each one is measured from when
		/// PlaySignature1 starts, not from PlayAnimation.
		/// </summary>
		[System.ComponentModel.Category("_DELAY_FOR_PARTICLE_")]
		public int _DELAY_FOR_PARTICLE_ { get; set; } = 200;

		[System.ComponentModel.Category("_DELAY_FOR_RING_")]
		public int _DELAY_FOR_RING_ { get; set; } = 1800;

		[System.ComponentModel.Category("_DELAY_FOR_CENTRE_FLASH_")]
		public int _DELAY_FOR_CENTRE_FLASH_ { get; set; } = 1000;

		[System.ComponentModel.Category("_DELAY_FOR_BG_FLASH_")]
		public int _DELAY_FOR_BG_FLASH_ { get; set; } = 250;

		[System.ComponentModel.Category("_DELAY_FOR_REWARD_")]
		public int _DELAY_FOR_REWARD_ { get; set; } = 1300;

		[System.ComponentModel.Category("_DELAY_FOR_LEVEL_")]
		public int _DELAY_FOR_LEVEL_ { get; set; } = 1200;
		#endregion

		/// <summary>
		/// When not set through VfxManager, PlayVFX or ReleaseVFX resolves this lazily and keeps it
		/// for later calls.
		/// </summary>
		private VFXManager _vfxManager;
		private LevelUpVO _levelUpVO;
		/// <summary>
		/// -1 means no countdown is running. ShowButton arms it, OnTimerUpdateHandler counts it
		/// down, and the confirm handler resets it to -1.
		/// </summary>
		private int secondsToReplay = -1;
		/// <summary>
		/// Only Show reads this. Init sets it to false, so Show's blocker fade is skipped unless a
		/// caller turns it back on after Init.
		/// </summary>
		public bool AnimateBlocker { get; set; } = true;

		/// <summary>
		/// Created in RegisterFocusedListeners and killed in UnregisterFocusedListeners, so it
		/// exists only while the pop-up has focus.
		/// </summary>
		private TweenLite tick_timer;

		private BitmapBase mc_background;

		private BitmapBase mc_rewardBg;
		private BitmapBase mc_rewardBgMid;
		private BitmapBase mc_rewardBgTop;

		private BitmapBase mc_centerFlash;

		private Sprite mc_centerFlashHolder;
		private Sprite mc_particleHolder;
		private Sprite mc_rewardHolder;
		private TextBase tf_autoReplayTime;
		private ScrollableListBase list_reward;
		private SimpleButton btn_confirm;

		/// <summary>
		/// The label and the value each use two stacked text fields, added in this order: a Base
		/// field with a glow filter underneath, and a Top field without one.
		/// </summary>
		private Sprite mc_levelUpLabelHolder;
		private Sprite mc_levelUpValueHolder;
		private Sprite mc_levelUpValueTopHolder;
		private TextBase tf_levelUpLabelBase;
		private TextBase tf_levelUpLabelTop;
		private TextBase tf_levelUpValueBase;
		private TextBase tf_levelUpValueTop;
		private TextBase tf_desc;
		private Sprite mc_btnHolder;

		private TweenMax tween_centerFlash;

		private List<BitmapBase> list_particles = new List<BitmapBase>();
		private List<TweenMax> list_tweens = new List<TweenMax>();
		/// <summary>
		/// Added to mc_content before the other holders, so the VFX draws beneath the level texts
		/// and rewards.
		/// </summary>
		private WorldDisplay mc_vfxHolder = new WorldDisplay();
		/// <summary>
		/// PlayVFX records each instance it creates here, so ReleaseVFX can return it to the
		/// manager.
		/// </summary>
		private List<Ixtarex.Engine.UI.VFX.VFX> list_vfxInstances = new List<Ixtarex.Engine.UI.VFX.VFX>();

		/// <summary>
		/// Setting this calls RefreshData, so the text fields and list built in Init must exist
		/// first. A null value is stored but leaves the displayed data unchanged.
		/// </summary>
		public LevelUpVO LevelUpVO
		{
			get
			{
				return _levelUpVO;
			}
			set
			{
				_levelUpVO = value;

				RefreshData();
			}
		}

		public SimpleButton CloseButton
		{
			get { return btn_confirm; }
			private set { btn_confirm = value; }
		}

		public VFXManager VfxManager
		{
			get { return _vfxManager; }
			set { _vfxManager = value; }
		}

		public event TouchEventHandler BackKeyPressed;
		public event TouchEventHandler PopUpClosed;

		/// <summary>
		/// Name is also the key passed to SuspendNotifications and ResumeNotifications.
		/// </summary>
		public LevelUpPopUp() : base()
		{
			ViewId = "ui_levelup";
			Name = "mc_levelUpPopUp";
		}

		/// <summary>
		/// Builds the whole display tree once. Holders sit at Master.Center.X, and their text
		/// fields are offset by minus half their width so the text is centred on that point.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			mc_background = new BitmapBase(uiBackground.background_default);
			mc_background.Name = "mc_background";
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;

			// Index 0 puts the background behind every other child, including mc_content.
			this.AddChildAt(mc_background, 0);

			mc_content.AddChild(mc_vfxHolder);
			mc_vfxHolder.Name = "mc_vfxHolder";

			mc_particleHolder = new Sprite();
			mc_particleHolder.X = Master.Center.X;
			mc_particleHolder.Y = 470;
			mc_particleHolder.MouseChildren = false;
			mc_particleHolder.MouseEnabled = false;
			mc_content.AddChild(mc_particleHolder);

			mc_rewardHolder = new Sprite();
			mc_rewardHolder.Name = "mc_rewardHolder";

			// Three copies of the same bitmap are stacked here; PlayReward moves two of them
			// sideways and pulses their alpha out of phase.
			mc_rewardBg = new BitmapBase(menuLevelUp.levelup_rewardsBg);
			mc_rewardBg.Center();
			mc_rewardBg.X = Master.Center.X;
			mc_rewardBg.Y = 936;
			mc_rewardBg.Name = "mc_rewardBg";
			mc_rewardBg.MouseChildren = false;
			mc_rewardBg.MouseEnabled = false;
			mc_rewardHolder.AddChild(mc_rewardBg);

			mc_rewardBgMid = new BitmapBase(menuLevelUp.levelup_rewardsBg);
			mc_rewardBgMid.Center();
			mc_rewardBgMid.X = Master.Center.X;
			mc_rewardBgMid.Y = 936;
			mc_rewardBgMid.Name = "mc_rewardBgMid";
			mc_rewardBgMid.MouseChildren = false;
			mc_rewardBgMid.MouseEnabled = false;
			mc_rewardHolder.AddChild(mc_rewardBgMid);

			mc_rewardBgTop = new BitmapBase(menuLevelUp.levelup_rewardsBg);
			mc_rewardBgTop.Center();
			mc_rewardBgTop.X = Master.Center.X;
			mc_rewardBgTop.Y = 936;
			mc_rewardBgTop.Name = "mc_rewardBg";
			mc_rewardBgTop.MouseChildren = false;
			mc_rewardBgTop.MouseEnabled = false;
			mc_rewardHolder.AddChild(mc_rewardBgTop);

			// levelup label
            
			tf_levelUpLabelBase = new TextBase();
			tf_levelUpLabelBase.Name = "tf_levelUpLabelBase";
			tf_levelUpLabelBase.FontName =  "BebasNeue";
			tf_levelUpLabelBase.FontSize = 162;
			tf_levelUpLabelBase.TextColor = 12694764;
			tf_levelUpLabelBase.Filters = new Filter[]{ new GlowFilter(Color32.FromARGB(0xCCB64EEC), 60, 30, 3) };

			// The width is half the master width and X is minus half of that, so the field spans
			// equally on both sides of the holder's origin.
			tf_levelUpLabelBase.Width = UserInterface.Config.Global.Master.Width * 0.5f;
			tf_levelUpLabelBase.X = -0.5f * tf_levelUpLabelBase.Width;

			tf_levelUpLabelTop = new TextBase();
			tf_levelUpLabelTop.Name = "tf_levelUpLabelTop";
			tf_levelUpLabelTop.FontName = "BebasNeue";
			tf_levelUpLabelTop.FontSize = 162;
			tf_levelUpLabelTop.TextColor = 15396086;

			tf_levelUpLabelTop.Width = UserInterface.Config.Global.Master.Width * 0.5f;
			tf_levelUpLabelTop.X = -0.5f * tf_levelUpLabelTop.Width;


			// Levelup Value
			tf_levelUpValueBase = new TextBase();
			tf_levelUpValueBase.Name = "tf_levelUpValueBase";
			tf_levelUpValueBase.FontName = "BebasNeue";
			tf_levelUpValueBase.FontSize =  200;
			tf_levelUpValueBase.TextColor =  12694764;
			tf_levelUpValueBase.Width = UserInterface.Config.Global.Master.Width * 0.5f;
			tf_levelUpValueBase.X = -0.5f * tf_levelUpLabelBase.Width;
			tf_levelUpValueBase.Filters = new Filter[]{ new GlowFilter(Color32.FromARGB(0xCC12A4CE), 40, 60, 3) };

			tf_levelUpValueTop = new TextBase();
			tf_levelUpValueTop.Name = "tf_levelUpValueTop";
			tf_levelUpValueTop.FontName = "BebasNeue";
			tf_levelUpValueTop.FontSize = 200;
			tf_levelUpValueTop.TextColor = 15396086;
			tf_levelUpValueTop.Width = UserInterface.Config.Global.Master.Width * 0.5f;
			tf_levelUpValueTop.X = -0.5f * tf_levelUpLabelBase.Width;

			tf_levelUpLabelBase.StringID = "menu.levelup_level_up_title";
			tf_levelUpLabelTop.StringID = "menu.levelup_level_up_title";

			mc_levelUpLabelHolder = new Sprite();
			mc_levelUpLabelHolder.MouseEnabled = false;
			mc_levelUpLabelHolder.MouseChildren = false;
			mc_levelUpLabelHolder.Name = "mc_levelUpLabelHolder";
			mc_levelUpLabelHolder.X = Master.Center.X;
			mc_levelUpLabelHolder.Y = 165;
			mc_levelUpLabelHolder.AddChild(tf_levelUpLabelBase);
			mc_levelUpLabelHolder.AddChild(tf_levelUpLabelTop);
            
			// The Top value text gets its own holder so PlayLevelFlash can scale it without
			// scaling the glowing Base text behind it.
			mc_levelUpValueTopHolder = new Sprite();
			mc_levelUpValueTopHolder.MouseEnabled = false;
			mc_levelUpValueTopHolder.MouseChildren = false;
			mc_levelUpValueTopHolder.Name = "mc_levelUpValueTopHolder";
			mc_levelUpValueTopHolder.AddChild(tf_levelUpValueTop);
            
			mc_levelUpValueHolder = new Sprite();
			mc_levelUpValueHolder.MouseEnabled = false;
			mc_levelUpValueHolder.MouseChildren = false;
			mc_levelUpValueHolder.Name = "mc_levelUpValueHolder";
			mc_levelUpValueHolder.X = Master.Center.X - 2;
			mc_levelUpValueHolder.Y = 480;
			mc_levelUpValueHolder.AddChild(tf_levelUpValueBase);
			mc_levelUpValueHolder.AddChild(mc_levelUpValueTopHolder);
            
			// Both rectangles are sized from mc_rewardBg, so the list's bounds match the reward
			// background bitmap. RewardPortrait is the item type the list is given.
			list_reward = new ScrollableListBase(ListStrategies.HORIZONTAL_STRATEGY, typeof(RewardPortrait),
			new Rectangle(0, 0, mc_rewardBg.Width, mc_rewardBg.Height),
				new Rectangle(0, 0, mc_rewardBg.Width, mc_rewardBg.Height),
				0.7f, 1, 0, 90, false, 0.1f, 0.1f);

			list_reward.MouseEnabled = false;
			list_reward.MouseChildren = false;
			list_reward.Name = "list_reward";
			mc_rewardHolder.AddChild(list_reward);

			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.FontName = "BebasNeue";
			tf_desc.FontSize = 50;
			tf_desc.TextColor = 12694764;
			tf_desc.Width = Master.Width * 0.5f;
			tf_desc.X = Master.Center.X - 0.5f * tf_desc.Width;
			tf_desc.Y = 1000;

			mc_content.AddChild(mc_rewardHolder);
			mc_content.AddChild(mc_levelUpLabelHolder);
			mc_content.AddChild(mc_levelUpValueHolder);

			// Content takes no input. The button holder is added to the pop-up itself, not to
			// mc_content, so it stays clickable and is not shifted by the mc_content.Y offset set
			// below.
			mc_content.MouseEnabled = false;
			mc_content.MouseChildren = false;

			mc_centerFlash = new BitmapBase(menuLevelUp.levelup_spark_02);

			mc_centerFlash.Center();
			Colorize.SetColorMatrix(mc_centerFlash, 1, 1, 1);
			mc_centerFlash.Visible = false;

			mc_centerFlashHolder = new Sprite();
			mc_centerFlashHolder.Name = "mc_centerFlashHolder";
			mc_centerFlashHolder.X = Master.Center.X;
			mc_centerFlashHolder.Y = 470;
			mc_centerFlashHolder.AddChild(mc_centerFlash);
			mc_content.AddChild(mc_centerFlashHolder);

			mc_btnHolder = new Sprite();
			mc_btnHolder.Name = "mc_btnHolder";
			AddChild(mc_btnHolder);

			btn_confirm = new SimpleButton(commonButton.btn_large_orange, false);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.LabelID = "menu.common_btn_ok";
			btn_confirm.Textfield.Filters = TextColors.BasicShadow;
			btn_confirm.Textfield.FontSize = 70;
			btn_confirm.Textfield.Y = 65;
			btn_confirm.X = 1505;
			btn_confirm.Y = 975;
			btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
			mc_btnHolder.AddChild(btn_confirm);

			tf_autoReplayTime = new TextBase();
			tf_autoReplayTime.Name = "tf_autoReplayTime";
			tf_autoReplayTime.FontName = "Roboto";
			tf_autoReplayTime.FontSize = 80;
			// Placed relative to the button: 20 to the right of its origin and 40 above it.
			tf_autoReplayTime.X = btn_confirm.X + 20;
			tf_autoReplayTime.Y = btn_confirm.Y - 40;
			tf_autoReplayTime.Visible = false;
			mc_btnHolder.AddChild(tf_autoReplayTime);

			mc_btnHolder.Visible = true;

			// The alpha is near zero but not zero. With AnimateBlocker off, Show's own fade to
			// BlockerAlpha is skipped.
			this.mc_blocker.Alpha = 0.0001f;
			AnimateBlocker = false;

			mc_content.Y = 50;

			// Each list slot is filled through RewardItemDataHandler, which reads
			// _levelUpVO.Rewards.
			list_reward.ItemData += RewardItemDataHandler;

			//Play show sound
			SFXShow = "sfx_ui_level-up_splash";

			// Paired with ResumeNotifications in Hide and Destroy, all keyed by this.Name.
			Root.GetBridge<NotificationBridge>().SuspendNotifications(this.Name);
		}

		protected override void Destroy()
		{
			// Kills every tween started with CancelationToken = this: the delay chain, the alpha
			// pulses, the background fade and the level pop.
			TweenMax.KillAllByCancelationToken(this);

			list_reward.ItemData -= RewardItemDataHandler;

			// Null-conditional, so Destroy still reaches base.Destroy when Root is gone.
			Root?.GetBridge<NotificationBridge>().ResumeNotifications(this.Name);

			base.Destroy();
		}

		/// <summary>
		/// The button handler and the tick tween live only while the pop-up is focused. Refocusing
		/// creates a fresh tick tween, but secondsToReplay keeps its value, so a running countdown
		/// continues from where it stopped.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			btn_confirm.TouchEnd += ConfirmBtnTouchEndHandler;

			// A 1000-duration tween on this pop-up with OnTimerUpdateHandler wired into its
			// callback arguments; each call to the handler lowers secondsToReplay by one.
			tick_timer = TweenLite.To(this, 1000, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, -1, false, false, null, null, null, null, null, null, null, OnTimerUpdateHandler, null, this));
        }

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_confirm.TouchEnd -= ConfirmBtnTouchEndHandler;

			list_reward.ItemData -= RewardItemDataHandler;

			tick_timer?.Kill();
			tick_timer = null;
		}

		/// <summary>
		/// Pushes the REWARDS sound snapshot and stretches the blocker over the stage before
		/// base.Show runs, so the blocker is sized before the pop-up appears.
		/// </summary>
		public override void Show()
		{
			Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");

			PositionUtilities.SetFullScreen(mc_blocker, this.Stage);

			if (AnimateBlocker)
			{
				mc_blocker.Alpha = 0;
				Tween.To(mc_blocker, 300, new TweenProperties(new { Alpha = BlockerAlpha }));
			}

			base.Show();
		}

		/// <summary>
		/// Resumes notifications after base.Hide; Destroy resumes them again with the same key.
		/// </summary>
		public override void Hide()
		{
			base.Hide();

			Root?.GetBridge<NotificationBridge>().ResumeNotifications(this.Name);
		}

		/// <summary>
		/// Acts only when this pop-up is on top and BackKeyPressed has a subscriber; with no
		/// subscriber, the back key does nothing here. The confirm path runs first, so the menu is
		/// popped and PopUpClosed raised before BackKeyPressed fires.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (this.MenuStack.Top == this && BackKeyPressed != null)
			{
				this.ConfirmBtnTouchEndHandler(null, null);
				BackKeyPressed(null, null);
			}
		}

		#region callbacks
		/// <summary>
		/// Maps list slot e.ItemIndex straight into Rewards, relying on RefreshData having set
		/// ItemCount to Rewards.Count. The as-cast yields null for any item that is not a
		/// RewardPortrait.
		/// </summary>
		private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as RewardPortrait).RewardVO = _levelUpVO.Rewards[e.ItemIndex];
		}

		/// <summary>
		/// Setting secondsToReplay to -1 stops OnTimerUpdateHandler from calling this again. The
		/// pop happens only when this is the top of MenuStack, so a covered pop-up ignores the
		/// press and raises nothing.
		/// </summary>
		private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			//Clear Timer
			this.secondsToReplay = -1;

			if (this.MenuStack.Top == this)
			{
				this.MenuStack.Pop();
				this.PopUpClosed?.Invoke(null, null);
			}
		}
		#endregion

		#region animation
		/// <summary>
		/// Hides all holders, then waits 80 before calling PlaySignature1. The tween on this
		/// animates no property and serves only as a cancelable delay.
		/// </summary>
		public void PlayAnimation()
		{
			mc_btnHolder.Visible = false;
			mc_rewardHolder.Visible = false;
			mc_levelUpLabelHolder.Visible = false;
			mc_levelUpValueHolder.Visible = false;
			mc_background.Visible = false;

			TweenMax.To(this, 80, new { OnComplete = new TweenDelegate((ITween tween, object param) => {
				PlaySignature1();
			}), CancelationToken = this });
		}

		/// <summary>
		/// Schedules four reveals, each measured from this call. With the defaults, the background
		/// flash comes at 250, the level text at 1200, the rewards at 1300 and the button at 2900,
		/// which is 330, 1280, 1380 and 2980 after PlayAnimation. The VFX starts at once, so it
		/// plays from the beginning of the sequence.
		/// </summary>
		private void PlaySignature1()
		{
			TweenMax.To(this, _DELAY_FOR_BG_FLASH_, new { OnComplete = new TweenDelegate((ITween tween, object param) => {
				PlayBackgroundFlash();
			}), CancelationToken = this });

			TweenMax.To(this, _DELAY_FOR_REWARD_, new { OnComplete = new TweenDelegate((ITween tween, object param) => {
				PlayReward();
			}), CancelationToken = this });

			TweenMax.To(this, _DELAY_FOR_LEVEL_, new { OnComplete = new TweenDelegate((ITween tween, object param) => {
				PlayLevelFlash();
			}), CancelationToken = this });

			TweenMax.To(this, 2900, new { OnComplete = new TweenDelegate((ITween tween, object param) => {
				ShowButton();
			}), CancelationToken = this });
            
			// Position 1024, 655 and scale 100 are passed straight on to the VFX instance.
			var vfxPath = "3d/VFX/menus/levelup/vfx_menus_level_up.bdae";
			PlayVFX(vfxPath, 1024, 655, 100);
		}

		private void PlayBackgroundFlash()
		{
			//play background flash
			mc_background.Visible = true;
			// Alpha is reset before the fade so a replay starts from transparent; the fade ends at
			// 0.97, not fully opaque.
			mc_background.Alpha = 0;
			TweenMax.To(mc_background, 1000, new { Alpha = 0.97f, CancelationToken = this });
		}

		private void PlayReward()
		{
			mc_rewardHolder.Alpha = 0;
			mc_rewardHolder.Visible = true;
            
			// The base copy keeps its Init X at Master.Center.X, while the other two are shifted
			// to 1000 and 1048.
			mc_rewardBgMid.X = 1000;
			mc_rewardBgTop.X = 1048;

			mc_rewardBg.Alpha = 0;
			mc_rewardBgMid.Alpha = 0.75f;
			mc_rewardBgTop.Alpha = 0;

			// Each copy yoyos forever with its own period (2100, 1500, 900). The middle copy
			// starts at 0.75 and falls while the other two rise from 0, so they start out of
			// phase.
			TweenMax.To(mc_rewardBg, 2100, new { Alpha = 0.75f, Repeat = -1, Yoyo = true, CancelationToken = this });
			TweenMax.To(mc_rewardBgMid, 1500, new { Alpha = 0f, Repeat = -1, Yoyo = true, CancelationToken = this });
            
			TweenMax.To(mc_rewardBgTop, 900, new { Alpha = 0.75f, Repeat = -1, Yoyo = true, CancelationToken = this });
			// The holder itself fades in over 1000 while its children pulse.
			TweenMax.To(mc_rewardHolder, 1000, new { Alpha = 1, CancelationToken = this });


			// Slots whose item is null or not a RewardPortrait are skipped rather than animated.
			for(int i=0; i < list_reward.ItemCount; i++)
			{
				var rewardPortrait = list_reward.GetItemByDataIndex(i) as RewardPortrait;
				if (rewardPortrait != null )
				{
					// Uses Root.VfxManager, not this pop-up's own _vfxManager.
					rewardPortrait.PlayAnimation(Root.VfxManager);
				}
			}
		}


		private void PlayLevelFlash()
		{
			//level text animation
			mc_levelUpLabelHolder.Visible = true;
			mc_levelUpValueHolder.Visible = true;
            
			// From tweens scale 4 down to the holder's current scale over 250 with Back.EaseOut.
			// Only the Top value text pops in, overshooting slightly before it settles.
			TweenMax.From(mc_levelUpValueTopHolder, 250, new { ScaleX = 4f, ScaleY = 4f, Ease = new Tween.EaseDelegate(Back.EaseOut), CancelationToken = this });
		}

		/// <summary>
		/// The countdown starts only when the AutoReplay cache flag is true and a GameCrmComponent
		/// exists for the profile's FedId. Otherwise secondsToReplay stays -1 and the button simply
		/// waits.
		/// </summary>
		private void ShowButton()
		{
			//show button
			mc_btnHolder.Visible = true;

			if(IsAutoReplay())
			{
				var gameCRMComponent = base.Stage.World.CRM?.GetUserComponent<GameCrmComponent>(Root.Profile.FedId);
				if( gameCRMComponent != null )
				{
					tf_autoReplayTime.Visible = true;
					// Arms the tick handler. For example, 3 shows 3, 2, 1 and 0, and the close
					// follows on the call that shows 0.
					secondsToReplay = gameCRMComponent.GetAutoReplaySeconds();

				}
			}
		}

		/// <summary>
		/// Returns early on null, leaving whatever was shown before. The list is centred assuming
		/// 175 per reward: with 3 rewards, X = Master.Center.X - 175 * 3 * 0.5 = Master.Center.X -
		/// 262.5.
		/// </summary>
		private void RefreshData()
		{
			if (_levelUpVO == null) return;

			tf_levelUpValueBase.Text =  _levelUpVO.CurrentLevel.ToString();
			tf_levelUpValueTop.Text =  _levelUpVO.CurrentLevel.ToString();
			list_reward.ItemCount = _levelUpVO.Rewards.Count;
			list_reward.X = Master.Center.X - 175 * _levelUpVO.Rewards.Count * 0.5f;
			list_reward.Y = 845;

			tf_desc.Text = _levelUpVO.Description;
		}
		#endregion

		#region IVFXPlayable
		/// <summary>
		/// Releases any earlier instances first, so at most one instance from this pop-up is live.
		/// The manager is chosen in this order: the cached _vfxManager, then the vfxManager
		/// argument, then the RootManager found on the stage by Config.Global.RootName; whichever
		/// is found is cached. With no manager at all, nothing plays and no error is raised.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
		{
			ReleaseVFX();

			if (_vfxManager == null)
			{
				if (vfxManager == null)
				{
					RootManager rootManager = ((RootManager)Stage?.GetChildByName(Config.Global.RootName));
					if(rootManager != null) _vfxManager = rootManager.VfxManager;
				}
				else
				{
					_vfxManager = vfxManager;
				}
			}

			if(_vfxManager != null)
			{
				var instance = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.VFX_RELEASE_ON_STOP);
				instance.Name = "mc_instance";
				instance.UniformScale = scale;
				// Loop is off, so the effect plays once per PlayVFX call.
				instance.Loop = false;
				instance.X = posX;
				instance.Y = posY;
				instance.RotationX = rotationX;
				instance.RotationY = rotationY;
				mc_vfxHolder.AddChild(instance);

				this.list_vfxInstances.Add(instance);
			}


		}

		/// <summary>
		/// Uses the same fallback lookup as PlayVFX, but without the argument. If no manager can be
		/// found, the tracked list and the holder's children are left as they are.
		/// </summary>
		public void ReleaseVFX()
		{
			if (_vfxManager == null)
			{
				RootManager rootManager = ((RootManager)Stage?.GetChildByName(Config.Global.RootName));
				if (rootManager != null) _vfxManager = rootManager.VfxManager;
			}

			if (_vfxManager != null)
			{
				foreach (var instance in list_vfxInstances)
				{
					_vfxManager.ReleaseInstance(instance);
				}
			
				list_vfxInstances.Clear();

				mc_vfxHolder.RemoveAllChildren();
			}
		}
		#endregion

		/// <summary>
		/// Reads the AutoReplay flag from the world's temporary cache and defaults to false when
		/// the flag is absent. Stage must be set for this to work.
		/// </summary>
		private bool IsAutoReplay()
		{
			return Stage.World.TemporaryCache.GetData<bool>("AutoReplay", false);
		}

		/// <summary>
		/// Runs only while secondsToReplay is 0 or more and the AutoReplay flag is still true; if
		/// the flag turns false mid-countdown, the text stops changing until it is true again. The
		/// value is shown before it is decremented, and the close fires on the call that takes it
		/// below 0.
		/// </summary>
		private void OnTimerUpdateHandler(ITween tween, object param) {
			if(secondsToReplay >= 0 && IsAutoReplay())
			{
				tf_autoReplayTime.Text = LocalizationManager.ParseStringID("menu.endscenario_autoreplay_timer", secondsToReplay);
				secondsToReplay--;

				if(secondsToReplay < 0)
				{
					this.ConfirmBtnTouchEndHandler(null, null);
				}
			}
		}


		#region Fast Access

		/// <summary>
		/// level counts how many steps up the class hierarchy the token belongs to. At 0 the token
		/// belongs to this class; otherwise the call goes to PopUpMenu with level reduced by one.
		/// Token 2 writes _levelUpVO directly, while 38 goes through the LevelUpVO setter and so
		/// runs RefreshData. Unknown tokens throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__SetFastValue(token, level - 1, value);
				return;
			}

			switch (token)
			{
			case 1: this._vfxManager = (VFXManager)value; return;
			case 2: this._levelUpVO = (LevelUpVO)value; return;
			case 3: this.secondsToReplay = (int)value; return;
			case 4: this.tick_timer = (TweenLite)value; return;
			case 5: this.mc_background = (BitmapBase)value; return;
			case 6: this.mc_rewardBg = (BitmapBase)value; return;
			case 7: this.mc_rewardBgMid = (BitmapBase)value; return;
			case 8: this.mc_rewardBgTop = (BitmapBase)value; return;
			case 9: this.mc_centerFlash = (BitmapBase)value; return;
			case 10: this.mc_centerFlashHolder = (Sprite)value; return;
			case 11: this.mc_particleHolder = (Sprite)value; return;
			case 12: this.mc_rewardHolder = (Sprite)value; return;
			case 13: this.list_particles = (List<BitmapBase>)value; return;
			case 14: this.list_tweens = (List<TweenMax>)value; return;
			case 15: this.tf_autoReplayTime = (TextBase)value; return;
			case 16: this.list_reward = (ScrollableListBase)value; return;
			case 17: this.btn_confirm = (SimpleButton)value; return;
			case 18: this.mc_levelUpLabelHolder = (Sprite)value; return;
			case 19: this.mc_levelUpValueHolder = (Sprite)value; return;
			case 20: this.mc_levelUpValueTopHolder = (Sprite)value; return;
			case 21: this.tf_levelUpLabelBase = (TextBase)value; return;
			case 22: this.tf_levelUpLabelTop = (TextBase)value; return;
			case 23: this.tf_levelUpValueBase = (TextBase)value; return;
			case 24: this.tf_levelUpValueTop = (TextBase)value; return;
			case 25: this.tf_desc = (TextBase)value; return;
			case 26: this.mc_btnHolder = (Sprite)value; return;
			case 27: this.tween_centerFlash = (TweenMax)value; return;
			case 28: this.mc_vfxHolder = (WorldDisplay)value; return;
			case 29: this.list_vfxInstances = (List<Ixtarex.Engine.UI.VFX.VFX>)value; return;
			case 30: this.BackKeyPressed = (TouchEventHandler)value; return;
			case 31: this.PopUpClosed = (TouchEventHandler)value; return;
			case 32: this._DELAY_FOR_PARTICLE_ = (int)value; return;
			case 33: this._DELAY_FOR_RING_ = (int)value; return;
			case 34: this._DELAY_FOR_CENTRE_FLASH_ = (int)value; return;
			case 35: this._DELAY_FOR_BG_FLASH_ = (int)value; return;
			case 36: this._DELAY_FOR_REWARD_ = (int)value; return;
			case 37: this._DELAY_FOR_LEVEL_ = (int)value; return;
			case 38: this.LevelUpVO = (LevelUpVO)value; return;
			case 39: this.CloseButton = (SimpleButton)value; return;
			case 40: this.VfxManager = (VFXManager)value; return;
			case 41: this.AnimateBlocker = (bool)value; return;
			default: throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue with the same token numbering; a level above 0 is passed to
		/// PopUpMenu one step lower.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
				return base.__GetFastValue(token, level - 1);

			switch (token)
			{
			case 1: return _vfxManager;
			case 2: return _levelUpVO;
			case 3: return secondsToReplay;
			case 4: return tick_timer;
			case 5: return mc_background;
			case 6: return mc_rewardBg;
			case 7: return mc_rewardBgMid;
			case 8: return mc_rewardBgTop;
			case 9: return mc_centerFlash;
			case 10: return mc_centerFlashHolder;
			case 11: return mc_particleHolder;
			case 12: return mc_rewardHolder;
			case 13: return list_particles;
			case 14: return list_tweens;
			case 15: return tf_autoReplayTime;
			case 16: return list_reward;
			case 17: return btn_confirm;
			case 18: return mc_levelUpLabelHolder;
			case 19: return mc_levelUpValueHolder;
			case 20: return mc_levelUpValueTopHolder;
			case 21: return tf_levelUpLabelBase;
			case 22: return tf_levelUpLabelTop;
			case 23: return tf_levelUpValueBase;
			case 24: return tf_levelUpValueTop;
			case 25: return tf_desc;
			case 26: return mc_btnHolder;
			case 27: return tween_centerFlash;
			case 28: return mc_vfxHolder;
			case 29: return list_vfxInstances;
			case 30: return BackKeyPressed;
			case 31: return PopUpClosed;
			case 32: return _DELAY_FOR_PARTICLE_;
			case 33: return _DELAY_FOR_RING_;
			case 34: return _DELAY_FOR_CENTRE_FLASH_;
			case 35: return _DELAY_FOR_BG_FLASH_;
			case 36: return _DELAY_FOR_REWARD_;
			case 37: return _DELAY_FOR_LEVEL_;
			case 38: return LevelUpVO;
			case 39: return CloseButton;
			case 40: return VfxManager;
			case 41: return AnimateBlocker;
			default: throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Built on first use by __GetFastToken and shared by all instances.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized on a static method serialises callers on the type, so the lazy build of the
		/// map runs once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		static protected int __GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			// Keys pair the qualified type string with the member name taken from nameof, so
			// renaming a member keeps its key in step.
			if (__FastAccessMap == null)
				__FastAccessMap = new Dictionary<FastTokenKey, int>(41)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_vfxManager))] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_levelUpVO))] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(secondsToReplay))] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tick_timer))] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_background))] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_rewardBg))] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_rewardBgMid))] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_rewardBgTop))] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_centerFlash))] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_centerFlashHolder))] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_particleHolder))] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_rewardHolder))] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(list_particles))] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(list_tweens))] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_autoReplayTime))] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(list_reward))] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(btn_confirm))] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_levelUpLabelHolder))] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_levelUpValueHolder))] = 19,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_levelUpValueTopHolder))] = 20,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_levelUpLabelBase))] = 21,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_levelUpLabelTop))] = 22,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_levelUpValueBase))] = 23,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_levelUpValueTop))] = 24,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tf_desc))] = 25,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_btnHolder))] = 26,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(tween_centerFlash))] = 27,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(mc_vfxHolder))] = 28,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(list_vfxInstances))] = 29,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(BackKeyPressed))] = 30,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(PopUpClosed))] = 31,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_PARTICLE_))] = 32,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_RING_))] = 33,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_CENTRE_FLASH_))] = 34,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_BG_FLASH_))] = 35,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_REWARD_))] = 36,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(_DELAY_FOR_LEVEL_))] = 37,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(LevelUpVO))] = 38,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(CloseButton))] = 39,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(VfxManager))] = 40,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Controls.LevelUp.LevelUpPopUp", nameof(AnimateBlocker))] = 41
				};

			// A key not found here is looked up in PopUpMenu with level + 1. A key found here
			// carries the level in bits 24 and up, so token 3 at level 1 becomes 3 | 1 << 24 =
			// 16777219.
			int result;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
				result = PopUpMenu.__GetFastToken(fastTokenKey, level + 1);
			else
				result |= level << 24;

			return result;
		}
		#endregion
	}
}
