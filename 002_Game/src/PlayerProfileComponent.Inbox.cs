using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The profile's inbox: the messages kept for the player, and their claim (the rewards given once).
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
			InboxRefreshed?.Invoke(this, EventArgs.Empty);
		}

		public InboxMessage GetMessage(string id)
		{
			return inboxMessages?.FirstOrDefault(x => x.Id == id);
		}

		/// <summary>
		/// The inbox messages the player keeps.
		/// </summary>
		public IEnumerable<InboxMessage> InboxMessages => inboxMessages ?? Enumerable.Empty<InboxMessage>();

		// The inbox's claim: the message's rewards go to the player once, and the profile is saved.
		public async Task<InboxMessage.ClaimResult> ClaimInboxMessageRequest(string id, CancellationToken ct)
		{
			var message = GetMessage(id);
			if (message == null)
				return InboxMessage.ClaimResult.Invalid;
			if (message.Status == InboxMessage.ClaimResult.Claimed)
				return InboxMessage.ClaimResult.Claimed;
			if (!message.IsClaimable)
				return InboxMessage.ClaimResult.Unclaimable;
			foreach (var reward in message.Rewards)
				reward.Give(this, msg: message);
			message.Status = InboxMessage.ClaimResult.Claimed;
			message.IsRead = true;
			await PostTransaction(ct, true);
			return InboxMessage.ClaimResult.Success;
		}

		public void ClaimInboxMessage(string id, Action<UserInterfaceRequestResponse> callback = null)
		{
			ClaimInboxMessageTask(id, callback).FireAndForgetTask();
		}

		async Task ClaimInboxMessageTask(string id, Action<UserInterfaceRequestResponse> callback)
		{
			var response = new ClaimInboxMessageResponse();
			response.SubStatus = await ClaimInboxMessageRequest(id, World.CancellationToken);
			if (response.SubStatus == InboxMessage.ClaimResult.Success)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
				response.Rewards.AddRange(GetMessage(id).Rewards);
			}
			else
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		// Saves the profile online without waiting (after the inbox changed it).
		public void _SaveOnline()
		{
			PostTransaction(World.CancellationToken, true).FireAndForgetTask();
		}
	}
}
