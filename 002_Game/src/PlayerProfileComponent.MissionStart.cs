/*
 * Validates and starts a mission for the player profile, with a client-side entry point and a
 * server-side checker. StartLevel runs on the client: it checks the level, difficulty, lending and
 * team size, saves the loadout, records the current clan bonus, and then sends StartMissionArgs
 * through StartMissionRequest. The public ServerSideStartMission takes those args, runs the full
 * rule check through its private overloads, and then posts the transaction. When the start
 * succeeds, PreMissionState is filled in and OnStartMission fires. The two clan bonus fields are
 * written by StartLevel and read through the lazy getters at the end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// Clan bonus of the player's own clan, captured in StartLevel before the start request is
        /// sent; GetCurrentClanBonus returns an empty one if it was never set.
        /// </summary>
        private ClanBonus _currentClanBonus;
        /// <summary>
        /// Holds the stats list that the start result returns in ClanBonus, which the server fills
        /// through GetClanBonus for the selected friend.
        /// </summary>
        private ClanBonus _selectedFriendClanBonus;

        public async Task<StartMissionResult> ServerSideStartMission(CancellationToken ct, StartMissionArgs args)
        {
            var result = new StartMissionResult();

            // Fake starts are allowed only for developer profiles; anyone else gets Error before
            // any other check runs.
            if (args.IsFake && !IsDeveloper)
            {
                result.SubStatus = StartMissionStatus.Error;
                return result;
            }

            // The rule check runs only on the server or on the Windows platform; every other
            // client gets Offline back and nothing is posted.
            if (SceneExtentions.IsServer(World) || GameApplication.Instance.PlatformId == PlatformId.Windows)
            {
                result = await ServerSideStartMission(args.LevelDesc, args.CurrentTeamUniqueIDs, args.selectedFriend,
                                                            args.LeaderTraitIdx, args.Redirection, args.UseSpeedStone,
                                                            args.IsAutoReplay);

                // The clan bonus is looked up before the status is checked, so a failed result
                // still carries it back to the caller.
                result.ClanBonus = await GetClanBonus(ct, args.selectedFriend);

                if (result.SubStatus != StartMissionStatus.Success)
                    return result;

                // Echoes back the tutorial step the client sent, so StartLevel can apply it once
                // the start succeeds.
                result.TutorialStep = args.TutorialStep;

                // The transaction is posted only for a successful start, after PreMissionState and
                // the loadout have been set by the overload.
                await PostTransaction(ct, true);
                // A speed-stone run or a fake start leaves LevelToLoad unset, so the client is not
                // sent into the level scene for it.
                if (!args.IsFake && !args.UseSpeedStone)
                    result.LevelToLoad = args.LevelDesc.LevelPath;

                return result;
            }
            else
            {
                result.SubStatus = StartMissionStatus.Offline;
                return result;
            }

        }

        /// <summary>
        /// Convenience overload that packs the loose level fields into a LevelDescriptor and
        /// forwards every other argument unchanged.
        /// </summary>
        async Task<StartMissionResult> ServerSideStartMission(LevelType levelType, string scenario, string mission,
                                                               Difficulty difficulty,
                                                               List<int> loadout,
                                                               string selectedFriend = null,
                                                               int leaderTraitIdx = -1,
                                                               MissionRedirection redirection = default,
                                                               bool useSpeedStone = false,
                                                               bool isAutoReplay = false)
        {
            return await ServerSideStartMission(new LevelDescriptor()
            {
                LevelType = levelType,
                Scenario = scenario,
                Mission = mission,
                Difficulty = difficulty
            }
                , loadout, selectedFriend, leaderTraitIdx, redirection, useSpeedStone, isAutoReplay);
        }

        /// <summary>
        /// Runs every start rule in sequence and writes the outcome to result.SubStatus. Later
        /// checks overwrite earlier ones, so when several rules fail, the last failing check in
        /// code order is what the caller sees. Side effects such as the loadout, the last
        /// difficulty, the loot roll, PreMissionState and the event happen only when the status is
        /// still Success after the energy and currency checks.
        /// </summary>
        async Task<StartMissionResult> ServerSideStartMission(LevelDescriptor levelDesc,
                                                               List<int> loadout,
                                                               string selectedFriend = null,
                                                               int leaderTraitIdx = -1,
                                                               MissionRedirection redirection = default,
                                                               bool useSpeedStone = false,
                                                               bool isAutoReplay = false)
        {
            StartMissionResult result = new StartMissionResult();

            var missionComponent = World.GetGlobalComponent<MissionComponent>();
            var levelData = missionComponent.GetLevelData(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission);
            // diffData is null when the level is unknown or has no entry for the requested
            // difficulty; the later null checks depend on this.
            var diffData = levelData != null ? levelData.Difficulties.FirstOrDefault((x) => x.Level == levelDesc.Difficulty) : null;

            if (loadout == null || loadout.Count == 0)
            {
                if (loadout == null)
                    loadout = new List<int>();
            }

            // The first failing rule in this chain wins. The unlock check is skipped when
            // DebugProgressionUnlocked is set.
            if (diffData == null)
            {
                result.SubStatus = StartMissionStatus.InvalidMission;
            }
            else if (!DebugProgressionUnlocked && !IsMissionUnlocked(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission, levelDesc.Difficulty))
            {
                // Needed when the server and the client are not synchronized
                result.SubStatus = StartMissionStatus.StillLocked;
            }
            else if (IsMissionInCooldown(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission, levelDesc.Difficulty))
            {
                // Cooldown is checked per level type, scenario, mission and difficulty, the same
                // key used for the unlock check.
                result.SubStatus = StartMissionStatus.InCooldown;
            }
            else if (loadout.Where(LoadoutTeamOnly).Distinct().ToList().Count != loadout.Count(LoadoutTeamOnly))
            {
                // Duplicate check over the entries that LoadoutTeamOnly accepts. For example, [5,
                // 5, 7] gives 2 distinct values against 3 entries, so the start is rejected as
                // InvalidTeam.
                result.SubStatus = StartMissionStatus.InvalidTeam;
            }
            else if (loadout.Where(LoadoutTeamOnly).Any(x => !Heroes.Any(h => h.Instance == x)))
            {
                // Every team entry must match the Instance of a hero the player owns.
                result.SubStatus = StartMissionStatus.InvalidTeam;
            }
            else
            {
                if (levelDesc.LevelType == LevelType.Dungeon)
                {
                    // For dungeons, Scenario is parsed as an integer and must be in today's active
                    // list; int.Parse throws if Scenario is not numeric.
                    List<int> levelsAvailable = World.GetGlobalComponent<MissionComponent>().GetTodayActiveDungeonScenario(this);
                    // Developer can switch dungeon type from settings menu
                    if (!IsDeveloper && !levelsAvailable.Exists(lvl => lvl == int.Parse(levelDesc.Scenario)))
                    {
                        result.SubStatus = StartMissionStatus.InvalidMission;
                    }
                }
                else if (levelDesc.LevelType == LevelType.ChampionEvent)
                {
                    List<int> levelsAvailable = World.GetGlobalComponent<MissionComponent>().GetTodayActiveChampionEventScenario(this);
                    // Same daily-availability rule as dungeons, but using the champion event
                    // schedule.
                    if (!IsDeveloper && !levelsAvailable.Exists(lvl => lvl == int.Parse(levelDesc.Scenario)))
                    {
                        result.SubStatus = StartMissionStatus.InvalidMission;
                    }
                }
                else if (!levelData.IsRepeatable && IsMissionCompleted(levelDesc))
                {
                    // Non-repeatable levels can be started only until they have been completed
                    // once.
                    result.SubStatus = StartMissionStatus.AlreadyCompleted;
                }
            }

            // Speed-stone runs and auto replays need a level that is already completed and of type
            // Mission or Dungeon. These checks run even when an earlier check has already failed,
            // and they overwrite that status.
            if (useSpeedStone || isAutoReplay)
            {
                if (!IsMissionCompleted(levelDesc))
                {
                    result.SubStatus = StartMissionStatus.SSLevelNotCompleted;
                }
                if (levelDesc.LevelType != LevelType.Mission && levelDesc.LevelType != LevelType.Dungeon)
                {
                    result.SubStatus = StartMissionStatus.SSInvalidMissionType;
                }
            }

            // A lent champion is rejected if it was already used or if this level type does not
            // allow lending. The capacity check below runs only when the lending check passes.
            if (!string.IsNullOrEmpty(selectedFriend) && (IsChampionUsed(selectedFriend) || !CanHaveChampionLending(levelDesc.LevelType)))
            {
                result.SubStatus = StartMissionStatus.InvalidChampionLending;
            }
            else if (diffData != null && loadout.Count > diffData.Capacity && !useSpeedStone)
            {
                // The team may not exceed the difficulty's Capacity; speed-stone runs skip this
                // limit.
                result.SubStatus = StartMissionStatus.InvalidTeam;
            }

            // The inventory limits apply only when CheckForItemOverflow is true, and only to
            // Dungeon and Mission levels. The hero limit is checked before the gear limit.
            if (CheckForItemOverflow())
            {
                if (levelDesc.LevelType == LevelType.Dungeon || levelDesc.LevelType == LevelType.Mission)
                {
                    if (Heroes.Count >= MaxHeroes)
                    {
                        result.SubStatus = StartMissionStatus.HeroInventoryFull;
                    }
                    else if (UnequippedGearCount >= MaxGear)
                    {
                        result.SubStatus = StartMissionStatus.GearInventoryFull;
                    }
                }
            }

            // Energy and currency are checked only when every earlier rule has passed, so diffData
            // is known to be non-null here.
            if (result.SubStatus == StartMissionStatus.Success)
            {
                if (!HasEnoughEnergy(diffData.EnergyId, diffData.EnergyQty))
                {
                    result.SubStatus = StartMissionStatus.NotEnoughEnergy;
                }
                else
                {
                    // A speed-stone run needs SpeedStonesQty stones, and an auto replay needs one
                    // speed shard. If both flags are set, only the stone check applies.
                    if (useSpeedStone && !HasEnoughCurrency(Currency.Type.SpeedStone.ToString(), diffData.SpeedStonesQty))
                    {
                        result.SubStatus = StartMissionStatus.SSNoStones;
                    }
                    else if (isAutoReplay && !HasEnoughCurrency(Currency.Type.SpeedShard.ToString(), 1))
                    {
                        result.SubStatus = StartMissionStatus.SSNoShards;
                    }
                    else
                    {
                        // An empty loadout is filled with the first owned hero. If the player owns
                        // no heroes, a default hero is added first so that First() has something
                        // to return.
                        if (loadout.Count == 0)
                        {
                            // NOTE: This should never be true
                            // Most probably we arrived here due to first server handshaking issue and the default team was never set
                            if (Heroes.Count == 0)
                                AddHero("bee_nature", 2);

                            loadout.Add(Heroes.First().Instance);
                        }

                        try
                        {
                            // The loadout is saved under a name built from level type, scenario
                            // and mission. Any exception from SetLoadout is discarded and the
                            // start goes on.
                            SetLoadout(MakeLoadoutName(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission), loadout, selectedFriend, leaderTraitIdx);
                        }
                        catch (Exception)
                        {
                        }

                        if (!string.IsNullOrEmpty(selectedFriend))
                        {
                            SelectLendedChampion(selectedFriend);
                        }

                        // LastDifficulty is a two-level map: level type name, then scenario. The
                        // inner map is created the first time a level type is seen.
                        if (!LastDifficulty.ContainsKey(levelDesc.LevelType.ToString()))
                        {
                            LastDifficulty.Add(levelDesc.LevelType.ToString(), new Dictionary<string, Difficulty>());
                        }

                        if (levelDesc.LevelType == LevelType.Tower)
                        {
                            // Tower levels all share a single "Tower" key instead of one entry per
                            // scenario.
                            LastDifficulty[levelDesc.LevelType.ToString()]["Tower"] = levelDesc.Difficulty;
                        }
                        else
                        {
                            LastDifficulty[levelDesc.LevelType.ToString()][levelDesc.Scenario] = levelDesc.Difficulty;
                        }

                        // These defaults stay in PreMissionState for every level type other than
                        // Dungeon and ChampionEvent.
                        string dungeonSEMId = "";
                        int dungeonSEMVersion = -1;

                        if (levelDesc.LevelType == LevelType.Dungeon)
                        {
                            // levelData is cast to the data type that matches its level type, to
                            // get the dungeon name used for the SEM id and revision lookups.
                            string dungeonName = (levelData as DungeonData).DungeonName;
                            dungeonSEMId = missionComponent.GetDungeonSEMId(dungeonName);
                            dungeonSEMVersion = missionComponent.GetDungeonSEMRevision(dungeonName);
                        }

                        else if (levelDesc.LevelType == LevelType.ChampionEvent)
                        {
                            string dungeonName = (levelData as ChampionEventData).DungeonName;
                            dungeonSEMId = missionComponent.GetChampionEventSEMId(dungeonName);
                            dungeonSEMVersion = missionComponent.GetChampionEventSEMRevision(dungeonName);
                        }

                        RandomLootType randomLootType = RandomLootType.None;
                        // Random loot is rolled only when the difficulty names a loot table. The
                        // table is loaded lazily through GetRandomLootData, and the roll is
                        // skipped if it is still missing afterwards.
                        if (!string.IsNullOrEmpty(diffData.RandomLootDataTable))
                        {
                            if (diffData.RandomLootData == null)
                                diffData.GetRandomLootData(missionComponent);

                            if (diffData.RandomLootData != null)
                            {
                                // Developers can force a loot type. If the forced value has both
                                // the Goblin and Chest flags, both are cleared and one of them is
                                // picked with a coin flip, so the result never carries both.
                                if (IsDeveloper && DebugRandomLootType != RandomLootType.None)
                                {
                                    randomLootType = DebugRandomLootType;
                                    if (randomLootType.HasFlag(RandomLootType.Goblin | RandomLootType.Chest))
                                    {
                                        randomLootType &= ~(RandomLootType.Goblin | RandomLootType.Chest);
                                        randomLootType |= GachaRandom.NonDeterministic.NextBool ? RandomLootType.Goblin : RandomLootType.Chest;
                                    }
                                }
                                else
                                {
                                    // The goblin and chest probabilities are cumulative bands on
                                    // one roll. With goblin 0.2 and chest 0.3: a roll of 0.15
                                    // gives Goblin; a roll of 0.35 becomes 0.15 after the
                                    // subtraction and gives Chest; a roll above 0.5 gives no loot.
                                    float rnd = GachaRandom.NonDeterministic.NextFloat;
                                    if (rnd <= diffData.RandomLootData.ProbabilityToSpawnGoblin)
                                    {
                                        randomLootType = RandomLootType.Goblin;
                                        rnd = GachaRandom.NonDeterministic.NextFloat;
                                        // A second, fresh roll picks the drop with the same band
                                        // method. With potion 0.1 and gems 0.25: a roll of 0.05
                                        // gives Potion, and a roll of 0.3 gives 0.2 after the
                                        // subtraction, so Gems.
                                        if (rnd <= diffData.RandomLootData.ProbabilityToDropPotionOnGoblinDeath)
                                        {
                                            randomLootType |= RandomLootType.Potion;
                                        }
                                        else if (rnd - diffData.RandomLootData.ProbabilityToDropPotionOnGoblinDeath <= diffData.RandomLootData.ProbabilityToDropGemsOnGoblinDeath)
                                        {
                                            randomLootType |= RandomLootType.Gems;
                                        }
                                    }
                                    else
                                    {
                                        rnd -= diffData.RandomLootData.ProbabilityToSpawnGoblin;
                                        if (rnd <= diffData.RandomLootData.ProbabilityToSpawnChest)
                                        {
                                            randomLootType = RandomLootType.Chest;
                                            rnd = GachaRandom.NonDeterministic.NextFloat;
                                            // The chest drop roll works like the goblin one but
                                            // uses the chest-open probabilities.
                                            if (rnd <= diffData.RandomLootData.ProbabilityToDropPotionOnChestOpen)
                                            {
                                                randomLootType |= RandomLootType.Potion;
                                            }
                                            else if (rnd - diffData.RandomLootData.ProbabilityToDropPotionOnChestOpen <= diffData.RandomLootData.ProbabilityToDropGemsOnChestOpen)
                                            {
                                                randomLootType |= RandomLootType.Gems;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The clan contribution update is not awaited, so the start does not wait
                        // for it and does not see whether it failed.
                        UpdateClanContribution(diffData.EnergyId, diffData.EnergyQty).FireAndForgetTask();
                        // PreMissionState captures the player level and xp before the mission,
                        // together with the team and loot roll, so that later code can compare the
                        // state after the mission with it.
                        PreMissionState = new MissionState()
                        {
                            LevelType = levelDesc.LevelType,
                            Scenario = levelDesc.Scenario,
                            Mission = levelDesc.Mission,
                            Difficulty = levelDesc.Difficulty,
                            CurrentTeam = loadout,
                            PlayerLevel = GetPlayerLevel(),
                            PlayerXp = xp,
                            Redirection = redirection,
                            SEMId = dungeonSEMId,
                            SEMVersion = dungeonSEMVersion,
                            RandomLootType = randomLootType
                        };

                        // Listeners are notified only when the start succeeds, after
                        // PreMissionState has been set.
                        OnStartMission?.Invoke(this, PreMissionState);
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Client entry point. It validates locally, saves the loadout, sends the start request and
        /// then switches level on success. The callback receives the result before the level
        /// switch. If an exception is thrown before the request is sent, the callback receives
        /// Error instead.
        /// </summary>
        public async Task StartLevel(CancellationToken ct, Difficulty difficulty, string selectedFriend, Action<StartMissionResult> callback,
                                LevelType levelType, string scenario, string mission,
                                List<int> currentTeamUniqueIDs,
                                bool useSpeedStone = false,
                                int leaderTraitIdx = -1,
                                MissionRedirection redirection = default,
                                bool isFake = false,
                                bool isAutoReplay = false)
        {
            // Set just before the request is awaited. From then on, an exception no longer
            // produces the Error callback.
            bool callbackAsSent = false;

            try
            {
                StartMissionResult result = new StartMissionResult();

                // Clears any earlier lending selection so that a start without a friend does not
                // keep a previous champion.
                SelectedHeroLending = null;

                if (!string.IsNullOrEmpty(selectedFriend))
                {
                    // The lending data is fetched with the world's token, so ct is checked
                    // separately afterwards and cancels the start by throwing into the catch
                    // below.
                    await GetChampionLendingTask(World.CancellationToken, selectedFriend);

                    ct.ThrowIfCancellationRequested();
                }

                var missionComponent = World.GetGlobalComponent<MissionComponent>();
                var levelData = missionComponent.GetLevelData(levelType, scenario, mission);
                var diffData = levelData?.Difficulties.FirstOrDefault((x) => x.Level == difficulty);

                // Local checks mirror part of the server rules. The first failure in this chain
                // decides the status, and the request is not sent.
                if (diffData == null)
                {
                    result.SubStatus = StartMissionStatus.InvalidMission;
                }
                else if (!string.IsNullOrEmpty(selectedFriend) && !IsChampionLendingLoaded(selectedFriend))
                {
                    result.SubStatus = StartMissionStatus.InvalidChampionLending;
                }
                else if (!string.IsNullOrEmpty(selectedFriend) && (IsChampionUsed(selectedFriend) || !CanHaveChampionLending(levelType)))
                {
                    result.SubStatus = StartMissionStatus.InvalidChampionLending;
                }
                else if (currentTeamUniqueIDs.Count > diffData.Capacity && !useSpeedStone)
                {
                    result.SubStatus = StartMissionStatus.InvalidTeam;
                }

                // This is still needed in case the client is not synchronized with the server
                if (result.SubStatus == StartMissionStatus.Success)
                {
                    LevelDescriptor levelDesc = new LevelDescriptor();
                    levelDesc.LevelType = levelType;
                    levelDesc.Scenario = scenario;
                    levelDesc.Mission = mission;
                    levelDesc.Difficulty = difficulty;

                    // Unlike the server path, an exception from SetLoadout is not swallowed here;
                    // it ends the start through the catch.
                    SetLoadout(MakeLoadoutName(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission), currentTeamUniqueIDs, selectedFriend, leaderTraitIdx);

                    // levelDesc is passed by ref, so whatever PlayLevel leaves in it is what is
                    // sent in the request.
                    missionComponent.PlayLevel(ref levelDesc);

                    // The tutorial step is sent with the request and comes back in
                    // result.TutorialStep, which is applied after a successful start.
                    string tutorialStep = World.GetGlobalComponent<TutorialComponent>().GetNextIdIfAP();

                    // NOTE: We need get the bonus before we post transactions because the spawner changes the number of units upon transaction
                    _currentClanBonus = new ClanBonus();
                    _selectedFriendClanBonus = new ClanBonus();
                    // The own clan bonus is read from the clan component if it exists; otherwise
                    // the empty ClanBonus created just above is kept.
                    var clanComponent = World.Clan.GetUserComponent<GameClanComponent>(FedId);
                    if (clanComponent != null)
                    {
                        _currentClanBonus = clanComponent.ClanBonus;
                    }

                    callbackAsSent = true;
                    result = await StartMissionRequest(ct, new StartMissionArgs
                    {
                        LevelDesc = levelDesc,
                        CurrentTeamUniqueIDs = currentTeamUniqueIDs,
                        selectedFriend = selectedFriend,
                        LeaderTraitIdx = leaderTraitIdx,
                        Redirection = redirection,
                        IsFake = isFake,
                        UseSpeedStone = useSpeedStone,
                        IsAutoReplay = isAutoReplay,
                        TutorialStep = tutorialStep
                    });

                    // On a non-null result, the friend bonus takes the stats list the server
                    // returned.
                    if (result != null)
                    {
                        _selectedFriendClanBonus.StatsList = result.ClanBonus;
                    }
                }


                // The callback runs before tracking and the level switch, whatever the status.
                callback?.Invoke(result);

                if (result.SubStatus == StartMissionStatus.Success)
                {
                    // On success, the tutorial step is applied, the connectivity attempt is
                    // tracked, and the client is switched to LevelToLoad.
                    World.GetGlobalComponent<TutorialComponent>().EnsureMissionStepIsSetHack(result.TutorialStep);
                    TrackingManager.TrackOnlineConnectivity(ConnectivityType.Mission, ConnectivityStatus.Attempt);
                    ((GameSynchronizationComponent)World.Synchronization).ClientSwitchLevel(result.LevelToLoad);
                }
                else
                {
                    // Failures are tracked with the status name as the reason.
                    TrackingManager.TrackOnlineConnectivity(ConnectivityType.Mission, ConnectivityStatus.Failure, result.SubStatus.ToString());
                }

                result = null;
            }
            catch (Exception)
            {
                // Only exceptions raised before the request was sent produce this Error callback,
                // so the callback is not invoked twice.
                if (!callbackAsSent)
                    callback?.Invoke(new StartMissionResult()
                    {
                        SubStatus = StartMissionStatus.Error
                    });
            }
        }

        /// <summary>
        /// Rejects an unknown mission or difficulty locally with InvalidMission; otherwise it sends
        /// the claim request. The transaction is posted whatever status the claim returns.
        /// </summary>
        async Task<ClaimScenarioMissionResult> ClaimScenarioMission(CancellationToken ct,
                                                                    Difficulty diff, string scenario, string mission)
        {
            var missionComponent = World.GetGlobalComponent<MissionComponent>();
            var levelData = missionComponent.GetLevelData(LevelType.Mission, scenario, mission);
            var diffData = levelData?.Difficulties.FirstOrDefault((x) => x.Level == diff);

            if (diffData == null)
            {
                return new ClaimScenarioMissionResult()
                {
                    SubStatus = ClaimScenarioMissionStatus.InvalidMission
                };
            }

            var result = await ClaimScenarioMissionRequest(ct, new ClaimMissionArgs
            {
                Scenario = scenario,
                Mission = mission,
                Difficulty = diff,
                IsAutoReplay = false
            });

            await PostTransaction(ct, true);
            return result;
        }

        /// <summary>
        /// Lazy getter that creates an empty bonus on first access, so callers never receive null.
        /// </summary>
        public ClanBonus GetCurrentClanBonus()
        {
            if(_currentClanBonus == null)
            {
                _currentClanBonus = new ClanBonus();
            }
            return _currentClanBonus;
        }

        /// <summary>
        /// Same lazy creation as the own clan bonus, for the bonus that the last start returned for
        /// the selected friend.
        /// </summary>
        public ClanBonus GetSelectedFriendClanBonus()
        {
            if (_selectedFriendClanBonus == null)
            {
                _selectedFriendClanBonus = new ClanBonus();
            }
            return _selectedFriendClanBonus;
        }
    }
}
