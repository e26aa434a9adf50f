/*
 * Wallet entry for one currency: it adds a name label below the inherited currency button and
 * keeps that label's text equal to the currency string.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Main.Controls
{
	public class WalletCurrencyItem : FreemiumBarCurrencyButton
	{
		private new TextBase tf_currencyName;

		public new string Currency
		{
			get
			{
				return base.Currency;
			}
			set
			{
				base.Currency = value;
				tf_currencyName.Text = value;
			}
		}

		public WalletCurrencyItem()
		{
			tf_currencyName = new TextBase();
			tf_currencyName.Name = "tf_currencyName";
			tf_currencyName.X = 0.0f;
			tf_currencyName.Y = 80.0f;
			tf_currencyName.Width = 255.0f;
			tf_currencyName.FontSize = 42;
			tf_currencyName.TextColor = 0xEAECF6;

			AddChild(tf_currencyName);
		}

		public override Rectangle UpdateLocalBounds()
		{
			// Returns a fixed box spanning Y -13.5 to 61.5 (−13.5 + 75), so the name label at Y 80
			// lies outside the reported bounds.
			return new Rectangle(0, -13.5f, 281.5f, 75);
		}
	}
}
