using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Chat.Controls;

namespace UserInterface.Menus.Chat
{
	/// <summary>
	/// The chat screen: the general room's messages, read again from the room as it gains the focus,
	/// one ChatItem a message; a message received while it is open is added at the end. The player's text is sent
	/// to the general room.
	/// </summary>
	public class Chat : MenuBase
	{
		private ChatBridge _chatBridge;
		private ScrollableListBase list_chat;
		private TextBase tf_input;
		private SimpleButton btn_send;

		/// <summary>
		/// Whether the hub has the focus (the hub sets it as it gains and loses it).
		/// </summary>
		public static bool IsFocusInSocialHub { get; set; }

		public ScrollableListBase ChatItems
		{
			get { return list_chat; }
		}

		public Chat()
		{
			Name = "menu_chat";
		}

		protected override void Init()
		{
			base.Init();
			_chatBridge = Root.GetBridge<ChatBridge>();
			list_chat = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChatItem), new Rectangle(0f, 0f, 1952f, 875f), new Rectangle(0f, 0f, 1952f, 875f));
			list_chat.Name = "list_chat";
			list_chat.X = 48f;
			list_chat.Y = 176f;
			AddChild(list_chat);
			tf_input = new TextBase { Name = "tf_input", X = 48f, Y = 1070f, Width = 1500f, TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input };
			AddChild(tf_input);
			btn_send = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange) { Name = "btn_send", X = 1600f, Y = 1070f };
			AddChild(btn_send);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_chat.ItemData += ChatItemDataHandler;
			_chatBridge.ChatMessageReceived += ChatMessageReceivedHandler;
			btn_send.TouchEnd += SendTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_chat.ItemData -= ChatItemDataHandler;
			_chatBridge.ChatMessageReceived -= ChatMessageReceivedHandler;
			btn_send.TouchEnd -= SendTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			_chatBridge.RefreshChatMessages();
			list_chat.ItemCount = _chatBridge.GetGlobalChatItemCount();
		}

		private void SendTouchEndHandler(object sender, TouchEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(tf_input.PlainText))
				return;
			_chatBridge.SendMessageToGlobalChat(tf_input.PlainText);
			tf_input.Text = string.Empty;
		}

		private void ChatItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ChatItem;
			item.ItemVO = _chatBridge.GetGlobalChatItem(e.ItemIndex);
			item.RefreshDisplay(false);
		}

		private void ChatMessageReceivedHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
		{
			if (tab == ChatTab.General)
			{
				list_chat.ItemCount = _chatBridge.GetGlobalChatItemCount();
			}
		}
	}
}
