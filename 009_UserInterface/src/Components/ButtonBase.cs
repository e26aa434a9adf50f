using System;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Aspects;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;

namespace UserInterface.Components
{
	/// <summary>Provides the base class for button objects, with animation and spam prevention.</summary>
	/// <remarks>
	/// This class is meant to be inherited from.
	/// Features:
	/// - Custom Animations - Supports code animation via tweens for press, release, over, out.
	/// - Spam Prevention - Supports spam prevention for multiple frenzied clicks on the same button (see 'SpamInterval' property).
	/// </remarks>
	[Serializable]
	[UnifiedFastAccess("[UserInterface.dll]UserInterface.Components.ButtonBase")]
	public partial class ButtonBase // @VERSION=9.2.0 BACKPORT=MouseEnter,MouseLeave!+HACK_removed_namespaces
		: Ixtarex.Engine.UI.Controls.Button, IFastAccess
	{
		#region Fast Access
		// The fast-access token lookup under the names the derived classes' generated code calls:
		// ButtonBase adds no member of its own, so the lookup goes on in the bases.
		protected static int dte(FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);

		protected static int bao(FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		#endregion
		#region Events

		#endregion
		#region Variables

		/// <summary>
		/// Shared by every button. Changing it takes effect only when the timer is recreated, as
		/// DebugSpamInterval does.
		/// </summary>
		static public int SpamInterval { get; set; } = 350; // interval between touches before buttons are disabled
		static public bool IsSpamDisabled { get; set; } = false; // to prevent spam clicking that would display multiple popups
		static public Timer SpamTimer { get; set; }

		protected internal TweenCancellationToken _cancellationToken; // Kills tweens when this object is removed from the stage.
		public Action SetDisabledStateMethod; // A method to skin the button when it's state is set to disabled (through 'MouseEnabled')

		// sprites
		protected ContentContainer mc_content; // centered sprite for components to go in :: @VERSION=9.2.0 @PORT=content
		protected Sprite mc_debugBounds; // Displays the object's bounds.
		protected Sprite mc_debugHitrect; // Displays the object's hitrect.

		// tweens
		protected ITween tween_press;
		protected ITween tween_release;
		protected ITween tween_over;
		protected ITween tween_out;

		// flags
		private bool MouseHoverIn = false; // detect if we are in button and not mouse out when touchless lose focus

		// miscellaneous
		public RootManager Root { get; private set; }

		#endregion
		#region Properties

		// settings
		public bool IgnoreSpamDisable { get; set; } = false; // Determines if this button should respond to tap even if it's spam disabled.
		public string SfxTouchEnd { get; set; } = "sfx_ui_confirm"; // sfx sound to play on touch end
		public bool AnimationEnabled { get; set; } = true; // determines if animations are disabled for this button
		public Rectangle? AnimationBounds { get; set; } = null; // Describes the bounds of the content to animate. Defaults to MovieClip's bounds if not set.
		public int PressAnimationDuration { get; set; } = 200; // duration in milliseconds of the press animation, -1 for immediate
		public int ReleaseAnimationDuration { get; set; } = 80; // duration in milliseconds of the release animation, -1 for immediate
		public int OverAnimationDuration { get; set; } = 200; // duration in milliseconds of the over animation, -1 for immediate
		public int OutAnimationDuration { get; set; } = 80; // duration in milliseconds of the out animation, -1 for immediate
		public float PressAnimationScale { get; set; } = 0.95f; // scale of the content on the press animation
		public float ReleaseAnimationScale { get; set; } = 1.05f; // scale of the content on the release animation
		public DisplayObject ObjectToColorFilter { get; set; } = null; // The displayobject which alpha will be changed for when mouse over/out
		public string TrackingId { get; set; } // Determines the ID used for tracking
		public int DebugSpamInterval
		{
			// debug interval between touches before buttons are disabled **WILL AFFECT ALL BUTTONS**
			get { return SpamInterval; }
			set
			{
				SpamInterval = value;
				// A new Timer is created because SpamInterval is only read at construction.
				DestroySpamTimer(); CreateSpamTimer(); // restart the timer with a new interval
			}
		}
		public bool DebugShowBounds
		{
			// debug option to display bounds
			get { return (mc_debugBounds != null); }
			set { DrawDebugBounds(value); }
		}
		public bool DebugShowHitrect
		{
			// debug option to display hitrect
			get { return (mc_debugHitrect != null); }
			set { DrawDebugHitrect(value); }
		}
		public new bool MouseEnabled
		{
			//@VERSION=7.4.0 @PORT=
			// button enabled property :: old button? needs to respond to mouseEnabled property changes..
			get { return base.MouseEnabled; }
			// Runs the disabled-state skin whenever the value is set, whether true or false.
			set { base.MouseEnabled = value; if(SetDisabledStateMethod != null) SetDisabledStateMethod(); }
		}
		public override string LabelID
		{
			//@VERSION=7.4.0 @PORT= // setting ID + setting textfield stringID
			get { return labelID; }
			set { this.labelID = value; this.Textfield.StringID = value; }
		}
		public ContentContainer Content { get { return mc_content; } } //@VERSION=9.2.0 @PORT= new
		public TextBase Textfield { get { return (TextBase)tf; } } //@VERSION=9.2.0 @PORT= new

		#endregion
		#region Methods: Addition

		public ButtonBase()
		{
			// MovieClip
			mc_content = new ContentContainer();
			mc_content.Name = "mc_content";
			this.AddChild(mc_content);

			// Event Listeners for property removal
			this.AddedToStage += OnAdded;
			this.RemovedFromStage += OnRemoved;

			// TextBase
			this.RemoveChild(tf);
			tf = new TextBase();
			tf.Name = "tf";
			mc_content.AddChild(tf);
			Textfield.SupportsEmbeddedImage = false;
			// Set after tf is created. Subclasses override SetDisabledState, or assign another
			// method, to skin the disabled look.
			SetDisabledStateMethod = SetDisabledState;
		}
		private void OnAdded(object sender, EventArgs e)
		{
			Root = this.GetRoot();

			// Initialize the cancellation token. This is used to kill tweens when this object is removed from the stage.
			_cancellationToken = new TweenCancellationToken();
			ResetAnimation();

			// Add button spam prevention event listeners
			this.CaptureTouchBegin += SpamCaptureTouchHandler;
			this.CaptureTouchEnd += SpamCaptureTouchHandler;
			this.CaptureTouchOver += SpamCaptureTouchHandler;

			// Add animation event listeners
			this.TouchOver += TouchOverHandler;
			this.TouchOut += TouchOutHandler;
			this.TouchBegin += TouchBeginHandler;
			this.TouchEnd += TouchEndHandler;
			this.TouchTap += TouchTapHandler;

			Init();

			if (RootManager.IsAndroid)
			{
				this.MouseIn += MouseInHandler;
				this.MouseOut += MouseOutHandler;
				MouseBindingHelper.BindMouseMove(this);

				// On Android the hover tint is applied to the content container. Elsewhere
				// ObjectToColorFilter stays as assigned and may be null when the controller tween
				// targets it.
				ObjectToColorFilter = mc_content;
			}
		}

		private void MouseInHandler(object sender, TouchEventArgs touchEvent)
		{
			// The guard and flag make hover in and out alternate strictly, so repeated mouse
			// events do not restart the animation.
			if (MouseHoverIn) return;
			if (AnimationEnabled)
			{
				OverAnimation();
			}
			MouseHoverIn = true;
		}

		private void MouseOutHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!MouseHoverIn) return;
			if (AnimationEnabled)
			{
				OutAnimation();
			}
			MouseHoverIn = false;
		}

