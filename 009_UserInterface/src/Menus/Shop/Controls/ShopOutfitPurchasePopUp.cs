/*
 * Builds a centred confirmation panel in Init and fills it from the OutfitPurchaseParam that
 * OnPush receives. Confirm starts a "ShopPurchase" throbber on the confirm button and asks the
 * ShopBridge to buy the param's item for its element. PurchaseCallback ends that throbber. On
 * success it pops the popup and runs the param's callback; when currency is short it opens the
 * not-enough-currency popup. Close only pops.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// The shop's outfit purchase popup, pushed with an OutfitPurchaseParam: the outfit of one
	/// element and its price; confirm buys that element's offer through the shop bridge and calls
	/// the param's callback once bought; close pops.
	/// </summary>
	public class ShopOutfitPurchasePopUp : PopUpMenu
	{
		private OutfitPurchaseParam _param;
		private TextBase tf_title;
		private TextBase tf_body;
		private TextBase tf_price;
		private CurrencyIcon mc_currency;
		private SimpleButton btn_confirm;
		private CloseButton btn_close;

		public ShopOutfitPurchasePopUp()
		{
			Name = "menu_shopOutfitPurchasePopUp";
		}

		protected override void Init()
		{
			base.Init();
			NineSliceBase mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1320f, 800f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			tf_title = new TextBase { Name = "tf_title", X = 110f, Y = 40f, Width = 1100f, Height = 84f, FontName = "BebasNeue", FontSize = 70 };
			tf_title.StringID = "menu.shop_outfits_popup_confirm_single_title";
			mc_content.AddChild(tf_title);
			tf_body = new TextBase { Name = "tf_body", X = 110f, Y = 200f, Width = 1100f, Height = 200f, FontName = "Roboto", FontSize = 35, Multiline = true };
			mc_content.AddChild(tf_body);
			mc_currency = new CurrencyIcon { Name = "mc_currency", X = 520f, Y = 440f };
			mc_content.AddChild(mc_currency);
			tf_price = new TextBase { Name = "tf_price", X = 620f, Y = 450f, Width = 300f, Height = 60f, FontName = "Roboto", FontSize = 40 };
			mc_content.AddChild(tf_price);
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 420f;
			btn_confirm.Y = 600f;
			btn_confirm.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_confirm);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 1260f;
			btn_close.Y = 20f;
			mc_content.AddChild(btn_close);
			// Centres the panel: with a 1920-wide master and the 1320-wide background, X comes to
			// 300. The vertical offset goes through ContentY in the same way.
			mc_content.X = (UserInterface.Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (UserInterface.Config.Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_param = e.Param as OutfitPurchaseParam;
			// If the popup is pushed without this param, the body and price stay empty and confirm
			// does nothing.
			if (_param == null)
			{
				return;
			}
			// The element's name is localised from a key built from the element in lower case.
			string element = LocalizationManager.FromStringID("menu.common_element_" + _param.Element.ToString().ToLower());
			// The outfit part of the body uses the outfit's name key with "_family" appended.
			tf_body.Text = LocalizationManager.ParseStringID("menu.shop_outfits_popup_confirm_single_body", element, _param.OutfitData?.NameLocID + "_family");
			mc_currency.Currency = _param.ItemVO?.Currency;
			// The price is cut to a whole number: a cost of 149.9 shows 149, and a missing item
			// shows 0.
			tf_price.PlainText = ((int)(_param.ItemVO?.Cost ?? 0)).ToString();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			if (_param?.ItemVO == null)
			{
				return;
			}
			// This key must match the TransactionEnd in PurchaseCallback.
			Root.GetControl<Throbber>().TransactionBegin("ShopPurchase", btn_confirm, true);
			Root.GetBridge<ShopBridge>().PurchaseItem(_param.ItemVO, _param.Element.ToString(), PurchaseCallback);
		}

		private void PurchaseCallback(BuyItemUserInterfaceRequestResponse response)
		{
			// The answer may arrive after the popup has left the stage. Root is null then, and
			// nothing is done.
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>().TransactionEnd("ShopPurchase");
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// The popup is popped before the callback runs, so the callback acts with the
				// popup already gone.
				Root.MenuStack.Pop();
				_param.Callback?.Invoke();
			}
			else if (response.Result == ShopItem.BuyResult.NotEnoughCurrency)
			{
				// This popup stays open under the currency popup. Any other failure only ends the
				// throbber.
				Root.GetBridge<ShopBridge>().ShowNotEnoughCurrencyPopUp(_param.ItemVO.Currency, (int)_param.ItemVO.Cost);
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root.MenuStack.Pop();
		}
	}
}
