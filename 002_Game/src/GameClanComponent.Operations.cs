using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Game.Cache;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
	// The clan's operations that 003's ClanComponent does, with the game's results.
	public partial class GameClanComponent
	{
		/// <summary>
		/// The engine's result of a clan operation as the game's: a done operation (or a clan
		/// read from the cache) succeeded, anything else failed.
		/// </summary>
		static GameClanOperationResult ToGameResult(ClanOperationResult result)
		{
			switch (result)
			{
				case ClanOperationResult.Valid:
				case ClanOperationResult.Success:
				case ClanOperationResult.OK:
				case ClanOperationResult.CachedClan:
					return GameClanOperationResult.Success;
				default:
					return GameClanOperationResult.Failed;
			}
		}

		/// <summary>
		/// Answers a player's request to join the clan.
		/// </summary>
		async Task<GameClanOperationResult> AcceptRequest(CancellationToken ct, string requestId)
		{
			return ToGameResult(await AcceptPendingRequest(ct, requestId));
		}

		async Task<GameClanOperationResult> DeclineRequest(CancellationToken ct, string requestId)
		{
			return ToGameResult(await DeclinePendingRequest(ct, requestId));
		}

		/// <summary>
		/// Moves a member of the clan one rank up (member to officer) or down (officer to member);
		/// the leader's rank does not change. The rank is the member's field on the clan.
		/// </summary>
		internal async Task<ChangeRankResult> ChangeRankRequest(string credential, bool promote, CancellationToken ct, Action<ChangeRankResult> callback)
		{
			ClanMember member = Clan?.GetMember(credential);
			ClanHierarchy rank = member?.GetRank() ?? ClanHierarchy.Member;
			ClanHierarchy newRank = promote ? ClanHierarchy.Officer : ClanHierarchy.Member;
			var result = new ChangeRankResult { NewRank = rank };
			if (member != null && rank != ClanHierarchy.Leader && rank != newRank)
			{
				var properties = new CustomProperties(new Dictionary<string, object> { { RANK_PROPNAME, newRank.ToString() } });
				result.Success = await UpdateMemberCustomFields(ct, member, properties) == ClanOperationResult.Success;
				if (result.Success)
					result.NewRank = newRank;
			}
			callback?.Invoke(result);
			return result;
		}

		async Task<GameClanOperationResult> ChangeRank(string credential, bool promote, CancellationToken ct)
		{
			return (await ChangeRankRequest(credential, promote, ct, null)).Success ? GameClanOperationResult.Success : GameClanOperationResult.Failed;
		}

		/// <summary>
		/// Whether the player may still send a gift to this member today.
		/// </summary>
		bool CanSendGift(Credential credential, PlayerProfileComponent profile)
		{
			return profile != null && !profile.ClanRewardsSent.Contains((string)credential);
		}

		/// <summary>
		/// The players' requests to join the clan that wait for an answer.
		/// </summary>
		public async Task<List<SocialRequestObject>> GetPendingRequests(CancellationToken ct)
		{
			return await Session.GetService<SocialService>().GetPendingRequests(RequestObjectType.MembershipApproval, 100, 0, ct) ?? new List<SocialRequestObject>();
		}

		/// <summary>
		/// Removes a member from the player's clan on the clan service, then reads the clan again.
		/// </summary>
		async Task<GameClanOperationResult> KickMember(CancellationToken ct, Credential credential)
		{
			if (!HasClan || Clan.GetMember(credential) == null)
				return GameClanOperationResult.NotFound;
			await ClanService.KickMember(Clan.Id, credential, ct);
			await ReloadClan(ct);
			return Clan?.GetMember(credential) == null ? GameClanOperationResult.Success : GameClanOperationResult.Failed;
		}

		async Task<ClanOperationRequestResponse> GameKickMember(CancellationToken ct, ClanMember member)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = await KickMember(ct, member.Credential) };
		}

		/// <summary>
		/// The player's check-in of the day: the clan's check-in leaderboard of that day gets the
		/// player's score.
		/// </summary>
		Task<GameClanOperationResult> CheckInRequest(CancellationToken ct)
		{
			return TryGainSocialPointsFirstTime(ct);
		}

		Task<GameClanOperationResult> CheckIn(CancellationToken ct)
		{
			return CheckInRequest(ct);
		}

		/// <summary>
		/// Claims the reward of the previous day's check-ins (a day offset only for developers).
		/// </summary>
		Task<GameClanOperationResult> ClaimCheckInServer(CancellationToken ct, int dayOffset)
		{
			return CheckInRewardCoreAsync(dayOffset, ct);
		}

		public new async Task<GameClanOperationResult> JoinClan(CancellationToken ct, string clanId)
		{
			return ToGameResult(await base.JoinClan(ct, clanId));
		}

		public new async Task<GameClanOperationResult> LeaveClan(CancellationToken ct)
		{
			return ToGameResult(await base.LeaveClan(ct));
		}

		/// <summary>
		/// Leaves the player's clan on the clan service.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameLeaveClan(CancellationToken ct)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = await LeaveClan(ct) };
		}

		/// <summary>
		/// The clans of the game's category that the filter finds, kept as the last search of its
		/// kind (the name search's or the other's), where the screens list them.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameSearchClan(CancellationToken ct, ClanSearchData filter)
		{
			var response = new ClanSearchRequestResponse();
			await GetClanListInternalAsync(filter, ct, searched => response.ClanOperationResult = searched.ClanOperationResult);
			ct.ThrowIfCancellationRequested();
			response.Clans = new List<Clan>(GetSearchedClanList(filter.KeywordOnly));
			return response;
		}

		/// <summary>
		/// Keeps the clans of a search read from the device as the last search of its kind.
		/// </summary>
		void KeepSearchedClans(ClanSearchData filter, List<Clan> clans)
		{
			var kept = GetSearchedClanList(filter.KeywordOnly);
			kept.Clear();
			kept.AddRange(clans);
		}

		/// <summary>
		/// Reads the player's clan again.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameGetClanInfo(CancellationToken ct)
		{
			await ReloadClan(ct);
			return new ClanOperationRequestResponse { ClanOperationResult = HasClan ? GameClanOperationResult.Success : GameClanOperationResult.NotFound };
		}

		// The clan's chat, joining through the clan service, and the clan searches kept in the
		// device's JSON storage.

		/// <summary>
		/// The player's clan chat, when the social world has made it.
		/// </summary>
		public GameClanChatComponent ClanChat => World.Social?.GetUserComponent<GameClanChatComponent>(FedId);

		/// <summary>
		/// Asks to join a clan: an open clan is joined at once.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameSendInvitation(CancellationToken ct, string clanId)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = await JoinClan(ct, clanId) };
		}

		/// <summary>
		/// Invites a player (by fed id) to the player's clan.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameSendFederatedInvitation(CancellationToken ct, string credential)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = ToGameResult(await InviteMember(ct, credential)) };
		}

		/// <summary>
		/// Edits the player's clan on the clan service: its name, description, membership, avatar
		/// and custom fields (the given ones replace those of the same name; a field left null
		/// stays), then reads the clan again.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameUpdateClanInfo(CancellationToken ct, ClanCreationData updateClan)
		{
			var response = new ClanOperationRequestResponse();
			if (!HasClan)
			{
				response.ClanOperationResult = GameClanOperationResult.NotFound;
				return response;
			}
			var custom = new CustomProperties();
			foreach (KeyValuePair<string, object> property in Clan.CustomProperties)
				custom.AddOrReplace(property.Key, property.Value);
			foreach (KeyValuePair<string, object> property in updateClan.CustomProperties)
				custom.AddOrReplace(property.Key, property.Value);
			var fields = new Dictionary<string, object>
			{
				{ "name", updateClan.Name },
				{ "description", updateClan.Description },
				{ "membership", updateClan.Membership == null ? null : (string)updateClan.Membership },
				{ "avatar", updateClan.Avatar },
				{ "custom", custom },
			};
			bool success = true;
			foreach (KeyValuePair<string, object> field in fields)
			{
				if (field.Value == null)
					continue;
				using (FedRequestMessage request = ClanApi.SetClanField(Session, Clan.Id, field.Key, JsonConvert.SerializeObject(field.Value)))
				{
					HttpResponseMessage result = await Session.Federation.SendRequest(request, ct);
					success &= result != null && result.IsSuccessStatusCode;
				}
			}
			await ReloadClan(ct);
			response.ClanOperationResult = success ? GameClanOperationResult.Success : GameClanOperationResult.Failed;
			return response;
		}

		/// <summary>
		/// The entry kept in the device's JSON storage under a key and sub-key.
		/// </summary>
		CacheEntry CheckCacheStatus(string key, string subKey)
		{
			return Session.GetService<StorageService>().GetJsonStorage().Read(key, subKey);
		}

		/// <summary>
		/// The clans of a JSON list (null when the text holds none).
		/// </summary>
		public static List<Clan> GetClanFromJson(string json)
		{
			return ClanJsonConverter.Read(json);
		}
	}
}
