using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Engine;

namespace Game
{
	// The profile's event types that its pieces raise and the achievements, matchers and tracking
	// listen to.
	public partial class PlayerProfileComponent : MainProfileComponent
	{
		private DateTime adsReplacementLastCheck;

		// The day the ads' daily counters were last reset (PlayerProfileData's AdsReplacementUserDetails).
		[System.ComponentModel.Category("Profile")]
		[Ixtarex.Templates.TemplateIgnore(false)]
		[SyncReliable]
		public DateTime AdsReplacementLastCheck
		{
			get { return adsReplacementLastCheck; }
			set { adsReplacementLastCheck = value; }
		}

		public delegate void AddHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

		public delegate void AwakenHeroDelegate(PlayerProfileComponent profile, HeroDef hero);

		public delegate void EquipGearDelegate(PlayerProfileComponent profile, GearInstance gear);

		public delegate void HeroesStatsRefreshedDelegate(PlayerProfileComponent profile);

		public delegate void DefenseSetupDelegate(PlayerProfileComponent profile, List<int> heroesId);

		// The events whose availability, maintenance and seasons the profile reads from the server.
		public enum EventType
		{
			Arena,
			Moba,
			Guildwar,
		}

		// The actions that earn a spending event's points. The event's template reads them in
		// this order: the currency actions from LevelUp to ApexLevelUp, then the champion level
		// ups, then the summoning sources from SummoningSourceRock to SummoningSourceCorrupted.
		public enum PointActions
		{
			LevelUp,
			SpendingEnergy,
			GainingEnergy,
			ApexLevelUp,
			ChampionLevelUp,
			ChampionLevelUpAtMorale,
			ChampionLevelUpAnyoneAtMorale,
			SummoningSourceRock,
			SummoningSourceCorrupted,
			SpecificSummonning,
			PromoteChampion,
			SatAwakenHero,
			UpgradeGear,
			SellGear,
			PlayingSoloCampaignMission,
			PlayingBossBattle,
			PlayingUltimateBlitzBattle,
			PlayingArenaDuel,
			PlayingArenaTeamRoulette,
			WinGuildWarRound,
			WinGuildWar,
		}

		public delegate void MilestoneCompletedEvent(MilestoneEventArgs args);

		public class NewGearSetEventArgs : EventArgs
		{
			public NewGearSetEventArgs(List<GearSetEffect> gearSetList)
			{
				GearSetList = gearSetList;
			}

			public List<GearSetEffect> GearSetList { get; private set; }
		}

		public delegate void NewGearSetEvent(NewGearSetEventArgs args);


		// A guild war battle's outcome for this player; the battle log and the guild war hub name
		// the same outcomes differently.
		public enum GuildwarBattleResult
		{
			NotPlayedYet,
			Win,
			Lose,
			Tie,
			Loss = Lose,
			Draw = Tie,
			Empty = NotPlayedYet,
		}

		public class RivalEventArgs : EventArgs
		{
			public int MissionDataIdx { get; set; }
		}

		public class NewRivalEventArgs : RivalEventArgs
		{
		}

		public class RivalAvailableEventArgs : RivalEventArgs
		{
		}

		public class NewScenarioEventArgs : EventArgs
		{
			public NewScenarioEventArgs(LevelType gameModeType, int scenarioIdx)
			{
				GameModeType = gameModeType;
				ScenarioIdx = scenarioIdx;
			}

			public LevelType GameModeType { get; private set; }
			public int ScenarioIdx { get; private set; }
		}

		public class NewGameModeEventArgs : EventArgs
		{
			public LevelType GameModeType { get; set; }
		}

		public class NewInboxMessageEventArgs : EventArgs
		{
			public InboxMessage Message { get; set; }
		}

		public class MilestoneEventArgs : EventArgs
		{
			public MilestoneEventArgs(string eventId)
			{
				EventId = eventId;
			}

			public string EventId { get; private set; }
		}

		// An energy's amount when it was last changed, and when: refills count from that time.
		public class EnergyData
		{
			public EnergyData(int amount, DateTime lastUpdate)
			{
				Set(amount, lastUpdate);
			}

			public int LastUpdatedAmount { get; private set; }
			public DateTime LastUpdate { get; private set; }

			public void Set(int amount, DateTime lastUpdate)
			{
				LastUpdatedAmount = amount;
				LastUpdate = lastUpdate;
			}
		}

		public Dictionary<string, EnergyData> Energies { get; set; } = new Dictionary<string, EnergyData>();

		// The version of the spending events' saved states that this build writes; an older
		// state is brought up to it when its event loads.
		public static int SpendingEventDataStateVersion;

