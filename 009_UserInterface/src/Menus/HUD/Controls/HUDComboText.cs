/*
 * Shows the combo meter: a large count that pops when it changes, a background bar that fills and
 * fades in with Percent, a localized damage-bonus line and a static label. The constructor builds
 * every element inside mc_content. Each of the three property setters redraws only its own element
 * and returns early on an unchanged value. Show slides the content in from the left while fading
 * it up, and the whole control ignores mouse input.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// This is the combo meter, which is composed of a numeric counter, a fill bar and a damage bonus label
    /// </summary>
    [FastAccessFields]
    public class HUDComboText : ContainerBase, IFastAccess
    {
        #region variables & properties

        private float _percent;
        private int _comboCount;
        private float _damageBonus;

        private Sprite mc_bgCanvas;
        private AssetBase mc_bgEmpty;
        private AssetBase mc_bgFull;
        private TextBase tf_label;
        private BitmapText tf_value;
        private TextBase tf_bonus;
        private Sprite mc_valueHolder;

        public int ComboCount
        {
            get { return _comboCount; }
            set
            {
                if (_comboCount == value)
                    return;

                _comboCount = value;

                tf_value.Text = _comboCount.ToString();
                // Centres the text on the holder's origin, so the holder's scale pop grows from
                // the middle of the number.
                tf_value.X = tf_value.Width * -0.5f;
                mc_valueHolder.X = 245f - tf_value.Width * 0.5f;
                // Starts at double size and tweens back to 1 with an overshooting ease, giving a
                // pop on each new count.
                mc_valueHolder.ScaleX = 2f;
                mc_valueHolder.ScaleY = 2f;

                // Cancels tweens keyed by this control's token before the new scale tween starts.
                TweenMax.KillAllByCancelationToken(this);

                TweenLite.To(mc_valueHolder, 100, new TweenLiteArgs(scaleX: 1f, scaleY: 1f, ease: Back.EaseOut));
            }
        }

        public float Percent
        {
            get { return _percent; }
            set
            {
                if (_percent == value)
                    return;

                _percent = value;

                Graphics graphics = mc_bgCanvas.Graphics;
                // Redraws the fill from scratch as a four-point shape textured with the full-bar
                // bitmap, with repeat turned off.
                graphics.Clear();

                graphics.BeginBitmapFill(mc_bgFull.BitmapData, Matrix.Identity, false);

                graphics.MoveTo(0f, 0f);
                // The top edge stops 10 units short of the bottom edge, which slants the right
                // end: a width of 200 and a percent of 0.5 give a top of 90 and a bottom of 100.
                graphics.LineTo(mc_bgFull.Width * _percent - 10f, 0f);
                graphics.LineTo(mc_bgFull.Width * _percent, mc_bgFull.Height);
                graphics.LineTo(0f, mc_bgFull.Height);

                graphics.EndFill();

                // Alpha follows the fill fraction, so an emptier bar is also fainter, and at 0 the
                // bar is invisible.
                mc_bgCanvas.Alpha = _percent;
            }
        }

        public float DamageBonus
        {
            get { return _damageBonus; }
            set
            {
                if (_damageBonus == value)
                    return;

                _damageBonus = value;
                // Turns the multiplier into a whole percentage: 1.25 gives 25 and shows the label
                // with +25%, while 1.0, anything lower, or anything that rounds to 0 clears the
                // text.
                int percent = (int)GameMath.Round((_damageBonus - 1.0f) * 100.0f);

                if (percent > 0)
                    tf_bonus.Text = string.Format("{0} +{1}%", LocalizationManager.FromStringID("hud.hud_damage_bonus"), percent);
                else
                    tf_bonus.Text = "";
            }
        }
        #endregion

        public HUDComboText()
        {
            mc_bgEmpty = new AssetBase(menuHUD.hud_combo_empty, 0.5f);
            mc_bgEmpty.Name = "mc_bgEmpty";
            mc_bgEmpty.ScaleX = 2f;
            mc_bgEmpty.ScaleY = 2f;
            mc_content.AddChild(mc_bgEmpty);

            // This bar is never added to the display list here; its bitmap is the texture for the
            // drawn fill.
            mc_bgFull = new AssetBase(menuHUD.hud_combo_full, 0.5f);
            mc_bgFull.Name = "mc_bgFull";

            mc_bgCanvas = new Sprite();
            mc_bgCanvas.Name = "mc_bgCanvas";
            // Doubled like the empty bar, so the fill drawn in mc_bgFull's unscaled units shows at
            // the same 2x scale as the empty bar beneath it.
            mc_bgCanvas.ScaleX = 2f;
            mc_bgCanvas.ScaleY = 2f;
            mc_content.AddChild(mc_bgCanvas);

            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.FontName = "BebasNeue";
            tf_label.FontSize = 80;
            tf_label.X = 250f;
            tf_label.Y = 70f;
            tf_label.Width = 300f;
            tf_label.RotationZ = -4f;
            tf_label.TextColor = 0xFFE75Cu;
            tf_label.Align = TextFormatAlign.Left;
            tf_label.Filters = TextColors.BasicShadow;
            tf_label.StringID = "hud.hud_combo";
            mc_content.AddChild(tf_label);

            tf_bonus = new TextBase();
            tf_bonus.Name = "tf_bonus";
            tf_bonus.FontName = "BebasNeue";
            tf_bonus.FontSize = 40;
            tf_bonus.X = 256f;
            tf_bonus.Y = 122f;
            tf_bonus.Width = 280f;
            tf_bonus.RotationZ = -4f;
            tf_bonus.TextColor = 0xFF4242u;
            tf_bonus.Align = TextFormatAlign.Left;
            tf_bonus.Filters = TextColors.BasicShadow;
            mc_content.AddChild(tf_bonus);

            tf_value = new BitmapText();
            tf_value.Name = "tf_value";
            tf_value.FontName = BitmapFont.ComboNormal;
            tf_value.FontSize = 140;
            tf_value.Align = TextFormatAlign.Left;
            tf_value.VAlign = TextFormatVAlign.Bottom;
            tf_value.Y = -90f;

            mc_valueHolder = new Sprite();
            mc_valueHolder.Name = "mc_valueHolder";
            mc_valueHolder.Y = 95f;
            mc_valueHolder.RotationZ = -4f;
            mc_valueHolder.AddChild(tf_value);
            mc_content.AddChild(mc_valueHolder);

            // Turns off pointer hits on the meter and on all of its children.
            MouseEnabled = MouseChildren = false;
        }

        public override void Show()
        {
            base.Show();

            // Each Show resets the content to 200 units left and fully transparent, then tweens it
            // back into place at full opacity.
            mc_content.X = -200f;
            mc_content.Alpha = 0f;
            TweenLite.To(mc_content, 120, new TweenLiteArgs(x: 0f, alpha: 1f));
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
}
