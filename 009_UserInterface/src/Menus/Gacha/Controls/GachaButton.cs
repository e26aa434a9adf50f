/*
 * A purchase button for a gacha draw that shows one or two currency costs, or a free label, plus a
 * numbered red-dot badge. Assigning GachaVO stores the data and calls RefreshDisplay, which lays
 * out the icons and texts from the primary and secondary currency fields. The constructor creates
 * tf_cost2, mc_currencyIcon2 and mc_newsIcon, which RefreshDisplay and ShowRedDot then use without
 * null checks. ShowThrobber hides the second cost pair while the throbber is on. A secondary
 * currency counts as present when its id is neither null nor "None".
 */
using System;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine.UI.Flash.Geom;
using Game.Data;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Components.Interfaces;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaButton : PurchaseButton, IHasRedDot
    {
        private GachaVO _gachaVO;
        private NewsIcon mc_newsIcon;
        protected TextBase tf_cost2;
        protected ImageLoaderBase mc_currencyIcon2;

        public GachaVO GachaVO
        {
            get
            {
                return _gachaVO;
            }
            internal set
            {
                _gachaVO = value;
                // Every assignment redraws at once. A null value leaves the current layout as it
                // was, because RefreshDisplay does nothing when _gachaVO is null.
                RefreshDisplay();
            }
        }

        /// <summary>
        /// The icon that shows the red dot.
        /// </summary>
        public NewsIcon AssetRedDot
        {
            get
            {
                return mc_newsIcon;
            }
            set
            {
                mc_newsIcon = value;
            }
        }

        /// <summary>
        /// Whether or not it shows the red dot.
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            // Visibility and animation are switched together, so a hidden badge does not keep
            // playing. mc_newsIcon must not be null here; the constructor sets it, but assigning
            // null through AssetRedDot would break this.
            set
            {
                mc_newsIcon.Visible = value;
                if (value)
                {
                    mc_newsIcon.PlayAnimation();
                }
                else
                {
                    mc_newsIcon.ReleaseAnimation();
                }
            }
        }


        public GachaButton()
            : base(UserInterface.Assets.commonButton.btn_large_orange, 90, 90, 0.0f, 0.0f, 0.0f, 0.0f, 20f, 0.0f, 0.0f, true, 0.74f)
        {
            // The background is scaled to 80% before both cost fields take half of its Width, so
            // those widths are read after the scale is applied.
            mc_background.ScaleX = 0.8f;
            mc_background.ScaleY = 0.8f;
            mc_background.X = -40f;
            tf_cost.Width = mc_background.Width * 0.5f;
            tf_cost.FontName = "BebasNeue";
            tf_cost.FontSize = 50;
            tf_cost.Filters = TextColors.BasicShadow;

            tf_cost2 = new TextBase();
            tf_cost2.Name = "tf_cost2";
            tf_cost2.Width = mc_background.Width * 0.5f;
            tf_cost2.FontName = "BebasNeue";
            tf_cost2.FontSize = 50;
            tf_cost2.Filters = TextColors.BasicShadow;
            mc_content.AddChild(tf_cost2);

            mc_currencyIcon2 = new ImageLoaderBase(90, 90);
            mc_currencyIcon2.Name = "mc_icon2";
            mc_currencyIcon2.Y = 7f;
            mc_content.AddChild(mc_currencyIcon2);

            // The badge is added to Content rather than mc_content and starts hidden until
            // RefreshDisplay finds a positive ChanceNum.
            mc_newsIcon = new NewsIcon(NewsIconType.Number);
            mc_newsIcon.Name = "mc_news";
            mc_newsIcon.X = 346f;
            mc_newsIcon.Y = 10f;
            mc_newsIcon.Visible = false;
            Content.AddChild(mc_newsIcon);
            // The clickable area spans X from -15 to 355 and Y from 0 to 106.
            HitRect = new Rectangle(-15f, 0f, 370f, 106f);

        }


        public override bool ShowThrobber
        {
            set
            {
                // The base runs first. The second pair is toggled only when a secondary currency
                // exists, so a single-currency button never reveals it when the throbber turns
                // off.
                base.ShowThrobber = value;
                if (_gachaVO != null && _gachaVO.SecondaryCurrencyId != null && _gachaVO.SecondaryCurrencyId != "None")
                {
                    mc_currencyIcon2.Visible = !value;
                    tf_cost2.Visible = !value;
                }
            }
        }

        public override void RefreshDisplay()
        {            
            // update currency display
            if (_gachaVO != null)
            {
                // Each refresh hides the second pair and resets the primary positions and font, so
                // layout left over from an earlier two-currency or free state does not carry over.
                mc_currencyIcon2.Visible = false;
                tf_cost2.Visible = false;
                mc_currencyIcon.X = 25f;
                mc_currencyIcon.Y = 7f;
                tf_cost.X = 115f;
                tf_cost.Y = 50f;
                tf_cost.Align = TextFormatAlign.Left;
                tf_cost.FontName = "BebasNeue";
                tf_cost.FontSize = 50;
                tf_cost.TextColor = 0xeaecf6;
                tf_cost.HtmlText = string.Format("<Font face='LatinTitle'>{0}</Font>", TextUtilities.FormatNumber(_gachaVO.PrimaryCurrencyQty));
                if (_gachaVO.PrimaryCurrencyQty > 0)
                {                                        
                    // Ids containing EventCurrency or EventEnergy get an empty base path, so the
                    // path from CurrencyData is used as is. All other ids load under the shared
                    // menu png folder.
                    mc_currencyIcon.BasePath = _gachaVO.PrimaryCurrencyId.Contains("EventCurrency") || _gachaVO.PrimaryCurrencyId.Contains("EventEnergy") ? "" : "./Menus/assets/png/_loaded/";
                    mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
                    mc_currencyIcon.Visible = true;
                    mc_currencyIcon.Alpha = 1f;
                    // Reading ShowRedDot back returns the visibility that was just set, so the
                    // number is written only when ChanceNum is above zero.
                    ShowRedDot = _gachaVO.ChanceNum > 0;
                    if (ShowRedDot)
                    {
                        mc_newsIcon.SetNumber(_gachaVO.ChanceNum);
                    }
                    if (_gachaVO.SecondaryCurrencyId != null && !_gachaVO.SecondaryCurrencyId.Equals("None"))
                    {
                        tf_cost2.Y = tf_cost.Y;
                        tf_cost2.FontName = "BebasNeue";
                        tf_cost2.FontSize = 50;
                        tf_cost2.TextColor = 0xeaecf6;
                        tf_cost2.Align = TextFormatAlign.Left;
                        tf_cost2.HtmlText = string.Format("<Font face='LatinTitle'>{0}</Font>", TextUtilities.FormatNumber(_gachaVO.SecondaryCurrencyQty));
                        mc_currencyIcon2.BasePath = _gachaVO.SecondaryCurrencyId.Contains("EventCurrency") || _gachaVO.SecondaryCurrencyId.Contains("EventEnergy") ? "" : "./Menus/assets/png/_loaded/";
                        mc_currencyIcon2.ImagePath = CurrencyData.GetCurrencyIconPath(_gachaVO.SecondaryCurrencyId);
                        mc_currencyIcon2.Visible = true;
                        tf_cost2.Visible = true;
                        PositionUtilities.AlignTextWithIcon(tf_cost, mc_currencyIcon, mc_currencyIcon.Bounds, 43f, true, 25f);
                        PositionUtilities.AlignTextWithIcon(tf_cost2, mc_currencyIcon2, mc_currencyIcon2.Bounds, 43f, true, 167f);
                        // When the second cost is wider than 50, all four elements move left by
                        // half the excess. For example, a TextWidth of 90 gives dk = (90 - 50) *
                        // 0.5 = 20, so each element moves 20 to the left.
                        if (tf_cost2.TextWidth>50)
                        {
                            float dk = (tf_cost2.TextWidth-50f)*0.5f;
                            tf_cost.X -= dk;
                            tf_cost2.X -= dk;
                            mc_currencyIcon.X -= dk;
                            mc_currencyIcon2.X -= dk;
                        }
                       
                    }
                    else
                    {
                        // With one currency the text is aligned using 103 in place of the
                        // two-currency value of 25, and the second pair is hidden again.
                        PositionUtilities.AlignTextWithIcon(tf_cost, mc_currencyIcon, mc_currencyIcon.Bounds, 43f, true, 103);
                        mc_currencyIcon2.Visible = false;
                        tf_cost2.Visible = false;
                    }                              
                }
                else
                {
                    // A quantity of zero or less is shown as free: every currency icon and the
                    // second cost are hidden. ShowRedDot is not changed on this path, so a badge
                    // from an earlier refresh stays as it was.
                    mc_currencyIcon.Visible = false;
                    mc_currencyIcon2.Visible = false;
                    tf_cost2.Visible = false;

                    tf_cost.Align = TextFormatAlign.Center;
                    tf_cost.StringID = "menu.common_iap_currency_free";
                    // This centres the text over the background. Because tf_cost.Width was set in
                    // the constructor to half the background width, a background at X -40 with
                    // width 360 gives -40 + (360 - 180) * 0.5 = 50.
                    tf_cost.X = mc_background.X + ( mc_background.Width - tf_cost.Width) * 0.5f;
                }
            }
        }
    }
}
