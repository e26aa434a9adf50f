/*
 * The shop gets its bridge in Init. OnPush only records which tab to open and marks the data
 * stale, and the real rebuild waits for the next focus-in. There the bridge is refreshed, the tab
 * list gets one row per category and its selection is clamped, and ShowTab loads _tabItems, which
 * the offer rows index into. A purchase tap parks the offer in _pendingItem until the confirmation
 * alert answers, and the bridge's purchase callback may then open the currency pop-up. List
 * handlers are attached only while the screen has focus.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Shop.Controls;

namespace UserInterface.Menus.Shop
{
	/// <summary>
	/// The shop screen: the shop bridge's tabs (opened on the one a caller names: a "tabIndex" in
	/// the pushed dictionary, or the tab label a redirection cached) over the selected tab's offers;
	/// an offer's purchase is confirmed, then bought through the bridge.
	/// </summary>
	public class ShopView : MenuBase
	{
		private ScrollableListBase list_tabs;
		private ScrollableListBase list_items;
		private ShopBridge _shopBridge;
		/// <summary>
		/// The offer waiting for the confirmation answer. It holds one offer at a time, so a second
		/// tap before the answer replaces it.
		/// </summary>
		private ShopItemVO _pendingItem;
		/// <summary>
		/// The tab to select at the next rebuild. It may exceed the tab count, because OnFocusIn
		/// clamps it.
		/// </summary>
		private int _openingTab;
		// The offers listed: the selected tab's (all of them when the shop has no tabs).
		private List<ShopItemVO> _tabItems = new List<ShopItemVO>();

		public ScrollableListBase ListTabs => list_tabs;

		public ShopView()
		{
			Name = "menu_shop";

			list_tabs = new ScrollableListBase(ListStrategies.VERTICAL, typeof(CommonTabButton), new Rectangle(0f, 0f, 480f, 875f));
			list_tabs.Name = "list_tabs";
			list_tabs.X = 48f;
			list_tabs.Y = 172f;
			AddChild(list_tabs);

			// This list starts at x 560, so it sits 32 pixels right of the tab list's right edge
			// (48 + 480 = 528).
			list_items = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(ShopItemView), new Rectangle(0f, 0f, 1300f, 875f), columnSpacing: 20f);
			list_items.Name = "list_items";
			list_items.X = 560f;
			list_items.Y = 172f;
			AddChild(list_items);
		}

		protected override void Init()
		{
			base.Init();
			// Fetched here because OnPush and every handler call the bridge, so Init must run
			// before the screen is pushed.
			_shopBridge = Root.GetBridge<ShopBridge>();
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// Reset on every push so that the tab from an earlier visit is not reused.
			_openingTab = 0;
			// Only a non-negative int stored under "tabIndex" counts; a value of any other type or
			// a negative one leaves tab 0.
			if (e?.Param is Dictionary<string, object> data && data.TryGetValue("tabIndex", out object tab) && tab is int index && index >= 0)
				_openingTab = index;
			// The cached label is released as it is read, so it steers a single push only. Because
			// it is applied after the dictionary, it overrides "tabIndex".
			string label = Root.GetAndReleaseCachedData<string>("UI_RedirectionTabIndex");
			if (!string.IsNullOrEmpty(label))
				_openingTab = Math.Max(0, _shopBridge.GetCategoryIndex(label));
			// Forces OnFocusIn to refresh the bridge and rebuild both lists.
			IsDataUpToDate = false;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Attached on focus and removed in UnregisterFocusedListeners, so list events reach
			// these handlers only while the screen is focused.
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
			list_items.ItemData += ItemsItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			list_items.ItemData -= ItemsItemDataHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// A focus-in with no push since the last rebuild keeps the current tab and offers
			// without refreshing the bridge.
			if (IsDataUpToDate)
				return;
			_shopBridge.Refresh();
			list_tabs.ItemCount = _shopBridge.Categories.Count;
			if (list_tabs.ItemCount > 0)
				list_tabs.SelectedIndex = Math.Min(_openingTab, list_tabs.ItemCount - 1);
			// Called directly so that the offers are filled even when the shop has no tabs.
			ShowTab(list_tabs.SelectedIndex);
			IsDataUpToDate = true;
		}

		private void ShowTab(int index)
		{
			// With no categories the index is ignored and every item of the bridge is listed.
			_tabItems = _shopBridge.Categories.Count == 0 ? _shopBridge.Items : _shopBridge.GetCategoryItems(index);
			// Clears the rows of the previous tab before the new count is set.
			list_items.ItemCount = 0;
			list_items.ItemCount = _tabItems.Count;
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var tab = e.DisplayItem as CommonTabButton;
			tab.LabelID = _shopBridge.GetCategoryLabel(e.ItemIndex);
			// Set from SelectedIndex rather than stored per row, so a row whose data is filled
			// again shows the mark only if it is the selected tab.
			tab.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = true;
			// Switching tabs replaces _tabItems and the count of offer rows.
			ShowTab(e.ItemIndex);
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = false;
		}

		private void ItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ShopItemView;
			// ItemIndex indexes _tabItems, which ShowTab keeps in step with ItemCount.
			item.ItemVO = _tabItems[e.ItemIndex];
			// The purchase callback is set again each time a row's data is filled.
			item.OnItemPurchase = ItemPurchaseHandler;
			item.RefreshDisplay(Root);
		}

		private void ItemPurchaseHandler(ShopItemView item)
		{
			_pendingItem = item.ItemVO;
			// The alert's answer arrives in PurchaseConfirmHandler.
			Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.purchase_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", PurchaseConfirmHandler, showCancelButton: true);
		}

		private void PurchaseConfirmHandler(object sender, PopUpAnswer answer)
		{
			// The pending offer is taken and cleared first, so a repeated answer cannot buy the
			// same offer twice.
			ShopItemVO item = _pendingItem;
			_pendingItem = null;
			// Cancel or any other action buys nothing. The lambda captures item, so the response
			// handler still knows the offer after _pendingItem is cleared.
			if (answer.Action == PopUpAnswer.PopUpAction.Confirm && item != null)
				_shopBridge.PurchaseItem(item, response => PurchaseAnsweredHandler(item, response));
		}

		/// <summary>An offer the player cannot pay for opens the not-enough-currency pop-up, as the shop's offers pop-up does.</summary>
		private void PurchaseAnsweredHandler(ShopItemVO item, BuyItemUserInterfaceRequestResponse response)
		{
			// A response that arrives once Root is null opens nothing. Cost is cast to int for the
			// pop-up.
			if (response.Result == ShopItem.BuyResult.NotEnoughCurrency && Root != null)
				_shopBridge.ShowNotEnoughCurrencyPopUp(item.Currency, (int)item.Cost);
		}
	}
}