		private void OnRemoved(object sender, EventArgs e)
		{
			Root = null;

			// Kill this button's tweens
			if (!_cancellationToken.HasBeenInvoked)
			{
				TweenMax.KillAllByCancelationToken(_cancellationToken);
				_cancellationToken.Invoke();
			}
			ResetAnimation();

			// Remove button spam prevention event listeners
			this.CaptureTouchBegin -= SpamCaptureTouchHandler;
			this.CaptureTouchEnd -= SpamCaptureTouchHandler;
			this.CaptureTouchOver -= SpamCaptureTouchHandler;

			// Remove animation event listeners
			this.TouchOver -= TouchOverHandler;
			this.TouchOut -= TouchOutHandler;
			this.TouchBegin -= TouchBeginHandler;
			this.TouchEnd -= TouchEndHandler;
			this.TouchTap -= TouchTapHandler;

			Destroy();

			if(RootManager.IsAndroid)
			{
				MouseBindingHelper.UnbindMouseMove(this);
				this.MouseIn -= MouseInHandler;
				this.MouseOut -= MouseOutHandler;
			}
		}

		/// <summary>Initializes button instance, use this function when overriding button for extra functionality</summary>
		protected virtual void Init() { }

		/// <summary>Destroys button instance, use this function when overriding button to remove extra functionality</summary>
		protected virtual void Destroy() { }

