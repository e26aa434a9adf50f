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
			ChatType type;
			ChatType = Enum.TryParse(message.Type, true, out type) ? type : ChatType.Invalid;
			SenderFedId = message.Sender == null ? null : (string)message.Sender.Credential;
			OriginalSenderName = message.Sender?.Name;
			OriginalMessage = message.OriginalMessage;
		}
	}
}
