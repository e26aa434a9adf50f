using Ixtarex.Aspects;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;
using UserInterface.Components;
using Game;
using static Game.HudGamepadComponent;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Special case of absolute hud button, displaying a skill of a character.
	/// </summary>
	public class HUDSkillButton : HUDJoystickButton
	{
		public delegate void SkillDetailEvent(object sender, HUDSkillDetailEventArgs e);
		public event SkillDetailEvent DisplaySkillDetail;

		/// <summary>
		/// Pool of reusable pulse sprites.
		/// </summary>
		public List<Sprite> PulsePool;
		/// <summary>
		/// Gets the cancel zone.
		/// </summary>
		public HUDDragZone CancelZone
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the AI Lock zone.
		/// </summary>
		public HUDDragZone AILockZone
		{
			get;
			private set;
		}
		/// <summary>
		/// The assigned gamepad component
		/// </summary>
		private Game.HudGamepadComponent GamepadComponent;
		/// <summary>
		/// Gets the channeling progress bar.
		/// </summary>
		/// <value>The channeling progress bar.</value>
		public ProgressBar ChannelingProgressBar
		{
			get;
			private set;
		}

		//
		// 	TWEENS
		//
		private Tween TacticalPulseTween;
		private Tween TouchHoldTween;

		//
		// 	VFXs
		//
		private VFX CooldownEndVfx;

		private VFXBase vfx_meterFilled;
		private VFXPool cmp_vfxPool;

		#region Components

		// Circular indicator background for multicasts.
		private List<CircularBar> ChargeBGs = new List<CircularBar>();

		// Circular indicator for multicasts.
		private List<CircularBar> ChargeMCs = new List<CircularBar>();

		public BitmapBase mc_keyboardHintForeground;
		public TextBase tf_keyboardHint;

		// AI Lock Bitmap.
		private BitmapBase mc_AILock;
		// Holds the components related to the disabled state of the skill (only applyed if the skill is disabled)
		protected BitmapBase mc_disabled;
		// The sprite that holds all the multicast ticking bitmaps
		private Sprite mc_chargesHolder;
		// The foreground bitmap.
		private BitmapBase mc_foreground;
		// The circular progress indicator.
		private CircularBar mc_cooldown;
		// The sprite that holds the mc_remainingTime widget to easily Scale().
		private Sprite mc_remainingHolder;
		// The circular time indicator for multicasts.
		private CircularBar mc_remainingTime;

		// Direct Targeting components
		// Main sprite that holds all the direct targeting UI components
		private Sprite mc_directTargeting;

		// Arrow
		private BitmapBase mc_directTargetHandle;

		/// <summary>
		/// Gets the sprite that holds the direct targeting character clickable components.
		/// </summary>
		private Sprite mc_directTargetCharactersHolder;

		// End of direct targeting components

		// Skill Icon.
		private ImageLoaderBase mc_skillIcon;

		// Handle bitmaps (valid / cancelling).
		private BitmapBase mc_handleValid;
		private BitmapBase mc_handleCancel;

		// Drag zone bitmaps (valid / cancelling).
		private BitmapBase mc_dragValid;
		private BitmapBase mc_dragCancel;

		// The sprite that holds the pulse sprites.
		private Sprite mc_pulseHolder;

		#endregion

		public Game.HudGamepadComponent.HudSkillButtonId SkillButtonId { get; set; }

		/// <summary>
		/// Defines if the button is directional (has a drag function). This true for some particular skill types and
		/// if the skill is on the joystick skill button only.
		/// </summary>
		public bool IsDirectionalButton { get; set; }

		/// <summary>
		/// is this the normal attack button?
		/// </summary>
		public bool IsNormalAttack { get; set; }

		#region Fields
		private string _skillID;
		private bool _isAutoAttackUsed;
		private bool _isOverLock;
		private bool _isAILocked;
		private bool _isSkillDisabled;
		private bool _isUltimate;
		private bool _isCancelling;
		private Element _skillElement;
		private bool _isSkillTinted;
		private string _skillIcon;
		private int _cooldownTime;
		private float _multicastDelayRemainingRatio;
		private float _channelingRemainingRatio;
		private int _chargeCount;
		private int _currentChargeCount;
		private SkillComponent.Type _skillType;
		private float _channelingPercent;
		#endregion

		#region Properties
		/// <summary>
		/// The id of the skill.
		/// </summary>
		public string SkillID
		{
			get { return _skillID; }
			set
			{
				if (_skillID != value)
				{
					_skillID = value;
					SkillData = Stage.World.GetGameDatabase().GetSkillData(_skillID);
				}
			}
		}

		/// <summary>
		/// The skill data of the skill.
		/// </summary>
		public SkillData SkillData { get; set; }

		/// <summary>
		/// True if animating on press and release.
		/// </summary>
		public bool AnimationEnabled => IsSkillInteractable;

		/// <summary>
		/// True if the user can touch the skill button.
		/// </summary>
		public bool IsSkillInteractable
		{
			get
			{
				// Charge skills are blocked only when no charge is left, whatever the cooldown.
				// Skills without charges are blocked while any cooldown remains. Passive skills
				// are never interactable.
				return !IsSkillDisabled &&
					!(ChargeCount > 0 && CurrentChargeCount == 0) &&
					!(ChargeCount == 0 && CooldownRemainingRatio > 0) &&
					SkillType != SkillComponent.Type.PASSIVE;
			}
		}

		/// <summary>
		/// Changes the state of the button if autoattack icon.
		/// </summary>
		public bool IsAutoAttackUsed
		{
			get { return _isAutoAttackUsed; }
			set
			{
				if (_isAutoAttackUsed != value)
				{
					_isAutoAttackUsed = value;
					if (_isAutoAttackUsed)
						ShowAutoAttackUsed();
					else
						HideAutoAttackUsed();
				}
			}
		}

		/// <summary>
		/// is the player over the lock button?
		/// </summary>
		public bool IsOverLock 
		{
			get{ return _isOverLock; }
			set
			{ 
				_isOverLock = value; 
				RefreshLockVisuals();
			} 
		}
		/// <summary>
		/// was the skill AI locked when the touch began?
		/// </summary>
		public bool IsAILockedAtTouchBegin { get; set; }
		/// <summary>
		/// is the skill AI locked?
		/// </summary>
		public bool IsAILocked 
		{
			get{ return _isAILocked; } 
			set
			{ 
				_isAILocked = value;
				// The lock icon also requires the HUD to allow skill locking, so unlocking that
				// option hides it even for a locked skill.
				mc_AILock.Visible = _isAILocked && Game.HudComponent.CanLockSkills;
			} 
		}

		/// <summary>
		/// true if the skill button is disabled
		/// </summary>
		public bool IsSkillDisabled
		{
			get { return _isSkillDisabled; }
			set
			{
				_isSkillDisabled = value;
				mc_disabled.Visible = _isSkillDisabled;
			}
		}

		/// <summary>
		/// Indicates if this is an ultimate skill (to display different background)
		/// </summary>
		public bool IsUltimate
		{
			get{ return _isUltimate; }
			set
			{
				if (_isUltimate != value)
				{
					_isUltimate = value;
					RefreshUltimateDisplay();
				}
			}
		}

		/// <summary>
		/// True if cancelling the skill.
		/// </summary>
		public bool IsCancelling
		{
			get { return _isCancelling; }
			set
			{
				if (_isCancelling != value)
				{
					_isCancelling = value;
					RefreshCancelVisuals();
				}
			}
		}

		/// <summary>
		/// is the player over the cancel zone?
		/// </summary>
		public bool IsOverCancel { get; set; }

		/// <summary>
		/// is the button icon up to date?
		/// Changes to true once the icon has been loaded.
		/// </summary>
		public bool IsIconUpToDate { get; set; }

		/// <summary>
		/// The element type of skill. Used when IsSkillTinted is true.
		/// </summary>
		public Element SkillElement
		{
			get { return _skillElement; }
			set
			{
				if (_skillElement != value)
				{
					_skillElement = value;
					IsIconUpToDate = !IsSkillTinted;
				}
			}
		}

		/// <summary>
		/// Defines if the icon has to be tinted (dark portrait).
		/// </summary>
		public bool IsSkillTinted
		{
			get { return _isSkillTinted; }
			set
			{
				if (_isSkillTinted != value)
				{
					_isSkillTinted = value;
					IsIconUpToDate = false;
				}
			}
		}

		/// <summary>
		/// Defines the Image of the skill to load.
		/// </summary>
		public string SkillIcon
		{
			get { return _skillIcon; }
			set
			{
				if (_skillIcon != value)
				{
					_skillIcon = value;
					IsIconUpToDate = false;
				}
			}
		}

		/// <summary>
		/// The value that will be displayed in the respawn count textfield.
		/// </summary>
		public virtual int CooldownTime
		{
			get { return _cooldownTime; }
			set
			{
				if (_cooldownTime != value)
				{
					_cooldownTime = value;
					Textfield.Text = _cooldownTime.ToString();
				}
			}
		}

		/// <summary>
		/// path of the default skill icon if no skill icon is set
		/// </summary>
		public string DefaultSkillIcon { get; set; }

		/// <summary>
		/// Total cooldown of the skill.
		/// </summary>
		public float Cooldown { get; set; }

		/// <summary>
		/// The ratio of the remaining cooldown
		/// 1 to 0
		/// </summary>
		public float CooldownRemainingRatio { get; private set; }

		/// <summary>
		/// Sets the cooldown remaining ratio.
		/// _cooldownRemainingRatio setter is encapsulated in a method to adapt the priority of graphic updates if the setter is called before the load of skill data
		/// </summary>
		/// <param name="ratio">Ratio.</param>
		/// <param name="characterSwitch">If <c>true</c> is used in the character switching flow</param>
		public void SetCooldownRemainingRatio(float ratio, bool characterSwitch)
		{
			// Equal ratios return early, so OnCooldownEnd runs once per transition to 0 and not on
			// every repeated 0.
			if (CooldownRemainingRatio == ratio) return;

			// The cooldown sweep and number show only when no charge is available. A charge skill
			// with charges left hides the cooldown even while one is recharging.
			mc_cooldown.Visible = CurrentChargeCount <= 0 && ratio > 0f;
			mc_cooldown.Ratio = CooldownRemainingRatio = ratio;
			// The displayed seconds are the ratio of the total. For example, 0.3 of a 10-second
			// cooldown shows 3.
			CooldownTime = GameMath.RoundInt(ratio * Cooldown);
			Textfield.Visible = mc_cooldown.Visible;

			if (IsDragging)
				RefreshCancelDisplay();

			// During a character switch, reaching 0 does not play the reload VFX and sound.
			if (CooldownRemainingRatio <= 0f && !characterSwitch)
				OnCooldownEnd();
		}

		/// <summary>
		/// How long the user still have to cast the ability to multicast. 0 if none.
		/// </summary>
		public float MulticastDelayRemainingRatio
		{
			get { return _multicastDelayRemainingRatio; }
			set
			{
				if (_multicastDelayRemainingRatio != value)
				{
					_multicastDelayRemainingRatio = value;
					// Only the displayed ratio is clamped to [0, 1]. Visibility uses the raw
					// value.
					mc_remainingTime.Ratio = Math.Max(0, Math.Min(1, _multicastDelayRemainingRatio));
					mc_remainingTime.Visible = _multicastDelayRemainingRatio > 0;
				}
			}
		}

		/// <summary>
		/// While channeling, how much time the user still have to keep the channeling action. 0 if none.
		/// </summary>
		public float ChannelingRemainingRatio
		{
			get { return _channelingRemainingRatio; }
			set
			{
				if (_channelingRemainingRatio != value)
				{
					_channelingRemainingRatio = value;

					// This shares mc_remainingTime with MulticastDelayRemainingRatio, and
					// whichever setter ran last decides its ratio and visibility. Values of
					// exactly 0 or 1 hide the bar.
					mc_remainingHolder.ScaleX = mc_remainingHolder.ScaleY = 0.9f;
					mc_remainingTime.Ratio = Math.Max(0, Math.Min(1, _channelingRemainingRatio));
					mc_remainingTime.Visible = _channelingRemainingRatio > 0 && _channelingRemainingRatio < 1;
				}
			}
		}

		/// <summary>
		/// How many charges this skill has. 0 if none.
		/// </summary>
		public int ChargeCount
		{
			get { return _chargeCount; }
			set
			{
				if (_chargeCount != value)
				{
					_chargeCount = value;
					DrawCharges();
				}
			}
		}

		/// <summary>
		/// How many charges of this skill are currently available. 0 if the skill is currently in cooldown.
		/// </summary>
		public int CurrentChargeCount
		{
			get { return _currentChargeCount; }
			set
			{
				_currentChargeCount = value;
				// Indexes ChargeMCs up to _chargeCount, so ChargeMCs must hold exactly
				// _chargeCount bars. DrawCharges keeps this true whenever ChargeCount changes.
				for (int i = 0; i < _chargeCount; i++)
					ChargeMCs[i].Visible = i < _currentChargeCount;
			}
		}

		/// <summary>
		/// The type of the skill
		/// </summary>
		public SkillComponent.Type SkillType
		{
			get { return _skillType; }
			set
			{
				_skillType = value;
				RefreshTypeDisplay();
			}
		}

		/// <summary>
		/// Gets or sets the channeling percent.
		/// </summary>
		/// <value>The channeling percent.</value>
		public float ChannelingPercent
		{
			get { return _channelingPercent; }
			set
			{
				if (_channelingPercent != value)
				{
					_channelingPercent = value;
					RefreshChannelingDisplay();
				}
			}
		}

		/// <summary>
		/// True if the skill is doing a flow of character switching
		/// </summary>
		public bool IsCharacterSwitching
		{
			get;
			set;
		}

		/// <summary>
		/// Initial scale of the pulse.
		/// </summary>
		public float PulseInitialScale { get; set; } = 0.5f;

		/// <summary>
		/// Final scale of the pulse.
		/// </summary>
		public float PulseFinalScale { get; set; } = 0.8f;

		/// <summary>
		/// Pulse progress bar expansion duration in ms.
		/// </summary>
		public float PulseDuration { get; set; } = 350;

		/// <summary>
		/// Moment in time (0 to 1) when the progress bar fading starts to trigger.
		/// </summary>
		public float PulseFadeStart { get; set; } = 0.3f;
		#endregion

		#region Icon Properties
		public string IconBasePath;
		public float IconBaseWidth = 175;
		public float IconBaseHeight = 175;
		public float IconBaseX = -86;
		public float IconBaseY = -86;
		#endregion

		public bool UseDirectTargeting { get { return DirectTargets?.Count > 0; } }
		public List<DirectTargetingCharacter> DirectTargets { get; set; }
		public Dictionary<float, HUDSkillButtonDirectTarget> DirectTargetsCoordinates { get; set; }
		public HUDSkillButtonDirectTarget SelectedDirectTarget { get; set; }

		/// <summary>
		/// True while the player is dead.
		/// </summary>
		public bool IsPlayerInDeath { get; internal set; }

		public HUDSkillButton(HUD hud) : base(hud)
		{
			mc_pulseHolder = new Sprite();
			mc_pulseHolder.Name = "mc_pulseHolder";
			mc_pulseHolder.MouseChildren = false;
			mc_pulseHolder.MouseEnabled = false;
			// Index 0 draws pulses behind every other child.
			this.AddChildAt(mc_pulseHolder, 0);

			mc_skillIcon = new ImageLoaderBase(0, 0, IconBaseWidth, IconBaseHeight);
			mc_skillIcon.Name = "mc_skillIcon";
			mc_skillIcon.X = IconBaseX;
			mc_skillIcon.Y = IconBaseY;
			mc_content.AddChild(mc_skillIcon);

			mc_directTargeting = new Sprite();
			mc_directTargeting.Name = "mc_directTargeting";
			mc_directTargeting.Visible = false;
			mc_content.AddChild(mc_directTargeting);

			var mc_directTargetBg = new BitmapBase(Assets.menuHUD.hud_rez_background);
			mc_directTargetBg.Name = "mc_directTargetBg";
			mc_directTargetBg.Center();
			mc_directTargeting.AddChild(mc_directTargetBg);

			mc_directTargetCharactersHolder = new Sprite();
			mc_directTargetCharactersHolder.Name = "mc_directTargetCharactersHolder";
			mc_directTargeting.AddChild(mc_directTargetCharactersHolder);

			mc_directTargetHandle = new BitmapBase(Assets.menuHUD.hud_rez_indicator);
			mc_directTargetHandle.Name = "mc_directTargetHandle";
			mc_directTargetHandle.CenterH();
			mc_directTargetHandle.CenterV(1.1f);
			mc_directTargeting.AddChild(mc_directTargetHandle);

			mc_cooldown = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_cooldown, 90, 100, 0);
			mc_cooldown.Name = "mc_cooldown";
			mc_cooldown.Clockwise = false;
			mc_cooldown.Ratio = 1;
			mc_cooldown.Width = mc_cooldown.Height = 180;
			mc_cooldown.X = mc_cooldown.Width * -0.5f;
			mc_cooldown.Y = mc_cooldown.Height * -0.5f;
			mc_cooldown.Visible = false;
			mc_content.AddChild(mc_cooldown);

			mc_remainingHolder = new Sprite();
			mc_remainingHolder.Name = "mc_remainingHolder";
			mc_remainingHolder.MouseChildren = false;
			mc_remainingHolder.MouseEnabled = false;

			mc_remainingTime = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_charge02, 90, 100, 0);
			mc_remainingTime.Name = "mc_timeIndicator";
			mc_remainingTime.Clockwise = true;
			mc_remainingTime.Ratio = 1;
			mc_remainingTime.Width = 276;
			mc_remainingTime.Height = 274;
			mc_remainingTime.X = -136;
			mc_remainingTime.Y = -134.5f;
			mc_remainingTime.Visible = false;
			mc_remainingHolder.AddChild(mc_remainingTime);
			mc_content.AddChild(mc_remainingHolder);

			mc_disabled = new BitmapBase(Assets.menuHUD.hud_icon_silence);
			mc_disabled.Name = "mc_disabled";

			var mc_shadow = new BitmapBase(Assets.menuHUD.hud_skill_bar_cooldown);
			mc_shadow.Name = "mc_shadow";
			mc_shadow.X = -16;
			mc_shadow.Y = -16;
			mc_shadow.Width = mc_shadow.Height = 180;
			mc_disabled.AddChildAt(mc_shadow, 0);

			mc_disabled.X = -74;
			mc_disabled.Y = -74;
			mc_content.AddChild(mc_disabled);

			mc_foreground = new BitmapBase(Assets.menuHUD.hud_skill_top);
			mc_foreground.Name = "mc_foreground";
			mc_foreground.X = -105;
			mc_foreground.Y = -104;
			mc_content.AddChild(mc_foreground);

			mc_chargesHolder = new Sprite();
			mc_chargesHolder.Name = "mc_chargesHolder";
			mc_chargesHolder.ScaleX = mc_chargesHolder.ScaleY = 1.5f;
			mc_chargesHolder.X = -108.5f;
			mc_chargesHolder.Y = -107.5f;
			mc_chargesHolder.Visible = false;
			mc_chargesHolder.MouseChildren = false;
			mc_chargesHolder.MouseEnabled = false;
			mc_content.AddChild(mc_chargesHolder);

			Textfield.X = -100f;
			Textfield.Y = 2f;
			Textfield.Width = 200f;
			Textfield.FontSize = 80;
			Textfield.TextColor = 0xEAECF6;
			Textfield.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;
			Textfield.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
			Textfield.UseDefaultShadow = true;
			Textfield.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.BASIC;
			// Added after the icon, cooldown and foreground, so the countdown draws above them.
			mc_content.AddChild(Textfield);

			if (PlatformId.OUYA == GameApplication.Instance.PlatformId)
				ObjectToColorFilter = mc_foreground;

			mc_AILock = new BitmapBase(Assets.menuHUD.hud_locked_grey);
			mc_AILock.Name = "mc_AIlock";
			mc_AILock.X = -152f;
			mc_AILock.Y = -144f;
			mc_AILock.ScaleX = mc_AILock.ScaleY = 0.6f;
			mc_AILock.Visible = false;
			mc_content.AddChild(mc_AILock);

			cmp_vfxPool = new VFXPool("3d/VFX/menus/hud/vfx_menus_hud_button_refresh_attack.bdae", 1, false);
			cmp_vfxPool.Name = "vfxPool";
			AddChild(cmp_vfxPool);

			// disable damage zone display
			mc_dragZone.Visible = false;

			// size hit rect to foreground size
			HitRect = mc_foreground.GetBounds(this);

			// init collections
			PulsePool = new List<Sprite>();
			DirectTargetsCoordinates = new Dictionary<float, HUDSkillButtonDirectTarget>();

			// update drag controller
			DragRadius = mc_dragZone.Width * 0.5f;

			AddedToStage += AddedToStageHandler;
			TouchOut += TouchHoldTouchEndHandler;

			// The button starts hidden.
			Visible = false;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// GamepadComponent is only set once the button is on stage. Before that, the calls
			// that use it go through null-conditionals.
			this.GamepadComponent = Stage.World.GetGlobalComponent<HudGamepadComponent>();
		}

		/// <summary>
		/// Restores base loading state.
		/// </summary>
		public override void Clear()
		{
			HudRef = null;
			// Unbinds every handler this class attached, so a cleared button no longer reacts to
			// its zones or touch-out.
			TouchOut -= TouchHoldTouchEndHandler;
			if (CancelZone != null)
			{
				CancelZone.TouchOver -= CancelTouchOverHandler;
				CancelZone.TouchOut -= CancelTouchOutHandler;
			}

			if (AILockZone != null)
			{
				AILockZone.TouchOver -= AILockTouchOverHandler;
				AILockZone.TouchOut -= AILockTouchOutHandler;
			}

			if (TacticalPulseTween != null)
			{
				TacticalPulseTween.Kill();
				TacticalPulseTween = null;
			}
			if (ChannelingProgressBar != null)
			{
				ChannelingProgressBar = null;
			}

			if (TouchHoldTween != null)
				TouchHoldTween.Kill();
			TouchHoldTween = null;

			SkillData = null;

			ClearCharges();
			_chargeCount = 0;
		}

		// create skill damage zone
		protected override void CreateDragZone()
		{
			mc_dragZone = new Sprite();
			mc_dragZone.Name = "mc_dragZone";
			mc_content.AddChild(mc_dragZone);

			mc_dragValid = new BitmapBase(Assets.menuHUD.hud_dragzone_skill);
			mc_dragValid.X = mc_dragValid.Width * -0.5f;
			mc_dragValid.Y = mc_dragValid.Height * -0.5f;
			mc_dragZone.AddChild(mc_dragValid);
			mc_dragCancel = new BitmapBase(Assets.menuHUD.hud_dragzone_skill);
			mc_dragCancel.X = mc_dragCancel.Width * -0.5f;
			mc_dragCancel.Y = mc_dragCancel.Height * -0.5f;
			mc_dragCancel.Visible = false;
			mc_dragZone.AddChild(mc_dragCancel);
		}

		protected override void CreateIndicator()
		{

		}

		// create skill damage handle
		protected override void CreateHandle()
		{
			mc_handle = new Sprite();
			mc_handle.Name = "mc_handle";
			mc_handle.Visible = false;
			AddChild(mc_handle);

			mc_handleValid = new BitmapBase(Assets.menuHUD.hud_dragzone_handle);
			mc_handleValid.X = mc_handleValid.Width * -0.5f;
			mc_handleValid.Y = mc_handleValid.Height * -0.5f;
			mc_handle.AddChild(mc_handleValid);
			mc_handleCancel = new BitmapBase(Assets.menuHUD.hud_dragzone_handle);
			mc_handleCancel.X = mc_handleCancel.Width * -0.5f;
			mc_handleCancel.Y = mc_handleCancel.Height * -0.5f;
			mc_handleCancel.Visible = false;
			mc_handle.AddChild(mc_handleCancel);
		}

		#region Advance
		public override void Advance(ref TimeSpan dt)
		{
			base.Advance(ref dt);

			// While dragging with direct targeting, target states are refreshed every frame.
			if (UseDirectTargeting && IsDragging)
			{
				UpdateDirectTargets();
			}
		}
		#endregion

		#region Event UI Handlers

		/// <summary>
		/// Handles the touch tap event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="touchEvent">Touch event.</param>
		protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Fires after TouchManager.HOLD_DELAY unless the touch ends first, which kills the tween.
		/// </summary>
		private void OnTouchHold(object param)
		{
			DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(true));
		}

		protected void TouchHoldTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (TouchHoldTween != null) TouchHoldTween.Kill();
			TouchHoldTween = null;
			DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));
		}

		/// <summary>
		/// Handles the user begins touching the button.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="touchEvent">Touch event.</param>
		protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// Only one skill button can be held at a time. A touch on a second skill button is
			// dropped while any HUDSkillButton is in HoldedButtons.
			if (HudRef.HoldedButtons.Exists(x=>x is HUDSkillButton)) return;
			_touchID = touchEvent.TouchID;
			TouchHoldTween = Tween.DelayedCall(TouchManager.HOLD_DELAY, OnTouchHold, null, _cancellationToken);

			// Sets the backing field to the opposite value first, so the IsCancelling setter sees
			// a change and always runs RefreshCancelVisuals. Every touch therefore starts with the
			// valid visuals and a fully opaque icon.
			_isCancelling = true;
			IsCancelling = false;

			if (AnimationEnabled) PressAnimation();

			// A dead player or a disabled skill still gets the end handler, so the release closes
			// the skill detail. No drag starts.
			if (IsPlayerInDeath || IsSkillDisabled)
			{
				Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
				Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
				return;
			}

			// A second touch on a skill already dragging is ignored. The normal attack passes
			// here, so it can be pressed again.
			if (SkillType == SkillComponent.Type.PASSIVE || (IsDragging && !IsNormalAttack))
				return;

			// add this joystick button to the list of holded buttons (this will allow a second finger to trigger a normal attack
			if (!HudRef.HoldedButtons.Contains(this))
				HudRef.HoldedButtons.Add(this);

			IsDragging = true;

			// bind drag events
			Stage.TouchMove -= StageTouchMoveHandler;
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
			Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;

			// store mouse position
			Origin = base.GlobalToLocal(touchEvent.StagePos);

			// update background and handle to touch position
			mc_dragZone.X = mc_handle.X = Origin.X;
			mc_dragZone.Y = mc_handle.Y = Origin.Y;
			TweenLite.To(mc_handle, 250, new TweenLiteArgs { Alpha = 1f });

			// update joystick visual to position
			UpdatePosition(touchEvent);

			// notify we started dragging
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.PRESS, true, true, Ratio, IsDragging, false, false));

			// Lock-zone handlers toggle relative to this snapshot. Leaving the zone restores it,
			// and entering it flips it.
			IsAILockedAtTouchBegin = IsAILocked;

			IsOverLock = false;
			IsOverCancel = false;

			// show assets:
			// - dragzone
			mc_dragZone.Visible = IsDirectionalButton && !UseDirectTargeting;
			mc_handle.Visible = IsDirectionalButton && !UseDirectTargeting;
			mc_directTargeting.Visible = UseDirectTargeting;

			// - move element on top (unless its normal attack)
			Parent.AddChild(this);

			// - cancel/ai lock zones
			RefreshCancelDisplay();
			RefreshAILockDisplay();

			// Control over btn usage
			if (IsNormalAttack)
			{
				// Forcing cd to max while button is touched. Refers to the tris that doesn't fill one shot
				mc_cooldown.Ratio = 1f;
				mc_cooldown.Visible = true;
				Pulse();
			}

			TweenLite.To(mc_handle, 250, new TweenLiteArgs { Alpha = 1f }, int.MinValue, mc_handle);
		}

		/// <summary>
		/// Handles the touch move.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="touchEvent">Touch event.</param>
		protected override void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			// update if it is the joystick touches
			if (IsDirectionalButton && touchEvent.TouchID == _touchID)
			{
				// update joystick visual to position
				UpdatePosition(touchEvent);

				// notify we started dragging
				DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.UPDATE, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
			}
		}

		/// <summary>
		/// Handles the touch end.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="touchEvent">Touch event.</param>
		protected override void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// This runs before any early return, so the button never stays in HoldedButtons after
			// its own touch ends.
			if (HudRef != null && touchEvent.TouchID == _touchID && HudRef.HoldedButtons.Contains(this))
				HudRef.HoldedButtons.Remove(this);
			if (Stage == null || Parent == null)
			{
				if (TouchHoldTween != null) TouchHoldTween.Kill();
				TouchHoldTween = null;
				return;
			}
			// If another menu is over the HUD, handlers are unbound and no release event is sent,
			// so the skill is not cast.
			if (DisplayObjectUtilities.GetRoot(this) != null && !(DisplayObjectUtilities.GetRoot(this).MenuStack.Top is HUD))
			{
				DisplayObjectUtilities.GetRoot(this).Stage.TouchMove -= StageTouchMoveHandler;
				DisplayObjectUtilities.GetRoot(this).Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
				if (TouchHoldTween != null) TouchHoldTween.Kill();
				TouchHoldTween = null;
				return;
			}

			if (IsPlayerInDeath)
			{
				if (TouchHoldTween != null) TouchHoldTween.Kill();
				TouchHoldTween = null;
				DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));
				Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
				this.ReleaseAnimation();
				return;
			}

			if (IsSkillDisabled && touchEvent.TouchID == _touchID)
			{
				if (TouchHoldTween != null) TouchHoldTween.Kill();
				TouchHoldTween = null;
				DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));
				Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
			}

			// drag has been releases
			if (IsDragging && touchEvent.TouchID == _touchID)
			{
				// Release priority is lock zone first, then cancelling, then a normal cast.
				if (IsOverLock)
				{
					DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
				}
				else if (IsCancelling)
				{
					DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
				}
				else
				{
					DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
					if (UseDirectTargeting)
					{
						// SelectedDirectTarget is set by UpdatePosition, which the touch begin
						// already called while direct targeting, so it is non-null here.
						GamepadComponent?.SetDirectTargetingCharacter(SelectedDirectTarget.TargetCharacter);
					}
				}

				if (TouchHoldTween != null) TouchHoldTween.Kill();
				TouchHoldTween = null;
				DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));

				IsOverCancel = false;
				IsCancelling = false;

				IsOverLock = false;

				IsDragging = false;

				// hide handle and dragzone
				mc_handle.Visible = false;
				mc_dragZone.Visible = false;
				mc_directTargeting.Visible = false;

				Stage.TouchMove -= StageTouchMoveHandler;
				Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

				// hide cancel/lock zones
				RefreshCancelDisplay();
				RefreshAILockDisplay();

				// trigger skill pressed pulse for complex skill
				// hide background
				if (IsNormalAttack == false && IsSkillInteractable)
				{
					Pulse();
				}
				else if (IsNormalAttack)
				{
					mc_cooldown.Visible = false;
				}

				// Disable Animation of the skill on Release
				if (AnimationEnabled)
				{
					this.ReleaseAnimation();
				}

				// stop touch event
				touchEvent.StopImmediatePropaggation();
			}
		}

		public override void ReleaseHandle()
		{
			base.ReleaseHandle();

			if (IsNormalAttack == false && IsSkillInteractable)
			{
				Pulse();
			}
			else if (IsNormalAttack)
			{
				mc_cooldown.Visible = false;
			}
			RefreshCancelDisplay();
			RefreshAILockDisplay();
			mc_handle.Visible = false;
			mc_dragZone.Visible = false;
			mc_directTargeting.Visible = false;
		}

		private void CancelTouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			//  ignore if the touch is off
			if (!IsDragging || touchEvent.TouchID != _touchID) return;

			IsOverCancel = true;

			IsCancelling = true;

			// send message
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_OVER, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
		}

		private void CancelTouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			// ignore if the touch is off
			if (!IsDragging || touchEvent.TouchID != _touchID) return;

			IsOverCancel = false;

			// With direct targeting, leaving the cancel zone still cancels if the selected target
			// is disabled.
			IsCancelling = UseDirectTargeting ? !SelectedDirectTarget.IsEnabled : false;

			// send message
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_OUT, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
		}


		/// <summary>
		/// Updates the position of the stick and dragzone and stores the ratio for use.
		/// </summary>
		/// <param name="touchEvent">Touch event.</param>
		protected override void UpdatePosition(TouchEventArgs touchEvent)
		{
			// convert the mouse position to local coordinates
			_position = GlobalToLocal(touchEvent.StagePos);

			// get ratio (unclamped)
			Ratio = (_position - Origin) / DragRadius;

			if (UseDirectTargeting)
			{
				var x = _position.X - mc_dragZone.X;
				var y = _position.Y - mc_dragZone.Y;
				// Converts the drag vector to degrees measured clockwise from straight up, because
				// screen y grows downward. Atan2 gives (-180, 180], adding 360 when y < 0 gives
				// [0, 360), and adding 90 gives [90, 450). For example, right gives 90, down gives
				// 180, left gives 270, and up gives 360, which becomes 0 on the next line.
				mc_directTargetHandle.RotationZ = (float)(Math.Atan2(y, x) * 180 / Math.PI) + (y < 0 ? 360 : 0) + 90;
				// Folds the [90, 450) rotation back into [0, 360), so it shares a frame with the
				// keys built by GetDirectTargetPosition.
				var angle = mc_directTargetHandle.RotationZ < 360 ? mc_directTargetHandle.RotationZ : mc_directTargetHandle.RotationZ % 360;
				// Picks the target key nearest the handle angle, also measuring the way across
				// 0/360. For example, with angle 350 and key 10, the direct distance is 340 but
				// the reversed one is 10 + 10 = 20, so key 10 can win. First() needs at least one
				// key, so InitDirectTargets must have run with a non-empty list.
				var closest = DirectTargetsCoordinates.Keys.Select(n => new
				{
					n,
					distance = Math.Abs(n - angle),
					distanceReversed = Math.Abs(n + Math.Abs(angle - 360))
				}).OrderBy(p => Math.Min(p.distance, p.distanceReversed)).First().n;
				if (SelectedDirectTarget != null) SelectedDirectTarget.IsSelected = false;
				SelectedDirectTarget = DirectTargetsCoordinates[closest];
				SelectedDirectTarget.IsSelected = true;
				// A disabled target counts as cancelling even outside the cancel zone, so
				// releasing on it sends CANCEL_RELEASE instead of RELEASE.
				IsCancelling = IsOverCancel || !SelectedDirectTarget.IsEnabled;
			}
			else
			{
				// if we've dragged to far
				float distance = Vector2.Distance(_position, Origin);
				if (distance > DragRadius)
				{
					// clamp position onto the dragzone edge
					_position = Origin + (_position - Origin) * (DragRadius / distance);
				}

				// update joystick position
				mc_handle.X = _position.X;
				mc_handle.Y = _position.Y;
			}
		}

		private void RefreshCancelVisuals()
		{
			if (CancelZone != null)
				CancelZone.IsOver = _isCancelling;

			mc_dragCancel.Visible = _isCancelling;
			mc_dragValid.Visible = !_isCancelling;
			mc_handleCancel.Visible = _isCancelling;
			mc_handleValid.Visible = !_isCancelling;
			mc_skillIcon.Alpha = _isCancelling ? 0.4f : 1f;
		}

		public void RefreshCancelDisplay()
		{
			if (CancelZone == null) return;

			CancelZone.Visible = IsSkillInteractable && IsDragging;
		}

		private void AILockTouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			//  ignore if the touch is off
			if (!IsDragging || touchEvent.TouchID != _touchID) return;

			IsOverLock = true;

			// This flips the lock state captured at touch begin, so dragging onto the zone toggles
			// the lock once per touch.
			IsAILocked = !IsAILockedAtTouchBegin;
			// send message
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_OVER, true, true, Ratio, IsDragging, IsSkillDisabled, IsAILocked != IsOverLock));
		}

		private void AILockTouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			// ignore if the touch is off
			if (!IsDragging || touchEvent.TouchID != _touchID) return;

			IsOverLock = false;
			IsAILocked = IsAILockedAtTouchBegin;
			// send message
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_OUT, true, true, Ratio, IsDragging, IsSkillDisabled, IsAILocked != IsOverLock));
		}

		private void RefreshLockVisuals()
		{
			if (AILockZone == null) return;

			AILockZone.IsOver = _isOverLock;
		}

		private void RefreshAILockDisplay()
		{
			if (AILockZone == null) return;

			AILockZone.IdlePath = IsAILocked ? Assets.menuHUD.hud_locked_yellow : Assets.menuHUD.hud_locked_grey;
			AILockZone.OverPath = IsAILocked ? Assets.menuHUD.hud_locked_white : Assets.menuHUD.hud_locked_yellow;
			AILockZone.Visible = IsDragging && GetIsTacticalModeOn() && Game.HudComponent.CanLockSkills;
		}
		#endregion

		#region Load Functions
		/// <summary>
		/// The asynchronous load.
		/// We could make it so the last loaded icon is never removed unless a new one is successfully loaded, left like this for future logic updates.
		/// </summary>
		/// <returns>The load.</returns>
		public async Task LoadSkillIcon()
		{
			var oldIconLoader = mc_skillIcon;

			mc_skillIcon = new ImageLoaderBase(0, 0, IconBaseWidth, IconBaseHeight);
			mc_skillIcon.Name = "mc_skillIcon";
			mc_skillIcon.X = IconBaseX;
			mc_skillIcon.Y = IconBaseY;
			if (IconBasePath != null)
				mc_skillIcon.BasePath = IconBasePath;
			mc_content.AddChildAt(mc_skillIcon, 1);

			// The new loader was inserted at index 1 before this await, and the old one is removed
			// only after loading. The previous icon stays visible until the new one is ready.
			var result = await mc_skillIcon.Load(SkillIcon);
			if(!result.Success)
			{
				// A failed load falls back to DefaultSkillIcon. The result of this second load is
				// not checked.
				await mc_skillIcon.Load(DefaultSkillIcon);
			}
			mc_skillIcon.CacheAsBitmap = true;

			if (IsSkillTinted)
			{
				// Tinted icons are recolored through the element's gradient map. Untinted icons
				// get an empty filter list, so a previous tint is removed.
				var gradientMap = new BitmapBase(GetGradienMap(SkillElement));
				mc_skillIcon.Filters = new Filter[] {
					new ColorMapFilter(gradientMap.Bitmap.BitmapData)
				};
			}
			else
			{
				mc_skillIcon.Filters = new Filter[] { };
			}

			oldIconLoader?.Parent?.RemoveChild(oldIconLoader);
			// This is set only after load and filters are applied. The SkillIcon, IsSkillTinted
			// and SkillElement setters reset it to mark that a reload is needed.
			IsIconUpToDate = true;
		}
		#endregion

		#region Components functions
		private void ClearCharges()
		{
			foreach (var mc in ChargeBGs)
				mc.Parent.RemoveChild(mc);
			foreach (var mc in ChargeMCs)
				mc.Parent.RemoveChild(mc);

			ChargeBGs.Clear();
			ChargeMCs.Clear();
		}

		private void DrawCharges()
		{
			ClearCharges();

			mc_chargesHolder.Visible = _chargeCount > 0;
			if (_chargeCount == 0) return;

			float chargeSpacingAngle = 4;
			// This is integer division before the float assignment. For example, 3 charges give
			// 120 degrees per segment, with segment i starting at 90 - 120 * i.
			float chargeAngle = 360 / _chargeCount;
			for (int i = 0; i < _chargeCount; i++)
			{
				var charge = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_charge, 90 + chargeAngle * -i, 100, 1);
				charge.Name = "mc_charge_" + (i + 1);
				charge.Clockwise = true;
				// Each bar covers its segment minus a 4-degree gap, expressed as a fraction of the
				// circle. With 3 charges, the ratio is (120 - 4) / 360, about 0.32.
				charge.Ratio = 1f / ((360 / (chargeAngle - chargeSpacingAngle)));
				charge.Visible = i < _currentChargeCount;
				mc_chargesHolder.AddChild(charge);
				ChargeMCs.Add(charge);
			}
		}
		#endregion

		#region Refresh Functions
		// hides the foreground and dims the content for passive skills
		private void RefreshTypeDisplay()
		{
			if (SkillType == SkillComponent.Type.PASSIVE)
			{
				mc_foreground.Visible = false;
				mc_content.Alpha = 0.75f;
			}
			else
			{
				mc_foreground.Visible = true;
				mc_content.Alpha = 1f;
			}
		}
		#endregion

		/// <summary>
		/// Pulse this instance.
		/// </summary>
		public void Pulse()
		{
			Sprite pulseSprite;
			if (PulsePool.Count > 0)
			{
				// Get last element from the pool list and remove it
				pulseSprite = PulsePool.Pop();
			}
			else
			{

				pulseSprite = new Sprite();
				var mc_VFX = new BitmapBase(Assets.menuHUD.hud_attack_VFX);
				// The tint is applied only when a sprite is created. Pooled sprites keep the look
				// they were created with.
				if (!IsNormalAttack) mc_VFX.Bitmap.Tint(0xFFFF00, 75);
				mc_VFX.ScaleX = mc_VFX.ScaleY = 1.2f;
				mc_VFX.Center();
				pulseSprite.AddChild(mc_VFX);
			}

			mc_pulseHolder.AddChild(pulseSprite);

			pulseSprite.Alpha = 1;
			pulseSprite.ScaleX = pulseSprite.ScaleY = PulseInitialScale;

			// The pulse grows linearly in two phases, with the fade happening only in the second.
			// With the defaults, the first 105 ms go from 0.5 to 0.59, then 245 ms go to 0.8 while
			// alpha falls to 0.
			float finalAlphaScale = PulseInitialScale + (PulseFinalScale - PulseInitialScale) * PulseFadeStart;
			TweenLite.To(pulseSprite, (int)(PulseDuration * PulseFadeStart), new TweenLiteArgs
			{
				ScaleX = finalAlphaScale,
				ScaleY = finalAlphaScale,
				Ease = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone,
				OnComplete = PulseExpandCompleteHandler
			});
		}

		private void PulseExpandCompleteHandler(ITween tween, object param)
		{
			TweenLite.To(tween.Target, (int)(PulseDuration * (1 - PulseFadeStart)), new TweenLiteArgs
			{
				ScaleX = PulseFinalScale,
				ScaleY = PulseFinalScale,
				Alpha = 0,
				Ease = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone,
				OnComplete = PulseFadeCompleteHandler
			});
		}

		private void PulseFadeCompleteHandler(ITween tween, object param)
		{
			var pulseSprite = tween.Target as Sprite;
			// The finished pulse leaves the display list and returns to PulsePool for reuse by
			// later pulses.
			pulseSprite.Parent.RemoveChild(pulseSprite);
			PulsePool.Add(pulseSprite);
		}


		private void OnCooldownEnd()
		{
			// Any running reload VFX is released first, so at most one pool instance is in use.
			if (this.CooldownEndVfx != null)
				RemoveCooldownEndVFX(null);

			// No reload VFX or sound plays while the parent is hidden or fully transparent.
			if (this.Parent == null || !this.Parent.Visible || this.Parent.Alpha == 0)
				return;

			CooldownEndVfx = cmp_vfxPool.GetInstance();
			CooldownEndVfx.X = 0;
			CooldownEndVfx.Y = 0;
			CooldownEndVfx.UniformScale = 100;
			// The VFX returns to the pool after 800 ms.
			Tween.DelayedCall(800, RemoveCooldownEndVFX, null, null);
			string SfxEndCooldownPath = "";
			// If any link in this chain is null, gameMode is null and the non-MOBA sound is used.
			GameMode? gameMode = Stage?.World?.GetGlobalComponent<GameplayComponent>()?.GameMode;
			switch (SkillButtonId)
			{
				case HudSkillButtonId.Skill1:
					if (gameMode == GameMode.MOBA)
					{
						SfxEndCooldownPath = "sfx_moba_reloaded_skill_1";
					}
					else
					{
						SfxEndCooldownPath = "sfx_ui_skill_reloaded";
					}
					break;
				case HudSkillButtonId.Skill2:
					if (gameMode == GameMode.MOBA)
					{
						SfxEndCooldownPath = "sfx_moba_reloaded_skill_2";
					}
					else
					{
						SfxEndCooldownPath = "sfx_ui_skill_reloaded";
					}
					break;
				case HudSkillButtonId.Skill3:
					if (gameMode == GameMode.MOBA)
					{
						SfxEndCooldownPath = "sfx_moba_reloaded_skill_3";
					}
					else
					{
						SfxEndCooldownPath = "sfx_ui_skill_reloaded";
					}
					break;
			}
			// Button ids other than A, B and C leave the path empty, so no sound plays.
			if(!string.IsNullOrEmpty(SfxEndCooldownPath))
			{
				DisplayObjectUtilities.GetRoot(this)?.GetBridge<SoundBridge>()?.PlaySFX(SfxEndCooldownPath);
			}
		}

		/// <summary>
		/// Remove the Cooldown end VFX
		/// </summary>
		/// <param name="param">Param.</param>
		private void RemoveCooldownEndVFX(object param = null)
		{
			if (this.CooldownEndVfx != null)
			{
				this.cmp_vfxPool.ReleaseInstance(CooldownEndVfx);
				this.CooldownEndVfx = null;
			}
		}

		private void ShowAutoAttackUsed(object param = null)
		{
			// Origin is reset to zero on every repeat.
			Origin = Vector2.Zero;
			if (IsNormalAttack)
				Pulse();

			// Reschedules itself every 500 ms until HideAutoAttackUsed kills the latest tween. The
			// field always holds the most recent call.
			TacticalPulseTween = Tween.DelayedCall(500, ShowAutoAttackUsed, null, null);

		}

		public void HideAutoAttackUsed()
		{
			if (TacticalPulseTween != null)
			{
				TacticalPulseTween.Kill();
				TacticalPulseTween = null;
			}
		}

		/// <summary>
		/// True if tactical mode is on
		/// </summary>
		/// <returns>true if tactical mode is on</returns>
		private bool GetIsTacticalModeOn()
		{
			if (HudRef == null)
				return false;

			return HudRef.IsTacticalModeOn;
		}

		private void RefreshChannelingDisplay()
		{
			if (ChannelingProgressBar != null)
			{
				if (_channelingPercent > 0 && _channelingPercent < 1)
				{
					ChannelingProgressBar.Visible = true;
					// The bar shows what remains of the channel. For example, 0.25 done shows
					// 0.75.
					ChannelingProgressBar.Percent = 1 - _channelingPercent;
					// Without a localization id, the raw skill id is used as the label. SkillData
					// must be non-null here.
					if (String.IsNullOrEmpty(SkillData.LocId))
					{
						ChannelingProgressBar.Label = SkillData.SkillID;
					}
					else
					{
						ChannelingProgressBar.TextfieldLabel.StringID = SkillData.LocId;
					}
				}
				else
				{
					ChannelingProgressBar.Visible = false;
				}
			}
		}

		private string GetGradienMap(Element element)
		{
			switch (element)
			{
				case Element.Dark:
					return Assets.commonMisc.gradientMap_dark;
				case Element.Fire:
					return Assets.commonMisc.gradientMap_fire;
				case Element.Light:
					return Assets.commonMisc.gradientMap_light;
				case Element.Nature:
					return Assets.commonMisc.gradientMap_nature;
				case Element.Water:
					return Assets.commonMisc.gradientMap_water;
				default:
					// Elements without a map of their own use the neutral gradient.
					return Assets.commonMisc.gradientMap_none;
			}
		}


		private void RefreshUltimateDisplay()
		{
			if (_isUltimate)
			{
				mc_foreground.Img = Assets.menuHUD.hud_skill_top_ultimate;
			}
			else
			{
				mc_foreground.Img = Assets.menuHUD.hud_skill_top;
			}
		}

		#region UI Methods
		public void AddCancelZone(HUDDragZone cancelZone)
		{
			CancelZone = cancelZone;
			CancelZone.TouchOver += CancelTouchOverHandler;
			CancelZone.TouchOut += CancelTouchOutHandler;
		}

		public void AddAILockZone(HUDDragZone aiLockZone)
		{
			AILockZone = aiLockZone;
			AILockZone.TouchOver += AILockTouchOverHandler;
			AILockZone.TouchOut += AILockTouchOutHandler;
		}

		public void RemoveAILockZone()
		{
			if (AILockZone != null)
			{
				AILockZone.TouchOver -= AILockTouchOverHandler;
				AILockZone.TouchOut -= AILockTouchOutHandler;
				AILockZone = null;
			}
		}

		public void AddChannelingProgressBar(ProgressBar channelingProgressBar)
		{
			this.ChannelingProgressBar = channelingProgressBar;
		}

		/// <summary>
		/// Cancels the skill with an event that forces the handle to cancel and sets off all the necessary cancel flags
		/// </summary>
		/// <param name="force">If <c>true</c> forces the release and cancel event</param>
		public void CancelAndRelease(bool force = false)
		{
			if (force)
			{
				// Forcing marks the button as dragging and sends CANCEL_RELEASE, so the release
				// below runs even when no drag was active.
				IsDragging = true;
				DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
			}

			// Without force, this does nothing unless a drag is in progress.
			if (!IsDragging) return;

			// This is set before ReleaseHandle, so the cancel visuals are what the release shows.
			IsCancelling = true;
			this.ReleaseHandle();
		}

		/// <summary>
		/// Initializes the direct targets.
		/// Used by the target switch skill
		/// </summary>
		/// <param name="targets">Targets.</param>
		public void InitDirectTargets(List<DirectTargetingCharacter> targets)
		{
			DirectTargetsCoordinates.Clear();
			mc_directTargetCharactersHolder.RemoveAllChildren();

			// This must be assigned before AddDirectTarget, which checks UseDirectTargeting and
			// reads DirectTargets.
			DirectTargets = targets;
			for (var i = 0; i < targets.Count; i++)
			{
				AddDirectTarget(i);
			}
		}

		/// <summary>
		/// Adds the direct target.
		/// </summary>
		/// <param name="index">Index.</param>
		private void AddDirectTarget(int index)
		{
			if (!UseDirectTargeting) return;

			var position = GetDirectTargetPosition(index, out var rotation);

			var target = DirectTargets[index];
			var targetDisplay = new HUDSkillButtonDirectTarget($"heroPortraits/{target.HeroID}.png", target.Targetable);
			targetDisplay.Name = "item_" + index;
			targetDisplay.X = position.X;
			targetDisplay.Y = position.Y;
			targetDisplay.TargetCharacter = DirectTargets[index];
			// The child index matches the index in DirectTargets. UpdateDirectTargets relies on
			// this with GetChildAt(i).
			mc_directTargetCharactersHolder.AddChild(targetDisplay);

			DirectTargetsCoordinates.Add(rotation, targetDisplay);
		}

		/// <summary>
		/// Gets the  position for direct target.
		/// </summary>
		/// <returns>The direct target position.</returns>
		/// <param name="index">Index.</param>
		/// <param name="rotation">Rotation.</param>
		private Vector2 GetDirectTargetPosition(int index, out float rotation)
		{
			// Targets sit on an arc of radius 185 that leaves out the first 45 degrees, so they
			// span 225 degrees.
			var radius = 185f;
			var nullAngle = 45f;

			// 270 - nullAngle is the angle of the circle used.
			var maxAngle = 270 - nullAngle;
			float angle;
			// determine angle of the target.
			if (DirectTargets.Count < 3)
			{
				// we need to add one more calculation as 3 items should be on the circle but not at the edges.
				angle = nullAngle + maxAngle / (DirectTargets.Count + 1) * (index + 1);
			}
			else
			{
				angle = nullAngle + maxAngle / (DirectTargets.Count - 1) * index;
			}
			// The angle is negated before the position is computed.
			angle *= -1;
			// save rotation
			rotation = angle + 90 + 360;
			if (rotation > 360)
			{
				rotation = rotation - 360;
			}


			return PositionUtilities.GetPositionFromDegree(radius, angle);
		}

		/// <summary>
		/// Updates the direct targets.
		/// </summary>
		private void UpdateDirectTargets()
		{
			// The refreshed list must not be longer than the number of target children built by
			// InitDirectTargets.
			DirectTargets = GamepadComponent?.GetDirectTargetingCharacters();
			for (var i = 0; i < DirectTargets?.Count; i++)
			{
				var childToUpdate = mc_directTargetCharactersHolder.GetChildAt(i) as HUDSkillButtonDirectTarget;
				childToUpdate.TargetCharacter = DirectTargets[i];
				childToUpdate.IsEnabled = DirectTargets[i].Targetable;
			}
		}

		public virtual void UpdateSkillVFX(MeterComponent meterComponent, int numberOfFillsToDisplayHUDVFX)
		{
			// Clear previous
			ClearSkillVFX();

			// limit to [0, totalNumberOfFills]
			if (meterComponent.CurrentNumberOfFills >= numberOfFillsToDisplayHUDVFX)
			{
				vfx_meterFilled = new VFXBase("3d/VFX/menus/hud/vfx_menus_hud_KOF_skill_active.bdae");
				vfx_meterFilled.Name = "vfx_meterFilled";
				vfx_meterFilled.X = 0;
				vfx_meterFilled.Y = 0;
				vfx_meterFilled.ScaleX = vfx_meterFilled.ScaleY = 1.35f;
				AddChild(vfx_meterFilled);
				vfx_meterFilled.VFX.AnimatorComponent.CurrentClipName = "begin";
				vfx_meterFilled.VFX.AnimatorComponent.EventHandlers += VfxMeterFilledEventHandler;
			}
		}

		private void VfxMeterFilledEventHandler(object sender, AnimatorEventArgs e)
		{
			if (vfx_meterFilled.VFX.AnimatorComponent.CurrentClipName == "begin" && e.Name == "clipEnd")
			{
				// Animation "begin" has finished, doing the loop
				vfx_meterFilled.VFX.AnimatorComponent.EventHandlers -= VfxMeterFilledEventHandler;

				vfx_meterFilled.VFX.AnimatorComponent.CurrentClipName = "idle";
				vfx_meterFilled.VFX.Loop = true;
			}
		}
		public void ClearSkillVFX()
		{
			if (vfx_meterFilled != null)
			{
				// Unsubscribing before removal keeps the handler from firing on a detached VFX.
				vfx_meterFilled.VFX.AnimatorComponent.EventHandlers -= VfxMeterFilledEventHandler;
				vfx_meterFilled.Parent.RemoveChild(vfx_meterFilled);
				vfx_meterFilled = null;
			}
		}

		#endregion
	}
}
