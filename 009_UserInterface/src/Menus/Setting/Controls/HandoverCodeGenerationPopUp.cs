/*
 * Gets a handover code from the signed-in session and shows it in the single text field. Pushing
 * the popup starts RequestCode, which runs the session request inside a throbber transaction. Any
 * failure, including a missing session, becomes a null code, which raises the generic alert and
 * pops the popup. The OK button only pops it.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// Creates a handover code for this account and shows it, to be typed on the other device
	/// (HandoverCodeRetrievingPopUp); a code that can't be had closes the popup with an alert.
	/// </summary>
	public class HandoverCodeGenerationPopUp : PopUpMenu
	{
		private TextBase tf_code;
		private SimpleButton btn_close;

		public HandoverCodeGenerationPopUp()
		{
			Name = ViewRegistry.MENU_CREATE_HANDOVERCODE_SUCCESS;
			ViewId = ViewRegistry.MENU_CREATE_HANDOVERCODE_SUCCESS;
			tf_code = new TextBase();
			tf_code.Name = "tf_code";
			tf_code.Width = 800f;
			mc_content.AddChild(tf_code);
			btn_close = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_close.Name = "btn_close";
			btn_close.Y = 200f;
			btn_close.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_close);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			RequestCode();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private async void RequestCode()
		{
			// The same "Handovercode" key is passed to TransactionEnd below, so the two calls must
			// keep it identical.
			Root.GetControl<Throbber>()?.TransactionBegin("Handovercode");
			TransferCode code = null;
			try
			{
				Session session = Stage.World.GetGlobalComponent<AuthenticationComponent>()?.Session;
				if (session != null)
				{
					code = await session.GetTransferCode(Stage.World.CancellationToken);
				}
			}
			catch (Exception)
			{
				code = null;
			}
			// The await may finish after the popup has left the stage, and Root is null then. In
			// that case nothing else is touched, not even the throbber.
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>()?.TransactionEnd("Handovercode");
			if (code == null)
			{
				Root.UnknownAlert(false, null);
				MenuStack?.Pop();
				return;
			}
			tf_code.Text = code.Code;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Pop();
		}
	}
}
