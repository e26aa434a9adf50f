/*
 * Debug screen for tuning a color matrix by hand, using a large button bitmap as the preview
 * target. Three rows, each with a label and Down/Up buttons, adjust brightness, contrast and
 * saturation. Every touch steps one value by 0.1, reapplies all three values through
 * Utilities.Colorize.SetColorMatrix and refreshes that row's label. The values start at 0 and have
 * no bounds, so they can go negative or grow without limit.
 */
namespace UserInterface.Menus.Debug
{
	using Components;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Flash.Display;
	using System;

	class ColorMatrixTest : MenuBase
	{
		/// <summary>
		/// Preview bitmap that every handler recolors.
		/// </summary>
		private BitmapBase mc_target;
		/// <summary>
		/// Starts at the float default 0, which matches the initial label text; contrast and
		/// saturation below do the same.
		/// </summary>
		private float brightness;
		private TextBase tf_brightness;
		private ButtonBase btn_brightnessUp;
		private ButtonBase btn_brightnessDown;

		private float contrast;
		private TextBase tf_contrast;
		private ButtonBase btn_contrastUp;
		private ButtonBase btn_contrastDown;

		private float saturation;
		private TextBase tf_saturation;
		private ButtonBase btn_saturationUp;
		private ButtonBase btn_saturationDown;

		public ColorMatrixTest()
		{
			mc_target = new BitmapBase(Assets.commonButton.btn_large);
			mc_target.X = 100;
			// Centres the target vertically: with a master height of 1080 and a bitmap height of
			// 200, Y = 540 - 100 = 440.
			mc_target.Y = Config.Global.Master.Height * 0.5f - mc_target.Height * 0.5f;
			AddChild(mc_target);

			// --- BRIGHTNESS INIT ---
			tf_brightness = new TextBase();
			// All three labels share this column, 50 px right of the target's right edge.
			tf_brightness.X = mc_target.X + mc_target.Width + 50;
			// Rows are 100 px apart around the vertical centre: brightness at -100, contrast at 0
			// and saturation at +100.
			tf_brightness.Y = Config.Global.Master.Height * 0.5f - 100;
			tf_brightness.FontName = "BebasNeue";
			tf_brightness.FontSize = 50;
			tf_brightness.Width = 250;
			tf_brightness.Text = "Brightness: 0";
			AddChild(tf_brightness);

			// Down
			btn_brightnessDown = new ButtonBase();
			BitmapBase button = new BitmapBase(Assets.commonButton.btn_square_small);
			// Shifts the background bitmap right by half its width and up by half its height
			// inside the button content; every button repeats these offsets.
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			// Sizes and moves the label to match the bitmap, so the text lines up over it.
			btn_brightnessDown.Textfield.Width = button.Width;
			btn_brightnessDown.Textfield.X = button.X;
			btn_brightnessDown.Label = "Down";
			// Index 0 is the bottom of the content's child order, so the bitmap sits beneath the
			// label.
			btn_brightnessDown.Content.AddChildAt(button, 0);
			// Down sits 250 px right of the label start, which equals the label's width, and Up
			// sits 100 px further at +350.
			btn_brightnessDown.X = tf_brightness.X + 250;
			btn_brightnessDown.Y = tf_brightness.Y;
			// Both scales are set together, so the button shrinks to 70 percent without
			// distortion.
			btn_brightnessDown.ScaleX = btn_brightnessDown.ScaleY = 0.7f;
			AddChild(btn_brightnessDown);

			// Up
			btn_brightnessUp = new ButtonBase();
			button = new BitmapBase(Assets.commonButton.btn_square_small);
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			btn_brightnessUp.Textfield.Width = button.Width;
			btn_brightnessUp.Textfield.X = button.X;
			btn_brightnessUp.Label = "Up";
			btn_brightnessUp.Content.AddChildAt(button, 0);
			btn_brightnessUp.X = tf_brightness.X + 350;
			btn_brightnessUp.Y = tf_brightness.Y;
			btn_brightnessUp.ScaleX = btn_brightnessUp.ScaleY = 0.7f;
			AddChild(btn_brightnessUp);

			// --- CONTRAST INIT ---
			tf_contrast = new TextBase();
			tf_contrast.X = mc_target.X + mc_target.Width + 50;
			tf_contrast.Y = Config.Global.Master.Height * 0.5f;
			tf_contrast.FontName = "BebasNeue";
			tf_contrast.FontSize = 50;
			tf_contrast.Width = 250;
			tf_contrast.Text = "Contrast: 0";
			AddChild(tf_contrast);

			// Down
			btn_contrastDown = new ButtonBase();
			button = new BitmapBase(Assets.commonButton.btn_square_small);
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			btn_contrastDown.Textfield.Width = button.Width;
			btn_contrastDown.Textfield.X = button.X;
			btn_contrastDown.Label = "Down";
			btn_contrastDown.Content.AddChildAt(button, 0);
			btn_contrastDown.X = tf_contrast.X + 250;
			btn_contrastDown.Y = tf_contrast.Y;
			btn_contrastDown.ScaleX = btn_contrastDown.ScaleY = 0.7f;
			AddChild(btn_contrastDown);

			// UP
			btn_contrastUp = new ButtonBase();
			button = new BitmapBase(Assets.commonButton.btn_square_small);
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			btn_contrastUp.Textfield.Width = button.Width;
			btn_contrastUp.Textfield.X = button.X;
			btn_contrastUp.Label = "Up";
			btn_contrastUp.Content.AddChildAt(button, 0);
			btn_contrastUp.X = tf_contrast.X + 350;
			btn_contrastUp.Y = tf_contrast.Y;
			btn_contrastUp.ScaleX = btn_contrastUp.ScaleY = 0.7f;
			AddChild(btn_contrastUp);

			// --- SATURATION INIT ---
			tf_saturation = new TextBase();
			tf_saturation.X = mc_target.X + mc_target.Width + 50;
			tf_saturation.Y = Config.Global.Master.Height * 0.5f + 100;
			tf_saturation.FontName = "BebasNeue";
			tf_saturation.FontSize = 50;
			tf_saturation.Width = 250;
			tf_saturation.Text = "Saturation: 0";
			AddChild(tf_saturation);

			// Down
			btn_saturationDown = new ButtonBase();
			button = new BitmapBase(Assets.commonButton.btn_square_small);
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			btn_saturationDown.Textfield.Width = button.Width;
			btn_saturationDown.Textfield.X = button.X;
			btn_saturationDown.Label = "Down";
			btn_saturationDown.Content.AddChildAt(button, 0);
			btn_saturationDown.X = tf_saturation.X + 250;
			btn_saturationDown.Y = tf_saturation.Y;
			btn_saturationDown.ScaleX = btn_saturationDown.ScaleY = 0.7f;
			AddChild(btn_saturationDown);

			// UP
			btn_saturationUp = new ButtonBase();
			button = new BitmapBase(Assets.commonButton.btn_square_small);
			button.X = button.Width * 0.5f;
			button.Y = -button.Height * 0.5f;
			btn_saturationUp.Textfield.Width = button.Width;
			btn_saturationUp.Textfield.X = button.X;
			btn_saturationUp.Label = "Up";
			btn_saturationUp.Content.AddChildAt(button, 0);
			btn_saturationUp.X = tf_saturation.X + 350;
			btn_saturationUp.Y = tf_saturation.Y;
			btn_saturationUp.ScaleX = btn_saturationUp.ScaleY = 0.7f;
			AddChild(btn_saturationUp);

			// ---- EVENTS ---------------
			btn_brightnessDown.TouchEnd += Btn_brightnessDown_TouchEnd;
			btn_brightnessUp.TouchEnd += Btn_brightnessUp_TouchEnd;

			btn_saturationDown.TouchEnd += Btn_saturationDown_TouchEnd;
			btn_saturationUp.TouchEnd += Btn_saturationUp_TouchEnd;

			btn_contrastDown.TouchEnd += Btn_contrastDown_TouchEnd;
			btn_contrastUp.TouchEnd += Btn_contrastUp_TouchEnd;
		}

