/*
 * Keeps the local player's chat in step with their current room. Every thirtieth frame OnUpdate
 * checks the gameplay server link, prefers the lobby room over the team room, and passes that
 * room's id to StartChat; if neither room exists, StopChat clears the chat. Both methods share
 * ChatRoomName and ActiveChat, and both raise OnChatChange when the subscribed room changes.
 */
namespace Game
{
	using System;
	using System.Threading;
	using Ixtarex.Engine;
	using Ixtarex.Util;
	using Math = System.Math;

	public class GameCoopChatComponent : GameChatComponent
	{
		private Chat? ActiveChat = null;

		public bool IsLobbyChat => ActiveChat == Chat.LobbyChat;
		public bool IsTeamChat => ActiveChat == Chat.TeamChat;

		public bool IsChatActive => ActiveChat != null;

		public event EventHandler OnChatChange;

		public GameCoopChatComponent()
		{
			IsBroadcastAllowed = false;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// Runs only for the local player, and only on frames 0, 30, 60 and so on.
			if (!BelongsToLocalPlayer || (World.TotalFrames % 30 != 0))
			{
				return;
			}

			var connectionClient = this.World?.GetGlobalComponent<GameClientComponent>()?.GameplayServerLink;

			if (!String.IsNullOrEmpty(connectionClient?.Room?.Id))
			{
				if (!IsLobbyChat || connectionClient.Room.Members.Count > 1)
				{
					StartChat(connectionClient.Room.Id, Chat.LobbyChat);
				}
			}
			else if (!String.IsNullOrEmpty(connectionClient?.TeamRoom?.Id))
			{
				if (!IsTeamChat || connectionClient.TeamRoom.Members.Count > 1)
				{
					StartChat(connectionClient.TeamRoom.Id, Chat.TeamChat);
				}
			}
			else if (ActiveChat != null)
			{
				StopChat();
			}
		}

		private void StartChat(string roomId, Chat chat)
		{
			if (string.IsNullOrEmpty(roomId))
            {
                StopChat();
                return;
            }

			if (String.IsNullOrEmpty(ChatRoomName) || ChatRoomName != roomId)
			{
				StopChat();

				ChatRoomName = roomId;
				ActiveChat = chat;

				// When CRM disables this chat, ChatRoomName stays set, so later calls with the
				// same room id do nothing and no listening starts.
				if (!PassCRM(chat))
				{
					return;
				}

				StartListeningServerAsync(CancellationToken).FireAndForget();
				OnChatChange?.Invoke(this, null);
			}
		}

		private void StopChat()
		{
			if (!String.IsNullOrEmpty(ChatRoomName))
			{
				ChatRoomName = null;
				ActiveChat = null;
				KillServer();
				OnChatChange?.Invoke(this, null);
			}
		}

		private bool PassCRM(Chat chat)
		{
			var crmComp = World?.CRM?.GetUserComponent<GameCrmComponent>(FedId);

			switch (chat)
			{
				// A missing CRM component counts as chat enabled.
				case Chat.LobbyChat: return crmComp?.IsChatEnabled("Lobby") ?? true;
				case Chat.TeamChat: return crmComp?.IsChatEnabled("Team") ?? true;
			}

			return true;
		}

		public override void StartListeningTask()
		{
			// Intentionally empty. It starts listening only when it enters a lobby
		}

		private enum Chat
		{
			LobbyChat,
			TeamChat
		}
	}
}
