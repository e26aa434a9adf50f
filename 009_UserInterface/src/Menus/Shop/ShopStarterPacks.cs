/*
 * Shows a popup listing at most two starter packs side by side, with a title, a description and a
 * close button. Init builds the children and fetches the shop bridge. Handlers are attached only
 * while the popup has focus. On focus-in and on each CRM refresh event, the bridge is refreshed
 * and the list count is reset to the smaller of the pack count and 2. The list then creates
 * ShopStarterPackItem views and fills each from the bridge by index. The close button and the back
 * key both play a sound and pop the menu stack.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using System;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Menus.Shop.Data;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop
{
    public class ShopStarterPacks : PopUpMenu
    {
        ShopBridge _shopBridge;

        TextBase tf_title;
        TextBase tf_desc;
        ListBase list_items;
        SimpleButton btn_close;

        #region PopUpMenu Overrides
        /// <summary>
        /// Sets the name, blocker alpha and view identifiers before Init builds any content.
        /// </summary>
        public ShopStarterPacks()
        {
            Name = "menu_starterPacks";

            BlockerAlpha = 0.9f;
            ViewId = "menu_starterPack";
            Mockup = "dh6_img_packs01.png";
        }

        /// <summary>
        ///  Creates instances of UI Menu's Components and set their properties.
        ///  They are then added to the parent as a children.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // A width of Global.Master.Width minus 500 leaves a 250-unit margin on each side,
            // matching X = 250.
            tf_title = new TextBase()
            {
                Name = "tf_title",
                X = 250,
                Y = 115,
                Width = Global.Master.Width - 250 * 2,
                FontName = "BebasNeue",
                FontSize = 100,
                TextColor = 0xEAECF6u,
                Filters = TextColors.LightBlueShadowLarge
            };

            // The title text id comes from the CRM starter-pack tier, falling back to the default
            // id when that lookup returns null.
            tf_title.StringID = Stage.World.CRM.GetUserComponent<GameCrmComponent>().GetStarterPackTierLocId() ?? "menu.main_popup_starter_packs_title";

            mc_content.AddChild(tf_title);

            tf_desc = new TextBase()
            {
                Name = "tf_desc",
                X = 250,
                Y = 195,
                Width = Global.Master.Width - 250 * 2,
                FontName = "Roboto",
                FontSize = 35,
                TextColor = 0x9698F4u,
                StringID = "menu.main_popup_starter_packs_each_package_once"
            };

            mc_content.AddChild(tf_desc);

            btn_close = new SimpleButton(commonButton.button_close)
            {
                Name = "btn_close",
                X = 1886,
                Y = 48,
                SfxTouchEnd = ""
            };

            mc_content.AddChild(btn_close);

            list_items = new ListBase()
            {
                Name = "list_items",
                X = 65,
                Y = 260,
                CreateItemFunction = StarterPackItemCreateHandler,
            };

            mc_content.AddChild(list_items);

            // Fetched last in Init; the focus-in and CRM handlers both read the pack data through
            // this bridge.
            _shopBridge = Root.GetBridge<ShopBridge>();
        }
        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Attached on focus-in and detached in UnregisterFocusedListeners, so list, close and
            // CRM events are handled only while the popup has focus.
            list_items.ItemData += ItemsItemDataHandler;

            btn_close.TouchEnd += CloseTouchEndHandler;

            Root.GlobalEventDispatcher.OnCrmRefreshed += OnCrmRefreshedHandler;
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_items.ItemData -= ItemsItemDataHandler;

            btn_close.TouchEnd -= CloseTouchEndHandler;

            Root.GlobalEventDispatcher.OnCrmRefreshed -= OnCrmRefreshedHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
			}
            // Refreshing before the count is read keeps the count current. With 3 packs ItemCount
            // becomes 2, and with 0 the list is empty.
            _shopBridge.Refresh();

            list_items.ItemCount = Math.Min(_shopBridge.GetStarterPackItems().Count, 2);
        }
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// A CRM refresh can change the available packs, so it repeats the same refresh and recount
        /// as focus-in.
        /// </summary>
        private void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
        {
            _shopBridge.Refresh();
            list_items.ItemCount = Math.Min(_shopBridge.GetStarterPackItems().Count, 2);
        }
        #endregion


        /// <summary>
        /// Items are spaced 980 units apart horizontally: index 0 sits at X 0 and index 1 at X 980,
        /// which is 1045 on screen given the list's X of 65.
        /// </summary>
        private DisplayObject StarterPackItemCreateHandler(int itemIndex, object[] args)
        {
            var itemView = new ShopStarterPackItem()
            {
                Name = "item_" + itemIndex,
                X = itemIndex * 980
            };


            return itemView;
        }

        /// <summary>
        /// The row index is passed straight to the bridge; ItemCount was capped at the bridge's
        /// pack count when it was set.
        /// </summary>
        private void ItemsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var itemView = e.DisplayItem as ShopStarterPackItem;
            itemView.ItemIndex = e.ItemIndex;
            itemView.ItemVO = _shopBridge.GetStarterPackItem(e.ItemIndex);
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");

            MenuStack.Pop();
        }

        /// <summary>
        /// The back key follows the same path as the close button, including the sound.
        /// </summary>
        public override void OnBackKeyPress()
        {
            CloseTouchEndHandler(null, null);
        }
    }
}
