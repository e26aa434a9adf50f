using Game;
using System;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// An inbox message as the screens show it.
	/// </summary>
	public class MessageVO : VariableObject
	{
		public string Id { get; set; }

		public InboxMessage.Category Category { get; set; }

		public bool IsRead { get; set; }

		public bool IsClaimable { get; set; }

		public MessageVO(InboxMessage message)
		{
			Id = message.Id;
			Category = message.MessageCategory;
			IsRead = message.IsRead;
			IsClaimable = message.IsClaimable;
		}
	}
}
