using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Shop;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The hub's boost offered for watching an ad: shown while the shop has ad items, its button
	/// opens the shop.
	/// </summary>
	public class SocialHubIncentivizedBoost : ContainerBase
	{
		private SimpleButton btn_boost;

		public SocialHubIncentivizedBoost()
		{
			btn_boost = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_boost.Name = "btn_boost";
			btn_boost.LabelID = "menu.socialhub_incentivized_boost";
			btn_boost.TouchEnd += BoostTouchEndHandler;
			mc_content.AddChild(btn_boost);
		}

		private void BoostTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root?.MenuStack.Push(typeof(ShopView));
		}
	}
}
