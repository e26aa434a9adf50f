/*
 * Shows a large button that pushes the shop menu, and a New-type red dot. The dot stays hidden
 * until the owner sets ShowRedDot to true.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Shop;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The hub's ads replacement crates: the red dot tells of a crate waiting, the button opens
	/// the shop.
	/// </summary>
	public class SocialHubAdsReplacementBoost : ContainerBase
	{
		private SimpleButton btn_boost;
		private NewsIcon mc_redDot;

		public bool ShowRedDot
		{
			get { return mc_redDot.Visible; }
			set { mc_redDot.Visible = value; }
		}

		public SocialHubAdsReplacementBoost()
		{
			btn_boost = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_boost.Name = "btn_boost";
			btn_boost.LabelID = "menu.socialhub_ads_replacement";
			// The handler is attached once, in the constructor, and never removed here, so the
			// button responds to every touch for the control's whole life.
			btn_boost.TouchEnd += BoostTouchEndHandler;
			mc_content.AddChild(btn_boost);
			mc_redDot = new NewsIcon(NewsIconType.New);
			mc_redDot.Name = "mc_redDot";
			mc_redDot.Visible = false;
			mc_content.AddChild(mc_redDot);
		}

		private void BoostTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Without a Root, the touch does nothing.
			Root?.MenuStack.Push(typeof(ShopView));
		}
	}
}
