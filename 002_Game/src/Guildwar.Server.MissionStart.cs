/*
 * Starts a two-round guild war attack for the player. The client entry stores both round loadouts,
 * prepares the level and calls the remotable request. That request either forwards the call or,
 * where it is handled locally, runs the server routine, attaches the defender's clan bonus and
 * posts the transaction. The server routine fills the shared GW_ attacker, defender and matchup
 * fields that the request then reads. It also validates both teams and the opponent's defense,
 * records the mission in the guild war state and spends energy. On success the client keeps the
 * opponent spawn data and clan bonuses and switches to the returned level.
 */
using Game.Tracking;
using Ixtarex.Collections.Extensions;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Morpheme;
using static Ixtarex.OnlinePlatform.Clan;
using Ixtarex.OnlinePlatform.Friend;
using Ixtarex.OnlinePlatform.Messageboard;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game {
    public partial class PlayerProfileComponent : MainProfileComponent {
        /// <summary>
        /// A result is returned in every case: any exception is swallowed and a missing result
        /// becomes Error, so callers test SubStatus rather than catching. Hero lending and champion
        /// event rounds are cleared first so they do not carry into this mission.
        /// </summary>
        public async Task<StartGuildWarMissionResult> StartGuildWarMission(List<int> round1CurrentTeamUniqueIDs, int round1LeaderTraitIdx, List<int> round2CurrentTeamUniqueIDs, int round2LeaderTraitIdx, CancellationToken ct, string oppFedId, MissionRedirection redirection) {
            StartGuildWarMissionResult result = null;
            try {
                SelectedHeroLending = null;
                var levelDescriptor = new LevelDescriptor() { LevelType = LevelType.GuildWar, Scenario = "1", Mission = "1", Difficulty = Difficulty.Normal };

                // The loadouts are stored locally under the same Round0 and Round1 names the
                // server routine writes, and the server gets the team lists again through the
                // args.
                SetLoadout(MakeLoadoutName(levelDescriptor.LevelType, levelDescriptor.Scenario, levelDescriptor.Mission, "Round0"), round1CurrentTeamUniqueIDs, string.Empty, round1LeaderTraitIdx);
                SetLoadout(MakeLoadoutName(levelDescriptor.LevelType, levelDescriptor.Scenario, levelDescriptor.Mission, "Round1"), round2CurrentTeamUniqueIDs, string.Empty, round2LeaderTraitIdx);
                ChampionEventCompletedRounds = null;
                // PlayLevel takes the descriptor by ref, so the LevelDesc sent in the args carries
                // whatever it sets; the request later copies its LevelPath into LevelToLoad.
                World.GetGlobalComponent<MissionComponent>().PlayLevel(ref levelDescriptor);
                result = await StartGuildWarMissionRequest(ct, new StartGuildWarMissionArgs { LevelDesc = levelDescriptor, CurrentTeamUniqueIDs = round1CurrentTeamUniqueIDs, OpponentFedId = oppFedId, LeaderTraitIdx = round1LeaderTraitIdx, Redirection = redirection, CurrentTeamUniqueIDsRound2 = round2CurrentTeamUniqueIDs, LeaderTraitIdxRound2 = round2LeaderTraitIdx });

                if (result != null && result.SubStatus == GuildWarMissionStatus.Success) {
                    GuildWarOpponentSpawnInfoList = result.SpawnInfos;
                    GuildWarOpponentDefenseGuardianSkills = result.DefenseGuardianSkills;

                    // Both bonuses are reset before filling. The attacker keeps an empty bonus
                    // when no clan component is found for FedId, and the opponent's bonus carries
                    // only the stats list from the result.
                    _currentClanBonus = new ClanBonus();
                    _selectedArenaOpponentClanBonus = new ClanBonus();

                    var attClan = World.Clan.GetUserComponent<GameClanComponent>(FedId);
                    if (attClan != null)
                        _currentClanBonus = attClan.ClanBonus;

                    _selectedArenaOpponentClanBonus.StatsList = result.ClanBonus;
                    (World.Synchronization as GameSynchronizationComponent).ClientSwitchLevel(result.LevelToLoad);
                }
            } catch (Exception) {
            }
            if (result == null) {
                result = new StartGuildWarMissionResult { SubStatus = GuildWarMissionStatus.Error };
            }
            return result;
        }

        [Optimize(0)]
        private async Task<StartGuildWarMissionResult> ServerSideStartGuildWarMission(CancellationToken ct, StartGuildWarMissionArgs args) {
            var result = new StartGuildWarMissionResult();
            try {
                GW_AttackerFedId = (string)FedId;
                GW_DefenderFedId = args.OpponentFedId;
                GuildwarInfo g = await GetGuildwarInfoServer(true, true);
                // Missing IDs or an attack on oneself clear the guild war info and matchup. In dev
                // builds the routine goes on with no war state, so the steps guarded by g != null
                // are skipped: team rejection, SetLoadout and StartMission.
                if (string.IsNullOrEmpty(GW_AttackerFedId) || string.IsNullOrEmpty(GW_DefenderFedId) || GW_DefenderFedId == (string)FedId) {
                    g = null;
                    GW_MissionMatchupId = 0;
                    GW_MissionWarToken = 3;
                    if (!World.IsDev()) {
                        result.SubStatus = GuildWarMissionStatus.Error;
                        return result;
                    }
                } else {
                    result.SubStatus = await ServerSideCanAttackGuildwar(g, GW_AttackerFedId, GW_DefenderFedId);
                    if (result.SubStatus != GuildWarMissionStatus.Success) {
                        return result;
                    }
                }

                var levelType = LevelType.GuildWar;
                var scenario = "1";
                var mission = "1";
                var difficulty = Difficulty.Normal;

                var opponentLoadout = await GetGuildWarOpponentLoadout(ct, GW_DefenderFedId);
                ct.ThrowIfCancellationRequested();
                if (opponentLoadout.SubStatus == StartMissionStatus.FailedToRetreiveOpponent) {
                    result.SubStatus = GuildWarMissionStatus.OppNotInClan;
                    return result;
                }

                result.ArenaOpponentName = opponentLoadout.OpponentName;
                result.SpawnInfos = new List<LoadoutHeroCollection> { opponentLoadout.Round1SpawnInfos, opponentLoadout.Round2SpawnInfos };
                result.DefenseGuardianSkills = opponentLoadout.DefenseGuardiansSkills;
                // Each opponent round needs at least one champion, the opponent name must be set
                // and every defense guardian skill must pass IsValidDefenseGuardianSkill; any miss
                // gives InvalidTeam.
                if (result.SpawnInfos[0] == null || result.SpawnInfos[0].Champions.Count <= 0
                    || result.SpawnInfos[1] == null || result.SpawnInfos[1].Champions.Count <= 0
                    || string.IsNullOrEmpty(result.ArenaOpponentName)
                    || !result.DefenseGuardianSkills.All(IsValidDefenseGuardianSkill)) {
                    result.SubStatus = GuildWarMissionStatus.InvalidTeam;
                    return result;
                }

                var missionComponent = World.GetGlobalComponent<MissionComponent>();
                var levelData = missionComponent.GetLevelData(levelType, scenario, mission);
                var difficultyData = levelData?.Difficulties.FirstOrDefault(diff => diff.Level == difficulty);

                // A missing difficulty sets InvalidMission but does not return; the Success check
                // below then skips the rest.
                if (difficultyData == null) {
                    result.SubStatus = GuildWarMissionStatus.InvalidMission;
                } else if (!CheckLoadout(args.CurrentTeamUniqueIDs) || !CheckLoadout(args.CurrentTeamUniqueIDsRound2)
                    || new HashSet<int>(args.CurrentTeamUniqueIDs.Concat(args.CurrentTeamUniqueIDsRound2)).Count != args.CurrentTeamUniqueIDs.Count + args.CurrentTeamUniqueIDsRound2.Count) {
                    // The hash set catches a hero used in both rounds or twice in one. With
                    // [1,2,3] and [3,4,5] the set holds 5 entries against 6 IDs, so the team is
                    // rejected, though only when guild war info exists.
                    if (g != null) {
                        result.SubStatus = GuildWarMissionStatus.InvalidTeam;
                    }
                }

                if (result.SubStatus == GuildWarMissionStatus.Success) {
                    // Energy is only checked here and spent after the mission is recorded in the
                    // war state, so a failure in that step leaves energy untouched.
                    if (difficultyData != null && !HasEnoughEnergy(difficultyData.EnergyId, difficultyData.EnergyQty)) {
                        result.SubStatus = GuildWarMissionStatus.NotEnoughEnergy;
                        return result;
                    }

                    if (g != null) {
                        SetLoadout(MakeLoadoutName(levelType, scenario, mission, "Round0"), args.CurrentTeamUniqueIDs, string.Empty, args.LeaderTraitIdx);
                        SetLoadout(MakeLoadoutName(levelType, scenario, mission, "Round1"), args.CurrentTeamUniqueIDsRound2, string.Empty, args.LeaderTraitIdxRound2);
                        var is_disqualified = false;
                        // The lambda runs against the guild war info. For a disqualified matchup
                        // it returns false without calling StartMission, and the captured flag
                        // lets the check below tell Disqualified from Failed.
                        g = await RunGuildwarServerTask(async lambda_info => {
                            if (lambda_info.IsDisqualified()) {
                                is_disqualified = true;
                                return false;
                            }
                            lambda_info.StartMission(GW_AttackerFedId, GW_DefenderFedId, await GW_GetStartMissionBattleLogs(GW_AttackerFedId, GW_DefenderFedId));
                            return true;
                        }, true, false);

                        // Success is judged from the returned state. The current matchup log must
                        // hold a battle log matching this mission; otherwise the result is
                        // Disqualified if the lambda saw disqualification, else Failed.
                        if (g == null || !g.MatchupInfo.CurrentLog.BattleLogs.Exists(IsCurrentMissionBattleLog)) {
                            result.SubStatus = is_disqualified ? GuildWarMissionStatus.Disqualified : GuildWarMissionStatus.Failed;
                            return result;
                        }
                        // Points for the last played matchup reset to zero when a new matchup is
                        // played, for example moving from matchup 12 to 13.
                        if (GW_LastPlayedId != g.MatchupInfo.MatchupId) {
                            GW_LastPlayedId = g.MatchupInfo.MatchupId;
                            GW_LastPlayedPts = 0;
                        }
                    }

                    if (!SpendEnergy(difficultyData.EnergyId, difficultyData.EnergyQty, SpendAction.PLAY, levelType, mission, scenario)) {
                        result.SubStatus = GuildWarMissionStatus.NotEnoughEnergy;
                        return result;
                    }

                    // LastDifficulty is keyed by level type name, then by scenario; the inner map
                    // is created the first time it is needed.
                    if (!LastDifficulty.ContainsKey(levelType.ToString())) {
                        LastDifficulty.Add(levelType.ToString(), new Dictionary<string, Difficulty>());
                    }
                    LastDifficulty[levelType.ToString()][scenario] = difficulty;

                    // Clan contribution is updated without awaiting, so the mission start does not
                    // wait on it.
                    MoreAsync.FireAndForgetTask(UpdateClanContribution(difficultyData.EnergyId, difficultyData.EnergyQty));

                    // The recorded team joins both rounds' IDs with round one first, and
                    // OnStartMission listeners receive this state.
                    PreMissionState = new MissionState() {
                        LevelType = LevelType.GuildWar,
                        Scenario = scenario,
                        Mission = mission,
                        Difficulty = difficulty,
                        CurrentTeam = args.CurrentTeamUniqueIDs.Concat(args.CurrentTeamUniqueIDsRound2).ToList(),
                        PlayerLevel = GetPlayerLevel(),
                        PlayerXp = xp
                    };
                    OnStartMission?.Invoke(this, PreMissionState);
                }
            } catch (Exception) {
                result.SubStatus = GuildWarMissionStatus.InvalidMission;
            }
            return result;
        }

        [Remote(4000)]
        internal async Task<StartGuildWarMissionResult> StartGuildWarMissionRequest(CancellationToken ct, StartGuildWarMissionArgs args) {
            // When MakeRemote says the call should be forwarded, the args go to the remote side
            // and its result is returned as is. The rest runs only where the call is handled
            // locally.
            var remote = MakeRemote(ct);
            if (remote.ShouldInvoke) {
                return (StartGuildWarMissionResult)await remote.InvokeAsync(ct, args);
            }

            var result = new StartGuildWarMissionResult();
            // Fake requests are refused outside dev. In dev they run, but never get a LevelToLoad.
            if (args.IsFake && !World.IsDev()) {
                result.SubStatus = GuildWarMissionStatus.Error;
                return result;
            }
            // Only a server, or a client on PetaVariant, runs the server routine; other clients
            // get Offline.
            if (!World.IsServer() && GameApplication.Instance.PlatformId != PlatformId.PetaVariant) {
                result.SubStatus = GuildWarMissionStatus.Offline;
            } else {
                result = await ServerSideStartGuildWarMission(ct, args);
                ct.ThrowIfCancellationRequested();
                // The clan bonus is fetched for every outcome, failures included, using the
                // defender ID the routine just stored.
                result.ClanBonus = await GetClanBonus(ct, GW_DefenderFedId);
                if (result.SubStatus == GuildWarMissionStatus.Success) {
                    // The transaction is posted and the start time stamped only on success.
                    await PostTransaction(ct);
                    if (!args.IsFake)
                        result.LevelToLoad = args.LevelDesc.LevelPath;
                    GW_MissionStartTime = DateTime.UtcNow;
                }
            }

            return result;
        }
    }
}
