/*
 * Developer cheats that change the profile all follow one pattern. Each public request first asks
 * RemoteRequest whether to forward the call and, if so, returns the forwarded answer. Otherwise it
 * applies the change here through DebugChange, which fails non-developers, runs the change, counts
 * it and awaits PostTransaction. The private Start...Task wrappers hand a request's task to
 * DebugAnswer, which awaits it and passes the response to an optional callback. Gear, hero and
 * outfit cheats look up their target first and fail before DebugChange when it is missing. The
 * social cheats, the overflow switch and the slow request never go through DebugChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
	// The developers' cheats on the profile: heroes, currencies, energies, the player level, gear,
	// achievements, social chests, the matcher, the random loot, friends, missions, the story's
	// progression, outfits, and a slow request.
	public partial class PlayerProfileComponent
	{
		// The cheat menu's changes run where the profile is kept (the server, or the client
		// offline), for developers only; the callback gets the answer.
		async Task DebugAnswer(Task<UserInterfaceRequestResponse> request, Action<UserInterfaceRequestResponse> callback)
		{
			// The callback runs only after the request has finished. If the request faults or is
			// cancelled, the await rethrows and the callback is skipped.
			var response = await request;
			callback?.Invoke(response);
		}

		async Task<UserInterfaceRequestResponse> DebugChange(CancellationToken ct, Action change)
		{
			var response = new UserInterfaceRequestResponse();
			// A non-developer gets Failure before change() runs, so nothing is modified, counted
			// or posted.
			if (!IsDeveloper)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			// The change is applied before PostTransaction is awaited, so the posted transaction
			// already contains it and the answer returns only after posting.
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
			// When ShouldInvoke is true, the same arguments are sent on and the remote answer is
			// cast back. Otherwise this instance applies the cheat itself. Every request below
			// follows this shape.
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
			// The currency is credited with IncomeSource.ACHIEVEMENT as its source, and shards
			// sent through StartDebugAddShardTask take the same path.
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
			// The spend action, income source and LevelType.Mission are fixed values that every
			// debug energy grant passes.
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
			// The keys are copied with ToList before the loop, so Currencies can be modified while
			// every currency is reset to 0.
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
				// For example, at level 5 with nbLevels -2 the target is 3 and XP becomes
				// GetExpToNextLevel(2). A target of 0 or below sets XP to 0. The XP setter raises
				// OnPlayerLevelUp when the derived level changes.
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
				// Only mainStats.Type is read here. With no mainStats the generator gets
				// GearStatsType.Random.
				var gear = gearDataComponent.GenerateGear(gearSet, mainStats?.Type ?? GearStatsType.Random, slotIndex, star, rarity);
				// A null zeroBasedLevel keeps the level the generator chose.
				gear.Level = zeroBasedLevel ?? gear.Level;
				if (subStats != null)
					gear.SubStats = subStats;
				// SetGearMainStat runs after the level and sub stats are set and before the piece
				// is added.
				SetGearMainStat(gear);
				AddGear(gear);
			});
		}

		Task StartDebugGearActionTask(CancellationToken ct, int gearId, DebugGearAction action, Action<bool> callback)
		{
			// The caller's bool is true only for a Success status.
			return DebugAnswer(DebugGearActionRequest(ct, gearId, action), response => callback?.Invoke(response.Status == UserInterfaceRequestResponse.RequestStatus.Success));
		}

		// Levels a piece of gear (or all of them) up by one or to the last level, or removes it.
		public async Task<UserInterfaceRequestResponse> DebugGearActionRequest(CancellationToken ct, int gearId, DebugGearAction action)
		{
			var request = this.RemoteRequest("DebugGearActionRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, gearId, action);
			// The two "All" actions ignore gearId and touch every piece. The other actions match
			// gearId against Instance.
			var all = action == DebugGearAction.LevelUpAll || action == DebugGearAction.MaxLevelAll;
			// ToList takes a snapshot, so RemoveGear can change Gear while the loop walks the
			// copy.
			var gears = all ? Gear.ToList() : Gear.Where(x => x.Instance == gearId).ToList();
			// When nothing matches, the answer is Failure before the developer check, and no
			// transaction is posted.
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
					// For example, a level 3 piece becomes 4 with LevelUp, and a piece already at
					// MAX_LEVEL stays there.
					gear.Level = toMax ? GearInstance.MAX_LEVEL : Math.Min(gear.Level + 1, GearInstance.MAX_LEVEL);
					SetGearMainStat(gear);
				}
			});
		}

		Task StartDebugAddRandomGearsTask(CancellationToken ct, int quantity, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugAddRandomGearsRequest(ct, quantity), callback);
		}

		// Pieces of gear of random sets, slots, stars and rarities, with random main stats.
		public async Task<UserInterfaceRequestResponse> DebugAddRandomGearsRequest(CancellationToken ct, int quantity)
		{
			var request = this.RemoteRequest("DebugAddRandomGearsRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, quantity);
			return await DebugChange(ct, () =>
			{
				var random = GameRandom.NonDeterministic;
				var slots = gearDataComponent.GearSlots;
				int rarities = Enum.GetValues(typeof(Rarity.Type)).Length;
				// The loop stops at once when there are no gear slots. So quantity 0 or an empty
				// slot list adds nothing, yet DebugChange still posts a transaction.
				for (int i = 0; i < quantity && slots.Count > 0; i++)
				{
					// The set index is drawn below GearSetData.Type.Count and the star between 1
					// and MaxStar + 1. The rarity is drawn below the number of Rarity.Type values,
					// and the slot Id comes from a randomly picked entry of GearSlots.
					var gear = gearDataComponent.GenerateGear((GearSetData.Type)random.Next(0, (int)GearSetData.Type.Count), GearStatsType.Random,
						slots[random.Next(0, slots.Count)].Id, random.Next(1, GearInstance.MaxStar + 1), (Rarity.Type)random.Next(0, rarities));
					SetGearMainStat(gear);
					AddGear(gear);
				}
			});
		}
		// The missions that are played once may be played again: they are no longer cleared.
		public async Task DebugResetNonRepeatableMissionsTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetNonRepeatableMissionsTask", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			// MissionComponent.Levels groups level definitions by key. Each non-repeatable level
			// is mapped to its stored progress through TryGetProgress.
			var missionComponent = World.GetGlobalComponent<MissionComponent>();
			await DebugChange(ct, () =>
			{
				foreach (var levels in missionComponent.Levels)
				{
					foreach (var level in levels.Value.Where(x => !x.IsRepeatable))
					{
						// A level with no stored progress, an out-of-range scenario index or a
						// null scenario is skipped rather than stopping the reset.
						if (!TryGetProgress(levels.Key, level.Scenario, level.Mission, out AllScenarios all, out int numScenario, out int numMission)
							|| numScenario < 0 || numScenario >= all.Scenarios.Count || all.Scenarios[numScenario] == null)
							continue;
						var state = all.Scenarios[numScenario];
						// The mission's progress is reset on every difficulty the scenario holds.
						// Missing entries are skipped.
						foreach (var diff in state.Difficulties.Keys)
						{
							var progress = state.GetMission(diff, numMission);
							if (progress != null)
							{
								progress.Cleared = false;
								// NextAttempt becomes the earliest possible DateTime.
								progress.NextAttempt = DateTime.MinValue;
							}
						}
					}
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
				// Operation 2 needs a non-null type, because type.Value throws on null. Any
				// operation other than 0, 1 or 2 completes the active challenge.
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
			// The chests are copied with ToList, and each LastCollect is set to the earliest
			// possible DateTime.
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
			// This cheat has no developer check and no transaction. The social component's answer
			// is passed straight to the callback.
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
			// Only a local field changes: there is no remote call, developer check or transaction.
			checkItemOverflow = check;
			return Task.CompletedTask;
		}

		/// <summary>
		/// A request that the server answers only after the delay (to try slow answers).
		/// </summary>
		public async Task DebugFakeRequest(int delayMs, CancellationToken ct)
		{
			{
				var request = this.RemoteRequest(nameof(DebugFakeRequest));
				if (request.ShouldInvoke)
				{
					await request.InvokeAsync(ct, delayMs);
					return;
				}
			}

			// When the call is not forwarded, the delay is simply awaited here. Cancelling ct ends
			// it early with a TaskCanceledException.
			await Task.Delay(delayMs, ct);
		}

		/// <summary>
		/// Developer's: the story starts over (no scenario played, the progression cheat off).
		/// </summary>
		public async Task DebugResetProgressionTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetProgressionTask");
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			await DebugChange(ct, () =>
			{
				// Clearing Scenarios drops all story progress for every scenario at once.
				Scenarios.Clear();
				DebugProgressionUnlocked = false;
			});
		}

		/// <summary>
		/// Developer's: a hero's level or stars changed, or the hero removed; any other action
		/// fills its experience for its star.
		/// </summary>
		public void Debug_HeroAction(int heroUniqueID, DebugHeroAction action, Action<bool> callback)
		{
			// The call returns at once and uses the level's cancellation token. The callback later
			// gets true only for Success.
			MoreAsync.FireAndForgetTask(DebugAnswer(DebugHeroActionRequest(World.LevelCancellationToken, heroUniqueID, action),
				response => callback?.Invoke(response.Status == UserInterfaceRequestResponse.RequestStatus.Success)));
		}

		public async Task<UserInterfaceRequestResponse> DebugHeroActionRequest(CancellationToken ct, int heroUniqueID, DebugHeroAction action)
		{
			var request = this.RemoteRequest("DebugHeroActionRequest");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, heroUniqueID, action);
			// An unknown hero fails before the developer check, with nothing posted.
			HeroDef hero = GetHero(heroUniqueID);
			if (hero == null)
				return new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			// saga is also true when gameDatabase or the hero data is missing, because null
			// differs from Saga.Normal.
			bool saga = gameDatabase?.GetHeroData(hero.HeroID)?.Saga != Saga.Normal;
			return await DebugChange(ct, () =>
			{
				switch (action)
				{
					case DebugHeroAction.Remove:
						// Remove returns early, so the XP recomputation and stat refresh below are
						// skipped.
						RemoveHero(hero);
						return;
					case DebugHeroAction.LevelUp:
						// For example, level 7 with MaxLevel 7 stays at 7, and level 3 becomes 4.
						hero.Level = Math.Min(hero.Level + 1, hero.MaxLevel);
						break;
					case DebugHeroAction.ResetLevel:
						hero.Level = 0;
						break;
					case DebugHeroAction.MaxLevel:
						hero.Level = hero.MaxLevel;
						break;
					case DebugHeroAction.StarUp:
						hero.Star = Math.Min(hero.Star + 1, HeroDef.MaxStar);
						break;
					case DebugHeroAction.StarUpAndLevelReset:
						hero.Star = Math.Min(hero.Star + 1, HeroDef.MaxStar);
						hero.Level = 0;
						break;
					case DebugHeroAction.StarDown:
						// The star is clamped at 0, then the level is clamped to MaxLevel read
						// after the star change.
						hero.Star = Math.Max(hero.Star - 1, 0);
						hero.Level = Math.Min(hero.Level, hero.MaxLevel);
						break;
					case DebugHeroAction.MaxStar:
						hero.Star = HeroDef.MaxStar;
						break;
					default:
						// Any other action keeps Star and Level and fills XP to the maximum for
						// the current star. Without metaComponent, XP is unchanged.
						hero.XP = metaComponent?.GetMaxXPForStar(hero.Star, saga) ?? hero.XP;
						hero.OnHeroDefChanged();
						gameDatabase.SetHeroStats(hero);
						return;
				}
				// Level and star changes recompute XP from the new star and level. With no
				// metaComponent the old XP is kept. Both paths then call OnHeroDefChanged and
				// SetHeroStats.
				hero.XP = metaComponent?.GetXPForLevel(hero.Star, hero.Level, saga) ?? hero.XP;
				hero.OnHeroDefChanged();
				gameDatabase.SetHeroStats(hero);
			});
		}

		/// <summary>
		/// Developer's: an outfit unlocked for an element without its price.
		/// </summary>
		public async Task<UserInterfaceRequestResponse> DebugAddOutfit(string outfitID, Element element)
		{
			var request = this.RemoteRequest("DebugAddOutfit");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(outfitID, element);
			// An outfit ID unknown to outfitDataComponent fails before any change, and so does a
			// missing component.
			if (outfitDataComponent?.GetOutfitData(outfitID) == null)
				return new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			// This request takes no token, so World.CancellationToken is used for the transaction.
			return await DebugChange(World.CancellationToken, () =>
			{
				// An existing entry is reused so the same outfit is never listed twice. Otherwise
				// a new one is appended.
				OutfitDef outfitDef = Outfits.FirstOrDefault(x => x.OutfitID == outfitID);
				if (outfitDef == null)
				{
					outfitDef = new OutfitDef { OutfitID = outfitID };
					Outfits.Add(outfitDef);
				}
				outfitDef.SetElement(element);
				outfitDef.AddToUnlocked();
			});
		}
	}
}
