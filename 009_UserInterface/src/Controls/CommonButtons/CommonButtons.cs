/*
 * Defines two button types built on ButtonBase. SimpleButton shows a bitmap background behind a
 * centered label, and derives its content bounds and hit rect from that background, with the
 * height scaled by HeightBoundRatio. While the button is busy it can swap its label for a dot
 * throbber. After a press it listens for touch end on the stage, so a release anywhere dispatches
 * a touch-out. PlaceholderButton draws a flat rounded rectangle instead of a bitmap and can be
 * recoloured; both fade their content when mouse input is off.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using System;
using UserInterface.Assets;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Controls.CommonButtons {

	public class SimpleButton : ButtonBase {
		/// <summary>
		/// The fast-access lookup its subclasses fall back to: SimpleButton keeps no fast member of its
		/// own, so a name goes on to ButtonBase's lookup as it is.
		/// </summary>
		protected static int czz(FastTokenKey fastTokenKey, int level) => dte(fastTokenKey, level);

		/// <summary>
		/// Added to the label's Y by RefreshTextDisplay only when the current language is Modern
		/// Standard Arabic.
		/// </summary>
		public float OFFSET_ARABIC = -10;

		/// <summary>The button's scale as a vector (x and y; z is 1).</summary>
		public Ixtarex.Engine.Vector3 Scale {
			get {
				return new Ixtarex.Engine.Vector3(ScaleX, ScaleY, 1f);
			}
			set {
				ScaleX = value.X;
				ScaleY = value.Y;
			}
		}

		/// <summary>Tints the button by percent of the colour.</summary>
		public void Tint(uint color, float percent = 100f) {
			Colorize.Tint(this, color, percent);
		}

		/// <summary>
		/// Multiplies the background height when bounds are built; with 0.8, a 100-high background
		/// gives an 80-high hit rect of the same width.
		/// </summary>
		public float HeightBoundRatio = 1;
		/// <summary>
		/// When null, the throbber is centred vertically on the hit rect.
		/// </summary>
		public float? ThrobberY { get; set; }
		public virtual bool ShowThrobber {
			get {
				return mc_throbber != null;
			}
			set {
				// A second true is ignored; false with no throbber does nothing.
				if (value) {
					if(mc_throbber != null) {
						return;
					}
					MouseEnabled = false;
					MouseChildren = false;
					tf.Visible = false;
					mc_throbber = new DotThrobber(3, 0xFFFFFF, 20, 20, 30, 15);
					// Takes the smaller of the two scales, e.g. background 0.8 and button 1 gives
					// 0.8.
					mc_throbber.ScaleX = mc_throbber.ScaleY = Math.Min(mc_background.ScaleX, this.ScaleX);
					AddChild(mc_throbber);

					mc_throbber.X = this.HitRect.Center.X;
					mc_throbber.Y = ThrobberY ?? this.HitRect.Center.Y;
				} else {
					if(mc_throbber != null) {
						tf.Visible = true;
						MouseEnabled = true;
						MouseChildren = true;
						mc_throbber.Parent?.RemoveChild(mc_throbber);
						mc_throbber = null;
					}
				}
			}
		}
		/// <summary>
		/// Kept while on stage so the touch-end subscription can be removed later.
		/// </summary>
		private Stage _stage;
		protected DotThrobber mc_throbber;
		protected BitmapBase mc_background;

		public BitmapBase AssetBackground {
			get {
				return this.mc_background;
			}
		}

		public SimpleButton() : this("") {
		}

		public SimpleButton(string background) : this(background, false) {
		}

		public SimpleButton(string background, bool isCentered) : this(background, isCentered, true) {
		}

		public SimpleButton(string background, bool isCentered, float heightBoundRatio) : this(background, isCentered, true, true, heightBoundRatio) { }

		/// <summary>A button drawn at the given scale.</summary>
		public SimpleButton(string background, float scale) : this(background) {
			ScaleX = ScaleY = scale;
		}

		public SimpleButton(string background, bool isCentered, bool ajustTextfield) : this(background, isCentered, ajustTextfield, true, 1.0f) {
		}

		/// <summary>
		/// All other constructors end here. The 300 label width only lasts when ajustTextfield is
		/// false, because AddBackground otherwise calls RefreshTextDisplay, which resizes the label
		/// to the background.
		/// </summary>
		public SimpleButton(string background, bool isCentered, bool ajustTextfield, bool useDefaultShadow, float heightBoundRatio) {
			HeightBoundRatio = heightBoundRatio;
			tf.FontName = "BebasNeue";
			tf.FontSize = 50;
			tf.TextColor = 0xEAECF6;
			this.tf.Width = 300;
			tf.UseDefaultShadow = useDefaultShadow;
			this.tf.Align = TextFormatAlign.CENTER;
			this.tf.VAlign = TextFormatVAlign.CENTER;
			tf.SupportsEmbeddedImage = true;
			AddBackground(background, isCentered, ajustTextfield);
			base.AddedToStage += this.AddedToStageHandler;
			base.RemovedFromStage += this.RemovedFromStageHandler;
		}

		/// <summary>
		/// Reports the hit rect rather than measuring children.
		/// </summary>
		public override Rectangle UpdateLocalBounds() {
			return this.HitRect;
		}

		/// <summary>
		/// Keeps the stage from each add; the handler then detaches itself until the next removal.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e) {
			this._stage = this.Stage;
			base.AddedToStage -= this.AddedToStageHandler;
		}

		/// <summary>
		/// Detaches before attaching, so the add handler is never subscribed twice and the next add
		/// captures the stage again.
		/// </summary>
		private void RemovedFromStageHandler(object sender, EventArgs e) {
			base.AddedToStage -= this.AddedToStageHandler;
			base.AddedToStage += this.AddedToStageHandler;
			if(this._stage == null)
				return;
			this._stage.CaptureTouchEnd -= this.StageCaptureTouchEndHandler;
			this._stage = null;
		}

		/// <summary>
		/// With no stored stage nothing is subscribed; removing before adding keeps one
		/// subscription across repeated presses.
		/// </summary>
		protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent) {
			base.TouchBeginHandler(sender, touchEvent);
			if(this._stage == null)
				return;
			this._stage.CaptureTouchEnd -= this.StageCaptureTouchEndHandler;
			this._stage.CaptureTouchEnd += this.StageCaptureTouchEndHandler;
		}

		/// <summary>
		/// Any touch end the stage captures, wherever it happens, becomes a touch-out; the
		/// subscription is dropped only when the button leaves the stage.
		/// </summary>
		private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			base.DispatchTouchOut(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_OUT, true, true, 0, false, default(Vector2), default(Vector2)));
		}

		/// <summary>
		/// Index 0 keeps the background under other content. Centering puts its middle at the
		/// origin, e.g. 200x80 gives (-100, -40).
		/// </summary>
		public void AddBackground(string asset, bool isCentered = false, bool ajustTextfield = true) {
			if(mc_background != null) {
				mc_content.RemoveChild(mc_background);
			}

			mc_background = new BitmapBase(asset);
			mc_background.Name = "mc_background";
			if(isCentered) {
				mc_background.X = mc_background.Width * -0.5f;
				mc_background.Y = mc_background.Height * -0.5f;
			}
			mc_content.AddChildAt(mc_background, 0);

			this.ResetBounds();
			if(ajustTextfield) {
				this.RefreshTextDisplay();
			}
		}

		/// <summary>
		/// Updates only HitRect; the content bounds and label position are left as they were.
		/// </summary>
		public void Center() { 
			this.mc_background.X = mc_background.Width * -0.5f;
			this.mc_background.Y = mc_background.Height * -0.5f;
			var bounds = new Rectangle(this.mc_background.GetBounds(this).X, this.mc_background.GetBounds(this).Y, this.mc_background.GetBounds(this).Width, this.mc_background.GetBounds(this).Height * HeightBoundRatio);
			this.HitRect = bounds;
		}

		public void ResetBounds() {
			Rectangle bounds = new Rectangle(mc_background.GetBounds(this).X, mc_background.GetBounds(this).Y, mc_background.GetBounds(this).Width, mc_background.GetBounds(this).Height * HeightBoundRatio);
			this.mc_content.ContentBounds = bounds;
			this.HitRect = bounds;
		}

		public void ResetBound(Rectangle bound) {
			this.HitRect = bound;
		}

		/// <summary>
		/// With a background at X -100 and 200 wide, the label gets X -90 and width 180, a 10-pixel
		/// margin each side, with Y at the vertical middle.
		/// </summary>
		public void RefreshTextDisplay() { 
			this.ResetBounds();

			tf.Width = mc_background.Width - 20;
			tf.X = mc_background.X + 10;
			tf.Y = mc_background.Y + mc_background.Height * 0.5f;
			
			if(LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) {
				tf.Y += OFFSET_ARABIC;
			}
		}

		/// <summary>
		/// The state is read from MouseEnabled: content is at half alpha when input is off.
		/// </summary>
		protected override void SetDisabledState() {
			base.SetDisabledState();
			if(MouseEnabled) {
				mc_content.Alpha = 1f;
			} else {
				mc_content.Alpha = .5f;
			}
		}
	}

	public class PlaceholderButton : ButtonBase {

		protected Sprite mc_background;

		private uint _color;
		/// <summary>
		/// Redraws from the button's current Width and Height at the sprite's own origin, so a
		/// centred offset set in the constructor still applies.
		/// </summary>
		public uint Color {
			get { return _color; }
			set {
				_color = value;
				var width = Width;
				var height = Height;
				this.mc_background.Graphics.Clear();
				this.mc_background.Graphics.BeginFill(_color);
				this.mc_background.Graphics.DrawRoundRect(0, 0, width, height, 15, 15);
				this.mc_background.Graphics.EndFill();
			}
		}

		public PlaceholderButton() : this(412, 138, 0xD36300, 50, false) {
		}

		/// <summary>
		/// The label spans the full rectangle width with no margin, and the hit rect equals the
		/// rectangle's bounds.
		/// </summary>
		public PlaceholderButton(float width = 412, float height = 138, uint color = 0xD36300, int labelSize = 50, bool isCentered = false) {
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			mc_background.Graphics.BeginFill(color);
			mc_background.Graphics.DrawRoundRect(0, 0, width, height, 15, 15);
			mc_background.Graphics.EndFill();
			if(isCentered) {
				mc_background.X = mc_background.Width * -0.5f;
				mc_background.Y = mc_background.Height * -0.5f;
			}
			mc_content.AddChildAt(mc_background, 0);

			tf.Name = "tf";
			tf.X = mc_background.X;
			tf.Y = mc_background.Y + mc_background.Height * 0.5f;
			tf.Width = width;
			tf.TextColor = 0xEAECF6;
			tf.Align = TextFormatAlign.CENTER;
			tf.VAlign = TextFormatVAlign.CENTER;
			tf.FontSize = labelSize;
			HitRect = mc_background.GetBounds(this);
		}

		protected override void SetDisabledState() {
			base.SetDisabledState();
			// Fades to 0.4 here, against 0.5 in SimpleButton.
			this.mc_content.Alpha = MouseEnabled ? 1f : .4f;
		}
	}

}