		#endregion
		#region Spam Prevention

		/// <summary>Creates the spam timer that will be reset on every tap. SpamInterval determines the interval between taps.</summary>
		static public void CreateSpamTimer()
		{
			// Creating or destroying the timer also clears any freeze that is in progress, so
			// buttons never stay stuck disabled after a reset.
			IsSpamDisabled = false;
			DestroySpamTimer();
			SpamTimer = new Timer(SpamInterval);
		}

		/// <summary>Destroys the spam timer.</summary>
		static public void DestroySpamTimer()
		{
			IsSpamDisabled = false;
			if(SpamTimer != null)
			{
				// Detaches the handler before the timer is dropped so an old timer can no longer
				// clear the flag.
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer = null;
			}
		}

		static private void FreezeButtons()
		{
			if(SpamTimer != null)
			{
				IsSpamDisabled = true;
				// Unsubscribing before subscribing keeps exactly one handler attached when several
				// touch ends arrive within one interval.
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer.Tick += UnfreezeButtons;
				// Restart lets each new tap extend the freeze, so the freeze lasts until
				// SpamInterval passes with no further touch end.
				SpamTimer.Restart();
			}
		}

		/// <summary>
		/// Stops the timer and detaches itself, so the freeze lifts only once per FreezeButtons
		/// call.
		/// </summary>
		static private void UnfreezeButtons(object sender, EventArgs e)
		{
			IsSpamDisabled = false;
			SpamTimer.Stop();
			SpamTimer.Tick -= UnfreezeButtons;
		}

