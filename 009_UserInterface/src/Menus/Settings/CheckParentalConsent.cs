using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Settings
{
	/// <summary>
	/// The popup waiting for a parent's consent: pushed by the compliancy bridge with the
	/// ParentalConsentData (the number the parent texts and the pin), its confirm asks the bridge
	/// whether the consent came and goes on with the registration once it has.
	/// </summary>
	public class CheckParentalConsent : PopUpMenu
	{
		private TextBase tf_text;
		private TextBase tf_phone;
		private TextBase tf_pin;
		private SimpleButton btn_confirm;

		public CheckParentalConsent()
		{
			Name = "menu_checkParentalConsent";
		}

		protected override void Init()
		{
			base.Init();
			NineSliceBase mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_socialHUB, 1792f, 1007f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			tf_text = AddText("tf_text", 110f, 35);
			tf_text.StringID = "menu.parentalConsent_text1";
			tf_phone = AddText("tf_phone", 400f, 60);
			tf_pin = AddText("tf_pin", 550f, 60);
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 656f;
			btn_confirm.Y = 800f;
			btn_confirm.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_confirm);
			mc_content.X = (UserInterface.Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (UserInterface.Config.Global.Master.Height - mc_background.Height) * 0.5f;
			BlockerAlpha = 0.95f;
		}

		private TextBase AddText(string name, float y, int fontSize)
		{
			TextBase text = new TextBase();
			text.Name = name;
			text.X = 80f;
			text.Y = y;
			text.Width = 1632f;
			text.Height = 100f;
			text.FontName = "Roboto";
			text.FontSize = fontSize;
			text.TextColor = 0xEAECF6;
			mc_content.AddChild(text);
			return text;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			ParentalConsentData data = e.Param as ParentalConsentData;
			tf_phone.PlainText = data?.phone ?? "";
			tf_pin.PlainText = data?.pin ?? "";
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			CompliancyBridge bridge = Root.GetBridge<CompliancyBridge>();
			bridge.CheckParentalConsent(received =>
			{
				if (received)
				{
					bridge.ContinueRegistrationProcess();
				}
			});
		}

		/// <summary>
		/// The back key never closes this pop-up: the bridge pops it once consent is given.
		/// </summary>
		public override void OnBackKeyPress()
		{
			MenuManager.ShowCannotGoBack();
		}
	}
}
