/*
 * A two-state button that shows one of two images, either the normal background or the selected
 * one, never both. The selected state is read straight from the selected image's visibility. The
 * click area is fixed from the background's bounds when the button is built.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
    public class CommonToggleButton : ButtonBase
    {
        AssetBase mc_background;
        AssetBase mc_selected;

        public bool IsSelected
        {
            get
            {
                return mc_selected.Visible;
            }
            set
            {
                // Setting the same value again returns early, so the text colour and the images
                // are left as they are.
                if (mc_selected.Visible == value)
                    return;
                
                Textfield.TextColor = value ? 0xeaecf6 : (uint)0x73a5da;

                mc_selected.Visible = value;
                mc_background.Visible = !value;
            }
        }

        public CommonToggleButton(string normalImgPath, string selectedImgPath)
           : base()
        {
            mc_background = new AssetBase(normalImgPath);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            mc_selected = new AssetBase(selectedImgPath);
            mc_selected.Name = "mc_selectedIcon";
            mc_selected.Visible = false;
            mc_content.AddChild(mc_selected);

            HitRect = mc_background.GetBounds(this);
        }
    }
}
