using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A user's chat: joins the room named ChatRoomName for its session, listens to it until stopped
	/// and passes on each message received, telling when its sender's name has changed; sends the
	/// user's messages under the name of the user's social profile.
	/// </summary>
	public class ClientChatComponent : UserComponentBase
	{
		public delegate void ChatRoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result);

		public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);

		public event ChatRoomJoinedHandler ChatRoomJoined;

		public event ChatMessageReceivedHandler ChatMessageReceived;

		private CancellationTokenSource listening;
		private ChatUser user;
		private readonly Dictionary<string, string> senderNames = new Dictionary<string, string>();

		public string ChatRoomName { get; set; }

		public string RoomLanguage { get; set; } = "en";

		/// <summary>
		/// A public room: joined as a channel, open to everyone, instead of a room.
		/// </summary>
		public bool IsPublicRoom { get; set; }

		/// <summary>
		/// The client starts listening on its own once the component is set up.
		/// </summary>
		public bool AutomaticSelfStart { get; set; } = true;

		/// <summary>
		/// The client stops listening on its own when the component stops.
		/// </summary>
		public bool AutomaticSelfStop { get; set; } = true;

		/// <summary>
		/// Names the room this component joins next.
		/// </summary>
		public void SetChatRoomInfo(string chatRoomName)
		{
			ChatRoomName = chatRoomName;
		}

		protected ChatRoom Room { get; private set; }

		public virtual void StartListeningTask()
		{
			StopListeningTask();
			listening = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);
			StartListeningServerAsync(listening.Token).FireAndForgetTask();
		}

		public void StopListeningTask()
		{
			listening?.Cancel();
			listening = null;
			Room?.StopListening();
		}

		/// <summary>
		/// Stops listening and forgets the room, so the next start joins afresh.
		/// </summary>
		protected void KillListeningTask()
		{
			StopListeningTask();
			if (Room != null)
				Room.ChatMessageReceived -= Room_ChatMessageReceived;
			Room = null;
		}

		protected async Task StartListeningServerAsync(CancellationToken ct)
		{
			if (Session == null || string.IsNullOrEmpty(ChatRoomName))
				return;
			SocialProfile profile = await GetSocialProfile(ct, Session);
			ct.ThrowIfCancellationRequested();
			user = new ChatUser(Session.FedId, profile?.Name);
			string reconnectKey = Room?.ChannelName == ChatRoomName ? Room.ReconnectKey : null;
			ChatRoom room = IsPublicRoom
				? await SubscribeToChannel(Session, ChatRoomName, RoomLanguage, reconnectKey, ct)
				: await SubscribeToRoom(Session, ChatRoomName, RoomLanguage, reconnectKey, ct);
			ct.ThrowIfCancellationRequested();
			if (room == null)
			{
				ChatRoomJoined?.Invoke(this, null, ChatOperationResult.Failed);
				return;
			}
			if (Room != null)
			{
				Room.ChatMessageReceived -= Room_ChatMessageReceived;
				Room.StopListening();
			}
			Room = room;
			room.ChatMessageReceived += Room_ChatMessageReceived;
			ChatRoomJoined?.Invoke(this, room, room.IsKicked ? ChatOperationResult.Kicked : ChatOperationResult.Success);
			if (!room.IsKicked)
				await room.StartListening(ct);
		}

		private void Room_ChatMessageReceived(ChatRoom sender, ChatMessage message)
		{
			bool usernameChanged = false;
			string senderId = message.Sender?.Credential.ToString();
			if (senderId != null)
			{
				string name;
				usernameChanged = senderNames.TryGetValue(senderId, out name) && name != message.Sender.Name;
				senderNames[senderId] = message.Sender.Name;
			}
			ChatMessageReceived?.Invoke(this, message, usernameChanged);
		}

		public async Task<bool> SendMessage(CancellationToken ct, string message, CustomProperties customParams)
		{
			if (Room == null || user == null)
				return false;
			return await Room.SendMessage(user, message, ChatApi.MessageType.message, customParams, ct);
		}

		protected virtual async Task<SocialProfile> GetSocialProfile(CancellationToken ct, Session session)
		{
			return await session.GetService<SocialProfileService>().GetSocialProfile(ct, session.FedId);
		}

		protected virtual Task<ChatRoom> SubscribeToRoom(Session session, string chatRoomName, string roomLanguage, string reconnectKey, CancellationToken ct)
		{
			return session.GetService<ChatService>().SubscribeToRoom(chatRoomName, roomLanguage, reconnectKey, ct);
		}

		protected virtual Task<ChatRoom> SubscribeToChannel(Session session, string chatRoomName, string roomLanguage, string reconnectKey, CancellationToken ct)
		{
			return session.GetService<ChatService>().SubscribeToChannel(chatRoomName, roomLanguage, reconnectKey, ct);
		}

		public override void OnStop()
		{
			base.OnStop();
			if (AutomaticSelfStop)
				StopListeningTask();
		}

		protected override void OnDestroy()
		{
			KillListeningTask();
			base.OnDestroy();
		}
	}
}
