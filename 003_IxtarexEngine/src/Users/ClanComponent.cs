using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's clan: the user component the clan manager makes for each player. It reads the
	/// player's clan from the clan service when it starts and after each change (create, join,
	/// leave), keeps the clans read in its cache and tells each reload.
	/// </summary>
	public class ClanComponent : SocialBaseComponent
	{
		public delegate void ClanHandler(ClanComponent sender, Clan clan);

		public delegate void ClanWallPostHandler(ClanComponent sender, ClanWallPost post);

		/// <summary>The player's clan was read again (null: the player has no clan).</summary>
		public event ClanHandler ClanReloaded;

		public event ClanHandler KickedFromClan;

		public event ClanHandler ClanJoinRequestAccepted;

		public event ClanHandler ClanJoinRequestDeclined;

		public event ClanHandler ClanJoinRequestReceived;

		public event ClanWallPostHandler ClanWallPostReceived;

		public Clan Clan { get; protected set; }

		public bool HasClan => Clan != null;

		public TimeSpan ClanCacheExpiration { get; set; } = TimeSpan.FromMinutes(5);

		public ClanCache Cache { get; set; }

		protected ClanService ClanService => Session?.GetService<ClanService>();

		protected override void Init()
		{
			base.Init();
			Cache = new ClanCache(ClanCacheExpiration);
		}

		protected override async Task InitAsync(CancellationToken ct)
		{
			await base.InitAsync(ct);
			if (Session != null)
				await ReloadClan(ct);
		}

		/// <summary>
		/// Reads the player's clan, with its members, and tells it.
		/// </summary>
		public async Task<Clan> ReloadClan(CancellationToken ct)
		{
			Clan clan = await ClanService.InitializeUserClan(ct);
			ct.ThrowIfCancellationRequested();
			SetClan(clan);
			return clan;
		}

		protected void SetClan(Clan clan)
		{
			Clan = clan;
			if (clan != null)
				Cache?.Add(clan);
			ClanReloaded?.Invoke(this, clan);
		}

		/// <summary>
		/// A clan by id: from the cache while it is fresh, else from the clan service. Reading the
		/// player's own clan reloads it.
		/// </summary>
		public async Task<GetClanResult> GetClan(CancellationToken ct, string clanId)
		{
			if (Clan != null && Clan.Id == clanId)
				return new GetClanResult(await ReloadClan(ct), ClanOperationResult.Success);
			Clan clan = Cache?.Get(clanId);
			if (clan != null)
				return new GetClanResult(clan, ClanOperationResult.CachedClan);
			clan = await ClanService.GetClan(ct, clanId, false);
			Cache?.Add(clan);
			return new GetClanResult(clan, ClanOperationResult.Success);
		}

		public Task<ClanOperationResult> CreateClan(CancellationToken ct, string name, string category, string description, int maxMembers, ClanMembership membership, string avatarUrl, CustomProperties customProperties)
		{
			return CreateClan(ct, name, category, description, maxMembers, membership, avatarUrl, int.MinValue, int.MinValue, null, null, customProperties);
		}

		/// <summary>
		/// Creates a clan led by the player; int.MinValue (or null) leaves a score or filter unset.
		/// </summary>
		public async Task<ClanOperationResult> CreateClan(CancellationToken ct, string name, string category, string description, int maxMembers, ClanMembership membership, string avatarUrl, int matchmakingScore, int recommendationScore, string recommendationFilter, int? daysOfflineBeforeDemotion, CustomProperties customProperties)
		{
			if (HasClan)
				return ClanOperationResult.Error;
			await ClanService.CreateClan(ct, name, category, description, maxMembers, membership, clanAvatarUrl: avatarUrl, matchmakingScore: Unset(matchmakingScore), recommendationScore: Unset(recommendationScore),
				recommendationFilter: string.IsNullOrEmpty(recommendationFilter) ? null : recommendationFilter, daysOfflineBeforeDemotion: daysOfflineBeforeDemotion, customParams: customProperties);
			await ReloadClan(ct);
			return HasClan ? ClanOperationResult.Success : ClanOperationResult.Error;
		}

		static int? Unset(int value) => value == int.MinValue ? null : value;

		/// <summary>
		/// Edits the player's clan: each field given (not null, a size above 0) is written to the
		/// clan service's field and replaces the copy's value; the custom properties given are added
		/// to (or replace) the clan's. The scores and filter are the search's, which the copy does
		/// not hold.
		/// </summary>
		public async Task<ClanOperationResult> UpdateClan(CancellationToken ct, string name, string description, int maxMembers, ClanMembership membership, string avatarUrl, int matchmakingScore, int recommendationScore, string recommendationFilter, CustomProperties customProperties)
		{
			if (!HasClan)
				return ClanOperationResult.Error;
			var custom = new CustomProperties();
			foreach (KeyValuePair<string, object> property in Clan.CustomProperties)
				custom.AddOrReplace(property.Key, property.Value);
			if (customProperties != null)
				foreach (KeyValuePair<string, object> property in customProperties)
					custom.AddOrReplace(property.Key, property.Value);
			var fields = new Dictionary<string, object>
			{
				{ "name", name },
				{ "description", description },
				{ "member_limit", maxMembers > 0 ? maxMembers : null },
				{ "membership", membership == null ? null : (string)membership },
				{ "avatar", avatarUrl },
				{ "matchmaking_score", Unset(matchmakingScore) },
				{ "recommendation_score", Unset(recommendationScore) },
				{ "recommendation_filter", string.IsNullOrEmpty(recommendationFilter) ? null : recommendationFilter },
				{ "custom", customProperties == null ? null : custom },
			};
			foreach (KeyValuePair<string, object> field in fields)
			{
				if (field.Value == null)
					continue;
				using (FedRequestMessage request = ClanApi.SetClanField(Session, Clan.Id, field.Key, JsonConvert.SerializeObject(field.Value)))
					await Session.JsonRequest(request, ct);
			}
			if (name != null)
				Clan.Name = name;
			if (description != null)
				Clan.Description = description;
			if (maxMembers > 0)
				Clan.MemberLimit = maxMembers;
			if (membership != null)
				Clan.Membership = membership;
			if (avatarUrl != null)
				Clan.AvatarUrl = avatarUrl;
			if (customProperties != null)
				Clan.CustomProperties = custom;
			Cache?.Add(Clan);
			return ClanOperationResult.Success;
		}

		/// <summary>
		/// Invites a player to the player's clan (a group invitation of the social service).
		/// </summary>
		public async Task<ClanOperationResult> InviteMember(CancellationToken ct, string credential)
		{
			if (!HasClan || string.IsNullOrEmpty(credential))
				return ClanOperationResult.Error;
			await ClanService.InviteMember(Clan.Id, credential, ct);
			return ClanOperationResult.Success;
		}

		public async Task<ClanOperationResult> JoinClan(CancellationToken ct, string clanId)
		{
			if (HasClan)
				return ClanOperationResult.Error;
			try
			{
				await ClanService.JoinClan(ct, clanId);
			}
			catch (OnlineRequestFailedException)
			{
				return ClanOperationResult.Error;
			}
			await ReloadClan(ct);
			return HasClan ? ClanOperationResult.Success : ClanOperationResult.Error;
		}

		public async Task<ClanOperationResult> LeaveClan(CancellationToken ct)
		{
			if (!HasClan)
				return ClanOperationResult.Error;
			await ClanService.LeaveClan(Clan.Id, ct);
			Cache?.Remove(Clan.Id);
			await ReloadClan(ct);
			return HasClan ? ClanOperationResult.Error : ClanOperationResult.Success;
		}

		public Task<List<Clan>> SearchClans(CancellationToken ct, string category, string keywords, int limit = 100, int offset = 0)
		{
			return ClanService.SearchClanByKeywords(category, keywords, limit, offset, ct);
		}

		/// <summary>
		/// The clans of a category: by matchmaking score when one is given, by recommendation filter
		/// when one is given (int.MinValue or null: not searched by it), else by the keywords.
		/// </summary>
		public async Task<List<Clan>> SearchClans(CancellationToken ct, string category, string keywords, int matchmakingScore, string recommendationFilter, int recommendationScore)
		{
			List<Clan> clans;
			if (!string.IsNullOrEmpty(recommendationFilter))
				clans = await ClanService.SearchClansByRecommendationScore(ct, category, recommendationFilter, 100, Unset(recommendationScore));
			else if (matchmakingScore != int.MinValue)
				clans = await ClanService.SearchClansByMatchmakingScore(category, 100, matchmakingScore, ct);
			else
				return await SearchClans(ct, category, keywords);
			if (clans == null || string.IsNullOrWhiteSpace(keywords))
				return clans;
			return clans.Where(x => x.Name != null && x.Name.IndexOf(keywords.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
		}

		/// <summary>
		/// The clans of a category (all clans when it is empty).
		/// </summary>
		public Task<List<Clan>> SearchClan(CancellationToken ct, string category)
		{
			return ClanService.SearchClan(category, ct: ct);
		}

		/// <summary>
		/// Answers a request of the social service about a clan (a player asking to join, or an
		/// invitation to the player), then reads the player's clan again.
		/// </summary>
		private async Task<ClanRequestResult> AnswerRequest(CancellationToken ct, string requestId, SocialApi.RequestOperation op)
		{
			SocialRequestObject request = await Session.GetService<SocialService>().MakeChoiceOnPendingRequest(op, requestId, ct);
			if (request == null)
				return new ClanRequestResult(ClanOperationResult.Error);
			await ReloadClan(ct);
			return new ClanRequestResult(ClanOperationResult.Success, request);
		}

		public async Task<ClanOperationResult> AcceptPendingRequest(CancellationToken ct, string requestId) => (await AnswerRequest(ct, requestId, SocialApi.RequestOperation.Accept)).Result;

		public async Task<ClanOperationResult> DeclinePendingRequest(CancellationToken ct, string requestId) => (await AnswerRequest(ct, requestId, SocialApi.RequestOperation.Reject)).Result;

		public Task<ClanRequestResult> AcceptPendingInvitationRequest(CancellationToken ct, string requestId) => AnswerRequest(ct, requestId, SocialApi.RequestOperation.Accept);

		public Task<ClanRequestResult> DeclinePendingInvitationRequest(CancellationToken ct, string requestId) => AnswerRequest(ct, requestId, SocialApi.RequestOperation.Reject);

		protected Task<ClanRequestResult> AcceptPendingInvitationRequestServer(CancellationToken ct, string requestId) => AnswerRequest(ct, requestId, SocialApi.RequestOperation.Accept);

		protected Task<ClanRequestResult> AcceptRequestsRequestServer(CancellationToken ct, string requestId) => AnswerRequest(ct, requestId, SocialApi.RequestOperation.Accept);

		/// <summary>
		/// Sets a member's custom fields on the clan's member record, so every member sees them, and
		/// in the player's clan copy.
		/// </summary>
		public async Task<ClanOperationResult> UpdateMemberCustomFields(CancellationToken ct, ClanMember member, CustomProperties newProperties, ClanNotifictionType? notification = ClanNotifictionType.Default)
		{
			if (member == null || newProperties == null || !HasClan)
				return ClanOperationResult.Error;
			using (FedRequestMessage request = ClanApi.UpdateMemberCustomFields(Session, Clan.Id, member.FedId, newProperties))
				await Session.JsonRequest(request, ct);
			foreach (KeyValuePair<string, object> property in newProperties)
				member.CustomProperties.AddOrReplace(property.Key, property.Value);
			return ClanOperationResult.Success;
		}

		protected virtual Task<ClanOperationResult> UpdateMemberCustomFieldsServer(CancellationToken ct, ClanMember member, CustomProperties newProperties, ClanNotifictionType? notification = ClanNotifictionType.Default)
		{
			return UpdateMemberCustomFields(ct, member, newProperties, notification);
		}
	}
}
