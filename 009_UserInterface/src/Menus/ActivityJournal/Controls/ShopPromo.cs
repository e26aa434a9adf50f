using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	/// <summary>
	/// The journal's promotion of the shop's promo bundle: shown while there is one, its button
	/// opens the shop.
	/// </summary>
	public class ShopPromo : Sprite
	{
		private ShopItemVO _itemVO;
		private SimpleButton btn_shop;

		public ShopItemVO ItemVO
		{
			get { return _itemVO; }
			set
			{
				_itemVO = value;
				Visible = value != null;
			}
		}

		public ShopPromo()
		{
			btn_shop = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_shop.Name = "btn_shop";
			btn_shop.LabelID = "menu.shop_title";
			btn_shop.TouchEnd += ShopTouchEndHandler;
			AddChild(btn_shop);
			Visible = false;
		}

		private void ShopTouchEndHandler(object sender, TouchEventArgs e)
		{
			this.GetRoot()?.MenuStack.Push(typeof(ShopView));
		}
	}
}
