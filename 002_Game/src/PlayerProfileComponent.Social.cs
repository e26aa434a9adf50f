using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The social side of the profile: the refresh of the friends, the recruits, and the friends the
	// player gave a gift to on the day of its last friend gift.
	public partial class PlayerProfileComponent
	{
		// Asks for the queued tracking (recruitment, spendings) to be sent.
		public bool IsTrackingReady { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastSentFriendGift { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public List<string> FriendGiftsSent { get; set; } = new List<string>();

		// The recruits that counted for the player as recruiter, by fed id.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> Recruits { get; set; } = new List<string>();

		// One more player recruited by this one: the recruitment achievements hear of it.
		public void RecruitPlayer()
		{
			RecruitedAmount++;
			OnRecruitPlayer?.Invoke(this);
		}

		// The social component refreshed the friends and had no callback to answer.
		public void OnSocialRefreshed()
		{
			SocialRefreshed?.Invoke(this, EventArgs.Empty);
		}

		// One gift a friend each server day.
		public bool CanSendGiftToFriend(Credential friend)
		{
			return LastSentFriendGift != GetServerTime().Date || !FriendGiftsSent.Contains((string)friend);
		}

		public async Task SetFriendGiftSent(Credential friend, CancellationToken ct)
		{
			var today = GetServerTime().Date;
			if (LastSentFriendGift != today)
			{
				FriendGiftsSent.Clear();
				LastSentFriendGift = today;
			}
			FriendGiftsSent.Add((string)friend);
			await PostTransaction(ct, true);
		}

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

		// The chats join their room or channel through the player's session.
		public Task<ChatRoom> SubscribeToChatRoom(CancellationToken ct, string chatRoomName, string roomLanguage, string reconnectKey)
		{
			return Session.GetService<ChatService>().SubscribeToRoom(chatRoomName, roomLanguage, reconnectKey, ct);
		}

		public Task<ChatRoom> SubscribeToChatChannel(CancellationToken ct, string chatRoomName, string roomLanguage, string reconnectKey)
		{
			return Session.GetService<ChatService>().SubscribeToChannel(chatRoomName, roomLanguage, reconnectKey, ct);
		}

		// The players the player keeps a private chat with, by fed id.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> PrivateChats { get; set; } = new List<string>();

		public void UpdatePrivateChatsList(string fedId, bool add)
		{
			if (!add)
				PrivateChats.Remove(fedId);
			else if (!PrivateChats.Contains(fedId))
				PrivateChats.Add(fedId);
		}
	}
}
