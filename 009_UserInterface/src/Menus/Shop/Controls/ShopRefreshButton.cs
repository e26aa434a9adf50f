/*
 * A purchase button for refreshing the shop, which adds a refresh icon inside the button's content
 * and fixes its background at 340 by 100. The icon is exposed through a property so other code can
 * replace it, and touches play a confirm sound.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopRefreshButton : PurchaseButton, IFastAccess
    {
        [FastAccess]
        private BitmapBase mc_icon;

        [FastAccess]
        public BitmapBase RefreshIconAsset
        {
            get { return this.mc_icon; }
            set { this.mc_icon = value; }
        }

        /// <summary>
        /// The background size is set after the base constructor runs, so it replaces whatever size
        /// the base gave it.
        /// </summary>
        public ShopRefreshButton()
            : base(commonButton.btn_large, 80, 80, 155, 12.0f, 240.0f, 48.0f, 10)
        {
            this.Name = "btn_refresh";
            this.mc_icon = new BitmapBase(menuAsyncPvp.pvp_icon_refresh);
            this.mc_icon.Name = "mc_refreshIcon";
            this.mc_icon.X = 50;
            this.mc_icon.Y = 20;
            this.mc_content.AddChild(this.mc_icon);

            this.mc_background.Width = 340;
            this.mc_background.Height = 100;

            SfxTouchEnd = "sfx_ui_confirm";
        }
    }
}
