using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	// The player's chats: when they open, the rooms and channels joined through the player's
	// session, and the players it keeps a private chat with.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Chat opens with the arena, above level 3 (the rule the clan and social lists apply to
		/// other players).
		/// </summary>
		public bool IsChatUnlocked()
		{
			return IsArenaUnlock() && GetPlayerLevel() > 3;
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
