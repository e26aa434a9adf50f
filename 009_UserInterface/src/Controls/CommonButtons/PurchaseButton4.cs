/*
 * Lays out a purchase label, cost text and currency icons on a 465x125 hit area. Each
 * RefreshDisplay call first resets font sizes, cost texts, widths and vertical positions, so
 * repeated refreshes start from the same state. It then picks a layout by whether
 * SecondaryCurrencyId is empty. With one currency, the label, icon and cost form a row that
 * shrinks its fonts to fit and is centred, with the order mirrored for Arabic. With two
 * currencies, fixed offsets and AlignTextWithIcon place both costs, and the cost holder is centred
 * when it fits.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
#pragma warning disable 108,114

namespace UserInterface.Controls.CommonButtons {
	public class PurchaseButton4 : PurchaseButton3, IFastAccess {
		/// <summary>
		/// A null background falls back to commonButton.btn_large. HitRect is then set to a fixed
		/// 465x125 after the base constructor runs.
		/// </summary>
		public PurchaseButton4(string background = null, float heightboundRatio = 1f) : base(background ?? commonButton.btn_large, heightboundRatio) {
			HitRect = new Rectangle(0, 0, 465, 125);
		}

		public override void RefreshDisplay() {
			tf_label.FontSize = this.LabelFontSize;
			tf_cost.FontSize = this.CostFontSize;
			tf_cost2.FontSize = this.CostFontSize;
			tf_cost.Text = "";
			tf_cost2.Text = "";
			tf_cost.Width = 10;
			tf_cost2.Width = 10;
			tf_label.Y = 50;
			tf_cost.Y = 50;
			mc_currencyIcon.Y = 7;
			// Single-currency case: the cost holder is reset to its origin at scale 1, and the
			// second icon and cost are hidden.
			if (string.IsNullOrEmpty(SecondaryCurrencyId)) {
				mc_costHolder.X = 0;
				mc_costHolder.Y = 0;
				mc_costHolder.ScaleX = 1f;
				mc_costHolder.ScaleY = 1f;
				this.mc_currencyIcon2.Visible = false;
				this.tf_cost2.Visible = false;
				mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(PrimaryCurrencyId);
				this.tf_cost.Text = TextUtilities.FormatNumber(this.PrimaryCurrencyQty, 3, 2, 2);
				this.tf_cost.Width += 8;
				float padding = 5;
				// The row width is label plus 5, plus icon, plus 5, plus cost.
				float totalWidth = tf_label.TextWidth + padding + mc_currencyIcon.Bounds.Width + padding + tf_cost.TextWidth;
				var ButtonSize = HitRect.Width;
				// Each pass lowers both font sizes by one and refreshes the text so TextWidth is
				// current. It stops once the row fits or the label font reaches 13, so a label
				// starting at 20 takes at most 7 passes.
				while (totalWidth > ButtonSize && tf_label.FontSize > 13) {
					tf_label.FontSize--;
					tf_label.RefreshText();
					tf_cost.FontSize--;
					tf_cost.RefreshText();
					totalWidth = tf_label.TextWidth + padding + mc_currencyIcon.Bounds.Width + padding + tf_cost.TextWidth;
				}

				// For Arabic the row runs icon, cost, label from left to right. A total of 365 on
				// 465 puts the icon at X 46.
				if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) {
					tf_label.Align = TextFormatAlign.RIGHT;
					mc_currencyIcon.X = (ButtonSize - totalWidth) * 0.5f - 4f;
					tf_cost.X = mc_currencyIcon.X + mc_currencyIcon.Bounds.Width + padding - 8;
					tf_label.X = tf_cost.X + tf_cost.TextWidth + padding+8;
				} else {
					// Otherwise the row runs label, icon, cost. A total of 365 on 465 starts the
					// label 50 past HitRect.X.
					tf_label.X = HitRect.X + (ButtonSize - totalWidth) * 0.5f;
					mc_currencyIcon.X = tf_label.X + tf_label.TextWidth + padding+4;
					tf_cost.X = mc_currencyIcon.X + mc_currencyIcon.Bounds.Width + padding -5;
				}
			} else {
				// Two-currency case: fixed X positions, with both costs left-aligned in the same
				// colour.
				mc_currencyIcon.X = 25;
				tf_label.X = 22;
				this.tf_cost.X = 115;
				this.tf_cost2.Y = 50;
				this.tf_cost2.TextColor = 0xEAECF6;
				this.tf_cost2.Align = TextFormatAlign.LEFT;
				this.tf_cost.Align = TextFormatAlign.LEFT;
				this.tf_cost.TextColor = 0xEAECF6;
				this.tf_cost.Text = string.Format("{0}", TextUtilities.FormatNumber(this.PrimaryCurrencyQty, 3, 2, 1));
				this.tf_cost.Width += 8;
				tf_cost2.Width += 8;
				mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(PrimaryCurrencyId);
				this.mc_currencyIcon.Visible = true;
				this.mc_currencyIcon.Alpha = 1;
				this.tf_cost2.HtmlText = string.Format("{0}", TextUtilities.FormatNumber(this.SecondaryCurrencyQty, 3, 2, 1));
				mc_currencyIcon2.ImagePath = CurrencyData.GetCurrencyIconPath(SecondaryCurrencyId);
				this.mc_currencyIcon2.Visible = true;
				this.tf_cost2.Visible = true;
				// The offsets grow with the label's width, and the second cost's offset is 115
				// larger than the first.
				PositionUtilities.AlignTextWithIcon(this.tf_cost, this.mc_currencyIcon, mc_currencyIcon.Bounds, 35, true, 50 + this.tf_label.TextWidth);
				PositionUtilities.AlignTextWithIcon(this.tf_cost2, this.mc_currencyIcon2, mc_currencyIcon2.Bounds, 35, true, 135 + 30 + this.tf_label.TextWidth);

				mc_costHolder.ScaleX = 1f;
				mc_costHolder.ScaleY = 1f;
				mc_costHolder.Y = 12f;
				// The holder is centred, then shifted 20 right, only when its width plus the
				// label's X plus 8 is less than the button width; otherwise its X is left
				// unchanged. For example, width 465 and holder 300 give X 102.5.
				if (mc_costHolder.Width + tf_label.X + 8 < HitRect.Width) {
					mc_costHolder.X = ((HitRect.Width - mc_costHolder.Width) * 0.5f) + 20;
				}

			}
		}
	}
}
