using Ixtarex.OnlinePlatform;
using System;
using UserInterface.Managers;

namespace UserInterface.Bridges.Chat.VO
{
	/// <summary>
	/// A chat message as the chat lists show it: its kind (the message's type, Invalid when
	/// unknown), sender and text as first written.
	/// </summary>
	public class ChatMessageVO : VariableObject
	{
		public ChatType ChatType { get; set; }

		public string SenderFedId { get; set; }

		public string OriginalSenderName { get; set; }

		public string OriginalMessage { get; set; }

		public ChatMessageVO(ChatMessage message, RootManager root)
		{
			// The game's senders put the chat type before the text: "[RegularChat]hi", "[Enter]".
			string text = message.OriginalMessage ?? string.Empty;
			int end = text.StartsWith("[") ? text.IndexOf(']') : -1;
			ChatType type;
			ChatType = Enum.TryParse(end > 0 ? text.Substring(1, end - 1) : message.Type, true, out type) ? type : ChatType.Invalid;
			SenderFedId = message.Sender == null ? null : (string)message.Sender.Credential;
			OriginalSenderName = message.Sender?.Name;
			OriginalMessage = end > 0 ? text.Substring(end + 1) : text;
		}
	}
}
