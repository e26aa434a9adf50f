/*
 * Builds and refreshes one shop entry for a bundle: a framed card with an icon or outfit VFX
 * preview, a vertical scrolling list of the bundle's contents, a purchase button and, for some
 * items, ad buttons, disclaimers and help buttons. CreateControl places every child at fixed
 * coordinates and wires events once. RefreshDisplay runs after the base refresh and picks
 * visibility, icon placement, promo state and list size from the item's ID and Type. The list's
 * ItemData event goes to ItemDataHandler, which binds each row to the bundle entry at its index.
 * OnRemoved detaches the hint button handlers when the view leaves the stage.
 */
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Shop;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.Tracking;
using UserInterface.Config;
using UserInterface.Components;
using System.Collections.Generic;
using System;
using Ixtarex.Aspects;

#pragma warning disable 108,114

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Bundle variant of ShopItemView; most fields it uses (mc_background, btn_purchase, tf_name
    /// and others) are inherited and created here rather than in the base.
    /// </summary>
    public class ShopBundleItemView : ShopItemView
    {
        #region Declarations

        //Visuals
        private UserInterface.Components.TextBase tf_adsGachaDisclaimer;
        
        //Visuals
        protected UserInterface.Components.ScrollableListBase list_items;

        //Visuals
        private UserInterface.Components.TextBase tf_asReplacementGachaDisclaimer;

        /// <summary>
        /// Help button for the two ads-replacement gacha IDs only; it sits at the same spot as
        /// btn_hint and opens the drop-rates popup.
        /// </summary>
        private SimpleButton btn_adsReplacement_hint;
        
        /// <summary>
        /// Fixed card size returned by UpdateLocalBounds, so layout does not depend on the measured
        /// size of the children.
        /// </summary>
        public Rectangle BoundsRect { get; set; }
        
        #endregion
        
        #region Init
        public ShopBundleItemView()
        {
            
        }
        
        
        #region create ui

        /// <summary>
        /// AddChild order sets stacking: the background is added first and lies at the bottom, and
        /// the hint buttons are added late so they draw above the text fields.
        /// </summary>
        protected override void CreateControl()
        {
            mc_background = new BitmapBase(menuShop.shop_frame_02);
            // The frame takes no touches, so it does not absorb taps meant for the icon or list
            // behind the card's controls.
            mc_background.MouseEnabled = false;
            mc_background.MouseChildren = false;
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_iconHolder = new Sprite();
            mc_iconHolder.Name = "mc_iconHolder";
            mc_iconHolder.X = 240;
            mc_iconHolder.Y = 480;
            AddChild(mc_iconHolder);

            // A 541 by 541 icon stretched with EXACT_FIT, placed inside mc_iconHolder so
            // RefreshDisplay can move the holder without touching the icon.
            mc_icon = new ShopItemIcon(541,541);
            mc_icon.Name = "mc_icon";
            mc_icon.ScaleMode = ImageLoader.ScaleModes.EXACT_FIT;
            mc_iconHolder.AddChild(mc_icon);
			
            
            // These rects only set the first layout; every branch in RefreshDisplay replaces the
            // list bounds and adds a new mask.
            var itemRect = new Rectangle(0, 0, 338, 490);
            var maskRect = new Rectangle(0, 24, 538, 505);
            list_items = new UserInterface.Components.ScrollableListBase(
                ListStrategies.VERTICAL, typeof(ShopBundleSubItemView),
                itemRect, null, 1, 1, -20, 0,
                false, 0.1f, 0.1f, 0.75f, 20.0f);
            list_items.Name = "list_items";
            list_items.X = 527;
            list_items.Y = 375;
            // Rows come from ShopBundleSubItemCreationHandler, so each row is the default item
            // cast to ShopBundleSubItemView.
            list_items.CreateItemFunction = ShopBundleSubItemCreationHandler;
            list_items.AddMask(maskRect);
            AddChild(list_items);

			
            tf_adsGachaDisclaimer = new TextBase();
            tf_adsGachaDisclaimer.Name = "tf_adsGachaDisclaimer";
            tf_adsGachaDisclaimer.X = 547;
            tf_adsGachaDisclaimer.Y = 205;
            tf_adsGachaDisclaimer.Width = 350;
            tf_adsGachaDisclaimer.Height = 205;
            tf_adsGachaDisclaimer.FontName = "Roboto";
            tf_adsGachaDisclaimer.FontSize = 35;
            tf_adsGachaDisclaimer.TextColor = 0xEAECF6;
            tf_adsGachaDisclaimer.Multiline = true;
            tf_adsGachaDisclaimer.StringID = "menu.shop_ads_gacha_disclaimer";
            tf_adsGachaDisclaimer.Visible = false;
            AddChild(tf_adsGachaDisclaimer);

            btn_purchase = new ShopPurchaseButton(commonButton.btn_large_orange, 100, 100, 0, 15, 0, 64, 10, 0, 64, true, 0.74f);
            btn_purchase.Name = "btn_purchase";
            btn_purchase.X = 10;
            btn_purchase.Y = 738;
            AddChild(btn_purchase);

            // The purchase, incentivize and ads-replacement buttons share position (10, 738); the
            // last two start hidden, so the purchase button is the one shown at first.
            btn_incentivize = new IncentivizeButton();
            btn_incentivize.Name = "btn_incentivize";
            btn_incentivize.X = 10;
            btn_incentivize.Y = 738;
            btn_incentivize.LabelID = "menu.common_incentivize_watch_ad";
            btn_incentivize.Visible = false;
            AddChild(btn_incentivize);

            btn_adsReplacement = new AdsReplacementButton();
            btn_adsReplacement.Name = "btn_adsReplacement";
            btn_adsReplacement.X = 10;
            btn_adsReplacement.Y = 738;

            btn_adsReplacement.GetYAdsReplacementButton = 25;
            btn_adsReplacement.Textfield.TextColor = 0xEAECF6;
            btn_adsReplacement.LabelID = "china.shop_iv_ads_replacement_btn";
            btn_adsReplacement.Visible = false;
            AddChild(btn_adsReplacement);
            
            tf_remainFreeTimes = new TextBase();
            tf_remainFreeTimes.Name = "tf_remainFreeTimes";
            tf_remainFreeTimes.Width = 500;
            tf_remainFreeTimes.X = 20;
            tf_remainFreeTimes.Y = 703;
            tf_remainFreeTimes.FontName = "Roboto";
            tf_remainFreeTimes.FontSize = 30;
            tf_remainFreeTimes.TextColor = 0xEAECF6;
            tf_remainFreeTimes.IsUpperCase = false;
			tf_remainFreeTimes.Visible = true;
            AddChild(tf_remainFreeTimes);
			
            tf_asReplacementGachaDisclaimer = new TextBase();
            tf_asReplacementGachaDisclaimer.Name = "tf_AdsReplacementGachaDisclaimer";
            tf_asReplacementGachaDisclaimer.X = 547;
            tf_asReplacementGachaDisclaimer.Y = 205;
            tf_asReplacementGachaDisclaimer.Width = 350;
            tf_asReplacementGachaDisclaimer.Height = 205;
            tf_asReplacementGachaDisclaimer.FontName = "Roboto";
            tf_asReplacementGachaDisclaimer.FontSize = 35;
            tf_asReplacementGachaDisclaimer.TextColor = 0xEAECF6;
            tf_asReplacementGachaDisclaimer.Multiline = true;
            tf_asReplacementGachaDisclaimer.StringID = "china.shop_iv_ads_replacement_gacha_disclaimer";
            tf_asReplacementGachaDisclaimer.Visible = false;
            AddChild(tf_asReplacementGachaDisclaimer);
			
			btn_adsReplacement_hint = new SimpleButton(commonButton.button_help, true);
            btn_adsReplacement_hint.Name = "btn_hint_ivads";
            btn_adsReplacement_hint.X = 845;
            btn_adsReplacement_hint.Y = 80; 
            btn_adsReplacement_hint.Visible = false;
            AddChild(btn_adsReplacement_hint);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 50;
            tf_amount.Y = 665;
            tf_amount.Width = 460;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 80;
            tf_amount.TextColor = 0xEAECF6;
            tf_amount.UseDefaultShadow = false;
            AddChild(tf_amount);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 45;
            tf_name.Y = 90;
            // Leaves a 45-pixel margin on each side of the name; RefreshDisplay takes another 90
            // off when btn_hint is shown, e.g. a 930-wide frame gives 840, or 750 beside the hint.
            tf_name.Width = mc_background.Width - 90;
            tf_name.FontName = "BebasNeue";
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xA1BFFE;
            tf_name.UseDefaultShadow = false;
            AddChild(tf_name);

            tf_limitation = new TextBase();
            tf_limitation.Name = "tf_limitation";
            tf_limitation.X = 45;
            tf_limitation.Y = 700;
            tf_limitation.Width = mc_background.Width * 0.5f;
            tf_limitation.FontName = "Roboto";
            tf_limitation.FontSize = 30;
            tf_limitation.TextColor = 0xEAECF6;
            tf_limitation.Text = "";
            tf_limitation.UseDefaultShadow = false;
            AddChild(tf_limitation);

            tf_tapToPreview = new TextBase();
            tf_tapToPreview.Name = "tf_tapToPreview";
            tf_tapToPreview.X = 45;
            tf_tapToPreview.Y = 610;
            tf_tapToPreview.Width = mc_background.Width * 0.5f;
            tf_tapToPreview.FontName = "BebasNeue";
            tf_tapToPreview.FontSize = 50;
            tf_tapToPreview.Text = "";
            tf_tapToPreview.UseDefaultShadow = false;
            tf_tapToPreview.Visible = false;
			tf_tapToPreview.StringID = "outfits.shopmessage_tap_to_preview";
            AddChild(tf_tapToPreview);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 845;
            btn_hint.Y = 80;
            btn_hint.Visible = false;
            AddChild(btn_hint);

            BoundsRect = new Rectangle(0, 0, 930, 948); 

            // Event wiring is done once here; OnRemoved undoes the two TouchEnd subscriptions.
            RemovedFromStage += OnRemoved;
            list_items.ItemData += ItemDataHandler;
            btn_hint.TouchEnd += HelpTouchEndHandler;
            btn_adsReplacement_hint.TouchEnd += HelpAdsReplacementTouchEndHandler;
        }
        #endregion

        /// <summary>
        /// Detaches both help handlers; the ads-replacement hint is null-checked before its handler
        /// is removed.
        /// </summary>
        protected virtual void OnRemoved(object sender, EventArgs e)
        {
            btn_hint.TouchEnd -= HelpTouchEndHandler;
            if (btn_adsReplacement_hint != null)
            {
                btn_adsReplacement_hint.TouchEnd -= HelpAdsReplacementTouchEndHandler;
            }
        }

        /// <summary>
        /// After the base builds the promo banner, its background scale is reset to 1, the promo
        /// text is centered in 400 pixels and the timer is moved right to x 500.
        /// </summary>
        protected override void CreatePromoAssets()
        {
            base.CreatePromoAssets();

            mc_promo.GetChildByName("promoBg").ScaleX = 1;
            tf_promo.Align = TextFormatAlign.CENTER;
            tf_promo.Width = 400;

            //extend timer location
            tf_timer.X = 500;
        }

        /// <summary>
        /// If the default factory yields anything other than ShopBundleSubItemView, the "as" cast
        /// makes the result null.
        /// </summary>
        protected virtual DisplayObject ShopBundleSubItemCreationHandler(int itemIndex, object[] args)
        {
            DisplayObject listItem = list_items.DefaultCreateItemFunction(itemIndex, args);
            return listItem as ShopBundleSubItemView;
        }

        #endregion

        #region UI update

        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }


        public override void RefreshDisplay(RootManager root)
        {
            // Each layout branch below calls AddMask again, so the previous mask is detached from
            // the "holder" child and the "mask" child is removed first.
            if (list_items.ListMask != null)
            {
                list_items.GetChildByName("holder").Mask = null;
                list_items.RemoveChild(list_items.GetChildByName("mask"));
            }

            base.RefreshDisplay(root);

            // Counts the bundle entries before the base state is changed further; this count
            // drives ItemCount and the scroll lock below.
            int itemsCount = _itemVO.BundleItems.Count;

            // btn_hint shows for the "ads_gacha" ID or any MysteryGacha item; the ads-replacement
            // hint shows for the two adsreplacement gacha IDs.
            btn_hint.Visible = (ItemVO.ID == "ads_gacha" || ItemVO.Type == ShopItemViewTypes.MysteryGacha);
			btn_adsReplacement_hint.Visible = (ItemVO.ID == "adsreplacement_gacha_common" || ItemVO.ID == "adsreplacement_gacha_mystical");
            if (btn_hint.Visible)
            {
                // The text is cleared and set again around the width change so the name lays out
                // at the narrower width.
                string s = tf_name.PlainText;
                tf_name.Text = "";
                tf_name.Width = mc_background.Width - 90 - 90;
                tf_name.Text = s;
            }

            // Only outfit packs or outfit bundles that name an outfit to display get the
            // interactive preview; other bundles keep the static icon.
            if (ItemVO.ID.Contains("OutfitPack") || ItemVO.ID.Contains("Outfit_Bundle"))
            {
                if (_itemVO.DisplayOutfitId != null)
                {
                    mc_iconHolder.MouseChildren = true;
                    mc_iconHolder.MouseEnabled = true;

                    OutfitDataComponent outfitDataComp = root?.Profile.World.GetGlobalComponent<OutfitDataComponent>();

                    OutfitData outfitData = outfitDataComp?.GetOutfitData(_itemVO.DisplayOutfitId);
                    if (outfitData != null)
                    {
                        OutfitRenderData renderData = outfitDataComp.GetOutfitRenderData(
                            _itemVO.DisplayOutfitId);

                        // With the LOW_END shader define the card shows the static icon plus "tap
                        // to preview" text; the icon path is the downloaded icon if any, otherwise
                        // the local png folder plus PrefixPath plus Icon.
                        if (Ixtarex.Engine.ColladaFactory.FindShaderDefine("LOW_END"))
                        {
                            mc_iconHolder.X = 270;
                            mc_iconHolder.Y = 418;
                            tf_tapToPreview.Visible = true;
                            if (mc_icon != null)
                                mc_icon.Visible = true;
                            ItemIcon = (_itemVO.DownloadedIcon != null)? _itemVO.DownloadedIcon : "./Menus/assets/png/_loaded/" + mc_icon.PrefixPath + _itemVO.Icon;
                        }
                        else
                        {
                            // Otherwise the icon is hidden and a 3D VFX of the first OutfitUps
                            // entry's visual template is played, switched to the China template
                            // when the outfit has a China version and the player's world is China.
                            if (mc_icon != null)
                                mc_icon.Visible = false;

                            string visualTemplate = outfitData.OutfitUps.First().VisualTemplate;
                            if (outfitData.HasChinaVersion && Game.PlayerProfileWorldExt.IsChina(GameApplication.Instance.World, false))
                                visualTemplate = Game.CharacterVisualUtil.CreateChinaTemplate(visualTemplate);

                            // Position is the outfit's render offsets shifted by (-10, +250), with
                            // the render scale and Y rotation passed through.
                            PlayVFX(visualTemplate,
                                -10 + renderData.PositionX,
                                250 + renderData.PositionY,
                                renderData.Scale,
                                0, renderData.RotationY, root?.VfxManager);
                            // The skin is set up on the first VFX instance just played; Enum.Parse
                            // ignores case but throws if DisplayElement names no Element value.
                            MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(
                                list_vfxInstances.First().GameObject,
                                false,
                                (Element)Enum.Parse(
                                    typeof(Element),
                                    _itemVO.DisplayElement,
                                    true));
                        }
                    }
                }
            }

            tf_reset.X = 520;
            tf_amount.Visible = false;

            list_items.ItemCount = itemsCount;
            // The string key is built from LimitationTime, e.g. a LimitationTime printing "Week"
            // gives "menu.shop_week_x", filled with the purchase count and day count.
            if (ItemVO.LimitationDays > 0)
            {
                tf_limitation.Text = 
                    LocalizationManager.ParseStringID("menu.shop_"
                    + ItemVO.LimitationTime.ToString().ToLower() + "_x",
                    new Dictionary<string, object> {
                        { "numpurchase", ItemVO.LimitationCount },
                        { "numdays", ItemVO.LimitationDays }
                    });
            }

            if (mc_vfxHitArea != null)
                mc_vfxHitArea.X = -210;
            // When a limitation line is shown, the icon holder moves up 40 (455 to 415) and the
            // VFX hit area up 40 (-250 to -290) to make room for it.
            if (tf_limitation.Visible && !string.IsNullOrEmpty(tf_limitation.PlainText))
            {
                if (mc_vfxHitArea != null)
                    mc_vfxHitArea.Y = -290;
                mc_iconHolder.Y = 415;
            }
            else
            {
                if (mc_vfxHitArea != null)
                    mc_vfxHitArea.Y = -250;
                mc_iconHolder.Y = 455;
            }

            // The red dot shows only for "special_summoner_pack" when a root exists, the player
            // can afford the cost (cast to int) and the "HISTORY.SUMMONER_PACK_EXPOSED" flag is
            // not set.
            btn_purchase.ShowRedDot =
                _itemVO.ID == "special_summoner_pack" &&
                root != null &&
                root.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().HasEnoughCurrency(_itemVO.Currency, (int)_itemVO.Cost) &&
                !LocalStorageManager.GetData<bool>("HISTORY.SUMMONER_PACK_EXPOSED");

            // If the base left the promo hidden, a bundle with any bonus amount or a replaced
            // price still shows the promo banner, but without timer or reset text; the red dot
            // then follows the replaced price and overrides the value set above.
            if (!mc_promo.Visible
                && _itemVO.BundleItems != null
                && _itemVO.BundleItems.Count > 0)
            {
                if (_itemVO.BundleItems.Exists(x => x.BonusAmount.HasValue) || _itemVO.ReplacedPrice.HasValue)
                {
                    mc_promo.Visible = true;

                    mc_timerIcon.Visible = false;
                    tf_timer.Visible = false;
                    tf_reset.Visible = false;
                    btn_purchase.ShowRedDot = !_itemVO.ReplacedPrice.HasValue;
                    btn_purchase.AssetPromoGlow.Visible = true;
                }
            }
            // All four layouts end the list at y 865: 375 + 490, 156 + 709 and 272 + 593. The
            // gacha types use the short list so the disclaimer fits above it at y 205.
            if (_itemVO.Type == ShopItemViewTypes.AdsGacha || _itemVO.Type == ShopItemViewTypes.MysteryGacha)
			{
                tf_adsGachaDisclaimer.Visible = true;
                list_items.ListBounds = new Rectangle(0, 0, 338, 490);
                list_items.AddMask(new Rectangle(0, 0, 538, 505));
                list_items.Y = 375;
            }
            else if (_itemVO.Type == ShopItemViewTypes.AdsReplacementGacha)
            {
                tf_asReplacementGachaDisclaimer.Visible = true;
                list_items.ListBounds = new Rectangle(0, 0, 338, 490);
                list_items.AddMask(new Rectangle(0, 0, 538, 505));
                list_items.Y = 375;
            }
            else if (!mc_promo.Visible)
            {
                tf_asReplacementGachaDisclaimer.Visible = false;
                tf_adsGachaDisclaimer.Visible = false;
                list_items.ListBounds = new Rectangle(0, 0, 338, 709);
                list_items.AddMask(new Rectangle(0, 14, 538, 710));
                list_items.Y = 156;
            }
            else
            {
                tf_asReplacementGachaDisclaimer.Visible = false;
                tf_adsGachaDisclaimer.Visible = false;
                list_items.ListBounds = new Rectangle(0, 0, 338, 593);
                list_items.AddMask(new Rectangle(0, 14, 538, 594));
                list_items.Y = 272;
            }

            //adjust to make sure obj number in one row
            list_items.IsLocked = !(itemsCount > ((list_items.Y < 200)? 5:3));

            // The promo glow is turned on only once; the red dot again shows only when there is no
            // replaced price.
            if (mc_promo.Visible && !btn_purchase.ShowPromoGlow)
            {
                btn_purchase.ShowPromoGlow = true;
                btn_purchase.ShowRedDot = !_itemVO.ReplacedPrice.HasValue;
            }
        }

        /// <summary>
        /// Binds one list row: its parent item, this view and the bundle entry at the row index.
        /// IsFirstItem is never set for AdsGacha or AdsReplacementGacha, and IsLastItem is set for
        /// index ItemCount - 1, e.g. index 2 of 3 rows.
        /// </summary>
        protected virtual void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ShopBundleSubItemView listItem = e.DisplayItem as ShopBundleSubItemView;
            listItem.ParentItemVO = _itemVO;
            listItem.ParentBundleItemView = this;
            listItem.BundleItemVO = _itemVO.BundleItems[e.ItemIndex];
            listItem.IsFirstItem = (e.ItemIndex == 0) && _itemVO.Type != ShopItemViewTypes.AdsGacha && !(_itemVO.Type == ShopItemViewTypes.AdsReplacementGacha);
            listItem.IsLastItem = e.ItemIndex == list_items.ItemCount - 1;
        }

        #endregion

        /// <summary>
        /// Finds the RootManager on the stage by Global.RootName and stops if the view is off stage
        /// or no root is found. Otherwise it records the hint opening, adds a GachaDropRates popup
        /// to the popup layer, loads it by this item's ID and shows it.
        /// </summary>
        private void HelpAdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager root = Stage?.GetChildByName(Global.RootName) as RootManager;

            if (root == null)
            {
                return;
            }

            root?.GetBridge<TrackingBridge>().LootsHintsOpened();

            GachaDropRates dropRates = new GachaDropRates();
            dropRates.Name = "ui_dropRates";
            root.LayerPopUps.AddChild(dropRates);
            
            dropRates.LoadData(ItemVO.ID);
            dropRates.Show();
        }
    }
}
