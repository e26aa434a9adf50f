using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// One entry of a bundle's card: its frame, the bonus it adds, and a separator below it
    /// unless it is the last entry; the first entry is the highlighted one.
    /// </summary>
    public class ShopBundleSubItemView : Sprite
    {
        private ShopBundleItemVO _bundleItemVO;

        private BitmapBase mc_frame;
        private BitmapBase mc_glow;
        private BitmapBase mc_separator;
        private TextBase tf_bonus;

        /// <summary>
        /// The offer whose bundle holds this entry.
        /// </summary>
        public ShopItemVO ParentItemVO { get; set; }

        /// <summary>
        /// The card that lists this entry.
        /// </summary>
        public ShopBundleItemView ParentBundleItemView { get; set; }

        public ShopBundleItemVO BundleItemVO
        {
            get { return _bundleItemVO; }
            set
            {
                _bundleItemVO = value;
                tf_bonus.Visible = value != null && value.BonusAmount.HasValue;
                tf_bonus.Text = tf_bonus.Visible ? "+" + value.BonusAmount.Value : "";
            }
        }

        public bool IsFirstItem
        {
            set { mc_glow.Visible = value; }
        }

        public bool IsLastItem
        {
            set { mc_separator.Visible = !value; }
        }

        public ShopBundleSubItemView()
        {
            mc_glow = new BitmapBase(menuShop.shop_item_glow);
            mc_glow.Name = "mc_glow";
            mc_glow.Visible = false;
            AddChild(mc_glow);

            mc_frame = new BitmapBase(menuShop.shop_bundle_itemFrame);
            mc_frame.Name = "mc_frame";
            AddChild(mc_frame);

            mc_separator = new BitmapBase(menuShop.shop_bundle_separator);
            mc_separator.Name = "mc_separator";
            AddChild(mc_separator);

            tf_bonus = new TextBase();
            tf_bonus.Name = "tf_bonus";
            tf_bonus.FontName = "BebasNeue";
            tf_bonus.FontSize = 40;
            tf_bonus.TextColor = 0xEAECF6u;
            tf_bonus.Visible = false;
            AddChild(tf_bonus);
        }
    }
}