		private void Btn_contrastUp_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Repeated float steps can drift, so three presses may not give exactly 0.3; the "0.0"
			// format hides this.
			contrast = contrast + 0.1f;
			// All three values are passed on every call, so the matrix shows the combined state
			// and not only the value that changed.
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			// "0.0" keeps one decimal, so after two presses the label reads "Contrast: 0.2".
			tf_contrast.Text = "Contrast: " + contrast.ToString("0.0");
		}

		private void Btn_contrastDown_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// There is no lower bound: one press from 0 shows "Contrast: -0.1".
			contrast = contrast - 0.1f;
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			tf_contrast.Text = "Contrast: " + contrast.ToString("0.0");
		}

		private void Btn_saturationUp_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Follows the contrast pattern: step the value, reapply the full matrix, then update
			// the label.
			saturation = saturation + 0.1f;
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			tf_saturation.Text = "Saturation: " + saturation.ToString("0.0");
		}

		private void Btn_saturationDown_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			saturation = saturation - 0.1f;
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			tf_saturation.Text = "Saturation: " + saturation.ToString("0.0");
		}

		private void Btn_brightnessUp_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			brightness = brightness + 0.1f;
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			tf_brightness.Text = "Brightness: " + brightness.ToString("0.0");
		}

		private void Btn_brightnessDown_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			brightness = brightness - 0.1f;
			Utilities.Colorize.SetColorMatrix(this.mc_target, brightness, contrast, saturation);
			tf_brightness.Text = "Brightness: " + brightness.ToString("0.0");
		}

		/// <summary>
		/// These overrides only defer to MenuBase, because all controls and handlers are created in
		/// the constructor.
		/// </summary>
		protected override void Init()
		{
			base.Init();
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}
	}
}