		// A spending event as its template describes it: texts, the currency it counts, the
		// actions that earn points and the milestones with their rewards.
		public class SpendingEventData
		{
			public class PointActionInfo
			{
				public PointActions Action { get; set; }
				public string ExtraInfo { get; set; }
				public string Loc { get; set; }
				public int Points { get; set; }
				public int Per { get; set; }
				public int DailyLimit { get; set; }
				public int EventLimit { get; set; }
			}

			public class Milestone
			{
				public int Objective { get; set; }
				public bool Showcased { get; set; }
				public List<Ixtarex.OnlinePlatform.Reward> Rewards { get; set; } = new List<Ixtarex.OnlinePlatform.Reward>();
			}

			public string Title { get; set; }
			public string Text { get; set; }
			public string Image { get; set; }
			public string SpendingCurrency { get; set; }
			public string PointActionLabel { get; set; }
			public string PointActionDesc { get; set; }
			public string LeaderboardRewardMessageTitle { get; set; }
			public string LeaderboardRewardMessageSubitle { get; set; }
			public string LeaderboardRewardMessageDesc { get; set; }
			public bool DisplayScore { get; set; }
			public TimeSpan LeaderboardResetTimeSpan { get; set; }
			public int RewardExpiration { get; set; }
			public int Recurrence { get; set; }
			// A recurring event has one milestone that can be reached again and again.
			public bool IsRecurring => Recurrence > 1;
			public List<PointActionInfo> PointActionData { get; set; } = new List<PointActionInfo>();
			public List<Milestone> Milestones { get; set; } = new List<Milestone>();
		}

		// A player's progress in one spending event, saved with the profile.
		public class SpendingEventDataState
		{
			// How often an action earned points, today and over the event.
			public class Action
			{
				public int Per { get; set; }
				public int DailyCount { get; set; }
				public int EventCount { get; set; }
				public DateTime LastAction { get; set; }
			}

			public class Milestone
			{
				public bool Completed { get; set; }
				public bool Claimed { get; set; }
				public bool Displayed { get; set; }
				public int Recurrence { get; set; }
				public int ClaimedRecurrence { get; set; }
			}

			public string Id { get; set; }
			public string CurrencyId { get; set; }
			public int Version { get; set; }
			public bool Expired { get; set; }
			public int Amount { get; set; }
			public int AmountAtLeaderboardReset { get; set; }
			public int LastLeaderboardPostScore { get; set; }
			public int LeaderboardResetIndex { get; set; }
			public List<int> PostedLeaderboardIndexes { get; set; } = new List<int>();
			public Dictionary<string, Action> Actions { get; set; } = new Dictionary<string, Action>();
			public List<Milestone> Milestones { get; set; } = new List<Milestone>();
		}

		// A spending event as the UI shows it: the event's texts with the player's progress.
		public class SpendingEventInfo
		{
			public class PointActionInfo
			{
				public PointActions Action { get; set; }
				public string Loc { get; set; }
				public int Points { get; set; }
				public int Per { get; set; }
				public int DailyLimit { get; set; }
				public int EventLimit { get; set; }
			}

			public class Milestone
			{
				public int Objective { get; set; }
				public bool Showcased { get; set; }
				public bool Displayed { get; set; }
				public bool Claimed { get; set; }
				public List<LevelRewardData> Rewards { get; set; }
			}

			public string Id { get; set; }
			public string Title { get; set; }
			public string Text { get; set; }
			public string Image { get; set; }
			public string Currency { get; set; }
			public string PointActionLabel { get; set; }
			public string PointActionDesc { get; set; }
			public int Amount { get; set; }
			public DateTime StartDate { get; set; }
			public DateTime EndDate { get; set; }
			public bool CanClaim { get; set; }
			public int Recurrence { get; set; }
			public int Recurrences { get; set; }
			public bool DisplayScore { get; set; }
			public string LeaderboardId { get; set; }
			public bool IsLeaderboardResettable { get; set; }
			public DateTime LeaderboardReset { get; set; }
			public List<Milestone> Milestones { get; set; }
			public List<PointActionInfo> PointActionData { get; set; }
			public List<RankedRewards> LeaderboardRewards { get; set; }
			public bool HasLeaderboardRewards => LeaderboardRewards != null && LeaderboardRewards.Count > 0;
		}

		// A leaderboard's rewards for a rank interval (or a percentile, as a one-value interval),
		// as the player receives them.
		public class RankedRewards
		{
			public int[] RankInterval { get; set; }
			public List<LevelRewardData> Rewards { get; set; }
		}

		// How often a champion was used in co-op, per difficulty (0 to 3), and until when it is
		// locked; the champion's entry goes once its reset time has passed.
		public class CoopChampionInfo
		{
			public class Availability
			{
				public DateTime ResetTime { get; set; } = DateTime.MinValue.Date;
				public DateTime NextPossibleUse { get; set; } = DateTime.MinValue;
				public int UseCount { get; set; }
			}

