using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The game's fields of a clan and of its members, read from their custom properties under the
	/// names GameClanComponent writes them with.
	/// </summary>
	public static class ClanExtensions
	{
		public static string GetClanAlias(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.ALIAS_PROPNAME, string.Empty);

		// The clan's score in the event's leaderboard.
		public static int GetClanEventScore(this Clan clan, PlayerProfileComponent.EventType eventType) => clan.CustomProperties.Get(GameClanComponent.GetEventScorePropName(eventType), 0);

		public static int GetClanLevel(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.CLAN_LEVEL_PROPNAME, 1);

		public static int GetClanBattleRating(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.BATTLE_RATING_PROPNAME, 0);

		public static void UpdateCustomProperty(this Clan clan, string key, object value) => clan.CustomProperties.AddOrReplace(key, value);

		public static int GetClanScore(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.SCORE_PROPNAME, 0);

		/// <summary>
		/// Moves the contribution the player earned and the clan has not had yet into the clan's
		/// guild bank money (on the clan service, and in this copy).
		/// </summary>
		public static void TransferClanContribution(this Clan clan, PlayerProfileComponent profile)
		{
			int amount = profile.ClanContributiontoAdd;
			if (amount <= 0)
				return;
			clan.CustomProperties.AddOrReplace(GameClanComponent.GUILDBANK_MONEY_PROPNAME, clan.GetClanGuildBankMoney() + amount);
			profile.ClanContributiontoAdd = 0;
			clan.IncrementField(GameClanComponent.GUILDBANK_MONEY_PROPNAME, amount, CancellationToken.None, true).FireAndForget();
		}

		public static int GetClanGuildBankMoney(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.GUILDBANK_MONEY_PROPNAME, 0);

		public static DateTime GetClanLastBattleRatingUpdate(this Clan clan) => clan.CustomProperties.Get(GameClanComponent.LAST_BR_UPDATE_PROPNAME, DateTime.MinValue);

		/// <summary>
		/// The members kicked out of the clan, each with the time of the kick.
		/// </summary>
		public static JObject GetClanKickedMembers(this Clan clan) => clan.CustomProperties.Get<JObject>(GameClanComponent.KICKED_MEMBERS) ?? new JObject();

		/// <summary>
		/// Raises a number field of the clan on the clan service by the amount (of a clan the
		/// player has read, so with its session).
		/// </summary>
		public static Task<Clan> IncrementField(this Clan clan, string field, int amount, CancellationToken ct, bool newExchange)
		{
			return clan.Session.GetService<ClanService>().IncrementClanField(ct, clan.Id, field, amount);
		}

		public static Task<Clan> DecrementField(this Clan clan, string field, int amount, CancellationToken ct, bool newExchange)
		{
			return clan.IncrementField(field, -amount, ct, newExchange);
		}

		public static int GetMembersCount(this Clan clan) => Math.Max(clan.MemberCount, clan.Members.Count);

		public static int GetMembersLimit(this Clan clan) => clan.MemberLimit;

		// The clan as others see it.
		public static PublicClanInfo GetPublicInfo(this Clan clan) => new PublicClanInfo
		{
			Name = clan.Name,
			Alias = clan.GetClanAlias(),
			Level = clan.GetClanLevel(),
			MemberCount = clan.GetMembersCount(),
			MemberLimit = clan.GetMembersLimit(),
			BattleRating = clan.GetClanBattleRating(),
		};

		public static ClanMember GetMember(this Clan clan, Credential? fedId)
		{
			return fedId == null ? null : clan.Members.FirstOrDefault(x => x.FedId == fedId.Value || x.Credential == fedId.Value);
		}

		public static bool IsInClan(this Clan clan, string fedId) => clan.GetMember(fedId) != null;

		/// <summary>
		/// The member's rank as the game set it; without one, the clan's owner leads and the others
		/// are members.
		/// </summary>
		public static ClanHierarchy GetRank(this ClanMember member)
		{
			ClanHierarchy rank;
			if (Enum.TryParse(member.CustomProperties.Get(GameClanComponent.RANK_PROPNAME, string.Empty), out rank))
				return rank;
			return member.Role == "owner" ? ClanHierarchy.Leader : ClanHierarchy.Member;
		}

		// The member's portrait, as the clan service keeps it.
		public static string GetAvatar(this ClanMember member) => member.AvatarUrl;

		public static int GetLevel(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.LEVEL_PROPNAME, 1);

		public static int GetBattleRating(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.BATTLE_RATING_PROPNAME, 0);

		public static int GetContribution(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.CONTRIBUTION_PROPNAME, 0);

		public static int GetArenaScore(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.ARENA_SCORE_PROPNAME, 0);

		public static int GetMobaScore(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.MOBA_SCORE_PROPNAME, 0);

		public static int GetGuildwarScore(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.GUILDWAR_SCORE_PROPNAME, 0);

		public static DateTime GetLastLogin(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.LAST_LOGIN, DateTime.MinValue);

		public static bool GetGuildwarIsReady(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.GUILDWAR_READY_PROPNAME, false);

		/// <summary>
		/// The player's fields as a member of its clan, added to (or replacing those in) the
		/// properties.
		/// </summary>
		public static void UpdateMemberInfo(this ClanMember member, PlayerProfileComponent profile, ref CustomProperties customProperties)
		{
			if (profile == null)
				return;
			customProperties.AddOrReplace(GameClanComponent.LEVEL_PROPNAME, profile.GetPlayerLevel());
			customProperties.AddOrReplace(GameClanComponent.BATTLE_RATING_PROPNAME, profile.GetPlayerProfileBattleRating());
			customProperties.AddOrReplace(GameClanComponent.CURRENT_SEASON_PROPNAME, profile.GetCurrentSeasonEndDate());
			customProperties.AddOrReplace(GameClanComponent.LAST_LOGIN, profile.GetLastLogin());
			customProperties.AddOrReplace(GameClanComponent.GUILDWAR_READY_PROPNAME, profile.IsGuildwarUnlockAndHaveDefense());
			customProperties.AddOrReplace(GameClanComponent.CONTRIBUTION_PROPNAME, profile.ClanContributionAmount);
		}

		public static DateTime GetCurrentSeasonEndDate(this ClanMember member) => member.CustomProperties.Get(GameClanComponent.CURRENT_SEASON_PROPNAME, DateTime.MinValue);
	}
}
