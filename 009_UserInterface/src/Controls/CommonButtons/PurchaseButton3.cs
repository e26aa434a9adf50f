/*
 * A purchase button that shows a label with one or two currency prices and an optional number
 * badge. The constructor builds a cost holder sprite and puts the cost text, both currency icons
 * and the badge into it, so RefreshDisplay can lay them out, scale them and move them as one
 * group. RefreshDisplay reads the currency ids and quantities set beforehand. With no secondary id
 * it centres label, icon and price in one row and shrinks the fonts until the row fits; otherwise
 * it places both prices from fixed offsets and scales the holder down. A token-keyed accessor
 * table lets members be read and written by number, passing unknown names and non-zero levels
 * elsewhere.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    /// <summary>
    /// Implements IHasRedDot through AssetRedDot and ShowRedDot, and IFastAccess through the token
    /// region at the end.
    /// </summary>
    public class PurchaseButton3 : PurchaseButton, IHasRedDot, IFastAccess
    {
        /// <summary>
        /// RefreshDisplay reads this to pick the first icon path and the first price, so set these
        /// four values before calling it.
        /// </summary>
        public string PrimaryCurrencyId { get; set; }

        public int PrimaryCurrencyQty { get; set; }

        /// <summary>
        /// When this is null or empty, RefreshDisplay uses the single-price row layout and hides
        /// the second icon and price; any other value selects the two-price layout.
        /// </summary>
        public string SecondaryCurrencyId { get; set; }

        public int SecondaryCurrencyQty { get; set; }

        /// <summary>
        /// The Cost setter applies this font size to the cost text, but only when the cost actually
        /// changes.
        /// </summary>
        public int CostFontSize = 55;

        /// <summary>
        /// The LabelID setter applies this font size to the label before the new id goes to the
        /// base class.
        /// </summary>
        public int LabelFontSize = 50;

        /// <summary>
        /// Holds both prices, both icons and the badge; the constructor makes it and its children
        /// ignore pointer input.
        /// </summary>
        public Sprite mc_costHolder { get; set; }

        protected NewsIcon mc_newsIcon;

        protected TextBase tf_cost2;

        protected ImageLoaderBase mc_currencyIcon2;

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
        /// Showing the badge starts its animation and hiding it releases it, so visibility and
        /// animation stay paired. Both getter and setter need mc_newsIcon to be non-null; the
        /// constructor sets it, but AssetRedDot can replace it.
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            set
            {
                mc_newsIcon.Visible = value;
                if (value)
                {
                    mc_newsIcon.PlayAnimation();
                    return;
                }
                mc_newsIcon.ReleaseAnimation();
            }
        }

        public string LabelID
        {
            set
            {
                // An unchanged id returns early, so font size and alignment are reset only on a
                // real change.
                if (labelID == value)
                {
                    return;
                }
                tf_label.FontSize = LabelFontSize;
                tf_label.Align = TextFormatAlign.Left;
                base.LabelID = value;
            }
        }

        public float Cost
        {
            get
            {
                return _cost;
            }
            set
            {
                // A new value resets the cost font to CostFontSize, which undoes any shrinking
                // RefreshDisplay did; an equal value returns early and keeps the current font. The
                // text itself is set by RefreshDisplay, not here.
                if (_cost == value)
                {
                    return;
                }
                tf_cost.Width = mc_background.Width;
                tf_cost.Align = TextFormatAlign.Left;
                tf_cost.FontName = "BebasNeue";
                tf_cost.FontSize = this.CostFontSize;
                _cost = value;
            }
        }

        public TextBase CostAsset2
        {
            get
            {
                return tf_cost2;
            }
            set
            {
                tf_cost2 = value;
            }
        }

        /// <summary>
        /// A null background falls back to the large common button art; heightboundRatio is passed
        /// straight to the base constructor.
        /// </summary>
        public PurchaseButton3(string background = null, float heightboundRatio = 1f)
			: base((background == null) ? UserInterface.Assets.commonButton.btn_large : background, 90f, 90f, 0f, 0f, 0f, 0f, 20f, 0f, 0f, true, heightboundRatio)
        {
            // Everything added to the holder below is placed relative to it, so when
            // RefreshDisplay scales or offsets the holder, all of it moves together.
            this.mc_costHolder = new Sprite();
            this.mc_costHolder.Name = "mc_costHolder";
            this.mc_costHolder.MouseChildren = false;
            this.mc_costHolder.MouseEnabled = false;
            this.mc_content.AddChild(this.mc_costHolder);
            this.tf_cost.FontName = "LatinTitle";
            this.tf_cost.FontSize = 50;
            this.tf_cost.Filters = TextColors.BasicShadow;
            this.tf_cost.AntiSpillType = AntiSpillType.Simple;
            this.mc_costHolder.AddChild(this.tf_cost);
            this.mc_costHolder.AddChild(this.mc_currencyIcon);
            this.mc_costHolder.AddChild(this.tf);
            this.tf_cost2 = new TextBase();
            this.tf_cost2.Name = "tf_cost2";
            this.tf_cost2.FontName = "LatinTitle";
            this.tf_cost2.FontSize = 50;
            this.tf_cost2.Filters = TextColors.BasicShadow;
            this.tf_cost2.AntiSpillType = AntiSpillType.Simple;
            this.mc_costHolder.AddChild(this.tf_cost2);
            // The second icon gets the same Y of 7 that RefreshDisplay gives the first icon.
            this.mc_currencyIcon2 = new ImageLoaderBase(90f, 90f);
            this.mc_currencyIcon2.Name = "mc_icon2";
            this.mc_currencyIcon2.Y = 7f;
            this.mc_costHolder.AddChild(this.mc_currencyIcon2);
            // The badge stays hidden until ShowRedDot is set. Its position of 346 by 10 lies
            // inside the 371-wide hit area set below, and in the two-price layout it is scaled
            // along with the holder.
            this.mc_newsIcon = new NewsIcon(NewsIconType.Number);
            this.mc_newsIcon.Name = "mc_news";
            this.mc_newsIcon.X = 346f;
            this.mc_newsIcon.Y = 10f;
            this.mc_newsIcon.Visible = false;
            this.mc_costHolder.AddChild(this.mc_newsIcon);
            this.tf_label.Width = 170f;
            this.tf_label.AntiSpillType = AntiSpillType.Complex;
            // The 371 width of this rectangle is the row width RefreshDisplay centres against and
            // shrinks text to fit.
            base.HitRect = new Rectangle(0f, 0f, 371f, 104f);
        }

        /// <summary>
        /// While the throbber shows, the second icon and price are hidden. RefreshDisplay's
        /// two-price branch makes both visible again, so calling it afterwards brings them back.
        /// </summary>
        public override bool ShowThrobber
        {
            set
            {
                base.ShowThrobber = value;
                this.mc_currencyIcon2.Visible = !value;
                this.tf_cost2.Visible = !value;
            }
        }

		public override void RefreshDisplay() {
			// Both texts are cleared and their widths reset to 10, so a previous layout's content
			// and width do not carry into this one.
			this.tf_cost.Text = "";
			this.tf_cost2.Text = "";
			this.tf_cost.Width = 10f;
			this.tf_cost2.Width = 10f;
			this.tf_label.Y = 50f;
			this.tf_cost.Y = 50f;
			this.mc_currencyIcon.Y = 7f;
			if (string.IsNullOrEmpty (this.SecondaryCurrencyId)) {
				this.mc_costHolder.X = 0f;
				this.mc_costHolder.Y = 0f;
				this.mc_costHolder.ScaleX = 1f;
				this.mc_costHolder.ScaleY = 1f;
				this.mc_currencyIcon2.Visible = false;
				this.tf_cost2.Visible = false;
				this.mc_currencyIcon.ImagePath = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath (this.PrimaryCurrencyId);
				this.tf_cost.Text = TextUtilities.FormatNumber (this.PrimaryCurrencyQty, 3, 2, 2);
				this.tf_cost.Width += 8f;
				float gap = 5f;
				// Row width is the label, icon and price widths plus two 5-unit gaps. Example: a
				// label of 200, an icon of 90 and a price of 100 give 400, which exceeds 371, so
				// the loop below runs.
				float rowWidth = this.tf_label.TextWidth + gap + this.mc_currencyIcon.Bounds.Width + gap + this.tf_cost.TextWidth;
				float width = this.HitRect.Width;
				// Each pass drops both label and price by one point and measures again. It stops
				// once the row fits or the label reaches 13, so very long text can still be wider
				// than the button.
				while (rowWidth > width && this.tf_label.FontSize > 13) {
					this.tf_label.FontSize--;
					this.tf_label.RefreshText ();
					this.tf_cost.FontSize--;
					this.tf_cost.RefreshText ();
					rowWidth = this.tf_label.TextWidth + gap + this.mc_currencyIcon.Bounds.Width + gap + this.tf_cost.TextWidth;
				}
				// For Arabic the row runs icon, price, label from the left with a right-aligned
				// label; otherwise it runs label, icon, price. The centring offset is half the
				// spare width, for example (371 - 360) * 0.5 = 5.5.
				if (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) {
					this.tf_label.Align = TextFormatAlign.Right;
					this.mc_currencyIcon.X = (width - rowWidth) * 0.5f - 4f;
					this.tf_cost.X = this.mc_currencyIcon.X + this.mc_currencyIcon.Bounds.Width + gap - 8f;
					this.tf_label.X = this.tf_cost.X + this.tf_cost.TextWidth + gap + 8f;
				} else {
					this.tf_label.X = this.HitRect.X + (width - rowWidth) * 0.5f;
					this.mc_currencyIcon.X = this.tf_label.X + this.tf_label.TextWidth + gap + 4f;
					this.tf_cost.X = this.mc_currencyIcon.X + this.mc_currencyIcon.Bounds.Width + gap - 5f;
				}
			} else {
				// In the two-price layout positions are fixed rather than measured, and both texts
				// get the same colour and left alignment.
				this.mc_currencyIcon.X = 25f;
				this.tf_label.X = 22f;
				this.tf_cost.X = 115f;
				this.tf_cost2.Y = 50f;
				this.tf_cost2.TextColor = 15396086u;
				this.tf_cost2.Align = TextFormatAlign.Left;
				this.tf_cost.Align = TextFormatAlign.Left;
				this.tf_cost.TextColor = 15396086u;
				this.tf_cost.Text = string.Format ("{0}", TextUtilities.FormatNumber (this.PrimaryCurrencyQty, 3, 2, 1));
				this.tf_cost.Width += 8f;
				this.tf_cost2.Width += 8f;
				this.mc_currencyIcon.ImagePath = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath (this.PrimaryCurrencyId);
				this.mc_currencyIcon.Visible = true;
				this.mc_currencyIcon.Alpha = 1f;
				this.tf_cost2.HtmlText = string.Format ("{0}", TextUtilities.FormatNumber (this.SecondaryCurrencyQty, 3, 2, 1));
				this.mc_currencyIcon2.ImagePath = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath (this.SecondaryCurrencyId);
				this.mc_currencyIcon2.Visible = true;
				this.tf_cost2.Visible = true;
				// Each price is aligned against its own icon. The origin is 30 plus the label's
				// text width for the first price and 170 plus it for the second.
				PositionUtilities.AlignTextWithIcon (this.tf_cost, this.mc_currencyIcon, mc_currencyIcon.Bounds, 35f, true, (float)(30 + this.tf_label.TextWidth));
				PositionUtilities.AlignTextWithIcon (this.tf_cost2, this.mc_currencyIcon2, mc_currencyIcon2.Bounds, 35f, true, (float)(170 + this.tf_label.TextWidth));
				// The holder is drawn at three quarters size and moved down by 12.
				this.mc_costHolder.ScaleX = 0.75f;
				this.mc_costHolder.ScaleY = 0.75f;
				this.mc_costHolder.Y = 12f;
				// The holder is centred only if its width plus the label's X plus 8 fits the hit
				// width. For example, a width of 250 and a label X of 22 leave 371 - 280 = 91,
				// which halves to an X of 45.5. Otherwise X keeps whatever value it had before.
				if (this.mc_costHolder.Width + this.tf_label.X + 8f < this.HitRect.Width) {
					this.mc_costHolder.X = (this.HitRect.Width - (this.mc_costHolder.Width + this.tf_label.X + 8f)) * 0.5f;
				}
			}
		}

        /// <summary>
        /// Lets a caller align the first price against its icon from an origin of its own, with the
        /// same 35 and true arguments RefreshDisplay uses; the next RefreshDisplay overwrites the
        /// result.
        /// </summary>
        public void AlignCost(float origin)
        {
            PositionUtilities.AlignTextWithIcon(this.tf_cost, this.mc_currencyIcon, mc_currencyIcon.Bounds, 35f, true, origin);
        }

        /// <summary>
        /// Same as AlignCost, for the second price and second icon.
        /// </summary>
        public void AlignCost2(float origin)
        {
            PositionUtilities.AlignTextWithIcon(this.tf_cost2, this.mc_currencyIcon2, mc_currencyIcon2.Bounds, 35f, true, origin);
        }

        #region IFastAccess implementation

        /// <summary>
        /// Built on the first dqb call. Keys pair the assembly-qualified type name with a member
        /// name; values are the tokens 1 to 16 that the switches below use.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// On a static method, Synchronized locks on the type, so concurrent first calls cannot
        /// build the map twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int dqb(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(16)
                {
            		{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "CostFontSize"),
						1
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "LabelFontSize"),
						2
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "mc_newsIcon"),
						3
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "tf_cost2"),
						4
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "mc_currencyIcon2"),
						5
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "PrimaryCurrencyId"),
						6
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "PrimaryCurrencyQty"),
						7
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "SecondaryCurrencyId"),
						8
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "SecondaryCurrencyQty"),
						9
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "mc_costHolder"),
						10
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "AssetRedDot"),
						11
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "ShowRedDot"),
						12
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "LabelID"),
						13
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "Cost"),
						14
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "CostAsset2"),
						15
					},
                    {
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.PurchaseButton3", "ShowThrobber"),
						16
					},
                };
            }
			int index;
            // An unknown name goes to dqo with level raised by one. A known name keeps its token
            // in the low bits and gets the level from bit 24 up; for example, mc_currencyIcon2 at
            // level 1 gives 5 | (1 << 24) = 16777221.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out index))
            {
                index = dqo(fastTokenKey, level + 1);
            }
            else
            {
                index |= level << 24;
            }
            return index;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A non-zero level means the token is not handled here, so it is passed on with the
            // level reduced by one.
            if (level != 0)
            {
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            // Each cast needs the member's exact type, so any other type, such as a boxed long for
            // CostFontSize, throws InvalidCastException. Tokens 12, 13, 14 and 16 go through
            // property setters, so their side effects run, such as the badge animation or the font
            // resets.
            switch(token)
            {
                case 1:
                    this.CostFontSize = (int)value;
                    break;
                case 2:
                    this.LabelFontSize = (int)value;
                    break;
                case 3:
                    this.mc_newsIcon = (NewsIcon)value;
                    break;
                case 4:
                    this.tf_cost2 = (TextBase)value;
                    break;
                case 5:
                    this.mc_currencyIcon2 = (ImageLoaderBase)value;
                    break;
                case 6:
                    this.PrimaryCurrencyId = (string)value;
                    break;
                case 7:
                    this.PrimaryCurrencyQty = (int)value;
                    break;
                case 8:
                    this.SecondaryCurrencyId = (string)value;
                    break;
                case 9:
                    this.SecondaryCurrencyQty = (int)value;
                    break;
                case 10:
                    this.mc_costHolder = (Sprite)value;
                    break;
                case 11:
                    this.AssetRedDot = (NewsIcon)value;
                    break;
                case 12:
                    this.ShowRedDot = (bool)value;
                    break;
                case 13:
                    this.LabelID = (string)value;
                    break;
                case 14:
                    this.Cost = (float)value;
                    break;
                case 15:
                    this.CostAsset2 = (TextBase)value;
                    break;
                case 16:
                    this.ShowThrobber = (bool)value;
                    break;
                default:
                    // A token outside 1 to 16 at level 0 is rejected.
                    throw new FastAccessException(token);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
		{
			// Mirrors SetFastValue: a non-zero level goes to the base class with the level reduced
			// by one.
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			object result;
			// Value-type members come back boxed, so callers must unbox them to the exact type.
			switch (token)
			{
				case 1:
					result = this.CostFontSize;
					break;
				case 2:
					result = this.LabelFontSize;
					break;
				case 3:
					result = this.mc_newsIcon;
					break;
				case 4:
					result = this.tf_cost2;
					break;
				case 5:
					result = this.mc_currencyIcon2;
					break;
				case 6:
					result = this.PrimaryCurrencyId;
					break;
				case 7:
					result = this.PrimaryCurrencyQty;
					break;
				case 8:
					result = this.SecondaryCurrencyId;
					break;
				case 9:
					result = this.SecondaryCurrencyQty;
					break;
				case 10:
					result = this.mc_costHolder;
					break;
				case 11:
					result = this.AssetRedDot;
					break;
				case 12:
					result = this.ShowRedDot;
					break;
				case 13:
					result = base.LabelID;
					break;
				case 14:
					result = base.Cost;
					break;
				case 15:
					result = CostAsset2;
					break;
				case 16:
					result = null;
					break;
				default:
					throw new FastAccessException(token);
			}
			return result;
		}
        #endregion
    }
}