			public const int DifficultyCount = 4;

			public CoopChampionInfo()
			{
			}

			public CoopChampionInfo(DateTime nextResetTime)
			{
				NextResetTime = nextResetTime;
				for (int i = 0; i < DifficultyCount; i++)
				{
					DifficultyAvailability[i] = new Availability();
				}
			}

			public DateTime NextResetTime { get; set; }

			public Dictionary<int, Availability> DifficultyAvailability { get; set; } = new Dictionary<int, Availability>();

			public DateTime GetNextResetTime()
			{
				return NextResetTime;
			}

			public DateTime GetNextResetTime(int difficulty)
			{
				return DifficultyAvailability.TryGetValue(difficulty, out var availability) ? availability.ResetTime : DateTime.MinValue.Date;
			}

			public DateTime GetNextPossibleUse(int difficulty)
			{
				return DifficultyAvailability.TryGetValue(difficulty, out var availability) ? availability.NextPossibleUse : DateTime.MinValue;
			}

			public int GetGlobalUseCount()
			{
				int count = 0;
				foreach (var availability in DifficultyAvailability.Values)
				{
					count += availability.UseCount;
				}
				return count;
			}

			// Locks every difficulty until the given time, which is also when the entry resets.
			public void LockAllDifficulties(DateTime until)
			{
				NextResetTime = until;
				foreach (var availability in DifficultyAvailability.Values)
				{
					availability.NextPossibleUse = until;
				}
			}
		}

		Dictionary<int, CoopChampionInfo> _coopChampionUsage;

		// A player's co-op result as the match report keeps it.
		public class CoopPlayerReport
		{
			public int Deaths { get; set; }
			public int Revives { get; set; }
			public string HeroId { get; set; }
			public int HeroStar { get; set; }
			public int HeroLevel { get; set; }
		}

		// The player's place in the tutorial: the tutorial's version and the step to start from.
		public class TutorialProfile
		{
			public string Version { get; set; }
			public string StartingStep { get; set; }
		}

		// The fields behind the pieces' properties, and the global components they keep.
		List<HeroDef> _heroes = new List<HeroDef>();
		string playerName;
		int recruitedAmount;
		string recruiterCredential;
		bool tutorialReady;
		TutorialProfile tutorialSection = new TutorialProfile();
		List<InboxMessage> inboxMessages;
		GameplayComponent gameplayComponent;
		MetaComponent metaDatabase;
		GearDataComponent gearDataComponent;
		MOBADataComponent mobaDataComponent;
		OutfitDataComponent outfitDataComponent;
		int xp;
		bool isPTRU;
		int versionPTRU;
		string privateAlias;
		// A new player has given no details yet (no age gating done).
		UserDetails userDetails = new UserDetails();
		bool wantsNonDevErrorMessages;
		AdsReplacementUserDetails adsReplacementUserDetails = new AdsReplacementUserDetails();
		List<OutfitDef> _outfits;
		MissionState _missionState;
		SynchronizationFriendlyList<PendingRewardChoice> _pendingRewardChoices;
		Dictionary<int, int> skillLockValues = new Dictionary<int, int>();
		ClanBonus _selectedArenaOpponentClanBonus;
		static bool checkItemOverflow;
		// The inbox message sent for each auto-replay reward, by reward id.
		Dictionary<string, string> _autoReplayMessages = new Dictionary<string, string>();

		// The call site that a remote request names for its log; this build does not record it.
		const string __FILE__ = null;
		const string __METHOD__ = null;
		const int __LINE__ = 0;

		// How long a request waits for the server's synchronization, in milliseconds.
		const int WAIT_SYNC_MS = 4000;

		// The context of a request that runs on the server side: the caller forwards it when
		// ShouldInvoke says so, else it runs here.
		RemoteRequestContext MakeRemote(CancellationToken ct = default(CancellationToken), bool isTransaction = false, [CallerMemberName] string method = null, string file = null, string member = null, int line = 0, int timeoutMS = 0)
		{
			RemoteRequestContext context = this.RemoteRequest(method, file, member, line);
			if (timeoutMS > 0)
				context.TimeoutMS = timeoutMS;
			return context;
		}

		RemoteRequestContext MakeRemote(string method, string member)
		{
			return MakeRemote(default(CancellationToken), false, method, null, member);
		}

        public IEnumerable<GameTimeLimitedEventData> GameTimeLimitedEvents
        {
            // Don't cache this value since we want a dynamic collection
            get { return CachedGameTimeLimitedEvents.Where(x => x.IsProcessed); }
        }  

