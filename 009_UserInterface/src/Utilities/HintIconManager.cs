/*
 * Adds, places and toggles a keyboard hint inside the sprite's child named "mc_content". The hint
 * is a bitmap plus a centred text field, and each piece is found again by its child name.
 * AddHintIcon creates a piece only when no child with that name exists yet, so repeated calls
 * reuse and move the same pieces. ShowHint later flips the visibility of both pieces by the same
 * names, so it changes nothing until AddHintIcon has added them.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Utilities
{
    public static class HintIconManager
    {
        public static void ShowHint(this Sprite obj, bool isShowHint)
        {
            if (obj == null) return;
            var hintContainer = (DisplayObjectContainer)(ContentContainer)obj.GetChildByName("mc_content");

            var bmp = hintContainer.GetChildByName("mc_keyboardHintForeground") as BitmapBase;
            var hintTxt = hintContainer.GetChildByName("tf_keyboardHint") as TextBase;

            // Visibility changes only when both pieces are found, so a half-built hint keeps its
            // current state.
            if (hintTxt != null && bmp != null)
            {
                hintTxt.Visible = isShowHint;
                bmp.Visible = isShowHint;
            }
        }

        public static BitmapBase AddHintIcon(this Sprite obj, float X, float Y, float scaleX, float scaleY, string hintTxt = null, bool isShow = true)
        {
            if (obj == null) return null;
            var hintContainer = (ContentContainer)obj.GetChildByName("mc_content");

            var bmp = hintContainer.GetChildByName("mc_keyboardHintForeground") as BitmapBase;
            // Lookup by name keeps repeated calls from stacking bitmaps: a second call finds the
            // existing one and only moves and rescales it.
            if (bmp == null)
            {
                bmp = new BitmapBase(menuHUD.hud_potion_background)
                {
                    Name = "mc_keyboardHintForeground",
                };
                hintContainer.AddChild(bmp);
            }

            bmp.X = X;
            bmp.Y = Y;
            bmp.ScaleX = scaleX;
            bmp.ScaleY = scaleY;

            var hintTextField = hintContainer.GetChildByName("tf_keyboardHint") as TextBase;
            // The text field's width, alignment and position are set only when it is created, so
            // later calls that move the bitmap leave the text where it was first placed; a bitmap
            // 40 high created at Y 100 puts the text at Y 120.
            if (hintTextField == null)
            {
                hintTextField = new TextBase()
                {
                    Name = "tf_keyboardHint",
                    FontName = "BebasNeue",
                    FontSize = 30
                };
                hintContainer.AddChild(hintTextField);
                hintTextField.Width = bmp.Width;
                hintTextField.Align = TextFormatAlign.Center;

                hintTextField.X = X;
                hintTextField.Y = Y + (bmp.Height / 2);
            }

            // A null hint text keeps isShow as passed, while an empty one hides both pieces
            // regardless of isShow.
            hintTextField.StringID = hintTxt;
            if (hintTxt == "")
            {
                isShow = false;
            }

            bmp.Visible = isShow;
            hintTextField.Visible = isShow;

            return bmp;
        }
    }
}
