/*
 * Shows a remotely configured promotional image as a popup, with either a purchase button for a
 * shop offer, a "go" button, or no button at all, depending on the redirection string passed in.
 * Init builds the close, go and purchase buttons hidden and transparent. OnPush reads an
 * EngagementImageData parameter, resolves any offer through the shop bridge, chooses the visible
 * button, and starts the image load. Only after a successful load is the content centred, the
 * buttons faded in and the close button shown. The touch handlers pop the popup first and then
 * hand the redirection, possibly rewritten in OnPush, to the live-ops bridge.
 */
using System;
using System.Linq;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// Width and Height size the image loader and are used to centre the popup and place the close
    /// button; ImageAdd is the image address; Redirection selects the button and is passed on when
    /// the popup is tapped.
    /// </summary>
    public class EngagementImageData
    {
        public int Width;
        public int Height;
        /// <summary>
        /// An empty or null address skips loading, which leaves the close button hidden.
        /// </summary>
        public string ImageAdd = null;
        public  string Redirection;
    }

    class EngagementPopup : PopUpMenu
    {
        private EngagementImageData param;
        ImageLoaderBase mc_background;
        private CloseButton btn_close;
        private ShopItemVO iapShopVO;
        protected SimpleButton btn_go;
        protected ShopPurchaseButton btn_purchase;

        public EngagementPopup()
        {
            Name = "menu_engagement_popup";
        }

        protected override void Init()
        {
            base.Init();

            // Starts hidden and becomes visible only once the image has loaded successfully.
            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = 1.2f;
            btn_close.ScaleY = 1.2f;
            btn_close.X = 1382;
            btn_close.Y = 83;
            btn_close.Visible = false;
            mc_content.AddChild(btn_close);

            btn_go = new SimpleButton(commonButton.btn_large, true);
            btn_go.Textfield.Width = 240;
            btn_go.Center();
            btn_go.RefreshTextDisplay();

            btn_go.Name = "btn_go";
            btn_go.X = 1090;
            btn_go.Y = 880;
            // Both action buttons start at alpha 0 and are faded in by PushAnimation after the
            // image loads.
            btn_go.Alpha = 0;
            btn_go.Textfield.FontSize = 45;
            btn_go.Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[]
            {
                new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.Color32.FromARGB(0x66000000), 6, 6, 2, false),
            };
            btn_go.Visible = false;
            btn_go.LabelID = "menu.missions_start_now";
            mc_content.AddChild(btn_go);

            btn_purchase = new ShopPurchaseButton(commonButton.btn_large_orange, 100, 100, 0, 15, 0, 64, 10, 0, 64, true, 0.74f);
            btn_purchase.Name = "btn_purchase";
            btn_purchase.ScaleX = btn_purchase.ScaleY = 0.85f;
            btn_purchase.X = 865;
            btn_purchase.Y = 820;
            btn_purchase.Alpha = 0;
            btn_purchase.Visible = false;
            mc_content.AddChild(btn_purchase);
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            // Cleared before the base push so the button fade in PushAnimation is skipped until
            // LoadImageAsync turns it on.
            UseDefaultAnimation = false;

            base.OnPush(sender, e);

            if (e.Param != null && e.Param is EngagementImageData)
            {
                param = (e.Param as EngagementImageData);
                mc_background = new ImageLoaderBase(param.Width, param.Height);
                mc_background.Name = "mc_background";
                mc_background.BasePath = "";
                mc_background.Graphics.Clear();
                // Inserted at index 0 so the image sits behind the three buttons already added in
                // Init.
                mc_content.AddChildAt(mc_background, 0);
                
                btn_go.LabelID = param.Redirection.ToLower().Contains("iap") ? "menu.journal_promo_get_now" : "menu.missions_start_now";

                // An offer ID is taken from the last colon-separated part with its final
                // underscore segment dropped; for example, "goto:iap:offer_small_2" looks up
                // "offer_small". A last part without an underscore produces an empty ID.
                if (param.Redirection.ToLower().Contains("iap"))
                {
                    string[] parts = param.Redirection.Split(':');
                    var idParts = parts.Last().Split('_').ToList();
                    idParts.RemoveAt(idParts.Count - 1);
                    var iapId = string.Join("_", idParts.ToArray());
                    iapShopVO = Root.GetBridge<ShopBridge>().GetEngagementItemById(iapId);

                    if(iapShopVO != null)
                    {
                        // When the offer is found, the last part is replaced by the offer's own
                        // ID, so "goto:iap:offer_small_2" becomes "goto:iap:" followed by that ID,
                        // and the go handler later redirects with it.
                        parts[parts.Length - 1] = iapShopVO.ID;
                        param.Redirection = string.Join(":", parts);

                        btn_purchase.Visible = true;
                        btn_go.Visible = false;

                        btn_purchase.CurrencyId = iapShopVO.Currency;

                        if (iapShopVO.Currency == "RealMoney")
                        {
                            btn_purchase.Label = LocalizationManager.FromStringID("menu.journal_promo_get_now");

                            if(iapShopVO.DisplayPrice != null)
                            {
                                btn_purchase.CostAsset.Text = LocalizationManager.ApplyFontAsLengthEncode(iapShopVO.DisplayPrice);
                            }
                            else
                            {
                                // If the offer carries no display price, the bridge is asked for
                                // one by ID.
                                btn_purchase.CostAsset.Text = LocalizationManager.ApplyFontAsLengthEncode(Root.GetBridge<ShopBridge>().GetDisplayPrice(iapShopVO.ID));
                            }

                            btn_purchase.OldCostDisplay = iapShopVO.DisplayReplacedPrice ?? "";
                        }
                        else
                        {
                            // Non-real-money offers show a numeric cost with the replaced price as
                            // the old cost; a null ReplacedPrice gives a null old-cost text.
                            btn_purchase.OldCostDisplay = iapShopVO.ReplacedPrice?.ToString();
                            btn_purchase.Cost = iapShopVO.Cost;
                        }
                    }
                    else
                    {
                        // The offer was not found, so the go button is shown instead; tapping it
                        // sends the player to the shop menu in GoBtnTouchEndHandler.
                        btn_purchase.Visible = false;
                        btn_go.Visible = true;
                    }
                }
                else
                {
                    btn_purchase.Visible = false;
                    // Outside the offer case, the go button appears only for redirections
                    // containing "shop" (case-sensitive); otherwise no button shows and a tap on
                    // the image handles the redirection.
                    btn_go.Visible = param.Redirection.Contains("shop");
                }

                if (!string.IsNullOrEmpty(param.ImageAdd))
                {
                    LoadImageAsync(param);
                }
            }
        }

        /// <summary>
        /// Runs fire-and-forget from OnPush. Every "jpeg" in the address is replaced by "jpg"
        /// before loading.
        /// </summary>
        private async void LoadImageAsync(EngagementImageData data)
        {
            var result = await mc_background.Load(data.ImageAdd.Replace("jpeg", "jpg"));
        
            if(result.Success)
            {
                // Centres the content on the master surface; for example, a width of 1920 and an
                // image width of 1500 give X = 210.
                mc_content.X = (Global.Master.Width - data.Width) * 0.5f;
                mc_content.Y = (Global.Master.Height - data.Height) * 0.5f;
                // Turned on only for this one PushAnimation call so the buttons fade in, then
                // turned off again.
                UseDefaultAnimation = true;
                ContentY = mc_content.Y;
                PushAnimation();
                UseDefaultAnimation = false;
                // Pins the close button near the image's right edge; an image width of 1500 puts
                // it at X = 1395.
                btn_close.X = data.Width - 105;
                btn_close.Y = 100;
                btn_close.Visible = true;
            }
            else
            {
                // A failed load removes the popup instead of showing an empty frame.
                MenuStack.Pop();
            }
        }

        protected override void PushAnimation()
        {
            base.PushAnimation();

            if (UseDefaultAnimation)
            {
                Tween.To(btn_purchase, 300, new { alpha = 1 });
                Tween.To(btn_go, 300, new { alpha = 1 });
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }
        
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                IsDataUpToDate = true;
            }
        }

        public override void Show()
        {
            base.Show();
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            mc_background.TouchEnd += ImageTouchEndHandler;
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            btn_go.TouchEnd += GoBtnTouchEndHandler;
            // The purchase and go buttons share one handler; the redirection string alone decides
            // what happens.
            btn_purchase.TouchEnd += GoBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            mc_background.TouchEnd -= ImageTouchEndHandler;
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            btn_go.TouchEnd -= GoBtnTouchEndHandler;
            btn_purchase.TouchEnd -= GoBtnTouchEndHandler;
        }

        private void GoBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // The Root reference is kept before popping so that the redirection afterwards goes
            // through the reference obtained while the popup was still on the stack.
            var root = Root;
            Root.MenuStack.Pop();

            // This check is case-sensitive, unlike the lowercased checks in OnPush.
            if(param.Redirection.Contains("iap") && iapShopVO == null)
            {
                root?.GetBridge<LiveOpsBridge>().LiveOpRedirection("goto:menu_shop");
            }
            else
            {
                root?.GetBridge<LiveOpsBridge>().LiveOpRedirection(param.Redirection);
            }
        }

        private void ImageTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // While the go button is showing, taps on the image are ignored so that only the
            // button acts.
            if (btn_go.Visible)
                return;

            var root = Root;
            Root.MenuStack.Pop();

            // With the purchase button visible, or a redirection of "", "dismiss" or "none", a tap
            // on the image only closes the popup.
            if (param != null &&
                param.Redirection != "" &&
                param.Redirection != "dismiss" &&
                param.Redirection != "none" &&
                !btn_go.Visible &&
                !btn_purchase.Visible)
            {
                root?.GetBridge<LiveOpsBridge>().LiveOpRedirection(param.Redirection);
            }
        }

        private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Pops only when this popup is on top, so a tap cannot remove another menu that has
            // been pushed over it.
            if (MenuStack.Top == this)
            {
                MenuStack.Pop();
            }
        }
    }
}
