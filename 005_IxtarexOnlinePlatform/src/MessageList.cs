using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform.Api
{
	/// <summary>
	/// The messages read from an inbox.
	/// </summary>
	public class MessageList
	{
		public MessageList(List<ReceivedMessage> messages)
		{
			Messages = messages;
		}

		public List<ReceivedMessage> Messages { get; private set; }
	}
}
