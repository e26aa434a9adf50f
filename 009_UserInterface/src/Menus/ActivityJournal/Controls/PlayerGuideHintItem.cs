/*
 * Shows one hint line made of a half-scaled bullet bitmap and a left-aligned, vertically centered
 * text field. The control reports a cached rectangle that matches the text field alone as its
 * bounds, so the bullet at X -60 lies outside them. SetText is how text changes: it sets the
 * string ID, resizes the field and rebuilds that rectangle.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	public class PlayerGuideHintItem : Sprite
	{
		/// <summary>
		/// Also the fallback height that SetText applies when the measured text height is zero.
		/// </summary>
		const int DEFAULT_HEIGHT = 80; //TextBase default height of one line
		/// <summary>
		/// Cached layout rectangle returned by UpdateLocalBounds; it is only rebuilt in the
		/// constructor and in SetText.
		/// </summary>
		private Rectangle TextBounds;

		private TextBase tf_hint;

		public PlayerGuideHintItem()
		{
			var mc_point = new BitmapBase (menuSettings.settings_slider_button);
			mc_point.Name = "mc_point";
			mc_point.X = -60;
			mc_point.Y = 22;
			mc_point.ScaleX = mc_point.ScaleY = 0.5f;
			mc_point.Center(0.5f);
			this.AddChild (mc_point);

			this.tf_hint = new TextBase ();
			this.tf_hint.Name = "tf_hint";
			this.tf_hint.Width = 805;
			this.tf_hint.Height = DEFAULT_HEIGHT;
			this.tf_hint.FontName = "Roboto";
			this.tf_hint.FontSize = 30;
			this.tf_hint.TextColor = 0x9698F4;
			this.tf_hint.Align = TextFormatAlign.Left;
			this.tf_hint.VAlign = TextFormatVAlign.Middle;
			this.tf_hint.AntiSpillType = AntiSpillType.AntiSpillCenter;
			this.AddChild (this.tf_hint);

			TextBounds = new Rectangle (this.tf_hint.X, this.tf_hint.Y, this.tf_hint.Width, this.tf_hint.Height);
		}

		/// <summary>
		/// Returns the cached rectangle instead of measuring the children, so the bullet bitmap is
		/// left out of the bounds.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return TextBounds;
		}

		public void SetText(string textId)
		{
			this.tf_hint.StringID = textId;
			//Update TextBase height since it overrides its height whenever the StringID value is updated.
			this.tf_hint.Height = this.tf_hint.TextHeight > 0 ? this.tf_hint.TextHeight : DEFAULT_HEIGHT;
			//Update the bounds
			TextBounds = new Rectangle (this.tf_hint.X, this.tf_hint.Y, this.tf_hint.Width, this.tf_hint.Height);
		}

	}

}
