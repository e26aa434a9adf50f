using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	// The profile's listening to the clan's chats (member events, guild war), the clan gifts
	// received, the guild war's end rewards and clan changes, the arena's revenge list.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The gifts the clan's members sent the player, kept until collected or expired.
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public List<ClanGiftData> ClanGifts { get; set; } = new List<ClanGiftData>();

		public void AddClanGiftReward(LevelRewardData reward, DateTime dateReceived)
		{
			string clanId = World.Clan?.GetUserComponent<GameClanComponent>(FedId)?.Clan?.Id ?? string.Empty;
			ClanGifts.Add(new ClanGiftData { GiftRewardData = reward, GiftDateReceived = dateReceived, ClanId = clanId });
		}

		#region Clan chats
		public void StartListenClanChatForMemberEvents(GameClanChatComponent chat)
		{
			chat.ChatMessageReceived -= OnClanChatMemberEvent;
			chat.ChatMessageReceived += OnClanChatMemberEvent;
		}

		public void StopListenClanChatForMemberEvents(GameClanChatComponent chat)
		{
			chat.ChatMessageReceived -= OnClanChatMemberEvent;
		}

		/// <summary>
		/// A member event sent to the clan's room (see GameClanChatComponent.SentMemberEventMessage)
		/// becomes the player's clan notification: who joined, left or was kicked (the player
		/// itself: ClanMemberKickedMe), with the member's name and, for a kick, who kicked.
		/// </summary>
		void OnClanChatMemberEvent(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
			string tag = "[" + GameClanComponent.ClanMemberEventMsgTag + "]";
			if (message == null || message.IsHistorical || message.Text == null || !message.Text.StartsWith(tag))
				return;
			GameClanComponent.ClanChatMemberEvent memberEvent;
			if (!Enum.TryParse(message.Text.Substring(tag.Length), out memberEvent))
				return;
			CustomProperties properties = message.CustomProperties ?? new CustomProperties();
			string affectedId = properties.Get("AffectedId", string.Empty);
			string affectedName = properties.Get("AffectedName", string.Empty);
			if (string.IsNullOrEmpty(affectedName))
				affectedName = message.Sender?.Name ?? string.Empty;
			var args = new ClanMemberEventArgs();
			switch (memberEvent)
			{
				case GameClanComponent.ClanChatMemberEvent.guild_joined:
					args.NotifyName = GameNotificationComponent.Notification.NotificationName.ClanMemberJoined;
					break;
				case GameClanComponent.ClanChatMemberEvent.guild_left:
					args.NotifyName = GameNotificationComponent.Notification.NotificationName.ClanMemberLeft;
					break;
				case GameClanComponent.ClanChatMemberEvent.guild_kicked_chat:
					args.NotifyName = affectedId == (string)FedId ? GameNotificationComponent.Notification.NotificationName.ClanMemberKickedMe : GameNotificationComponent.Notification.NotificationName.ClanMemberKicked;
					break;
				default:
					return;
			}
			// The player's own joins and departures are not told back to it.
			if (memberEvent != GameClanComponent.ClanChatMemberEvent.guild_kicked_chat && (affectedId == (string)FedId || (message.Sender != null && message.Sender.Credential.Equals(FedId))))
				return;
			args.Parameters.Add(affectedName);
			if (memberEvent == GameClanComponent.ClanChatMemberEvent.guild_kicked_chat)
				args.Parameters.Add(properties.Get("SourceName", string.Empty));
			ClanUpdateEvent?.Invoke(args);
		}

		public void StartListenClanChatForGuildwar(GameGuildwarChatComponent chat)
		{
			chat.ChatMessageReceived -= OnClanChatGuildwar;
			chat.ChatMessageReceived += OnClanChatGuildwar;
		}

		public void StopListenClanChatForGuildwar(GameGuildwarChatComponent chat)
		{
			chat.ChatMessageReceived -= OnClanChatGuildwar;
		}

		/// <summary>
		/// A new message in the clan's guild war room means the clan's war moved on: the copy of the
		/// clan's record read last is dropped, so the next read loads it again.
		/// </summary>
		void OnClanChatGuildwar(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
		{
			if (message != null && !message.IsHistorical)
				GuildwarInfoCache = null;
		}
		#endregion
	}
}
