/*
 * Adds daily clan check-in, a gift-limit check, a friend lookup and member ordering to the clan
 * component. The check-in posts the clan's member count to a leaderboard picked by the server
 * date, stamps that date on the profile and then refreshes check-in counts. The ordering methods
 * are comparison delegates: SelectFilter stores one in the shared ClanFilter and re-sorts the
 * player's own clan through OrderMembers.
 */
namespace Game
{
	using System;
	using System.Threading;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Ixtarex.Collections;
	using Ixtarex.Engine;
	using Ixtarex.OnlinePlatform;

	public partial class GameClanComponent : ClanComponent
	{

		#region variables
		/// <summary>
		/// Interval is 5 * 60 * 1000 = 300000 ms, that is five minutes.
		/// </summary>
		private System.Timers.Timer nbCheckInTimer = new System.Timers.Timer(5* 60*1000);


		private DateTime NextPendingInvitationsRefresh = DateTime.Now;
		private DateTime NextPendingRequestRefresh = DateTime.Now;
		private DateTime NextSentPendingRequestRefresh = DateTime.Now;

		private List<Clan> lastOpenSearchedClans = new List<Clan>();
		private List<Clan> lastSearchedClans = new List<Clan>();
		private List<GameSocialRequestObject> PendingRequests = new List<GameSocialRequestObject>();
		private List<GameSocialRequestObject> SentPendingRequests = new List<GameSocialRequestObject>();
		private List<SocialRequestObject> PendingInvitations = new List<SocialRequestObject>();
		private List<Credential> membersGifted = new List<Credential>();

		#endregion

		#region Logic

		public class GuildInteractionArgs : EventArgs
		{
			public int BattleRating;
			public Tracking.GuildAction GuildAction;
			public int GuildLevel;
			public string GuildName;
			public Tracking.GuildRank rank;
			public string GuildTag;
			public int CurrentXP; 
			public int GuildXpEarned;
			public int GuildXpSpent;
			public int GuildMembers;
			public bool IsPrivate;
			public string SubjectPlayer;
			public Tracking.GuildRank NewRank;
			public int MinBREdited;
			public int MinLevelPlayerEdited;

			public ClanHierarchy Rank
			{
				// Officer maps to OFFICER and Member to MEMBER; any other hierarchy value maps to
				// LEADER.
				set { rank = value == ClanHierarchy.Officer ? Tracking.GuildRank.OFFICER : value == ClanHierarchy.Member ? Tracking.GuildRank.MEMBER : Tracking.GuildRank.LEADER; }
			}

		}

		public class GameSocialRequestObject
		{
			public SocialRequestObject RequestData;
			public ExtraSocialData ExtraData;
		}

		public class JoinClanEventData
		{
			public Clan Clan { get; set; }
			public PlayerProfileComponent Profile { get; set; }

			public JoinClanEventData(Clan clan, PlayerProfileComponent profile)
			{
				Clan = clan;
				Profile = profile;
			}
		}

		/// <summary>
		/// Gives Failed when there is no profile or no clan, AlreadyCheckedIn when today is
		/// stamped, and Success after posting and saving. Exceptions are swallowed, so a throw
		/// after the score post still returns Failed and skips the refresh.
		/// </summary>
		async public Task<GameClanOperationResult> TryGainSocialPointsFirstTime(CancellationToken ct)
		{
			var result = GameClanOperationResult.Failed;

			try
			{
				var profile = PlayerProfileSceneExtension.GetProfileComponent(World, FedId);

				if (profile != null && HasClan)
				{
					var utcTime = World.GetWorldServerTime().Date;

					if (!HasCheckedIn(profile, utcTime))
					{
						var leaderboardId = GetCheckInLeaderboardId(utcTime);
						await GetLeaderboard(leaderboardId).PostScore(score:
							Clan.MemberCount);

						// The stamp is set only after the score post completes, so a failing post
						// leaves the day unrecorded.
						profile.LastClanCheckIn = utcTime;
						await profile.PostTransaction(ct);

						result = GameClanOperationResult.Success;
					}
					else
					{
						result = GameClanOperationResult.AlreadyCheckedIn;
					}
				}

				// Runs even without a clan or profile, as long as nothing above threw.
				await FetchNbCheckCoreAsync(ct);
			}
			catch (Exception) { }

			return result;
		}

		#endregion
	public bool IsGiftLimitReached(PlayerProfileComponent profile)
	{
		var specs = GetClanSpecs();
		// A null profile falls back to GiftMax, so it counts as reached. With GiftMax 3, two sent
		// gifts give false and three give true.
		return (profile?.ClanRewardsSent.Count ?? specs.GiftMax) >= specs.GiftMax;
	}

		#region Items
	#endregion

		#region Methods

		public GameClanComponent()
		{
		}
	public bool IsFriend(string fedId)
	{
		var socialComponent = World.Social.GetUserComponent<GameSocialComponent>(FedId);
		// Comparing with true turns a missing social component into false.
		return socialComponent?.IsFriend(fedId) == true;
	}
		#endregion

		#region Ordering Methods

		public int ClanOrderByBattleRating(ClanMember leftMember, ClanMember rightMember)
		{
			// Ascending by rank value; ties fall back to battle rating, compared right against
			// left so the higher rating comes first (200 before 100).
			int rankComp = ClanExtensions.GetRank(leftMember).CompareTo(ClanExtensions.GetRank(rightMember));
			if (rankComp == 0)
			{
				rankComp = ClanExtensions.GetBattleRating(rightMember).CompareTo(ClanExtensions.GetBattleRating(leftMember));
			}
			return rankComp;
		}

		public int ClanOrderByContribution(ClanMember leftMember, ClanMember rightMember)
		{
			// Right is compared against left, so the highest contribution sorts first; the score
			// comparers below follow the same descending pattern.
			return ClanExtensions.GetContribution(rightMember).CompareTo(ClanExtensions.GetContribution(leftMember));
		}

		
	public int ClanOrderByArenaScore(ClanMember leftMember, ClanMember rightMember)
	{
		return ClanExtensions.GetArenaScore(rightMember).CompareTo((ClanExtensions.GetArenaScore(leftMember)));
	}


	public int ClanOrderByMobaScore(ClanMember leftMember, ClanMember rightMember)
	{
		return ClanExtensions.GetMobaScore(rightMember).CompareTo((ClanExtensions.GetMobaScore(leftMember)));
	}

	public int ClanOrderByGuildwarScore(ClanMember leftMember, ClanMember rightMember)
	{
		return ClanExtensions.GetGuildwarScore(rightMember).CompareTo((ClanExtensions.GetGuildwarScore(leftMember)));
	}

		public void SelectFilter(Func<ClanMember, ClanMember, int> filter)
		{
			// Delegate equality compares target and method, so choosing the current filter again
			// skips the re-sort.
			if (ClanFilter != filter)
			{
				ClanFilter = filter;
				OrderMembers(Clan);
			}
		}

		public Func<ClanMember, ClanMember, int> GetFilter()
		{
			return ClanFilter;
		}

		public void OrderMembers(Clan clan)
		{
			// A null filter falls back to contribution order before any sort.
			if (ClanFilter == null)
			{
				ClanFilter = ClanOrderByContribution;
			}

			if (clan != null)
			{
				// Only the player's own clan uses the selected filter; any other clan is always
				// ordered by rank and then battle rating.
				bool useFilter = (clan == Clan);

				clan.Members.Sort((leftMember, rightMember) =>
				{
					return useFilter ? ClanFilter(leftMember, rightMember) : ClanOrderByBattleRating(leftMember, rightMember);
				});
			}
		}

		#endregion
	}
}
