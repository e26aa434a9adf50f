/*
 * Builds a shop card in two virtual steps, CreateControl and then CreatePromoAssets, both run by
 * the constructor before the purchase handler is attached, so an override must still create
 * btn_purchase. A shop sets ItemVO and calls RefreshDisplay to copy the VO's title, price and icon
 * into the parts and to show the promotion banner with its remaining time. Touching purchase
 * passes the card to OnItemPurchase, and the hint button opens the item's drop rates on the root's
 * pop-up layer. PlayVFX adds looping effects under the icon holder.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.Tracking;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// A shop offer's card: its name, icon, price and purchase button, with a promotion banner
    /// while the offer's promotion runs. The views that extend it lay the parts out in
    /// CreateControl; RefreshDisplay fills them from the item VO, and the purchase button hands
    /// the card to OnItemPurchase.
    /// </summary>
    public class ShopItemView : Sprite
    {
        #region Declarations

        /// <summary>
        /// Null until ItemVO is set. RefreshDisplay and the hint handler do nothing without it.
        /// </summary>
        protected ShopItemVO _itemVO;

        protected BitmapBase mc_background;
        protected Sprite mc_iconHolder;
        protected ShopItemIcon mc_icon;
        protected Sprite mc_vfxHitArea;
        /// <summary>
        /// Every effect PlayVFX has added, in order. Nothing in this class removes them.
        /// </summary>
        protected List<VFX> list_vfxInstances = new List<VFX>();
        protected WorldDisplay mc_vfxHolder;

        protected ShopPurchaseButton btn_purchase;
        protected IncentivizeButton btn_incentivize;
        protected AdsReplacementButton btn_adsReplacement;
        protected SimpleButton btn_hint;

        protected TextBase tf_name;
        protected TextBase tf_amount;
        protected TextBase tf_limitation;
        protected TextBase tf_remainFreeTimes;
        protected TextBase tf_tapToPreview;

        // The promotion's banner, its label and its count-down.
        protected Sprite mc_promo;
        protected TextBase tf_promo;
        protected BitmapBase mc_timerIcon;
        protected TextBase tf_timer;
        protected TextBase tf_reset;

        /// <summary>
        /// Called with this card when its purchase button is touched.
        /// </summary>
        public Action<ShopItemView> OnItemPurchase { get; set; }

        /// <summary>
        /// Setting it doesn't redraw anything; RefreshDisplay must follow.
        /// </summary>
        public virtual ShopItemVO ItemVO
        {
            get { return _itemVO; }
            set { _itemVO = value; }
        }

        /// <summary>
        /// The purchase button, which a purchase's throbber sits on.
        /// </summary>
        public ShopPurchaseButton AssetPurchaseButton => btn_purchase;

        public string ItemName
        {
            // The value is used as a string ID for the name field, not as display text.
            set { tf_name.StringID = value; }
        }

        public string ItemCurrency
        {
            get { return btn_purchase.CurrencyId; }
            set { btn_purchase.CurrencyId = value; }
        }

        public float ItemCost
        {
            get { return btn_purchase.Cost; }
            set { btn_purchase.Cost = value; }
        }

        /// <summary>
        /// Loads the icon from this path.
        /// </summary>
        public string ItemIcon
        {
            // The load's result is discarded, so the setter returns before the image has arrived.
            set { _ = mc_icon.Load(value); }
        }

        #endregion

        public ShopItemView()
        {
            // Order matters here. btn_purchase exists only after CreateControl, and the promotion
            // banner is added last, so it sits above the card's other parts.
            CreateControl();
            CreatePromoAssets();
            btn_purchase.TouchEnd += PurchaseTouchEndHandler;
        }

        #region create ui

        /// <summary>
        /// Builds the card's parts.
        /// </summary>
        protected virtual void CreateControl()
        {
            mc_background = new BitmapBase(menuShop.shop_frame_01);
            mc_background.Name = "mc_background";
            mc_background.MouseEnabled = false;
            AddChild(mc_background);

            mc_iconHolder = new Sprite();
            mc_iconHolder.Name = "mc_iconHolder";
            AddChild(mc_iconHolder);

            mc_icon = new ShopItemIcon(400, 400);
            mc_icon.Name = "mc_icon";
            mc_iconHolder.AddChild(mc_icon);

            btn_purchase = new ShopPurchaseButton(commonButton.btn_large_orange, 100, 100, 0, 15, 0, 64, 10, 0, 64, true, 0.74f);
            btn_purchase.Name = "btn_purchase";
            AddChild(btn_purchase);

            btn_incentivize = new IncentivizeButton();
            btn_incentivize.Name = "btn_incentivize";
            btn_incentivize.Visible = false;
            AddChild(btn_incentivize);

            btn_adsReplacement = new AdsReplacementButton();
            btn_adsReplacement.Name = "btn_adsReplacement";
            btn_adsReplacement.Visible = false;
            AddChild(btn_adsReplacement);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.Visible = false;
            AddChild(btn_hint);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            AddChild(tf_name);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            AddChild(tf_amount);

            tf_limitation = new TextBase();
            tf_limitation.Name = "tf_limitation";
            AddChild(tf_limitation);

            tf_remainFreeTimes = new TextBase();
            tf_remainFreeTimes.Name = "tf_remainFreeTimes";
            AddChild(tf_remainFreeTimes);

            tf_tapToPreview = new TextBase();
            tf_tapToPreview.Name = "tf_tapToPreview";
            tf_tapToPreview.Visible = false;
            AddChild(tf_tapToPreview);

            // The hint button starts hidden; views that extend the card decide when to show it.
            btn_hint.TouchEnd += HelpTouchEndHandler;
        }

        /// <summary>
        /// Builds the promotion's banner (hidden until an offer with a running promotion shows).
        /// </summary>
        protected virtual void CreatePromoAssets()
        {
            mc_promo = new Sprite();
            mc_promo.Name = "mc_promo";
            // Hidden until RefreshDisplay finds a running promotion.
            mc_promo.Visible = false;
            AddChild(mc_promo);

            BitmapBase promoBg = new BitmapBase(menuShop.shop_promo_banner);
            promoBg.Name = "promoBg";
            mc_promo.AddChild(promoBg);

            tf_promo = new TextBase();
            tf_promo.Name = "tf_promo";
            tf_promo.FontName = "BebasNeue";
            tf_promo.FontSize = 50;
            tf_promo.TextColor = 0xEAECF6u;
            mc_promo.AddChild(tf_promo);

            mc_timerIcon = new BitmapBase(commonIcons.icon_free_reward_timer);
            mc_timerIcon.Name = "mc_timerIcon";
            mc_promo.AddChild(mc_timerIcon);

            tf_timer = new TextBase();
            tf_timer.Name = "tf_timer";
            tf_timer.FontName = "Roboto";
            tf_timer.FontSize = 30;
            tf_timer.TextColor = 0xEAECF6u;
            mc_promo.AddChild(tf_timer);

            tf_reset = new TextBase();
            tf_reset.Name = "tf_reset";
            tf_reset.FontName = "Roboto";
            tf_reset.FontSize = 30;
            tf_reset.TextColor = 0xEAECF6u;
            mc_promo.AddChild(tf_reset);
        }

        #endregion

        #region UI update

        /// <summary>
        /// Shows the item VO: its name, currency and cost, icon, and the promotion's banner with
        /// the time left while its promotion runs. Without a VO the card keeps what it showed.
        /// </summary>
        public virtual void RefreshDisplay(RootManager root)
        {
            if (_itemVO == null)
            {
                return;
            }

            ItemName = _itemVO.ItemTitle;
            ItemCurrency = _itemVO.Currency;
            // In-app purchases show the store's price text as it comes, encoded for the font.
            // Other items show the numeric Cost in the item's currency.
            if (_itemVO.IsIAP)
            {
                btn_purchase.CostAsset.Text = LocalizationManager.ApplyFontAsLengthEncode(_itemVO.DisplayPrice);
            }
            else
            {
                ItemCost = _itemVO.Cost;
            }
            // A downloaded icon path wins. Otherwise the path is built from the loaded assets
            // folder, the icon's prefix and the VO's icon name.
            ItemIcon = _itemVO.DownloadedIcon ?? "./Menus/assets/png/_loaded/" + mc_icon.PrefixPath + _itemVO.Icon;

            DateTime now = DateTime.UtcNow;
            // A promotion runs only while its end date is later than now in UTC. A missing date or
            // a past one hides the banner.
            bool promo = _itemVO.PromotionEndDate.HasValue && _itemVO.PromotionEndDate.Value > now;
            mc_promo.Visible = promo;
            mc_timerIcon.Visible = promo;
            tf_timer.Visible = promo;
            // The time left is passed in milliseconds: an end 90 minutes ahead gives 5,400,000.
            // With no promotion the text is cleared.
            tf_timer.Text = promo ? TextUtilities.FormatTime((_itemVO.PromotionEndDate.Value - now).TotalMilliseconds) : "";
            btn_purchase.ShowPromoGlow = promo;
        }

        /// <summary>
        /// Plays a looping effect (an outfit's preview) in the icon's place and keeps it, with the
        /// hit area that covers it.
        /// </summary>
        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager)
        {
            // Without a VFX manager nothing is added, not even the holder.
            if (vfxManager == null)
            {
                return;
            }
            // The holder is made once, on the first call, and every later effect joins it.
            if (mc_vfxHolder == null)
            {
                mc_vfxHolder = new WorldDisplay();
                mc_vfxHolder.Name = "mc_vfxHolder";
                mc_iconHolder.AddChild(mc_vfxHolder);
            }
            VFX instance = vfxManager.GetInstance(filename);
            instance.Name = "mc_instance";
            instance.UniformScale = scale;
            instance.Loop = true;
            instance.X = posX;
            instance.Y = posY;
            instance.RotationX = rotationX;
            instance.RotationY = rotationY;
            mc_vfxHolder.AddChild(instance);
            list_vfxInstances.Add(instance);

            // The hit area is also made once. It is added to the icon holder after the effect
            // holder, so it sits over the effects.
            if (mc_vfxHitArea == null)
            {
                mc_vfxHitArea = new Sprite();
                mc_vfxHitArea.Name = "mc_vfxHitArea";
                mc_iconHolder.AddChild(mc_vfxHitArea);
            }
        }

        #endregion

        #region Event handlers

        private void PurchaseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The card passes itself, so one handler can serve many cards.
            OnItemPurchase?.Invoke(this);
        }

        /// <summary>
        /// Shows the drop rates of the offer (a gacha's hint button).
        /// </summary>
        protected void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The root is found by name on the stage. A card that isn't on the stage gets no root,
            // and the touch does nothing.
            RootManager root = Stage?.GetChildByName(Global.RootName) as RootManager;
            if (root == null || _itemVO == null)
            {
                return;
            }
            root.GetBridge<TrackingBridge>().LootsHintsOpened();
            // A new drop rates view is made on each touch. It is added to the pop-up layer before
            // its data is loaded for this item's ID.
            GachaDropRates dropRates = new GachaDropRates();
            dropRates.Name = "ui_dropRates";
            root.LayerPopUps.AddChild(dropRates);
            dropRates.LoadData(_itemVO.ID);
            dropRates.Show();
        }

        #endregion
    }
}
