/*
 * Builds the popup's background, currency holder and close button once, in Init. The currency rows
 * are rebuilt on every push from the profile's currency map. The close button listens only while
 * the popup has focus and pops it off the menu stack.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Main.Controls;

namespace UserInterface.Menus.Wallet
{
	/// <summary>
	/// The wallet popup of the player's currencies: a WalletCurrencyItem per currency the profile
	/// holds, with its amount, and a close button. The freemium bar's wallet button pushes it.
	/// </summary>
	public class Wallet : PopUpMenu
	{
		private Sprite mc_currencies;
		private CloseButton btn_close;

		public Wallet()
		{
			Name = "menu_wallet";
		}

		protected override void Init()
		{
			base.Init();
			NineSliceBase mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1320f, 700f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			mc_currencies = new Sprite();
			mc_currencies.Name = "mc_currencies";
			mc_currencies.X = 80f;
			mc_currencies.Y = 150f;
			mc_content.AddChild(mc_currencies);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 1260f;
			btn_close.Y = 20f;
			mc_content.AddChild(btn_close);
			// Centers the content horizontally: with a 1920-wide master the content sits at (1920
			// − 1320) / 2 = 300.
			mc_content.X = (UserInterface.Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (UserInterface.Config.Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// Clears the rows from the previous push so that currencies are not listed twice.
			mc_currencies.RemoveAllChildren();
			int i = 0;
			foreach (var currency in Root.Profile.Currencies)
			{
				WalletCurrencyItem item = new WalletCurrencyItem();
				item.Name = "mc_" + currency.Key;
				item.Currency = currency.Key;
				item.CurrencyValue = currency.Value;
				// Four columns 300 apart and rows 180 apart: the sixth currency (i = 5) goes to
				// column 1, row 1, at 300,180.
				item.X = (i % 4) * 300f;
				item.Y = (i / 4) * 180f;
				mc_currencies.AddChild(item);
				i++;
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root.MenuStack.Pop();
		}
	}
}