        //the difference between this and GameTimeLimitedEvents
        //is this includes events that are yet to be processed (such as in the future)
        [SyncReliable]
        public List<GameTimeLimitedEventData> CachedGameTimeLimitedEvents { get; set; }

        /// <summary>
        /// Only processed events are included. Subclasses of T match as well.
        /// </summary>
        public IEnumerable<T> GetActiveTLE<T>() where T : GameTimeLimitedEvent
        {
            var type = typeof(T);
            var matchingEvents = GameTimeLimitedEvents.Where(gameEventData => type.IsAssignableFrom(gameEventData.Event.GetType()));
            List<T> runningEvents = new List<T>();
            foreach (var item in matchingEvents)
            {
                runningEvents.Add((T)item.Event);
            }

            return runningEvents;
        }

		// The champions' votes by unawakened hero id, read once a session from the server.
		public Dictionary<string, HeroVotes> HeroVotes { get; set; } = new Dictionary<string, HeroVotes>();

		public bool IsVoteInfoInitialized { get; set; }

		// The guild war mission under way: who attacks whom in which matchup, its reward and outcome.
		public string GW_AttackerFedId { get; set; }
		public string GW_AttackerName { get; set; }
		public string GW_DefenderFedId { get; set; }
		public string GW_DefenderName { get; set; }
		public string GW_DefenderClanId { get; set; }
		public int GW_MissionMatchupId { get; set; }
		public int GW_MissionType { get; set; }
		public DateTime GW_MissionStartTime { get; set; }
		public int GW_MissionWarToken { get; set; }
		public byte GW_IsMissionDone { get; set; }
		public bool GW_IsGhost { get; set; }
		public string GW_NotFoundClan { get; set; }

		// The guild war's tokens kept for the player and the matchups last seen, played and rewarded.
		public int GW_WarTokenBank { get; set; }
		public int GW_LastSeenId { get; set; }
		public int GW_LastPlayedId { get; set; }
		public int GW_LastPlayedPts { get; set; }
		public DateTime GW_LastMatchupRewardCheck { get; set; }

		// The in-app purchase under way, and when the CRM's settings are read again.
		public string CurrentItemId { get; set; }
		public DateTime CrmConfigRefreshTimer { get; set; }

		public List<SpendingEventDataState> SpendingEventStates { get; set; }

		// The player's MOBA record, read from the profile's MOBA section.
		public MobaInfo MobaSection { get; set; } = new MobaInfo();

		// The server's time, which the profile's timers and resets count in.
		public DateTime GetServerTime()
		{
			return World.GetWorldServerTime();
		}

		// A saved team: its heroes' unique ids, the friend lent to it and its leader trait.
		public class Loadout
		{
			public List<int> TeamIds { get; set; } = new List<int>();
			public string FriendFedId { get; set; }
			public int LeaderTraitIdx { get; set; }
		}

		// What a client asks the server to start a mission with.
		public class StartMissionArgs
		{
			public LevelDescriptor LevelDesc { get; set; }
			public List<int> CurrentTeamUniqueIDs { get; set; }
			public string selectedFriend { get; set; }
			public int LeaderTraitIdx { get; set; }
			public MissionRedirection Redirection { get; set; }
			public bool IsFake { get; set; }
			public bool UseSpeedStone { get; set; }
			public bool IsAutoReplay { get; set; }
			public string TutorialStep { get; set; }
		}

		// What a client asks the server to start a guild war battle with: both rounds' teams.
		public class StartGuildWarMissionArgs
		{
			public LevelDescriptor LevelDesc { get; set; }
			public string OpponentFedId { get; set; }
			public List<int> CurrentTeamUniqueIDs { get; set; }
			public int LeaderTraitIdx { get; set; }
			public List<int> CurrentTeamUniqueIDsRound2 { get; set; }
			public int LeaderTraitIdxRound2 { get; set; }
			public MissionRedirection Redirection { get; set; }
			public bool IsFake { get; set; }
		}

		public class OpenBlackMarketArgs
		{
			public bool ForceRefresh { get; set; }
		}

		public class SetAsyncTeamEventArgs : EventArgs
		{
			public List<int> Team { get; set; }

			public bool IsDefense { get; set; }

			public Tracking.T_GameMode GameMode { get; set; }
		}

		public class AsyncPlayedEventArgs : EventArgs
		{
			public int Action { get; set; }
			public Tracking.Result Result { get; set; }
			public string Opponent { get; set; }
			public string FedId { get; set; }
			public bool IsCrashSave { get; set; }
			public int Score { get; set; }
			public bool IsRevenge { get; set; }
			public List<int> Team { get; set; }
		}
	}
}
