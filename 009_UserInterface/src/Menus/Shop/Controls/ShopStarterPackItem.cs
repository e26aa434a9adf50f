using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// A starter pack's card in the starter packs' popup: it shows the pack as soon as it is
    /// given, and its purchase button buys the pack through the shop's bridge.
    /// </summary>
    public class ShopStarterPackItem : ShopItemView
    {
        /// <summary>
        /// The pack's place in the bridge's starter packs.
        /// </summary>
        public int ItemIndex { get; set; }

        public override ShopItemVO ItemVO
        {
            get { return base.ItemVO; }
            set
            {
                base.ItemVO = value;
                RefreshDisplay(Stage?.GetChildByName(Global.RootName) as RootManager);
            }
        }

        public ShopStarterPackItem()
        {
            OnItemPurchase = PurchaseHandler;
        }

        private void PurchaseHandler(ShopItemView item)
        {
            RootManager root = Stage?.GetChildByName(Global.RootName) as RootManager;
            if (root == null || ItemVO == null)
            {
                return;
            }
            root.GetBridge<ShopBridge>().PurchaseItem(ItemVO, null);
        }
    }
}
