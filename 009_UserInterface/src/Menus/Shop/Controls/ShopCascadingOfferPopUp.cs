using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// The shop's cascading offer popup: the cascade's offers of ShopMultipleOfferPopUp (which is
	/// named "menu_shopCascadingOffer" and takes the ShopCascadingOfferPopUpParam), pushed with
	/// that param; its cards show the arrow to the next offer, all but the last.
	/// </summary>
	public class ShopCascadingOfferPopUp : ShopMultipleOfferPopUp
	{
		private ScrollableListBase list_shop;

		protected override void Init()
		{
			base.Init();
			list_shop = (ScrollableListBase)mc_content.GetChildByName("list_shop");
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_shop.ItemData += CascadeItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_shop.ItemData -= CascadeItemDataHandler;
		}

		// Runs after the offers' own handler, which marks every card the last.
		private void CascadeItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ShopCascadingItemView)e.DisplayItem).IsLastItem = e.ItemIndex == list_shop.ItemCount - 1;
		}
	}
}
