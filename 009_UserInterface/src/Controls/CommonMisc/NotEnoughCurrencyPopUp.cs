/*
 * A popup that shows a currency's icon, how much of it is missing, a shop button and a close
 * button. Show computes the missing amount each time the popup opens. The listeners are added and
 * removed through the PopUp hooks. Both buttons remove the popup from its parent, and the shop
 * button then redirects to the shop for that currency.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc
{
	/// <summary>
	/// Tells the player a currency is short (its icon and, with a cost to check, the amount
	/// missing) and offers the shop that sells it; closing it removes it.
	/// </summary>
	public class NotEnoughCurrencyPopUp : PopUp
	{
		private readonly string _currencyId;

		/// <summary>
		/// When this is null, no missing amount is shown.
		/// </summary>
		private readonly int? _checkCost;

		// What is held, when it is not the profile's own currency (a guild's bank).
		private readonly int? _currentAmount;

		private readonly MenuStack _menuStack;

		private readonly RootManager _uiRoot;

		private ImageLoaderBase mc_icon;

		private TextBase tf_missing;

		private SimpleButton btn_shop;

		private CloseButton btn_close;

		public NotEnoughCurrencyPopUp(string currency_id, MenuStack menuStack, int? check_cost, RootManager uiRoot, int? current_amount = null)
		{
			_currencyId = currency_id;
			_menuStack = menuStack;
			_checkCost = check_cost;
			_uiRoot = uiRoot;
			_currentAmount = current_amount;
			mc_icon = new ImageLoaderBase(90f, 90f);
			mc_icon.Name = "mc_icon";
			mc_icon.ImagePath = CurrencyData.GetCurrencyIconPath(currency_id);
			mc_content.AddChild(mc_icon);
			tf_missing = new TextBase();
			tf_missing.Name = "tf_missing";
			tf_missing.X = 100f;
			mc_content.AddChild(tf_missing);
			btn_shop = new SimpleButton(commonButton.btn_large);
			btn_shop.Name = "btn_shop";
			btn_shop.LabelID = "menu.common_btn_ok";
			btn_shop.Y = 120f;
			mc_content.AddChild(btn_shop);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			mc_content.AddChild(btn_close);
		}

		public override void Show()
		{
			base.Show();
			// The held amount comes from current_amount when given, otherwise from the profile,
			// and otherwise is 0.
			int owned = _currentAmount ?? _uiRoot?.Profile?.GetCurrencyAmount(_currencyId) ?? 0;
			// The missing amount is the cost minus the held amount, never below 0: a cost of 500
			// with 320 held shows 180, and with 600 held shows 0.
			tf_missing.Text = _checkCost.HasValue ? TextUtilities.FormatNumber(Math.Max(0, _checkCost.Value - owned)) : "";
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_shop.TouchEnd += ShopTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_shop.TouchEnd -= ShopTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void ShopTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The popup closes before the redirect, so it is already gone when the shop opens.
			Close();
			// An id containing "Energy" goes to the refill shop, and any other id, or null, goes
			// to the main shop; the id is passed either way.
			RedirectionManager.Redirect(_uiRoot, _currencyId != null && _currencyId.Contains("Energy") ? RedirectionType.ShopRefill : RedirectionType.Shop, currencyId: _currencyId);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			Close();
		}

		private void Close()
		{
			// This does nothing when the popup has no parent.
			Parent?.RemoveChild(this);
		}
	}
}
