using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.Main.Controls;

namespace UserInterface.Menus.Main
{
	/// <summary>
	/// The main menu that the hub pushes: a full button per play mode (the MOBA modes and the solo
	/// modes, each opening the screen the hub's own button opens) and the player's wallet, an item
	/// per currency of the menu with the profile's amount.
	/// </summary>
	public class Main : MenuBase
	{
		private MainButtonFull btn_moba;
		private MainButtonFull btn_solo;
		private Sprite mc_wallet;

		public Main()
		{
			Name = "menu_main";
		}

		protected override void Init()
		{
			base.Init();

			btn_moba = new MainButtonFull(Assets.menuMain.main_frame_moba) { Name = "btn_moba", LabelID = "menu.main_btn_multi", X = 300f, Y = 200f };
			AddChild(btn_moba);

			btn_solo = new MainButtonFull(Assets.menuMain.main_frame_solo) { Name = "btn_solo", LabelID = "menu.main_btn_solo", X = 1100f, Y = 200f };
			AddChild(btn_solo);

			mc_wallet = new Sprite { Name = "mc_wallet", X = 300f, Y = 1200f };
			AddChild(mc_wallet);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_moba.TouchEnd += MobaTouchEndHandler;
			btn_solo.TouchEnd += SoloTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_moba.TouchEnd -= MobaTouchEndHandler;
			btn_solo.TouchEnd -= SoloTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			mc_wallet.RemoveAllChildren();
			float x = 0f;
			foreach (string currency in Currencies)
			{
				WalletCurrencyItem item = new WalletCurrencyItem { Name = "item_" + currency, X = x };
				item.Currency = currency;
				item.CurrencyValue = Root.Profile.GetCurrencyAmount(currency);
				mc_wallet.AddChild(item);
				x += 300f;
			}
		}

		private void MobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(MOBA.MobaModeSelection), null);
		}

		private void SoloTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(typeof(SOLO.SoloModes), null);
		}
	}
}
