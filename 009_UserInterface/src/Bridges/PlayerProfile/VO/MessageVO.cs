using Game;
using System;
using UserInterface.Managers;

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

		/// <summary>
		/// The message's title and text as the player reads them.
		/// </summary>
		public string Title { get; set; }

		public string Body { get; set; }

		public MessageVO(InboxMessage message)
		{
			Title = message.GetTitle(LocalizationManager.LocalizationComponent);
			Body = message.GetMessage(LocalizationManager.LocalizationComponent);
			Id = message.Id;
			Category = message.MessageCategory;
			IsRead = message.IsRead;
			// A claimed message's rewards were given: it offers no claim any more.
			IsClaimable = message.IsClaimable && message.Status != InboxMessage.ClaimResult.Claimed;
		}
	}
}
