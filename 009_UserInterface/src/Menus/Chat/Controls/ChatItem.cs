using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Chat.Controls
{
	/// <summary>
	/// One line of the chat: the sender and the message of its ItemVO, and the button inviting the
	/// sender to the lobby.
	/// </summary>
	public class ChatItem : Sprite
	{
		private TextBase tf_chat;
		private SimpleButton btn_invite;

		public ChatMessageVO ItemVO { get; set; }

		public TextBase AssetChatText
		{
			get { return tf_chat; }
		}

		public SimpleButton InviteButton
		{
			get { return btn_invite; }
		}

		public ChatItem()
		{
			tf_chat = new TextBase();
			tf_chat.Name = "tf_chat";
			tf_chat.Width = 1500f;
			AddChild(tf_chat);
			btn_invite = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_invite.Name = "btn_invite";
			btn_invite.X = 1550f;
			btn_invite.Visible = false;
			AddChild(btn_invite);
		}

		/// <summary>
		/// Shows ItemVO; showInvite shows the invite button on a regular line.
		/// </summary>
		public void RefreshDisplay(bool showInvite)
		{
			if (ItemVO == null)
			{
				tf_chat.Text = "";
				btn_invite.Visible = false;
				return;
			}
			tf_chat.Text = string.IsNullOrEmpty(ItemVO.OriginalSenderName) ? ItemVO.OriginalMessage : ItemVO.OriginalSenderName + ": " + ItemVO.OriginalMessage;
			btn_invite.Visible = showInvite && ItemVO.ChatType == ChatType.RegularChat;
		}
	}
}
