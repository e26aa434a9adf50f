using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	// What the player did in its clan, as the profile keeps it: the day of its last check-in and
	// gift, who it gave to today, when it may join a clan again, the contribution it earned that
	// the clan has not had yet, the reward of its first clan; the bonuses that clans give the
	// teams; the clan's chats that tell the player of its members' comings and goings and of its
	// guild war's moves.
	public partial class PlayerProfileComponent
	{
		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastClanCheckIn { get; set; }

		// The check-in leaderboard whose reward the player last claimed.
		[SyncReliable, TemplateIgnore(false)]
		public string LastClaimedClanCheckIn { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastSentGift { get; set; }

		// The members the player gave a gift to on the day of LastSentGift.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> ClanRewardsSent { get; set; } = new List<string>();

		[SyncReliable, TemplateIgnore(false)]
		public DateTime NextAvailableClanJoin { get; set; }

		[TemplateIgnore(false)]
		public DateTime LastClanEventNotificationSent { get; set; }

		// The contribution earned in this clan (posted as the member's score) and the part of it
		// not yet added to the clan's currency, posted at most once an hour.
		[TemplateIgnore(false)]
		public int ClanContributionAmount { get; set; }

		[TemplateIgnore(false)]
		public int ClanContributiontoAdd { get; set; }

		[TemplateIgnore(false)]
		public DateTime LastClanContributionUpdate { get; set; }

		public void AddClanContribution(int points)
		{
			if (points <= 0)
				return;
			ClanContributionAmount += points;
			ClanContributiontoAdd += points;
		}

		/// <summary>
		/// When the player's fields in the clan were last pushed (MinValue: push at the next check).
		/// </summary>
		public DateTime RefreshClanMemberInfo;

		// The last member event the player saw.
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public DateTime LastMemberEventSeen { get; set; }

		public Task SetLastMemberEventSeen(CancellationToken ct, DateTime time)
		{
			ct.ThrowIfCancellationRequested();
			LastMemberEventSeen = time;
			return Task.CompletedTask;
		}

		// On a new server day the clan members the player gave a gift to start again (as the
		// clan's gift sending checks too).
		void CheckResetClanRewards()
		{
			if (LastSentGift != GetServerTime().Date)
				ClanRewardsSent.Clear();
		}

		[SyncReliable, TemplateIgnore(false)]
		public bool AlreadyReceveidGuildCreateJoinReward { get; set; }

		/// <summary>
		/// Records that the player had the reward of its first clan (joined or created).
		/// </summary>
		public async Task JoinCreateGuildRewardRequest()
		{
			if (AlreadyReceveidGuildCreateJoinReward)
				return;
			AlreadyReceveidGuildCreateJoinReward = true;
			await PostTransaction(CancellationToken, true);
		}

		/// <summary>
		/// Raised when the player's contribution moved to its clan.
		/// </summary>
		public event EventHandler ClanContributionChanged;

		public void ShowClanContributionChangeMessage()
		{
			ClanContributionChanged?.Invoke(this, EventArgs.Empty);
		}

		// The stats that a player's clan gives (none without a player or a clan).
		private async Task<Dictionary<Stats.Type, StatValue>> GetClanBonus(CancellationToken ct, string fedId)
		{
			if (string.IsNullOrEmpty(fedId))
			{
				return new Dictionary<Stats.Type, StatValue>();
			}
			var clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(fedId, ct);
			return clanComponent != null && clanComponent.HasClan ? clanComponent.ClanBonus.StatsList : new Dictionary<Stats.Type, StatValue>();
		}

		// The bonuses that the spawned teams get: the player's clan, the lent hero's owner's clan,
		// the arena opponent's clan.
		public ClanBonus CurrentClanBonus => GetCurrentClanBonus();
		public ClanBonus SelectedFriendClanBonus => GetSelectedFriendClanBonus();
		public ClanBonus SelectedArenaOpponentClanBonus => _selectedArenaOpponentClanBonus;

		/// <summary>
		/// A change of the player's clan that the player is told of, with the texts' parameters.
		/// </summary>
		public class ClanMemberEventArgs : EventArgs
		{
			public GameNotificationComponent.Notification.NotificationName NotifyName { get; set; }

			public List<string> Parameters { get; set; } = new List<string>();
		}

		public delegate void ClanMemberEvent(ClanMemberEventArgs args);

		public event ClanMemberEvent ClanUpdateEvent;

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
