/*
 * Tab-style button made of two stacked bitmaps, a normal background and a selected image, with
 * only one of them visible once selected state is set. The constructor loads both images, using
 * shared tab art when a path is null. It places them in the inherited content container, styles
 * the inherited label and raises that label above them. IsSelected is the single switch: it swaps
 * the bitmaps, label colour, shadow and mouse input together, and reads its state back from the
 * selected bitmap's visibility.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Controls.CommonButton
{
    public class CommonTabButton : ButtonBase
    {
        /// <summary>
        /// There is no separate field for this state: it is the visibility of AssetSelected, so
        /// setting that bitmap's Visible directly changes what IsSelected reports without applying
        /// the matching styling.
        /// </summary>
        public bool IsSelected
        {
            get => AssetSelected.Visible;
            set
            {
                if (AssetSelected.Visible == value)
                {
                    return;
                }

                // A selected tab stops taking mouse input, so it cannot be clicked again until it
                // is deselected.
                MouseEnabled = !value;
                Textfield.TextColor = value ? 0xEAECF6u : 0xA1BFFEu;
                AssetSelected.Visible = value;
                AssetBackground.Visible = !value;
                Textfield.Filters = new Filter[0];
                Textfield.Filters = value ? TextColors.LightBlueShadow : TextColors.BasicShadow;
            }
        }

        private BitmapBase mc_background;
        public BitmapBase AssetBackground { get { return mc_background; } set { mc_background = value; } }

        private BitmapBase mc_selected;
        public BitmapBase AssetSelected { get { return mc_selected; } set { mc_selected = value; } }

        public CommonTabButton()
            : this(null, null)
        { }

        public CommonTabButton(string normalImgPath, string selectedImgPath)
        {
            #region Background

            if (normalImgPath == null)
            {
                normalImgPath = Assets.commonMisc.tab_normal;
            }
            AssetBackground = new BitmapBase(normalImgPath);
            AssetBackground.Name = "mc_background";
            AssetBackground.X = 16;
            mc_content.AddChild(AssetBackground);

            #endregion

            #region Selected

            if (selectedImgPath == null)
            {
                selectedImgPath = Assets.commonMisc.tab_selected;
            }
            AssetSelected = new BitmapBase(selectedImgPath);
            AssetSelected.Name = "mc_selectedIcon";
            AssetSelected.X = -2;
            AssetSelected.Y = -30;
            AssetSelected.Visible = false;
            mc_content.AddChild(AssetSelected);

            #endregion
            #region Textfield

            Textfield.Name = "tf_label";
            // The label spans the selected image's width and sits at half the background's height.
            Textfield.Width = AssetSelected.Width;
            Textfield.Y = AssetBackground.Height * 0.5f;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 40;
            Textfield.TextColor = 0xA1BFFEu;
            Textfield.Filters = new Filter[]{
            new GlowFilter(Color32.FromARGB(0x66000000u), 6, 6, 2, false)};
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;

            #endregion

            // Moving the label to the last child index draws it above both bitmaps added earlier.
            mc_content.SetChildIndex(Textfield, mc_content.Children.Length - 1);

            AnimationEnabled = true;
            // The selected bitmap is already hidden here, so this call hits the early return and
            // the colour and glow filter set above stay in place.
            IsSelected = false;
        }

        /// <summary>
        /// The bounds start at the selected image's offset (-2, -30), so the raised selected art is
        /// included, and they have a fixed width of 300 whatever the background's size.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(AssetSelected.X, AssetSelected.Y, 300, AssetSelected.Height);
        }
    }
}
