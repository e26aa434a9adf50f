/*
 * Shows one orange redeem button, whose touch pushes RedeemCodePopUp on the root's menu stack.
 * Init must set the root before the button is touched, and RefreshData redraws the label.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Social;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// The settings' redeem tab: its button opens the code redeeming popup.
	/// </summary>
	class SettingTabRedeem : Sprite
	{
		private RootManager _root;
		private SimpleButton btn_redeem;

		public SettingTabRedeem()
		{
			btn_redeem = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_redeem.Name = "btn_redeem";
			btn_redeem.X = 185f;
			btn_redeem.Y = 320f;
			btn_redeem.LabelID = "menu.settings_redeem";
			AddChild(btn_redeem);
		}

		public void Init(RootManager root, SettingBridge settingBridge)
		{
			_root = root;
		}

		public void RefreshData()
		{
			btn_redeem.RefreshText();
		}

		public void RegisterFocusedListeners()
		{
			btn_redeem.TouchEnd += RedeemTouchEndHandler;
		}

		public void UnregisterFocusedListeners()
		{
			btn_redeem.TouchEnd -= RedeemTouchEndHandler;
		}

		private void RedeemTouchEndHandler(object sender, TouchEventArgs e)
		{
			_root.MenuStack.Push(typeof(RedeemCodePopUp));
		}
	}
}
