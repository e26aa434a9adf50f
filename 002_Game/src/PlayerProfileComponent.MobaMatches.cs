using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
	// The MOBA mode's matches: the champions the player may play them with (all through the
	// subscription, the rotation's, its own), the beginner mode, a match's end (the challenges,
	// the rating and streak, the rewards within their weekly caps), and the rating's group and
	// leaderboard.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Whether the player has a champion to play a MOBA match with: all of them through the
		/// subscription, one in the rotation, or an owned MOBA-compatible hero.
		/// </summary>
		public bool HasAnyMOBAAvailableChampion()
		{
			if (HasAllMobaChampionsSubscription() || HasAnyChampionInRotation())
				return true;
			GameDatabase db = World.GetGameDatabase();
			return Heroes.Any(x => db.GetHeroData(x.HeroID)?.MOBACompatible == true);
		}

		/// <summary>
		/// The bought subscription (a bundle holding AllMobaChampions) opens every MOBA champion.
		/// </summary>
		public bool HasAllMobaChampionsSubscription()
		{
			return IsSubscriptionBought;
		}

		/// <summary>
		/// The champion rotation (the MOBA champions lent for a while) in progress, if any.
		/// </summary>
		public TimeLimitedMobaChampionRotationEvent GetActiveMobaChampionRotationEvent()
		{
			return GameTimeLimitedEvents.Select(x => x.Event).OfType<TimeLimitedMobaChampionRotationEvent>().FirstOrDefault(x => x.IsInProgress(World));
		}

		public bool HasAnyChampionInRotation()
		{
			return GetActiveMobaChampionRotationEvent()?.ChampionsInRotation.Any() == true;
		}

		public IEnumerable<string> GetChampionsInRotation()
		{
			return GetActiveMobaChampionRotationEvent()?.ChampionsInRotation.Select(x => x.ChampionId) ?? Enumerable.Empty<string>();
		}

		/// <summary>
		/// Counts a finished MOBA game (server side) while the player is a beginner; after the
		/// MultiplayerComponent's BeginnerModeMaxGameCount games the player leaves beginner mode.
		/// </summary>
		public void MOBAGameFinished(bool isWinner)
		{
			if (MobaSection == null || !MobaSection.InBeginnerMode)
				return;
			MobaSection.BeginnerModeGameCount++;
			if (MobaSection.BeginnerModeGameCount >= (World.GetGlobalComponent<MultiplayerComponent>()?.BeginnerModeMaxGameCount ?? 1))
				MobaSection.InBeginnerMode = false;
			MoreAsync.FireAndForgetTask(SaveMobaSection(CancellationToken));
		}

		public async Task ResetBeginnerModeMOBAFlagRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest(nameof(ResetBeginnerModeMOBAFlagRequest));
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			MobaSection.InBeginnerMode = true;
			MobaSection.BeginnerModeGameCount = 0;
			await SaveMobaSection(ct);
		}

		public async Task SkipBeginnerModeMOBARequest(CancellationToken ct)
		{
			var request = this.RemoteRequest(nameof(SkipBeginnerModeMOBARequest));
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			MobaSection.InBeginnerMode = false;
			await SaveMobaSection(ct);
		}

		/// <summary>
		/// Whether the player's matchmaking is searching for a match.
		/// </summary>
		public bool IsSearchingMatch => World.GetGlobalComponent<GameMatchmakingComponent>()?.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch;

		/// <summary>
		/// The MOBA challenges count the match (won, lost, and the best player of a side).
		/// </summary>
		public void EndMobaMatch(MissionResult.Status status, bool isMVP)
		{
			MissionState missionState = new MissionState()
			{
				LevelType = LevelType.Moba
			};

			this.achievementComponent?.CallEndMission(this, missionState, status, isMVP);
		}

		/// <summary>
		/// Applies a match's result once per room: the rating goes up by the change on a win and
		/// down on a loss (a custom lobby's match leaves it), the win or loss streak grows, the reward
		/// is held to its weekly caps and counted against them, and its currencies (PvP, shards, outfit
		/// currency) are given; the MOBA section is saved.
		/// </summary>
		public void ApplyMobaMatchResult(MOBADataComponent.MobaRewardData reward, bool isWinner, int eloModification, int uniqueId, string roomId, bool isCustomLobby, bool isInactive = false)
		{
			if (MobaSection == null)
				return;
			if (!string.IsNullOrEmpty(roomId) && MobaSection.LastRoomId == roomId)
				return;
			MobaSection.LastRoomId = roomId ?? string.Empty;

			if (!isCustomLobby)
			{
				MobaSection.EloScore += isWinner ? eloModification : -eloModification;
				if (isWinner)
					MobaSection.WinLossStreak = MobaSection.WinLossStreak > 0 ? MobaSection.WinLossStreak + 1 : 1;
				else
					MobaSection.WinLossStreak = MobaSection.WinLossStreak < 0 ? MobaSection.WinLossStreak - 1 : -1;
			}

			if (!isInactive && reward != null)
			{
				// The reward is held to what is left of its weekly caps, and counts against them.
				MOBADataComponent mobaData = World?.GetGlobalComponent<MOBADataComponent>();
				CheckForMOBACurrencyLimit(mobaData, ref reward);
				CountMobaReward(mobaData, "Pvp", reward.PvPCurrency);
				CountMobaReward(mobaData, "LightDarkShard", reward.CurrencyAmount);
				CountMobaReward(mobaData, "OutfitCurrency", reward.CurrencyAmount2);
				AddCurrency("LightDarkShard", reward.CurrencyAmount, IncomeSource.MOBA);
				AddCurrency("OutfitCurrency", reward.CurrencyAmount2, IncomeSource.MOBA);
			}
			if (!isInactive && reward != null && reward.PvPCurrency > 0)
			{
				string pvpCurrency = metaComponent?.CurrencyTypes.FirstOrDefault(id => metaComponent.GetCurrency(id)?.Category == Currency.Type.Pvp);
				AddCurrency(pvpCurrency, reward.PvPCurrency, IncomeSource.MOBA);
			}

			MoreAsync.FireAndForgetTask(SaveMobaSection(CancellationToken));
			MobaRewardEarnedEvent?.Invoke(this, new MobaRewardEventArgs { RewardData = reward, EloModification = isCustomLobby ? 0 : isWinner ? eloModification : -eloModification, WasInactive = isInactive, NoRewards = isCustomLobby });
		}

		/// <summary>
		/// Holds a MOBA match's rewards to what is left of their weekly caps (the design's caps by
		/// reward id, less what MOBACurrencyLimits counts as earned this week). The reward becomes
		/// a capped copy, so the design's table is left as it is.
		/// </summary>
		public void CheckForMOBACurrencyLimit(MOBADataComponent mobaData, ref MOBADataComponent.MobaRewardData reward)
		{
			if (mobaData == null || reward == null)
				return;
			MOBACurrencyLimits = RefreshCurrencyLimits(MOBACurrencyLimits, GetServerTime());
			reward = new MOBADataComponent.MobaRewardData
			{
				PvPCurrency = CapMobaReward(mobaData, "Pvp", reward.PvPCurrency),
				CurrencyAmount = CapMobaReward(mobaData, "LightDarkShard", reward.CurrencyAmount),
				CurrencyAmount2 = CapMobaReward(mobaData, "OutfitCurrency", reward.CurrencyAmount2),
				ChosenXPAmount = reward.ChosenXPAmount
			};
		}

		int CapMobaReward(MOBADataComponent mobaData, string id, int amount)
		{
			MOBADataComponent.MobaRewardWeeklyCap cap;
			if (mobaData.MobaRewardsWeeklyCap == null || !mobaData.MobaRewardsWeeklyCap.TryGetValue(id, out cap) || cap == null)
				return amount;
			CurrencyLimit limit;
			int acquired = MOBACurrencyLimits.TryGetValue(id, out limit) ? limit.AcquiredAmount : 0;
			return Math.Max(0, Math.Min(amount, cap.RewardAmount - acquired));
		}

		// A capped reward counts against its weekly cap; the week starts with the first one counted.
		void CountMobaReward(MOBADataComponent mobaData, string id, int amount)
		{
			if (amount <= 0 || mobaData?.MobaRewardsWeeklyCap == null || !mobaData.MobaRewardsWeeklyCap.ContainsKey(id))
				return;
			CurrencyLimit limit;
			if (!MOBACurrencyLimits.TryGetValue(id, out limit))
				MOBACurrencyLimits[id] = limit = new CurrencyLimit { ResetTime = GetServerTime().Date.AddDays(7) };
			limit.AcquiredAmount += amount;
		}

		// Clearing this Normal mission of this scenario (or any later scenario) unlocks the MOBA mode.
		private const int MobaUnlockScenario = 3;
		private const int MobaUnlockMission = 14;

		// The MOBA players' group is the one named after the current MOBA event.
		private string GetMobaGroupName()
		{
			return GetCurrentEventId(EventType.Moba);
		}

		private Task InitMobaGroupTask(CancellationToken ct)
		{
			return TryJoinMobaGroupServer(ct);
		}

		// Reads the stored MOBA score before it is checked, unless it is already set.
		private async Task InitMobaScore(CancellationToken ct, bool force)
		{
			if (force || !IsMobaScoreSet)
			{
				await ReloadMobaSection(ct);
			}
		}

		// Loads the "mobaProfile" section from the storage again and keeps what it holds.
		private async Task ReloadMobaSection(CancellationToken ct)
		{
			var profile = Session.GetService<StorageService>().GetProfile();
			await ProfileSection.LoadSections(new List<ProfileSection> { profile.GetProfileSection<MobaSection>("mobaProfile") }, ct);
			ct.ThrowIfCancellationRequested();
			var section = await profile.GetProfileSection<MobaSection>("mobaProfile", ct);
			MobaSection = section.GetMobaInfo();
		}

		/// <summary>
		/// Posts the player's MOBA rating to the leaderboard (a developer's to its "_dev" board).
		/// </summary>
		public async Task PostMobaScore(CancellationToken ct, string leaderboardId)
		{
			if (MobaSection == null || string.IsNullOrEmpty(leaderboardId))
				return;
			string lid = IsDeveloper ? $"{leaderboardId}_dev" : leaderboardId;
			CustomProperties customData = World.GetGlobalComponent<LeaderboardsComponent>()?.GetCustomPostData(FedId);
			await Session.GetService<LeaderboardService>().GetLeaderboard(lid).PostScore(MobaSection.EloScore, PlayerName, customData, ReplaceWhen.Always, ct);
		}
	}
}
