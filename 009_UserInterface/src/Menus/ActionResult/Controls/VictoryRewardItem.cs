/*
 * Shows one currency reward tile made of a faded background, a currency icon, an amount, and an
 * optional weekly limit line. Setting CurrencyValue stores the amount and writes its formatted
 * text. MultiplyValue overwrites only the shown text with a rounded, multiplied amount in green,
 * and DisplayCoopWeeklyLimit fills in and reveals the limit line. UpdateLocalBounds reports a
 * fixed rectangle instead of one measured from the children.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;
using System;
using Ixtarex.Engine.UI.Flash.Text;


namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardItem: Sprite
	{
		/// <summary>
		/// Fixed local bounds, set once in the constructor and returned by UpdateLocalBounds.
		/// </summary>
		private Rectangle _bounds;
		private int _currencyValue;

		private CurrencyIcon mc_currencyIcon;
		private Sprite mc_background;
		private TextBase tf_currencyAmount;
		private TextBase tf_weeklyLimit;

        public string CurrencyIcon
        {
            get { return mc_currencyIcon.Currency; }
            // Passes the currency name straight to the icon, which chooses the picture.
            set { mc_currencyIcon.Currency = value; }
        }

        public int CurrencyValue
        {
            get { return _currencyValue; }
            set
            {
                // Stores the unmultiplied amount, which MultiplyValue later uses as its base.
                _currencyValue = value;
                DisplayCurrencyValue();
            }
        }

		/// <summary>
		/// Getter for tf_weeklyLimit
		/// </summary>
		public TextBase WeeklyLimitTF
		{
			get { return tf_weeklyLimit; }
		}

		public VictoryRewardItem() : base()
		{
			// mc_background
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			AddChild(mc_background);
			AssetBase mc_backgroundAsset = new AssetBase(UserInterface.Assets.uiFreemiumBar.background_currency);
			mc_backgroundAsset.Name = "mc_backgroundAsset";
			mc_backgroundAsset.Alpha = 0.7f;
			mc_backgroundAsset.ScaleX = 1.4f;
			mc_backgroundAsset.ScaleY = 1.4f;
			mc_background.AddChild(mc_backgroundAsset);

			tf_currencyAmount = new TextBase();
			tf_currencyAmount.Name = "tf_currencyAmount";
			tf_currencyAmount.X = 72f;
			tf_currencyAmount.Y = 38f;
			tf_currencyAmount.Width = 200f;
			tf_currencyAmount.FontName = "LatinTitle";
			tf_currencyAmount.FontSize = 60;
			tf_currencyAmount.TextColor = 0xEAECF6;
			tf_currencyAmount.Align = TextFormatAlign.Left;
			tf_currencyAmount.UseDefaultShadow = false;
			AddChild(tf_currencyAmount);
			mc_currencyIcon = new CurrencyIcon();
			mc_currencyIcon.Name = "mc_currencyIcon";
			mc_currencyIcon.Bounds = new Rectangle(0f, 0f, 120f, 120f);
			mc_currencyIcon.X = -49f;
			mc_currencyIcon.Y = -25f;
			AddChild(mc_currencyIcon);
			tf_weeklyLimit = new TextBase();
			tf_weeklyLimit.Name = "tf_weeklyLimit";
			tf_weeklyLimit.FontName = "Roboto";
			tf_weeklyLimit.Align = TextFormatAlign.Left;
			tf_weeklyLimit.VAlign = TextFormatVAlign.Baseline;
			tf_weeklyLimit.Width = 650f;
			tf_weeklyLimit.AntiSpillType = AntiSpillType.Normal;
			tf_weeklyLimit.Multiline = true;
			tf_weeklyLimit.X = -55f;
			if ( LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.Japanese.LanguageCode ||
				 LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.French.LanguageCode   ||		
				 LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				tf_weeklyLimit.Y = 80.0f;
			}
			else
			{
				tf_weeklyLimit.Y = 80.0f;
			}
			AddChild(tf_weeklyLimit);
			// The hit area covers only the 120 by 120 icon square, while the bounds below double
			// the width to 240 so that they also cover the amount text.
			HitRect = new Rectangle(-49f, -25f, 120f, 120f);
			_bounds = new Rectangle(-49f, -25f, 240f, 120f);
		}

		public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
		{
			// Returns the stored rectangle, so the reported bounds stay 240 by 120 whatever size
			// the children take.
			return _bounds;
        }

		private void DisplayCurrencyValue()
		{
            tf_currencyAmount.Text = TextUtilities.FormatNumber(_currencyValue, 3, 2, 2);
		}

		/// <summary>
		/// Method that deals with displaying the multiplied value after the Incentivized task has been finished
		/// </summary>
		public void MultiplyValue(float incentivizedMultiplier)
		{
			// The colour stays green afterwards; setting CurrencyValue again rewrites the text but
			// not the colour.
			tf_currencyAmount.TextColor = 0x65FA23; //green color
			// Only the text changes, so each call multiplies the stored amount: 120 with 1.5 shows
			// 180, and a second call with 2 shows 240, not 360. Math.Round rounds halves to even,
			// so 3 with 1.5 gives 4.5, which shows as 4.
			tf_currencyAmount.Text = TextUtilities.FormatNumber(Math.Round(_currencyValue*incentivizedMultiplier), 3, 2, 2);
		}

		/// <summary>
		/// Method that deals with creating the limit of coop chests counter: currentAmount out of maxAmount
		/// </summary>
		public void DisplayCoopWeeklyLimit(int currentAmount, int maxAmount)
		{
			// Both counts are formatted the same way, joined as "current / max", and passed as the
			// argument of the localized string.
			tf_weeklyLimit.Text = LocalizationManager.ParseStringID("coop.results_per_event_per_difficulty", 
								string.Format("{0} / {1}", TextUtilities.FormatNumber(currentAmount, 3, 2, 2), TextUtilities.FormatNumber(maxAmount, 3, 2, 2)));

			// Nothing in this class hides the label again once it has been shown.
			tf_weeklyLimit.Visible = true;
		}
    }
}
