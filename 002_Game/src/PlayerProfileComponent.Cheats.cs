using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The profile's members that its pieces 2, 4 to 8 and Heroes call: hero options for the
	// tracking, lent gear, resync of the profile's user, events' scheduled updates, the spending
	// events' leaderboard posts and seen milestones, a recruit's achievements sent to its
	// recruiter, the cheat menu's profile changes.
	public partial class PlayerProfileComponent
	{
		// Set for the profile's own user when its client asks for a resync during a match; the
		// next synchronization for that connection sends the profile and clears it.
		bool ForceSynchronizationForProfileUser;

		// When each time-limited event (by id) next needs its server-side update.
		[TemplateIgnore(true)]
		public Dictionary<string, DateTime> GameTimeLimitedEventsToUpdate { get; } = new Dictionary<string, DateTime>();

		// Posts a spending event's score of the current period (what was spent since the last
		// reset) on its leaderboard; resetIndex names the period's board.
		Task PostInSpendingLeaderboard(SpendingEventDataState state, string leaderboardId, int? resetIndex)
		{
			return LeaderboardPostSpendingEvent(DateTime.MinValue, null, state, leaderboardId, null, resetIndex);
		}

		// The client marked a spending event's milestone as seen: the profile kept on the server
		// marks it too, with the client's rule.
		void SetSpendingEventDisplayedServer(string id, int milestoneIndex, bool isRecurring)
		{
			MoreAsync.FireAndForgetTask(SetSpendingEventDisplayedRequest(CancellationToken, id, milestoneIndex, isRecurring));
		}

		public async Task SetSpendingEventDisplayedRequest(CancellationToken ct, string id, int milestoneIndex, bool isRecurring)
		{
			var request = this.RemoteRequest("SetSpendingEventDisplayedRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct, id, milestoneIndex, isRecurring);
				return;
			}

			var milestone = SpendingEventStates?.Find(x => x.Id == id)?.Milestones.ElementAtOrDefault(milestoneIndex);
			if (milestone != null && !milestone.Displayed && (isRecurring || milestone.Completed))
			{
				milestone.Displayed = true;
				await PostTransaction(ct, false);
			}
		}

		#region Cheats
		// The cheat menu's changes run where the profile is kept (the server, or the client
		// offline), for developers only; the callback gets the answer.
		async Task DebugAnswer(Task<UserInterfaceRequestResponse> request, Action<UserInterfaceRequestResponse> callback)
		{
			var response = await request;
			callback?.Invoke(response);
		}

		async Task<UserInterfaceRequestResponse> DebugChange(CancellationToken ct, Action change)
		{
			var response = new UserInterfaceRequestResponse();
			if (!IsDeveloper)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			change();
			DebugOperationCount++;
			await PostTransaction(ct);
			return response;
		}

		Task StartDebugAddHeroTask(CancellationToken ct, string heroID, int star, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddHeroRequest(ct, heroID, star), callback);
		}

		public async Task<UserInterfaceRequestResponse> DebugAddHeroRequest(CancellationToken ct, string heroID, int star)
		{
			var request = this.RemoteRequest("DebugAddHeroRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, heroID, star);
			return await DebugChange(ct, () => AddHero(heroID, star));
		}

		Task StartDebugAddCurrencyTask(CancellationToken ct, string currencyId, int amount, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddCurrencyRequest(ct, currencyId, amount), callback);
		}

		// Shards are currencies of the profile too.
		Task StartDebugAddShardTask(CancellationToken ct, string shardId, int amount, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddCurrencyRequest(ct, shardId, amount), callback);
		}

		public async Task<UserInterfaceRequestResponse> DebugAddCurrencyRequest(CancellationToken ct, string currencyId, int amount)
		{
			var request = this.RemoteRequest("DebugAddCurrencyRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, currencyId, amount);
			return await DebugChange(ct, () => AddCurrency(currencyId, amount, IncomeSource.ACHIEVEMENT, false));
		}

		Task StartDebugAddEnergyTask(CancellationToken ct, string energyId, int amount, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddEnergyRequest(ct, energyId, amount), callback);
		}

		public async Task<UserInterfaceRequestResponse> DebugAddEnergyRequest(CancellationToken ct, string energyId, int amount)
		{
			var request = this.RemoteRequest("DebugAddEnergyRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, energyId, amount);
			return await DebugChange(ct, () => AddEnergy(energyId, amount, SpendAction.TRACKING_TODO, IncomeSource.TRACKING_TODO, LevelType.Mission, null, null, true));
		}

		Task StartDebugResetAllCurrenciesTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugResetAllCurrenciesRequest(ct), callback);
		}

		public async Task<UserInterfaceRequestResponse> DebugResetAllCurrenciesRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetAllCurrenciesRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct);
			return await DebugChange(ct, () => Currencies.Keys.ToList().ForEach(id => ResetCurrency(id, 0)));
		}

		Task StartDebugAddPlayerLevelTask(CancellationToken ct, int nbLevels, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddPlayerLevelRequest(ct, nbLevels), callback);
		}

		// Moves the player that many levels up or down: the experience becomes the new level's
		// threshold (none below the first level).
		public async Task<UserInterfaceRequestResponse> DebugAddPlayerLevelRequest(CancellationToken ct, int nbLevels)
		{
			var request = this.RemoteRequest("DebugAddPlayerLevelRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, nbLevels);
			return await DebugChange(ct, () =>
			{
				int level = GetPlayerLevel() + nbLevels;
				XP = level > 0 ? metaComponent.GetExpToNextLevel(level - 1) : 0;
			});
		}

		Task StartDebugAddGearTask(CancellationToken ct, GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddGearRequest(ct, gearSet, slotIndex, star, rarity, null, null, null), callback);
		}

		Task StartDebugAddCustomGearTask(CancellationToken ct, GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity,
			int? zeroBasedLevel, MainStats mainStats, List<SubStats> subStats, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddGearRequest(ct, gearSet, slotIndex, star, rarity, zeroBasedLevel, mainStats, subStats), callback);
		}

		// A new piece of gear with a random main stat, or the given main stat, level and sub stats.
		public async Task<UserInterfaceRequestResponse> DebugAddGearRequest(CancellationToken ct, GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity,
			int? zeroBasedLevel, MainStats mainStats, List<SubStats> subStats)
		{
			var request = this.RemoteRequest("DebugAddGearRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, gearSet, slotIndex, star, rarity, zeroBasedLevel, mainStats, subStats);
			return await DebugChange(ct, () =>
			{
				var gear = gearDataComponent.GenerateGear(gearSet, mainStats?.Type ?? GearStatsType.Random, slotIndex, star, rarity);
				gear.Level = zeroBasedLevel ?? gear.Level;
				if (subStats != null)
					gear.SubStats = subStats;
				SetGearMainStat(gear);
				AddGear(gear);
			});
		}

		Task StartDebugGearActionTask(CancellationToken ct, int gearId, DebugGearAction action, Action<bool> callback)
		{
			return DebugAnswer(DebugGearActionRequest(ct, gearId, action), response => callback?.Invoke(response.Status == UserInterfaceRequestResponse.RequestStatus.Success));
		}

		// Levels a piece of gear (or all of them) up by one or to the last level, or removes it.
		public async Task<UserInterfaceRequestResponse> DebugGearActionRequest(CancellationToken ct, int gearId, DebugGearAction action)
		{
			var request = this.RemoteRequest("DebugGearActionRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, gearId, action);
			var all = action == DebugGearAction.LevelUpAll || action == DebugGearAction.MaxLevelAll;
			var gears = all ? Gear.ToList() : Gear.Where(x => x.Instance == gearId).ToList();
			if (gears.Count == 0)
				return new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			return await DebugChange(ct, () =>
			{
				foreach (var gear in gears)
				{
					if (action == DebugGearAction.Remove)
					{
						RemoveGear(gear);
						continue;
					}
					bool toMax = action == DebugGearAction.MaxLevel || action == DebugGearAction.MaxLevelAll;
					gear.Level = toMax ? GearInstance.MAX_LEVEL : Math.Min(gear.Level + 1, GearInstance.MAX_LEVEL);
					SetGearMainStat(gear);
				}
			});
		}

		Task ClearAchievementDebugTask(CancellationToken ct, AchievementType? type, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(AchievementDebugRequest(ct, 0, type, null), callback);
		}

		Task CompleteAllAchievementDebugTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(AchievementDebugRequest(ct, 1, null, null), callback);
		}

		Task CompleteAchievementDebugTask(CancellationToken ct, AchievementType type, string achievementId, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(AchievementDebugRequest(ct, 2, type, achievementId), callback);
		}

		Task CompleteActiveChallengeDebugTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(AchievementDebugRequest(ct, 3, null, null), callback);
		}

		// The achievements' cheats (0: clear those of a type or all, 1: complete all, 2: complete
		// one, 3: complete the active challenge), run by the achievements on this profile.
		public async Task<UserInterfaceRequestResponse> AchievementDebugRequest(CancellationToken ct, int operation, AchievementType? type, string achievementId)
		{
			var request = this.RemoteRequest("AchievementDebugRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, operation, type, achievementId);
			return await DebugChange(ct, () =>
			{
				if (operation == 0)
					achievementComponent.ClearAchievementDebug(this, type);
				else if (operation == 1)
					achievementComponent.CompleteAllAchievementDebug(this);
				else if (operation == 2)
					achievementComponent.CompleteAchievementDebug(this, type.Value, achievementId);
				else
					achievementComponent.CompleteActiveChallengeDebug(this);
			});
		}

		Task ResetSocialChestsDebugTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(ResetSocialChestsDebugRequest(ct), callback);
		}

		// Every social chest can be collected again.
		public async Task<UserInterfaceRequestResponse> ResetSocialChestsDebugRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest("ResetSocialChestsDebugRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct);
			return await DebugChange(ct, () => SocialChests.Values.ToList().ForEach(x => x.LastCollect = DateTime.MinValue));
		}

		// The matcher is forced on the profile kept on the server, where matches are made.
		public async Task DebugForceMatcherTask(CancellationToken ct, bool value)
		{
			var request = this.RemoteRequest("DebugForceMatcherTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct, value);
				return;
			}
			await DebugChange(ct, () => ForceMatcher = value);
		}

		// The random loot that missions give (goblin, chest), chosen for a developer's missions.
		public async Task DebugSetRandomLootGiverTypeTask(CancellationToken ct, RandomLootType randomLootType)
		{
			var request = this.RemoteRequest("DebugSetRandomLootGiverTypeTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct, randomLootType);
				return;
			}
			await DebugChange(ct, () => DebugRandomLootType = randomLootType);
		}

		// The social cheats go through the social component's own requests.
		async Task DebugAddFriendTask(CancellationToken ct, string credential, Action<GameSocialComponent.SocialRequestResponse> callback)
		{
			var response = await World.GetGlobalComponent<GameSocialComponent>().AddFriendRequest(ct, credential);
			callback?.Invoke(response);
		}

		Task DebugMakeChoiceOnPendingRequestTask(CancellationToken ct, SocialApi.RequestOperation op, string requestId, Action<GameSocialComponent.SocialRequestResponse> callback)
		{
			return World.GetGlobalComponent<GameSocialComponent>().MakeChoiceOnPendingRequestTask(ct, op, requestId, false, callback);
		}

		Task DebugGetFriendListTask(CancellationToken ct, Action<GameSocialComponent.SocialConnectionListResponse> callback)
		{
			return World.GetGlobalComponent<GameSocialComponent>().GetFriendList(ct, callback: callback);
		}

		// Whether new items are checked against the inventory's limits.
		Task DebugCheckItemOverflowTask(CancellationToken ct, bool check)
		{
			checkItemOverflow = check;
			return Task.CompletedTask;
		}
		#endregion
	}
}