		private void SpamCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			// Only cancels while the shared freeze is active. A button with IgnoreSpamDisable set
			// keeps responding during the freeze window.
			if (IsSpamDisabled && !IgnoreSpamDisable)
				touchEvent.StopImmediatePropaggation();
		}

		#endregion
		#region Animation

		// Over the generic event handlers is necessary due to a bug where the two lead to conflicting behavior, duplicated sfx and repeat handling.
		protected virtual void TouchOverHandler(object sender, TouchEventArgs touchEvent) { if (AnimationEnabled) OverAnimation(); }

		protected virtual void TouchOutHandler(object sender, TouchEventArgs touchEvent) { if (AnimationEnabled) OutAnimation(); }

		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent) { if (AnimationEnabled) PressAnimation(); }

		protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled) ReleaseAnimation();
			// Sound plays only while the button is on the stage, since Root is null both before it
			// is added and after it is removed. An empty or null SfxTouchEnd gives no sound.
			if (!String.IsNullOrEmpty(SfxTouchEnd) && Root != null) Root.GetBridge<SoundBridge>().PlaySFX(SfxTouchEnd); // It's important that it only plays sfx when an event has been criteria matches successfully
			// Every touch end freezes all buttons for SpamInterval milliseconds. Nothing freezes
			// unless CreateSpamTimer has been called, because FreezeButtons does nothing while
			// SpamTimer is null.
			FreezeButtons();

			// Records this button as the last touched one, but only when a TrackingId is set and
			// the button is on the stage.
			if (!string.IsNullOrEmpty(TrackingId) && Root != null) Root.GetBridge<TrackingBridge>().LastTouchId = TrackingId;	//@VERSION=6.0.0 @PORT= Button tracking
        }

		protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent) { if(AnimationEnabled) TapAnimation(); }

		/// <summary>Resets the animation of the sprite, to present a better and smoother alternative to hard setting the values.</summary>
		public virtual void ResetAnimation()
		{
			// Kills tweens that were started with this button as their cancellation argument,
			// which all the animations below pass.
			TweenMax.KillAllByCancelationToken(this);
			mc_content.X = mc_content.Y = 0;
			mc_content.ScaleX = mc_content.ScaleY = 1;
		}

		protected virtual void PressAnimation()
		{
			// Every tween is killed before a new one starts, so only one animation ever drives
			// mc_content.
			if(tween_press != null) tween_press.Kill(); tween_press = null;

			// Reset animation
			if(tween_release != null) tween_release.Kill(); tween_release = null;
			if(tween_out != null) tween_out.Kill(); tween_out = null;
			if(tween_over != null) tween_over.Kill(); tween_over = null;
			mc_content.ScaleX = mc_content.ScaleY = 1;
			mc_content.X = mc_content.Y = 1; //@VERSION=8.0.0 BACKPORT 75763 hotfix for bugged display

			// AnimationBounds, when set, replaces the measured bounds of mc_content.
			var bounds = AnimationBounds ?? mc_content.GetBounds(this);
			float toScaleX = PressAnimationScale;
			float toScaleY = PressAnimationScale;
			// Offset that keeps the content centred while it scales down. With the default scale
			// 0.95, a 200-wide content with bounds.Left 0 gives (200 + 0) * 0.05 * 0.5 = 5, so X
			// moves 5 right as the width shrinks by 10.
			float toX = ((mc_content.Width + bounds.Left * 2) * (1f - PressAnimationScale)) * 0.5f;
			float toY = ((mc_content.Height + bounds.Top * 2) * (1f - PressAnimationScale)) * 0.5f;
			TweenDelegate onComplete = (ITween tween, object param) => { tween_press = null; }; // null the variable so build script can recognize this as a single fire delegate
			tween_press = TweenLite.To(mc_content, PressAnimationDuration, new TweenLiteArgs(toX, toY, toScaleX, toScaleY,
				null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, onComplete,
				null, null, null, null, null, null, null, this), int.MinValue, null);
		}

		protected virtual void ReleaseAnimation()
		{
			// Kill and null conflicting tweens
			if(tween_release != null) tween_release.Kill(); tween_release = null;
			if(tween_press != null) tween_press.Kill(); tween_press = null;
			if(tween_out != null) tween_out.Kill(); tween_out = null;
			if(tween_over != null) tween_over.Kill(); tween_over = null;
			mc_content.ScaleX = mc_content.ScaleY = 1;
			mc_content.X = mc_content.Y = 1; //@VERSION=8.0.0 BACKPORT 75763 hotfix for bugged display

			var bounds = AnimationBounds ?? mc_content.GetBounds(this);
			float toScaleX = ReleaseAnimationScale;
			float toScaleY = ReleaseAnimationScale;
			// Same centring offset as the press animation. A scale above 1 makes it negative: with
			// 1.05 and a 200-wide content, X becomes -5 as the width grows by 10.
			float toX = ((mc_content.Width + bounds.Left * 2) * (1f - ReleaseAnimationScale)) * 0.5f;
			float toY = ((mc_content.Height + bounds.Top * 2) * (1f - ReleaseAnimationScale)) * 0.5f;
			TweenDelegate onComplete = (ITween tween, object param) => { tween_release = null; }; // null the variable so build script can recognize this as a single fire delegate
			this.tween_release = TweenLite.To(mc_content, ReleaseAnimationDuration, new TweenLiteArgs(toX, toY, toScaleX, toScaleY,
				null, null, null, null, null, null, null, null, null, null, null, 0, 1, false, true, null, onComplete,
				null, null, null, null, null, null, null, this), int.MinValue, null);
		}

		protected virtual void OverAnimation()
		{
			// Highlight only when a controller is connected
			if (RootManager.IsControllerConnected)
			{
				// Kill and null conflicting tweens
				if (tween_release != null) tween_release.Kill(); tween_release = null;
				if (tween_press != null) tween_press.Kill(); tween_press = null;
				if (tween_out != null) tween_out.Kill(); tween_out = null;
				if (tween_over != null) tween_over.Kill(); tween_over = null;

				TweenDelegate onComplete = (ITween tween, object param) => { this.tween_over = null; }; // null the variable so build script can recognize this as a single fire delegate
				// This tween runs for OutAnimationDuration, not OverAnimationDuration.
				this.tween_over = TweenLite.To(ObjectToColorFilter, OutAnimationDuration, new TweenLiteArgs(
					null, null, null, null, null, null, null, null, null, null, 0.2f, null, null, null, null, 0, 0, false, false, null, onComplete,
					null, null, null, null, null, null, null, this), int.MinValue, null);
				return;
			}
			else
			{
				PressAnimation();
			}
		}

		protected virtual void OutAnimation()
		{
			// Kill and null conflicting tweens
			if (tween_release != null) tween_release.Kill(); tween_release = null;
			if (tween_press != null) tween_press.Kill(); tween_press = null;
			if (tween_out != null) tween_out.Kill(); tween_out = null;
			if (tween_over != null) tween_over.Kill(); tween_over = null;

			if (RootManager.IsControllerConnected)
			{
				TweenDelegate tween_out = (ITween tween, object param) => { this.tween_out = null; }; // null the variable so build script can recognize this as a single fire delegate
				this.tween_out = TweenLite.To(ObjectToColorFilter, OutAnimationDuration, new TweenLiteArgs(
					null, null, null, null, null, null, null, null, null, null, 0f, null, null, null, null, 0, 0, false, false, null, tween_out,
					null, null, null, null, null, null, null, this), int.MinValue, null);
			}
			else
			{
				// Without a controller, leaving returns the content to position 0,0 at scale 1,
				// undoing the press-style hover.
				this.tween_out = TweenLite.To(mc_content, OutAnimationDuration, new TweenLiteArgs(0f, 0f, 1f, 1f,
					null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null,
					null, null, null, null, null, null, null, this), int.MinValue, null);
			}
			
		}

		protected virtual void TapAnimation()
		{
			// A tap plays the release animation a second time, after the one already started on
			// touch end.
			ReleaseAnimation();
		}

		#endregion
		#region Debug

		protected virtual void DrawDebugBounds(bool show)
		{
			// debug boolean to display MovieClip bounds
			if(show == true)
			{
				// The sprite is reused and redrawn when it already exists. Turning the option off
				// removes it, and the null sprite then makes the getter report false.
				if(mc_debugBounds == null)
					mc_debugBounds = new Sprite();
				mc_debugBounds.Name = "debugBounds";

				mc_debugBounds.Graphics.Clear();
				mc_debugBounds.Graphics.BeginFill(Ixtarex.Engine.Color32.Cyan);
				// The bounds are measured before the overlay is added, so the overlay's own size
				// is not included.
				mc_debugBounds.Graphics.DrawRect(this.GetBounds(this));
				mc_debugBounds.Graphics.EndFill();
				mc_debugBounds.Alpha = 0.2f;

				this.AddChild(mc_debugBounds);
			}
			else
			if(mc_debugBounds != null)
			{
				this.RemoveChild(mc_debugBounds);
				mc_debugBounds = null;
			}
		}

		protected virtual void DrawDebugHitrect(bool show)
		{
			// debug boolean to display MovieClip hitrect
			if(show == true)
			{
				if(mc_debugHitrect == null)
					mc_debugHitrect = new Sprite();
				mc_debugHitrect.Name = "debugHitrect";

				mc_debugHitrect.Graphics.Clear();
				mc_debugHitrect.Graphics.BeginFill(Ixtarex.Engine.Color32.Magenta);
				mc_debugHitrect.Graphics.DrawRect(this.HitRect);
				mc_debugHitrect.Graphics.EndFill();
				mc_debugHitrect.Alpha = 0.2f;

				this.AddChild(mc_debugHitrect);
			}
			else
			if(mc_debugHitrect != null)
			{
				this.RemoveChild(mc_debugHitrect);
				mc_debugHitrect = null;
			}
		}

		#endregion

		#region Skinning Methods

		// These methods are used when setting the state of certain properties
		protected virtual void SetDisabledState() { } // When 'MouseEnabled' is set to false

		#endregion
		#region Refreshing Methods

		public override void RefreshText()
		{
			// When debug string IDs are shown, the raw label ID is displayed, but only while the
			// button is on the stage. Otherwise the normal localized text is used.
			if(DebugTweakers.ShowStringID == true && this.labelID != null && this.Stage != null)
			{
				this.Label = this.labelID;
			}
			else
			{
				base.RefreshText();
			}
		}

		#endregion
	}
}
