using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The clan's server side: the clan read again and written back, its score and battle rating,
	// gifts, the level upgrade, and the notifications of a join.
	public partial class GameClanComponent
	{
		/// <summary>
		/// Whom a clan read on the server must hold.
		/// </summary>
		public enum MemberOperationRecipient
		{
			Any,
			ContainsPlayer,
		}

		/// <summary>
		/// Server-only members call this first.
		/// </summary>
		public void AssertIsServer()
		{
			if (!World.IsServer())
				throw new InvalidOperationException("A clan server operation ran on a client");
		}

		void SetAnalyticsRealTimeGuildFailureAction(ClanAction action, ClanOperationResult result)
		{
			Debug.Log(string.Format("GameClanComponent: {0} failed ({1})", action, result));
		}

		/// <summary>
		/// The player, who just started, is online in its clan.
		/// </summary>
		void RefreshOnlineStatus()
		{
			if (BelongsToLocalPlayer && Clan?.Me != null)
				Clan.Me.Online = true;
		}

		void SendAlertToClient(ClanWallPost wall)
		{
			if (wall?.OriginalPost != null)
				ShowTimedAlert(wall.OriginalPost.Message);
			ClanWallPostUpdate?.Invoke(this, wall);
		}

		/// <summary>
		/// A post reached the clan's wall and its alert was shown: the clan's screens read it again.
		/// </summary>
		public event ClanWallPostHandler ClanWallPostUpdate;

		/// <summary>
		/// Reads the player's clan again on the server (Valid), or from the cache while it is fresh
		/// (CachedClan); Error when there is none, or when it must hold the profile's player and
		/// does not.
		/// </summary>
		async Task<GetClanResult> GetAndUpdateClanServer(CancellationToken ct, MemberOperationRecipient recipient = MemberOperationRecipient.Any, PlayerProfileComponent profile = null)
		{
			this.AssertIsServer();
			Clan clan = Clan != null ? Cache?.Get(Clan.Id) : null;
			var result = ClanOperationResult.CachedClan;
			if (clan == null)
			{
				clan = await ReloadClan(ct);
				result = ClanOperationResult.Valid;
			}
			if (clan == null || (recipient == MemberOperationRecipient.ContainsPlayer && (profile == null || clan.GetMember(profile.FedId) == null)))
				return new GetClanResult(clan, ClanOperationResult.Error);
			return new GetClanResult(clan, result);
		}

		/// <summary>
		/// Writes the clan's custom fields to the player's clan.
		/// </summary>
		async Task<ClanOperationResult> UpdateClanAndOrCustomFieldsServer(CancellationToken ct, Clan clan)
		{
			this.AssertIsServer();
			var result = await UpdateClan(ct, null, null, -1, null, null, int.MinValue, int.MinValue, null, clan.CustomProperties);
			return result == ClanOperationResult.Success ? ClanOperationResult.Valid : result;
		}

		async Task<ClanOperationResult> UpdateClanServer(CancellationToken ct, string name, string category, string description, int maxMembers, ClanMembership membership, ClanType type, ClanVisibility visibility, string avatarUrl, int? matchmakingScore, string recommendationFilter, CustomProperties customProperties)
		{
			this.AssertIsServer();
			return await UpdateClan(ct, name, description, maxMembers, membership, avatarUrl, matchmakingScore ?? int.MinValue, int.MinValue, recommendationFilter, customProperties);
		}

		/// <summary>
		/// The clan's score and member count, from its members, written back.
		/// </summary>
		async Task<ClanOperationResult> UpdateClanInfoServer(CancellationToken ct = default(CancellationToken))
		{
			var read = await GetAndUpdateClanServer(ct);
			if (read.Clan == null || read.Result == ClanOperationResult.Error)
				return ClanOperationResult.Error;
			var customProperties = new CustomProperties();
			customProperties.AddOrReplace(MEMBER_SIZE_PROPNAME, read.Clan.GetMembersCount());
			await RecalculateClanScoreServer(ct, customProperties);
			foreach (var property in customProperties)
				read.Clan.CustomProperties.AddOrReplace(property.Key, property.Value);
			return await UpdateClanAndOrCustomFieldsServer(ct, read.Clan);
		}

		/// <summary>
		/// Adds the clan's score, from its members of this season, to the properties when it
		/// changed.
		/// </summary>
		Task RecalculateClanScoreServer(CancellationToken ct, CustomProperties customProperties)
		{
			if (HasClan)
			{
				long score = ComputeClanScore(Clan.Members);
				if (score != Clan.GetClanScore())
					customProperties.AddOrReplace(SCORE_PROPNAME, score);
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// The members' scores read again from the clan service into the player's clan.
		/// </summary>
		async Task RefreshClanMembersPlayerScore()
		{
			if (!HasClan)
				return;
			Clan fresh = await ClanService.GetClan(World.CancellationToken, Clan.Id, true);
			foreach (ClanMember member in Clan.Members)
			{
				ClanMember read = fresh?.GetMember(member.FedId);
				if (read != null)
				{
					member.Score = read.Score;
					member.Online = read.Online;
					member.CustomProperties = read.CustomProperties;
				}
			}
		}

		/// <summary>
		/// The clan's battle rating: its members' (and the difference), kept on the clan and posted
		/// to the clans' battle rating leaderboard once a day.
		/// </summary>
		void RefreshBattleRatingInClanServer(int battleRatingDifference)
		{
			if (!HasClan)
				return;
			var customProperties = new CustomProperties();
			customProperties.AddOrReplace(BATTLE_RATING_PROPNAME, Clan.Members.Sum(x => x.GetBattleRating()) + battleRatingDifference);
			foreach (var property in customProperties)
				Clan.CustomProperties.AddOrReplace(property.Key, property.Value);
			PostBattleRatingServer(customProperties).FireAndForget();
		}

		async Task PostBattleRatingServer(CustomProperties customProperties)
		{
			await UpdateClanServerBR(customProperties);
			await UpdateClanServer(World.CancellationToken, null, GetCategory(), null, -1, null, null, null, null, null, null, customProperties);
		}

		/// <summary>
		/// The player's fields as its clan member: level, battle rating, season, last login,
		/// guild-war readiness and contribution.
		/// </summary>
		Task SetMemberProperties(CancellationToken ct, CustomProperties customProperties, PlayerProfileComponent profile)
		{
			Clan?.Me?.UpdateMemberInfo(profile, ref customProperties);
			return Task.CompletedTask;
		}

		/// <summary>
		/// The clan's entry of the battle rating leaderboard, with the player's battle rating added
		/// (joined) or taken away.
		/// </summary>
		async Task ChangeClanLeaderboardScore(CancellationToken ct, Credential fedId, string clanId, bool joined)
		{
			if (!HasClan || Clan.Id != clanId)
				return;
			var profile = World.GetProfileComponent(fedId);
			int battleRating = Clan.GetClanBattleRating() + (profile == null ? 0 : (joined ? profile.GetPlayerProfileBattleRating() : -profile.GetPlayerProfileBattleRating()));
			await GetLeaderboard(GetBattleRatingLeaderboardId()).PostArbitraryScore(clanId, battleRating, Clan.Name, GetClanLeaderboardCustomProperties(Clan, true), Leaderboard.ReplaceWhen.Always, null, 1209600, ct);
		}

		/// <summary>
		/// Tells the clan's chat that the member joined, when the operation succeeded (the loc id
		/// names the join: "clan.ClanMemberJoined").
		/// </summary>
		void SendChatNotificationServer(ClanOperationResult result, string locId, ClanMember member, string sourceName, string repHeroId, string clanName)
		{
			if ((result != ClanOperationResult.Success && result != ClanOperationResult.Valid) || locId != "clan.ClanMemberJoined")
				return;
			SentMemberEventMessage(ClanChatMemberEvent.guild_joined, clanName ?? Clan?.Name ?? "", (string)member.FedId, member.Name, sourceName ?? "", repHeroId ?? "").FireAndForget();
		}

		/// <summary>
		/// Posts on the clan's wall that the player joined it.
		/// </summary>
		async Task SendWallNotificationServer(CancellationToken ct, Clan clan)
		{
			if (clan?.Me == null)
				return;
			var extraFields = new JObject
			{
				["Type"] = JToken.FromObject(ClanNotifictionType.MemberJoined),
				["TriggeredBy"] = JToken.FromObject(clan.Me),
			};
			await Session.GetService<WallService>().PostOnWall(ct, "group", clan.Id, extraFields.ToString(Newtonsoft.Json.Formatting.None), null, ClanNotifictionType.MemberJoined.ToString());
		}

		/// <summary>
		/// Gives each member the clan's gift of the day (the clan specs' gift, as a message the
		/// member's inbox reads), and records it on the profile.
		/// </summary>
		async Task<GameClanOperationResult> SendGift(Credential[] credentials, CancellationToken ct)
		{
			var profile = World.GetProfileComponent(FedId);
			if (!HasClan || profile == null)
				return GameClanOperationResult.NotInClan;
			var specs = GetClanSpecs();
			var gift = new JObject { ["name"] = specs.GiftType, ["value"] = specs.GiftAmount };
			var body = new JObject { ["gifts"] = new JArray(gift) };
			var messaging = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(FedId, ct);
			bool allSent = true;
			foreach (Credential credential in credentials)
			{
				if (!await messaging.GetTransport(MessagingTransportType.SOCIAL).PostMessage(credential, body.ToString(Newtonsoft.Json.Formatting.None), true, false, default(TimeSpan), ClanGiftType, false, false, null, ct))
				{
					allSent = false;
					continue;
				}
				profile.ClanRewardsSent.Add((string)credential);
				profile.LastSentGift = profile.GetServerTime().Date;
				SendGiftEvent?.Invoke(this, EventArgs.Empty);
			}
			await profile.PostTransaction(ct, false);
			return allSent ? GameClanOperationResult.Success : GameClanOperationResult.GiftNotSent;
		}

		async Task<List<ClanGiftOperationRequestResponse>> SendGiftRequest(CancellationToken ct, List<Credential> credentials)
		{
			List<ClanGiftOperationRequestResponse> responses = null;
			await SendGiftAsync(ct, credentials, x => responses = x);
			return responses;
		}

		/// <summary>
		/// Raises the clan one level with its guild bank money: the level's cost (of the level
		/// reached) is taken from the bank.
		/// </summary>
		async Task<GameClanOperationResult> UpgradeClanLevelRequest(CancellationToken ct)
		{
			if (!HasClan)
				return GameClanOperationResult.NotInClan;
			if (!HasRight(GameClanRight.UpgradeClanLevel))
				return GameClanOperationResult.DoNotHaveRights;
			int level = Clan.GetClanLevel();
			if (GetClanBonusData(level + 1) == null)
				return GameClanOperationResult.Failed;
			int cost = GetClanIncreaseLevelCost(level + 1);
			if (Clan.GetClanGuildBankMoney() < cost)
				return GameClanOperationResult.NotEnoughCurrency;
			bool newExchange = !World.IsMultiplayerServer();
			if (cost > 0)
				await Clan.DecrementField(GUILDBANK_MONEY_PROPNAME, cost, ct, newExchange);
			var updated = await Clan.IncrementField(CLAN_LEVEL_PROPNAME, 1, ct, newExchange);
			if (updated != null)
				Clan.CustomProperties = updated.CustomProperties;
			return GameClanOperationResult.Success;
		}

		/// <summary>
		/// Creates the clan of the creation data in the game's category; Valid with the new clan.
		/// </summary>
		async Task<GetClanResult> CreateClan(ClanCreationData creationData, CancellationToken ct)
		{
			var result = await CreateClan(ct, creationData.Name, GetCategory(), creationData.Description ?? string.Empty, GetClanSpecs().MaxMembers, creationData.Membership, creationData.Avatar, int.MinValue, int.MinValue, string.Empty, null, creationData.CustomProperties);
			return new GetClanResult(Clan, result == ClanOperationResult.Success ? ClanOperationResult.Valid : result);
		}
	}
}
