/*
 * Builds a reward line showing a currency icon beside a multiline description. Both children are
 * created and placed in the constructor, and the two properties forward straight to them
 * afterwards.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActionResult.Controls
{
    internal class MobaRewardDescriptionItem : Sprite
    {
        #region Fields

        private CurrencyIcon mc_currencyIcon;

        private TextBase tf_desc;

        #endregion
        #region Properties

        public string CurrencyIcon
        {
            get
            {
                return this.mc_currencyIcon.Currency;
            }
            set
            {
                this.mc_currencyIcon.Currency = value;
            }
        }

        /// <summary>
        /// The getter and setter act on different things. The setter stores a string ID on the text
        /// field, while the getter returns the text the field currently shows, so reading back may
        /// not give the value that was assigned.
        /// </summary>
        public string Description
        {
            get
            {
                return this.tf_desc.Text;
            }
            set
            {
                this.tf_desc.StringID = value;
            }
        }

        #endregion
        public MobaRewardDescriptionItem()
        {
            this.tf_desc = new TextBase();
            this.tf_desc.Name = "tf_desc";
            // The text starts at x 125 (130 − 5), to the right of the icon's 168-pixel-wide box,
            // and is raised 10 pixels.
            this.tf_desc.X = 130f - 5f;
            this.tf_desc.Y = 0f - 10f;
            this.tf_desc.Width = 800f;
            this.tf_desc.FontName = "Roboto";
            this.tf_desc.FontSize = 35;
            this.tf_desc.TextColor = 15396086u;
            this.tf_desc.Align = TextFormatAlign.Left;
            this.tf_desc.AntiSpillType = AntiSpillType.Shrink;
            this.tf_desc.Multiline = true;
            this.tf_desc.UseDefaultShadow = false;
            // The text is added before the icon, so the icon draws above the text wherever the two
            // overlap.
            base.AddChild(this.tf_desc);
            this.mc_currencyIcon = new CurrencyIcon();
            this.mc_currencyIcon.Name = "mc_currencyIcon";
            this.mc_currencyIcon.Bounds = new Rectangle(0f, 0f, 168f, 168f);
            // 120 − 169 gives −49 on both axes, so the icon's top-left corner lies above and left
            // of this sprite's origin.
            this.mc_currencyIcon.X = 120f - 169f;
            this.mc_currencyIcon.Y = 120f - 169f;
            base.AddChild(this.mc_currencyIcon);
        }
    }
}
