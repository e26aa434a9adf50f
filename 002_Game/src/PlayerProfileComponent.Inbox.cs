using System.Collections.Generic;
using System.Linq;

namespace Game
{
	// The profile's inbox: the messages kept for the player to claim.
	public partial class PlayerProfileComponent
	{
		public delegate void NewInboxMessageEvent(NewInboxMessageEventArgs args);

		public event NewInboxMessageEvent NewInboxMessage;

		public void AddMessage(InboxMessage message)
		{
			if (message == null)
				return;
			if (inboxMessages == null)
				inboxMessages = new List<InboxMessage>();
			inboxMessages.Add(message);
			NewInboxMessage?.Invoke(new NewInboxMessageEventArgs { Message = message });
		}

		public InboxMessage GetMessage(string id)
		{
			return inboxMessages?.FirstOrDefault(x => x.Id == id);
		}
	}
}
