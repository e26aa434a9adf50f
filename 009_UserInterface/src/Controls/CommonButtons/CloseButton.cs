/*
 * Builds a close button from one bitmap, which is scaled and added to the inherited mc_content
 * container; each constructor chains into the path-and-scale one.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Ixtarex.Engine;
using UserInterface.Assets;
using Ixtarex.Aspects;
using Ixtarex.Util;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
    [FastAccess]
    public class CloseButton : ButtonBase
    {
        [FastAccess]
        private BitmapBase mc_background;

        public BitmapBase AssetBackground
        {
            get { return mc_background; }
        }

        /// <summary>
        /// Defaults to commonButton.button_close at 0.75 scale, so a 100-pixel-wide bitmap shows 75
        /// pixels wide.
        /// </summary>
        public CloseButton()
            : this(commonButton.button_close, 0.75f)
        {
        }

        public CloseButton(float scale)
            : this(commonButton.button_close, scale)
        {
        }

        public CloseButton(string path, float scale)
        {

            mc_background = new BitmapBase(path);
            mc_background.Name = "mc_background";
            // Both axes get the same value, so the bitmap keeps its aspect ratio.
            mc_background.ScaleX = mc_background.ScaleY = scale;
            mc_background.Center(0.5f);
            mc_content.AddChild(mc_background);

            // Sets the touch-end sound to sfx_ui_back.
            SfxTouchEnd = "sfx_ui_back";
        }
    }
}
