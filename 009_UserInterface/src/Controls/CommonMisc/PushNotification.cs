/*
 * A PopUpMenu asking whether to allow push notifications. Init builds the background, title,
 * message and two buttons, then centres the content on the master stage. The button listeners
 * exist only while the menu is focused, through the focused-listener hooks. Either button sends
 * its answer through PlayerProfileBridge and then pops the menu stack.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Controls.CommonMisc
{
	/// <summary>
	/// The pop-up the main menu queues when the game should ask for push notifications: yes or no,
	/// either answer goes to the game's native notifications through the profile bridge, and the
	/// pop-up closes.
	/// </summary>
	public class PushNotification : PopUpMenu
	{
		private BitmapBase mc_background;
		private TextBase tf_title;
		private TextBase tf_message;
		private SimpleButton btn_accept;
		private SimpleButton btn_decline;

		public PushNotification()
		{
			Name = "menu_pushNotification";
		}

		protected override void Init()
		{
			// The layout is built in Init rather than the constructor, so the fields stay null
			// until Init has run.
			base.Init();
			// The background's width drives all the horizontal layout below, so it must be created
			// first.
			mc_background = new BitmapBase(UserInterface.Assets.menuPopup.popup_strechable);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			// The title spans the full background width.
			tf_title.Width = mc_background.Width;
			tf_title.Y = 78f;
			tf_title.StringID = "menu.pushnotification_popup_title";
			mc_content.AddChild(tf_title);

			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.FontName = "Roboto";
			tf_message.FontSize = 35;
			tf_message.Multiline = true;
			// The message is inset by 125 on each side: its width is the background's minus 250,
			// and it starts at X 125.
			tf_message.Width = mc_background.Width - 250f;
			tf_message.X = 125f;
			tf_message.Y = 205f;
			tf_message.StringID = "menu.pushnotification_popup_body";
			mc_content.AddChild(tf_message);

			// The true flag centres the button on its X, which places the buttons 190 to either
			// side of the middle: accept on the right, decline on the left.
			btn_accept = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, true);
			btn_accept.Name = "btn_accept";
			btn_accept.X = mc_background.Width * 0.5f + 190f;
			btn_accept.Y = 457f;
			btn_accept.LabelID = "menu.pushnotification_btn_yes";
			mc_content.AddChild(btn_accept);

			btn_decline = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey, true);
			btn_decline.Name = "btn_decline";
			btn_decline.X = mc_background.Width * 0.5f - 190f;
			btn_decline.Y = 457f;
			btn_decline.LabelID = "menu.pushnotification_btn_no";
			mc_content.AddChild(btn_decline);

			// The content is centred on the master stage; with a 1920-wide master and a 1000-wide
			// background, content X is 460.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
			mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_accept.TouchEnd += AcceptTouchEndHandler;
			btn_decline.TouchEnd += DeclineTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_accept.TouchEnd -= AcceptTouchEndHandler;
			btn_decline.TouchEnd -= DeclineTouchEndHandler;
		}

		private void AcceptTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Answer(true);
		}

		private void DeclineTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Answer(false);
		}

		private void Answer(bool accepted)
		{
			// The answer is sent before the pop, so it goes out even though the menu then closes.
			Root.GetBridge<PlayerProfileBridge>().SendPushNotificationRequestAnswer(accepted);
			MenuStack.Pop();
		}
	}
}
