/*
 * Builds and fills one offer card in a cascade of bundle offers: a background, an icon, a
 * scrolling list of bundle sub-items, purchase and ad buttons, text fields and an arrow pointing
 * toward the next card. CreateControl builds every child first, and RefreshDisplay later fills
 * them from _itemVO. RefreshDisplay also subscribes ItemDataHandler to the list, so each sub-item
 * row receives its parent offer and its own bundle entry by index. Removal from the stage drops
 * that subscription. Locked offers get a different color matrix, lower alpha and a purchase button
 * that takes no input.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Menus.Shop.Data;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Custom shop bundle item view, for cascading shop bundle item view
    /// </summary>
    public class ShopCascadingItemView : ShopBundleItemView
    {
        /// <summary>
        /// Arrow to display logic between different bundle items, not display for last item
        /// </summary>
        AssetBase mc_arrow;

        /// <summary>
        /// Write-only. Setting true hides mc_arrow so no arrow points past the final card, and
        /// false shows it. It needs CreateControl to have run first, because mc_arrow is created
        /// there.
        /// </summary>
        public bool IsLastItem 
        {
            set
            { 
                mc_arrow.Visible = !value;
            }
        }


        protected override void CreateControl()
        {
            mc_background = new BitmapBase(menuStarterPack.multipack_bg)
            {
                MouseEnabled = false,
                MouseChildren = false,
                Name = "mc_background"
            };

            AddChild(mc_background);

            // The holder sits at (180, 230) within the card, and mc_icon lives inside it, so
            // RefreshDisplay can re-add the icon at the same spot.
            mc_iconHolder = new Sprite()
            {
                Name = "mc_iconHolder",
                X = 20 + 160,
                Y = 200 + 30
            };

            AddChild(mc_iconHolder);

            mc_icon = new ShopItemIcon(400, 400)
            {
                Name = "mc_icon",
                ScaleMode = ImageLoader.ScaleModes.ScaleProportionalToOutside,
            };

            mc_iconHolder.AddChild(mc_icon);

            // Bounds and mask are the same 538x350 area, so rows are clipped to exactly the list's
            // visible region.
            var boundsRect = new Rectangle(0, 0, 538, 350);
            var maskRect = new Rectangle(0, 0, 538, 350);
            // A vertical snapping list of ShopBundleSubItemView rows. Rows are built by
            // ShopBundleSubItemCreationHandler and get their data from ItemDataHandler once
            // RefreshDisplay has subscribed it.
            list_items = new ScrollableListBase(ListStrategies.ScrollableVerticalSnap,
                                                typeof(ShopBundleSubItemView),
                                                boundsRect,
                                                null,
                                                0.9f,
                                                1,
                                                -40,
                                                0,
                                                false,
                                                0.1f,
                                                0.1f,
                                                0.75f,
                                                20);
            list_items.Name = "list_items";
            list_items.X = 10;
            // The list top at 375 plus its 350 height ends at 725, the same Y as btn_purchase, so
            // the rows stop just above the button.
            list_items.Y = 200 + 175;


            list_items.CreateItemFunction = ShopBundleSubItemCreationHandler;
            list_items.AddMask(maskRect);
            AddChild(list_items);

            btn_purchase = new ShopPurchaseButton(commonButton.btn_large_orange, 100, 100, 0, 15, 0, 64, 10, 0, 64, true, 0.74f);
            btn_purchase.Name = "btn_purchase";

            btn_purchase.X = 28;
            btn_purchase.Y = 725;
            btn_purchase.ScaleX = 0.6f;
            btn_purchase.ScaleY = 0.6f;
            AddChild(btn_purchase);

            // The incentive and ads-replacement buttons share position (10, 738) and start hidden.
            // This view's code never changes their visibility.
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
            btn_adsReplacement.Textfield.TextColor = 0xEAECF6u;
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
            tf_remainFreeTimes.TextColor = 0xEAECF6u;
            tf_remainFreeTimes.IsUpperCase = false;
            tf_remainFreeTimes.Visible = true;
            AddChild(tf_remainFreeTimes);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 50;
            tf_amount.Y = 665;
            tf_amount.Width = 460;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 80;
            tf_amount.TextColor = 0xEAECF6u;
            tf_amount.UseDefaultShadow = false;
            AddChild(tf_amount);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 45;
            tf_name.Y = 60;
            // Subtracting 90 from the background width leaves a 45-unit margin on each side,
            // matching X = 45.
            tf_name.Width = mc_background.Width - 90;
            tf_name.FontName = "BebasNeue";
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xEAECF6u;
            tf_name.UseDefaultShadow = false;
            tf_name.Filters = TextColors.DeepPurpleShadowLarge;
            AddChild(tf_name);

            tf_limitation = new TextBase();
            tf_limitation.Name = "tf_limitation";
            tf_limitation.X = 45;
            tf_limitation.Y = 700;
            // Limited to half the background width, so the label stays in the left half of the
            // card.
            tf_limitation.Width = mc_background.Width * 0.5f;
            tf_limitation.FontName = "Roboto";
            tf_limitation.FontSize = 30;
            tf_limitation.TextColor = 0xEAECF6u;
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

            // Rotated 180 degrees and placed at (500, 480). It is only hidden through IsLastItem
            // and only dimmed when the offer is locked.
            mc_arrow = new AssetBase(menuMissions.mission_icon_arrow)
            {
                Name = "mc_arrow",
                RotationZ = 180,
                X = 500,
                Y = 480,
            };

            AddChild(mc_arrow);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 0;
            btn_hint.Y = 0;
            btn_hint.Visible = false;
            
            // The card's bounds come from the background bitmap alone, so children drawn past it
            // do not change the card's extent.
            BoundsRect = new Rectangle(0, 0, mc_background.Width, mc_background.Height);

            // Lets OnRemoved detach the list handler once the card leaves the stage.
            RemovedFromStage += OnRemoved;
        }

        protected override void OnRemoved(object sender, EventArgs e)
        {
            // Undoes the subscription made in RefreshDisplay so the list stops calling back into
            // this card after removal.
            list_items.ItemData -= ItemDataHandler;
        }

        /// <summary>
        /// Refresh the display of bundle item, including icon, cost, and mc_background
        /// </summary>
        public override void RefreshDisplay(RootManager root)
        {
            // Without an assigned offer, nothing is updated and the children keep their previous
            // state.
            if (_itemVO != null)
            {
                // Removing before adding keeps a single subscription no matter how many times
                // RefreshDisplay runs.
                list_items.ItemData -= ItemDataHandler;
                list_items.ItemData += ItemDataHandler;

                // Four sub-items is the threshold: with 3 the list is locked and does not scroll,
                // and with 5 it scrolls and is unlocked.
                list_items.ItemCount = _itemVO.BundleItems.Count;
                list_items.IsScrollable = list_items.ItemCount >= 4;
                list_items.IsLocked = list_items.ItemCount < 4;

                ItemName = _itemVO.ItemTitle;
                ItemCurrency = _itemVO.Currency;

                btn_purchase.MouseEnabled = !_itemVO.IsLocked;
                btn_purchase.MouseChildren = !_itemVO.IsLocked;

                if (_itemVO.IsLocked)
                {
                    mc_background.SetColorMatrix(-0.05f, -0.05f, -0.05f);
                    this.mc_arrow.Alpha = 0.2f;
                    this.Alpha = 0.8f;
                }
                else
                {
                    mc_background.SetColorMatrix(0.05f, 0, 0);
                    this.mc_arrow.Alpha = 1f;
                    this.Alpha = 1f;
                }

                if (_itemVO.IsDownloading)
                {
                    ItemIcon = "./Menus/assets/png/_loaded/shop/icon_hard.png";
                }
                else
                {
                    // A downloaded icon path takes priority. Otherwise the path is built from the
                    // loaded-assets folder, the icon's PrefixPath and _itemVO.Icon. While the icon
                    // is still downloading, a fixed placeholder image is shown instead.
                    ItemIcon = (_itemVO.DownloadedIcon != null) ? _itemVO.DownloadedIcon : "./Menus/assets/png/_loaded/" + mc_icon.PrefixPath + _itemVO.Icon;
                }

                // Re-parents mc_icon under the holder on every refresh.
                mc_iconHolder.AddChild(mc_icon);

                // No old cost is passed when ReplacedPrice is not positive or equals Cost. With
                // Cost 100, a ReplacedPrice of 150 gives 150, while 100 or 0 gives null.
                btn_purchase.OldCost = ItemVO.ReplacedPrice <= 0 || ItemVO.ReplacedPrice == ItemVO.Cost ? null : ItemVO.ReplacedPrice;

                // Real-money offers show the preformatted DisplayPrice and a localized "get now"
                // label. Other currencies set ItemCost from the numeric Cost and show
                // ReplacedPrice as plain text, which is null when it is null.
                if (_itemVO.Currency == "RealMoney")
                {
                    btn_purchase.CostAsset.Text = LocalizationManager.ApplyFontAsLengthEncode(_itemVO.DisplayPrice);
                    btn_purchase.OldCostDisplay = ItemVO.DisplayReplacedPrice ?? "";
                    btn_purchase.Label = LocalizationManager.FromStringID("menu.journal_promo_get_now");
                }
                else
                {
                    btn_purchase.OldCostDisplay = _itemVO.ReplacedPrice?.ToString(); ;
                    ItemCost = _itemVO.Cost;
                }
            }
        }

        /// <summary>
        /// Called by the list for each row. It links the row to the parent offer and to this card,
        /// and takes the bundle entry at the row's index; the index stays in range because
        /// ItemCount was set from BundleItems.Count. Every row is marked IsFirstItem false and
        /// IsLastItem true.
        /// </summary>
        protected override void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var itemView = e.DisplayItem as ShopBundleSubItemView;
            itemView.ParentItemVO = _itemVO;
            itemView.ParentBundleItemView = this;
            itemView.BundleItemVO = _itemVO.BundleItems[e.ItemIndex];
            itemView.IsFirstItem = false;
            itemView.IsLastItem = true;
        }
    }
}
