/*
 * Displays one gacha offer as a sprite: a background frame, a currency label, a count line that
 * starts hidden, a currency icon and a purchase button. Assigning GachaVO fills both texts, passes
 * the same value object to the button, then loads the icon asynchronously. Tapping the button
 * raises a static event carrying this item, so one subscriber hears taps from every instance. The
 * item's bounds come from the background frame alone, measured once in the constructor.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using static UserInterface.Assets.menuGacha;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaItem : Sprite
    {
        public delegate void GachaPurchaseDelegate(GachaItem item);

        /// <summary>
        /// Static, so a single handler receives purchases from all items, and handlers stay
        /// attached until removed.
        /// </summary>
        internal static event GachaPurchaseDelegate OnGachaPurchase;

        private Rectangle _bounds;

        private GachaVO _gachaVO;

        private BitmapBase mc_background;

        private TextBase tf_currency;

        private TextBase tf_currencyCount;

        private ImageLoaderBase icon_currency;

        private GachaButton btn_gacha;

        public UserInterface.Bridges.Gacha.VO.GachaVO GachaVO
		{
			get
			{
				return this._gachaVO;
			}
			set
			{
				this._gachaVO = value;
				// Each assignment refreshes the display at once, and RefreshData reads the value's
				// currency id straight away, so the value must be non-null.
				this.RefreshData();
			}
		}

		public GachaButton ButtonGacha
		{
			get
			{
				return this.btn_gacha;
			}
		}

        public GachaItem()
        {
            mc_background = new BitmapBase(menuGacha.gacha_img_common_frame);
			this.mc_background.Name = "mc_background";
			this.mc_background.MouseEnabled = false;
			this.mc_background.X = 118f;
			base.AddChild(mc_background);

            tf_currency = new TextBase();
			this.tf_currency.MouseEnabled = false;
			this.tf_currency.Name = "tf_currency";
			this.tf_currency.X = 360f;
			this.tf_currency.Y = 40f;
			this.tf_currency.FontName = "BebasNeue";
			this.tf_currency.FontSize = 50;
			this.tf_currency.TextColor = 15396086u;
			this.tf_currency.Width = 480f;
			this.tf_currency.Align = TextFormatAlign.CENTER;
			base.AddChild(tf_currency);

            tf_currencyCount = new TextBase();
			this.tf_currencyCount.MouseEnabled = false;
			this.tf_currencyCount.Name = "tf_currencyCount";
			this.tf_currencyCount.X = 540f;
			this.tf_currencyCount.Y = 80f;
			this.tf_currencyCount.FontName = "Roboto";
			this.tf_currencyCount.FontSize = 26;
			this.tf_currencyCount.TextColor = 8023476u;
			this.tf_currencyCount.Width = 300f;
			this.tf_currencyCount.Align = TextFormatAlign.CENTER;
			// RefreshData sets this text but never changes its visibility.
			this.tf_currencyCount.Visible = false;
			base.AddChild(tf_currencyCount);

            icon_currency = new ImageLoaderBase(210f, 210f);
			this.icon_currency.Name = "icon_currency";
			this.icon_currency.X = 170f;
			this.icon_currency.Y = -10f;
			base.AddChild(icon_currency);

            btn_gacha = new GachaButton();
			this.btn_gacha.Name = "btn_gacha";
			this.btn_gacha.X = 475f;
			this.btn_gacha.Y = 75f;
			this.btn_gacha.Label = "";
			base.AddChild(btn_gacha);

            // The handler sends this item rather than the button, so listeners can read GachaVO
            // from it.
            btn_gacha.TouchEnd += GachaBtnTouchEnd;

            // Measured in this item's coordinates from the frame only. Children placed outside the
            // frame, such as the icon at Y -10, do not widen the reported bounds.
            _bounds = mc_background.GetBounds(this);
        }

        private void GachaBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            GachaItem.OnGachaPurchase?.Invoke(this);
        }

        /// <summary>
        /// Returns the cached frame rectangle instead of measuring the children.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return _bounds;
        }

        /// <summary>
        /// Being async void, it cannot be awaited by the setter. The texts and button update before
        /// the first await, and the icon appears later.
        /// </summary>
        private async void RefreshData()
        {
            string currencyLocId = CurrencyData.GetCurrencyLocId(_gachaVO.PrimaryCurrencyId);
            // An empty localization id gives a single space instead of a lookup.
            string currencyName = string.IsNullOrEmpty(currencyLocId) ? " " : LocalizationManager.FromStringID(currencyLocId);
            tf_currency.Text = LocalizationManager.ParseStringID("menu.summon_summon_using", new Dictionary<string, object>
			{
				{
					"item_or_currency_name",
					currencyName
				}
			});
			tf_currencyCount.Text = LocalizationManager.ParseStringID("menu.summon_you_can_summon", new Dictionary<string, object>
			{
				{
					"number",
					TextUtilities.FormatNumber(_gachaVO.ChanceNum, 4, 2, 1)
				}
			});
			btn_gacha.GachaVO = _gachaVO;

			string iconPath = "";
            // Lowercased so the matches ignore case. Order matters because "shard" contains
            // "hard": an id such as "Gem_Shard" becomes "gem_shard", takes the first branch and
            // gets its own icon path rather than the hard-currency icon.
            string currencyCode = _gachaVO.PrimaryCurrencyId.ToLower();
            if (currencyCode.Contains("shard"))
			{
				iconPath = CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
			}
			else if (currencyCode.Contains("hard"))
			{
				iconPath = "shop/icon_hard.png";
			}
			else if (currencyCode.Contains("soft"))
			{
				iconPath =  "shop/icon_soft.png";
			}
			else
			{
				// Ids matching none of the keywords use the same lookup as shards.
				iconPath = CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
			}

			await icon_currency.Load(iconPath);
        }
    }
}
