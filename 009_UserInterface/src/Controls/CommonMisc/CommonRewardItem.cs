/*
 * Shows a reward as an icon above a "+"-prefixed amount label. Both child objects are created once
 * in the constructor, and after that only their content changes. The Icon and Amount setters
 * redraw their part straight away. Align is a separate step that the caller must invoke once the
 * content is set.
 */
namespace UserInterface.Controls.CommonMisc
{
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using Assets = UserInterface.Assets.commonIcons;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Aspects;

    public class CommonRewardItem : Sprite
    {
        #region Public properties
        /// <summary>
        /// Every assignment rebuilds the icon bitmap, even when the same URI is assigned again.
        /// </summary>
        public string Icon
        {
            get
            {
                return this.iconUri;
            }
            set
            {
                this.iconUri = value;
                this.RefreshIcon();
            }
        }

        /// <summary>
        /// Every assignment rewrites the label. For example, assigning 0 still produces "+"
        /// followed by the formatted zero.
        /// </summary>
        public int Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
                this.RefreshAmount();
            }
        }

        /// <summary>
        /// Hands out the icon holder so callers can move or style it. The private setter does
        /// nothing.
        /// </summary>
        public Sprite AssestIcon
        {
            get
            {
                return this.mc_icon;
            }

            private set
            {
            }
        }

        public TextBase AssestAmount
        {
            get
            {
                return this.tf_amount;
            }

            private set
            {
            }
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Creates both children before any content exists, so the refresh methods can use them
        /// without null checks. The icon holder sits 15 units down. The text field has a fixed
        /// 200x30 box.
        /// </summary>
        public CommonRewardItem()
        {
            this.mc_icon = new Sprite();
            this.mc_icon.Name = "mc_icon";
            this.mc_icon.Y = 15.0f;
			this.AddChild(this.mc_icon);

            this.tf_amount = new TextBase();
            this.tf_amount.Name = "tf_amount";
			this.tf_amount.Width = 200;
			this.tf_amount.Height = 30;
			this.tf_amount.FontName = "BebasNeue";
			this.tf_amount.FontSize = 50;
			this.tf_amount.TextColor = 0XEAECF6;
			this.tf_amount.UseDefaultShadow = false;
			this.tf_amount.IsUpperCase = false;
			this.tf_amount.Align = TextFormatAlign.Left;
			this.tf_amount.VAlign = TextFormatVAlign.Center;
			// shadow effect
			this.tf_amount.Filters = new Filter[]{new GlowFilter(Color32.FromARGB(0X66000000),6,6,2,false)};
			this.AddChild(this.tf_amount);
        }

        /// <summary>
        /// Reports a fixed 200x200 footprint whatever the icon or text size, so layout code treats
        /// every item alike.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0, 0, 200, 200);
        }
        #endregion

        #region Private functions
        void RefreshAmount()
        {
           // The plus sign is added unconditionally. How the number is formatted is left to
           // TextUtilities.
           this.tf_amount.Text = "+"+TextUtilities.FormatNumber(this.amount,3,2,2);
        }

        void RefreshIcon()
        {
            // Removes the previous bitmap first, so that repeated Icon assignments replace the
            // icon instead of stacking icons.
            this.mc_icon.RemoveAllChildren();

            var imgIcon = new BitmapBase(this.iconUri);
            imgIcon.Width = 100;
            imgIcon.Height = 100;
            imgIcon.Center();
            this.mc_icon.AddChild(imgIcon);
        }
        #endregion

        #region Public functions
        /// <summary>
        /// The setters never re-align, so call this after changing Icon or Amount when the label
        /// must sit beside the icon. The gap passed to the helper is 2.
        /// </summary>
        public void Align()
        {
            PositionUtilities.AlignTextWithIcon(this.tf_amount, this.mc_icon, 2);
        }
        #endregion

        #region Private properties

        private string iconUri;
        private int amount;
        private Sprite mc_icon;
        private TextBase tf_amount;
        #endregion
    }
}
