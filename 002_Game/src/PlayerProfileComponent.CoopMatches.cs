/*
 * Co-op match results, rewards and event leaderboards live here, along with a block of synced
 * profile properties. ApplyCoopMatchResult runs on two sides. Where ShouldInvoke is true and
 * World.Server connections exist, it gives rewards through GiveCoopReward, totals the event's
 * currency, builds a per-player report, posts to the leaderboard, resets the room and saves. It
 * then invokes the same method for the owning connection, whose other branch raises the replay and
 * reward events. GiveCoopReward and PostInCoopLeaderboard share per-event state: the capped
 * currency totals and the CoopEventStates scores. Static debug entries pick the first cached co-op
 * boss event and call private remote requests, which act on the receiving side only for
 * developers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Instrumentation;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Windows;
using Ixtarex.Logs;
using Ixtarex.Logs.Manager;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Inventory;
using static Ixtarex.OnlinePlatform.Leaderboard;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Notifications;
using Game.UI.Battlefeed;
using Game.Meta;
using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Logs.Timers;
using Ixtarex.OnlinePlatform.Users;
using Ixtarex.DeltaDNA.Core;
using Ixtarex.Engine.Config;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, 
                                                  ISynchronizable,
                                                  ICrmStandardDataProvider,
                                                  IRequestResponseHandler,
                                                  IFastAccess
    {
		/// <summary>
		/// This holds the event whose totals are kept. A different event id in GiveCoopReward
		/// resets CoopCurrencyReceivedThisEvent.
		/// </summary>
		public string CoopCurrentEventId { get; set; }

		/// <summary>
		/// The map goes from currency id to difficulty name (Difficulty.ToString()) to the amount
		/// received during the current event.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Dirty), TemplateIgnore(false)]
		public Dictionary<string, Dictionary<string, int>> CoopCurrencyReceivedThisEvent { get; set; } = new Dictionary<string, Dictionary<string, int>>();

		#region CoopMatchResult

		[Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Server, true)]
		public void ApplyCoopMatchResult(Difficulty difficulty, string eventId, bool success, string replayTeamId, List<LevelRewardData> rewards = null, List<LevelRewardData> coopCurrenciesReceived = null, Dictionary<string, CoopPlayerReport> playerMatchReport = null, bool isDev = false)
		{
			var remoteCall = this.RemoteCall(true);
			if (remoteCall.ShouldInvoke)
			{
				string diffStr = difficulty.ToString();

				// Rewards
				List<LevelRewardData> tempRewards = null;
				List<LevelRewardData> totalCurrencyRewards = null;
				if (success)
				{
					// CoopCurrencyReceivedThisEvent is updated inside GiveCoopReward, so the
					// totals below already include this match.
					tempRewards = GiveCoopReward(difficulty, eventId);
					totalCurrencyRewards = new List<LevelRewardData>();

					// These are the event's running amounts for this difficulty, not only this
					// match's. For example, 30 earlier plus 20 now of a currency on Hard sends 50.
					CoopCurrencyReceivedThisEvent.ForEach(x =>
					{
						if (x.Value.ContainsKey(diffStr))
						{
							totalCurrencyRewards.Add(new CurrencyReward(x.Key, x.Value[diffStr], Game.Tracking.IncomeSource.COOP));
						}
					});
				}

				// Report
				Dictionary<string, CoopPlayerReport> matchReport = null;
				if (success)
				{
					MultiplayerComponent mpComponent = World.GetGlobalComponent<MultiplayerComponent>();

					matchReport = new Dictionary<string, CoopPlayerReport>();
					// Each player is keyed by FedId, and Dictionary.Add throws if two players
					// share one.
					mpComponent.Players.ForEach(x =>
					{
						matchReport.Add((string)x.FedId, new CoopPlayerReport
						{
							Deaths = x.Deaths,
							Revives = x.Revives,
							HeroId = x.SelectedHeroId,
							HeroStar = x.SelectedHeroStar,
							HeroLevel = x.SelectedHeroLevel
						});
					});

					// The post is not awaited, so the result is sent without waiting for the
					// leaderboard.
					PostInCoopLeaderboard(difficulty, eventId).FireAndForget();
				}

				// ResetCurrentRoom
				ResetCurrentRoom();
				GSForceSaveNoEtag(this.CancellationToken).FireAndForget();

				ServerComponent server = World.Server;
				// The owner is found by matching connection FedIds to this profile's. With no
				// connected owner, the rewards are already given but no client is told.
				var connection = server?.Connections.FirstOrDefault(x => (string)x.FedId == (string)FedId);
				var owner = connection?.GetChannel(TransportProtocol.Any);
				if (owner != null)
				{
					// On the owner's side, tempRewards arrives as rewards and totalCurrencyRewards
					// as coopCurrenciesReceived.
					remoteCall.InvokeFor(owner, difficulty, eventId, success, replayTeamId, tempRewards, totalCurrencyRewards, matchReport, isDev);
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(replayTeamId))
				{
					// Replay info is raised whenever a team id is given, even for a lost match.
					MultiplayerSetReplayTeamInfoEvent?.Invoke(this, new MultiplayerSetReplayInfoEventArgs(replayTeamId, GameMode.COOP, difficulty));
				}

				if (success)
				{
					CoopRewardEarnedEvent?.Invoke(this, new CoopMatchResultEventArgs
					{
						Difficulty = difficulty,
						Rewards = rewards,
						EventId = eventId,
						CoopCurrenciesReceived = coopCurrenciesReceived,
						MatchReport = playerMatchReport
					});
				}
			}
		}

		#endregion

		#region FinishMatch

		public void EndCoopMatch(Difficulty difficulty, MissionResult.Status status)
		{
			MissionState missionState = new MissionState()
			{
				LevelType = LevelType.Coop,
				Difficulty = difficulty
			};

			// The match ends for achievements as a co-op MissionState at the given difficulty.
			this.achievementComponent?.CallEndMission(this, missionState, status, false);
		}

		#endregion

		#region Rewards

		private List<LevelRewardData> GiveCoopReward(Difficulty diff, string eventId)
        {
            List<LevelRewardData> rewardList = new List<LevelRewardData>();
			// A new event id starts fresh totals, so the caps apply per event.
			if (CoopCurrentEventId != eventId)
			{
				CoopCurrencyReceivedThisEvent = new Dictionary<string, Dictionary<string, int>>();
				CoopCurrentEventId = eventId;
			}

			// The inventory is full when heroes exceed MaxHeroes or unequipped gear exceeds
			// MaxGear, both strictly greater. Then only currency rewards are given.
			bool inventoryFull = (Heroes.Count > MaxHeroes) || (UnequippedGearCount > MaxGear);
			string diffStr = diff.ToString();
			MissionComponent missionComponent = this.World.GetGlobalComponent<MissionComponent>();

            foreach (var table in missionComponent.GetCoopReward(diff))
            {
                LevelRewardData reward = table.GetReward(this, this.gameDatabase, this.gearDataComponent);

				if (reward is CurrencyReward)
				{
					CurrencyReward currencyReward = reward as CurrencyReward;
					// A limit of 0 or below leaves that currency uncapped for this difficulty, and
					// nothing is recorded for it.
					int limit = missionComponent.GetCoopCurrencyLimit(diff, currencyReward.Id);

					if(limit > 0)
					{
						if (!CoopCurrencyReceivedThisEvent.ContainsKey(currencyReward.Id))
						{
							CoopCurrencyReceivedThisEvent[currencyReward.Id] = new Dictionary<string, int>();
						}

						if (!CoopCurrencyReceivedThisEvent[currencyReward.Id].ContainsKey(diffStr))
						{
							CoopCurrencyReceivedThisEvent[currencyReward.Id][diffStr] = 0;
						}

						// For example, with limit 100, 80 already received and a reward of 50, the
						// amount becomes min(20, 50) = 20 and the total reaches 100. A later
						// reward then gives 0.
						currencyReward.Amount = Math.Min(limit - CoopCurrencyReceivedThisEvent[currencyReward.Id][diffStr], currencyReward.Amount);

						CoopCurrencyReceivedThisEvent[currencyReward.Id][diffStr] += currencyReward.Amount;
					}
				}

                if (reward != null)
                {
                    // Every reward is given when there is room, and only currencies when full.
                    // Skipped rewards are left out of the returned list.
                    if (!inventoryFull || (inventoryFull && (reward is CurrencyReward)))
                    {
                        reward.Source = Game.Tracking.IncomeSource.COOP;
                        reward.Give(this, null, false, null, false);
                        rewardList.Add(reward);
                    }
                }
            }

            return rewardList;
		}

		/// <summary>
		/// Each win adds its difficulty's weight to the event score, from Normal 1 up to Nightmare
		/// 50. Any other difficulty counts 0.
		/// </summary>
		public int GetDifficultyScore(Difficulty difficulty)
		{
			switch (difficulty)
			{
				case Difficulty.Normal: return 1;
				case Difficulty.Hard: return 5;
				case Difficulty.Hell: return 25;
				case Difficulty.Nightmare: return 50;
			}

			return 0;
		}

		#endregion

		#region Leaderboard

		public async Task PostInCoopLeaderboard(Difficulty difficulty, string eventId)
		{
			string leaderboardId;
			// On the server the event comes from GameTimeLimitedEvents. Elsewhere it comes from
			// CachedGameTimeLimitedEvents, filtered to co-op boss events.
			if (World.IsServer == true)
			{
				var timeEvent = GameTimeLimitedEvents.FirstOrDefault(x => x.Id == eventId)?.Event as TimeLimitedCOOPBossEvent;
				// Developers post to the event's leaderboard id with a "_dev" suffix, a separate
				// board.
				leaderboardId = IsDeveloper ? $"{timeEvent.LeaderboardId}_dev" : timeEvent?.LeaderboardId;
			}
			else
			{
				var timeEvent = this.CachedGameTimeLimitedEvents.FirstOrDefault(x => x.Event is TimeLimitedCOOPBossEvent && x.Id == eventId)?.Event as TimeLimitedCOOPBossEvent;
				leaderboardId = IsDeveloper ? $"{timeEvent.LeaderboardId}_dev" : timeEvent?.LeaderboardId;
			}

			var leaderboardService = Session.GetService<LeaderboardService>();
			var Leaderboard = leaderboardService.GetLeaderboard(leaderboardId);

			// The event's score adds the difficulty's score of each co-op match won.
			CoopEventDataState state = CoopEventStates.Find(x => x.Id == eventId);
			// For example, a stored score of 10 plus a Hard win becomes 15, and 15 is posted. With
			// no state for the event, only the match's own 5 is posted.
			if (state != null)
				state.Score += GetDifficultyScore(difficulty);
			// The post is cancelled after 8000 ms through its own token source.
			await Leaderboard.PostScore(state?.Score ?? GetDifficultyScore(difficulty), ct: new CancellationTokenSource(8000).Token);
		}

		public async Task<bool> GiveCoopEventLeaderboardRewards(string eventId, string leaderboardId, List<TournamentRewards> leaderboardRewards, string title, string subtitle, string messageDesc)
		{
			var leaderboardService = Session.GetService<LeaderboardService>();
			// Only Top(0, 100) of the board, sorted descending, is read and rewarded.
			LeaderboardData data = await leaderboardService.GetLeaderboard(leaderboardId, LeaderboardSort.Descending)?.Top(0, 100);

			if (data?.entries != null)
			{
				GlobalMessageService messageService = Session.GetService<GlobalMessageService>();

				for (int i = 0; i < data.entries.Count; i++)
				{
					LeaderboardEntry leaderboardEntry = data.entries[i];
					TournamentRewards tournamentRewards = null;
					// Rank tiers are tried first. A tier matches when the entry's rank lies
					// between the min and max of its interval, so {4, 10} covers ranks 4 to 10.
					Ixtarex.OnlinePlatform.SocialEvent.RankedRewards rankedRewards = leaderboardRewards.Find(r => { int[] ri = (r as Ixtarex.OnlinePlatform.SocialEvent.RankedRewards)?.RankInterval; return ri != null && ri.Length > 0 && leaderboardEntry.Rank >= ri.Min() && leaderboardEntry.Rank <= ri.Max(); }) as Ixtarex.OnlinePlatform.SocialEvent.RankedRewards;

					if (rankedRewards != null)
					{
						tournamentRewards = rankedRewards;
					}
					else
					{
						// Failing a rank tier, a percentile tier must match the entry's Percentile
						// exactly.
						PercentileRewards pRewards = leaderboardRewards.Find(r => { return (r as PercentileRewards)?.Percentile == leaderboardEntry.Percentile; }) as PercentileRewards;
						if (pRewards != null)
						{
							tournamentRewards = pRewards;
						}
					}

					// Entries with no matching tier, or a tier with no rewards, get no message.
					if ((tournamentRewards?.Rewards?.Count ?? 0) == 0)
					{
						continue;
					}

					// The texts use this profile's language, not the recipient's.
					string lang = GetLanguage();
					LocalizationCollection titleCollection = new LocalizationCollection(lang);
					LocalizationCollection subtitleCollection = new LocalizationCollection(lang);
					LocalizationCollection messageCollection = new LocalizationCollection(lang);
					titleCollection.AddStringList(null, title);
					subtitleCollection.AddStringList(null, subtitle);
					messageCollection.AddStringList(null, messageDesc);

					// Messages are sent one at a time, each awaited with its own 8000 ms token.
					// The score goes under en_US, and the extra data carries the event id,
					// leaderboard id and income source.
					await messageService.Send(leaderboardEntry.Credential,
											  GlobalMessageType.LeaderboardRewardType, 
											  new Dictionary<string, string>(1)
											  {
												  { "en_US", leaderboardEntry.Score.ToString() }
											  }, 
											  new Dictionary<string, string>(2)
											  {
												    {  "space_title", titleCollection.SerializedCollection },
													{  "space_subtitle" , subtitleCollection.SerializedCollection }
											  },
											  new Dictionary<string, string>(1)
											  {
													{ "space_message", messageCollection.SerializedCollection }
											  },
											  tournamentRewards.Rewards,
											  new Dictionary<string, object>(3)
											  {
												  { GlobalMessageKeys.MsgCTIdKey, eventId },
												  { GlobalMessageKeys.MsgCTDetailsKey, leaderboardId },
												  { GlobalMessageKeys.MsgCTSourceKey, Game.Tracking.IncomeSource.LEADERBOARD_REWARD_RECEIVED }
											  },
											  new CancellationTokenSource(8000).Token);
				}

				// This returns true once the board was read, even if nobody was rewarded. It
				// returns false when the board or its entries could not be read.
				return true;
			}

			return false;
		}

		[DebugAttribute("coop")]
		public async static void DebugPostInCoopLeaderboard()
		{
			PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();

			TimeLimitedCOOPBossEvent timeEvent = profile.CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedCOOPBossEvent)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;
			if (timeEvent != null)
			{
				// The request goes through the private remote method, so the post happens on the
				// receiving side.
				await profile.PostInCoopLeaderboardDebug(Difficulty.Normal, timeEvent.Id);
			}
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true)]
		private async Task PostInCoopLeaderboardDebug(Difficulty difficulty, string eventId)
		{
			var remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				await remoteCall.InvokeAsync(difficulty, eventId);
			}
			else
			{
				if (IsDeveloper)
				{
					// Normal is posted whatever difficulty was passed, and only for developers.
					await PostInCoopLeaderboard(Difficulty.Normal, eventId);
				}
			}
		}

		[DebugAttribute("coop")]
		public async static void DebugGetCoopLeaderboard()
		{
			PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
			TimeLimitedCOOPBossEvent timeEvent = profile.CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedCOOPBossEvent)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;
			if (timeEvent != null)
			{
				string leaderboardId = profile.IsDeveloper ? $"{timeEvent.LeaderboardId}_dev" : timeEvent.LeaderboardId;
				// The developer suffix is applied as in PostInCoopLeaderboard, and the top 100 are
				// printed to the console.
				var leaderboardData = await profile.Session.GetService<LeaderboardService>()?.GetLeaderboard(leaderboardId, LeaderboardSort.Descending)?.Top(0, 100);
				Console.WriteLine($"---- {leaderboardId} ---------------------------------------------------------------------------------------------");
				foreach (var entry in leaderboardData.entries)
				{
					Console.WriteLine($"\t{entry.Rank}\t| {entry.Name}\t\t\t| {entry.Score}");
				}
				System.Console.WriteLine("------------------------------------------------------------------------------------------------------------------");
			}
		}

		#endregion

		#region GiveCoopEventLeaderboardRewardsDebug

		[DebugAttribute("coop")]
		public async static void DebugGiveCoopEventLeaderboardRewards()
		{
			PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
			TimeLimitedCOOPBossEvent timeEvent = profile.CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedCOOPBossEvent)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;
			if (timeEvent != null)
			{
				// This passes the event's own reward tiers and fixed text keys.
				await profile.GiveCoopEventLeaderboardRewardsDebug(timeEvent.Id, timeEvent.LeaderboardId, timeEvent.LeaderboardRewards, "COOP_TITLE", "COOP_SUBTITLE", "COOP_MESSAGE");
			}
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true)]
		private async Task GiveCoopEventLeaderboardRewardsDebug(string eventId, string leaderboardId, List<TournamentRewards> leaderboardRewards, string title, string subtitle, string messageDesc)
		{
			var remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				await remoteCall.InvokeAsync(eventId, leaderboardId, leaderboardRewards, title, subtitle, messageDesc);
			}
			else
			{
				if (IsDeveloper)
				{
					await GiveCoopEventLeaderboardRewards(eventId, leaderboardId, leaderboardRewards, title, subtitle, messageDesc);
				}
			}
		}

		#endregion

		public void AddCoopEventDataState(string eventId)
		{
			// An existing state is reset to 0 instead of being added again, so an id appears at
			// most once.
			CoopEventDataState dataState = CoopEventStates.Find(x => x.Id == eventId);
			if (dataState != null)
			{
				dataState.Score = 0;
			}
			else
			{
				CoopEventStates.Add(new CoopEventDataState
				{
					Id = eventId,
					Score = 0
				});
			}
		}

		public void RemoveCoopEventDataState(string eventId)
		{
			CoopEventDataState dataState = CoopEventStates.Find(x => x.Id == eventId);
			if(dataState != null)
			{
				CoopEventStates.Remove(dataState);
			}
		}

		public string GetCoopEventLeaderboardId(string eventId)
		{
			TimeLimitedCOOPBossEvent timeEvent = this.CachedGameTimeLimitedEvents.Where(x => x.Id == eventId)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;

			// An id is returned only when the event has a leaderboard and at least one reward
			// tier. Otherwise the result is null.
			if (timeEvent != null &&
				timeEvent.HasLeaderboard &&
				timeEvent.LeaderboardRewards.Count > 0)
			{
				return timeEvent.LeaderboardId;
			}

			return null;
		}

		public bool IsCoopLeaderboard(string leaderboardId)
		{
			// This matches when the leaderboard id contains a cached co-op event's id as a
			// substring, so the "_dev" id also matches.
			return this.CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedCOOPBossEvent && leaderboardId.Contains(x.Id))?.FirstOrDefault() != null;
		}

		public List<RankedRewards> GetCoopEventLeaderboardRewards(string eventId)
		{
			List<RankedRewards> rankedRewardsList = new List<RankedRewards>();

			TimeLimitedCOOPBossEvent timeEvent = this.CachedGameTimeLimitedEvents.Where(x => x.Id == eventId)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;
			if (timeEvent != null && timeEvent.HasLeaderboard && timeEvent.LeaderboardRewards.Count > 0)
			{
				foreach (TournamentRewards rewards in timeEvent.LeaderboardRewards)
				{
					int[] interval = null;

					Ixtarex.OnlinePlatform.SocialEvent.RankedRewards rR = rewards as Ixtarex.OnlinePlatform.SocialEvent.RankedRewards;
					if (rR != null)
					{
						interval = rR.RankInterval;
					}
					else
					{
						PercentileRewards pR = rewards as PercentileRewards;
						if (pR != null)
						{
							// A percentile tier becomes a one-element interval holding the
							// percentile cast to int.
							interval = new int[] { (int)pR.Percentile };
						}
					}

					if (interval != null)
					{
						RankedRewards rankedRewards = new RankedRewards();
						rankedRewards.RankInterval = interval;
						rankedRewards.Rewards = new List<LevelRewardData>();

						foreach (Ixtarex.OnlinePlatform.Reward reward in rewards.Rewards)
						{
							// The source given to GetReward is replaced right after, and
							// MessageCtId ties each reward to the event.
							var data = GetReward(new KeyValuePair<string, int>(reward.Item, reward.Quantity), Game.Tracking.IncomeSource.TRACKING_TODO);
							data.Source = Game.Tracking.IncomeSource.LEADERBOARD_REWARD_RECEIVED;
							data.MessageCtId = eventId;
							rankedRewards.Rewards.Add(data);
						}

						rankedRewardsList.Add(rankedRewards);
					}
				}
			}

			return rankedRewardsList;
		}

		#region RefreshCoopChampion

		[DebugAttribute("Multiplayer")]
		public static void DebugRefreshCoopChampion()
		{
			GameApplication.Instance.World.GetProfile().RefreshCoopChampion();
		}

		private void RefreshCoopChampion()
		{
			RefreshCoopChampionRequest(this.CancellationToken).FireAndForget();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true)]
		private async Task RefreshCoopChampionRequest(CancellationToken ct)
		{
			var remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				await remoteCall.InvokeAsync(ct);
			}
			else
			{
				if (IsDeveloper)
				{
					// The clear happens only on the receiving side and only for a developer.
					_coopChampionUsage.Clear();
				}
			}
		}

		#endregion

		#region Properties

		[TemplateIgnore(false)]
		public CrmStandardData CrmStandardData { get; private set; } = new CrmStandardData();
		protected bool IsProfileModified { get; set; }

        public DateTime InstallationDate { get; set; }

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public bool ArenaUnlocked { get; private set; }

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public bool MobaUnlocked { get; private set; }

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public bool CoopUnlocked { get; private set; }
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public bool RoadmapGoalUnlocked { get; private set; }
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public int SkipChallengerIndex { get; set; }

        [SyncReliable, Category("Progression")]
        public int XP
        {
            get
            {
                return xp;
            }
            set
            {
                // Level-change detection needs metaComponent. Without it, XP is stored with no
                // event.
                if (metaComponent != null)
                {
                    // The old level is read from xp before NotifySet stores the new value.
                    int oldLv = this.metaComponent.GetPlayerLevelByExp(xp);
                    int newLv = this.metaComponent.GetPlayerLevelByExp(value);

                    if (oldLv != newLv)
                    {
                       // For example, XP moving from level 4 to level 6 reports HardCurrReward 5 *
                       // 2 = 10. A drop also fires, with a negative value.
                       OnPlayerLevelUp?.Invoke(this, new PlayerLevelUpEventArgs() { OldLevel = oldLv, NewLevel = newLv, HardCurrReward = 5 * (newLv - oldLv) });
                    }
                }

                NotifySet(ref xp, value);
            }
        }


        public bool IsAnnoyingPerson { get; set; }

		// PTRU
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Always)]
		public bool IsPTRU
		{
			get
			{
				return isPTRU;
			}
			set
			{
				NotifySet(ref isPTRU, value);
			}
		}
	
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Always)]
		public int VersionPTRU
		{
			get
			{
				return versionPTRU;
			}
			set
			{
				NotifySet(ref versionPTRU, value);
			}
		}

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Always)]
		public string PrivateAlias
		{
			get
			{
				return privateAlias;
			}
			set
			{
				NotifySet(ref privateAlias, value);
			}
		}

		//Achievements
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public AchievementProfile AchievementSection
		{
			get
			{
				return this.achievementSection;
			}

			set
			{
				NotifySet(ref this.achievementSection, value);
			}
		}

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public int RecruitedAmount
		{
			get
			{
				return this.recruitedAmount;
			}

			set
			{
				NotifySet(ref this.recruitedAmount, value);
			}
		}

		public int GetMaxRecruits()
		{
			// When there is no CRM or user component, 10 is used, and 10 is also the value handed
			// to the CRM lookup.
			GameCrmComponent gameCrmComp = this.World.CRM?.GetUserComponent<GameCrmComponent>(base.FedId);
			return gameCrmComp?.GetMaxOneTimeRewardsForRecruit(10) ?? 10;
		}

		public int GetRecruitMaxLevel()
		{
			GameCrmComponent gameCrmComp = this.World.CRM?.GetUserComponent<GameCrmComponent>(base.FedId);
			return gameCrmComp?.GetRecruitMaxLevel(10) ?? 10;
		}

		public bool CanBeRecruited
		{
			get
			{
				// A player can be recruited only with no recruiter and a level below
				// GetRecruitMaxLevel.
				return string.IsNullOrEmpty(RecruiterCredential) &&
						GetPlayerLevel() < GetRecruitMaxLevel();
			}
		}

		public int GetCurrentRecruits
		{
			get
			{
				return RecruitedAmount;
			}
		}

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public string RecruiterCredential
		{
			get
			{
				return this.recruiterCredential;
			}

			set
			{
				NotifySet(ref this.recruiterCredential, value);
			}
		}

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public TutorialProfile TutorialSection
		{
			get
			{
				return this.tutorialSection;
			}

			set
			{
				NotifySet(ref this.tutorialSection, value);
				// TutorialSectionSyncAttempt fires on every set, after NotifySet.
				TutorialSectionSyncAttempt?.Invoke(this, new EventArgs());
			}
		}

		[SyncReliable(false, -1), TemplateIgnore(true)]
		public bool TutorialReady 
		{
			get
			{
				return this.tutorialReady;
			}
			set
			{
				// This is a one-way latch: only a change from false to true is stored.
				// OnServerReady runs once, and later sets are ignored.
				if (!tutorialReady && this.tutorialReady != value)
				{
					this.tutorialReady = value;
					this.World.GetGlobalComponent<TutorialComponent>()?.OnServerReady();
				}
			}
		}

		[SyncReliable(false, -1), TemplateIgnore(false)]
		public Dictionary<string, int> SideStepStatus { get; private set; }
		
		[SyncReliable, Category("Profile")]
		public string PlayerName 
		{
			get
			{
				// An unset name reads as "guest".
				return this.playerName ?? "guest";
			}
			set
			{
				NotifySet(ref this.playerName, value);
			}
        }

        public string SocialPlayerName
        {
            get
            {
                // Under legal restrictions, Alias is shown instead of PlayerName.
                return IsUnderLegalRestrictions ? Alias : PlayerName;
            }
        }

		[SyncReliable(false, -1), TemplateIgnore(false), Category("Profile")]
		public UserDetails MyUserDetails
		{
			get
			{
				return userDetails;
			}
			set
			{
				NotifySet(ref userDetails, value);
			}
		}

        #endregion
    }
}
