/*
 * Settles a finished guild-war attack on the server. It checks the two round results, updates the
 * player's clan guild-war state and the opposing clan's defence state, posts leaderboard scores,
 * and for real missions also awards war tokens and raises a played event. Both mission methods
 * follow the same order: build an attack battle log, change the guild-war info inside a
 * server-task callback, and then, only while the war is still running, re-read the stored log,
 * build a defence log with GW_GetDefenseBattleLog and apply it to the opponent. The fake variant
 * runs inside RunServerTask for a given attacker id, and any exception makes a method return null
 * instead of a Failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Crm;
using Ixtarex.Engine.Cloud;
using Ixtarex.Engine.DataStore;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Messaging;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Display;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utils;

namespace Game
{
    public partial class PlayerProfileComponent
    {
    	/// <summary>
    	/// Expects exactly two booleans, where true means that attack round was won. Returns Failed
    	/// for bad input or a player with no clan, EventOver if no guild-war info came back,
    	/// Success otherwise, and null if anything throws.
    	/// </summary>
    	public async Task<MissionResult> EndGuildwarMissionAsync(List<bool> combatRoundResults, Dictionary<int, int> champDeadCount)
        {
            MissionResult result = new MissionResult() { StatusCode = MissionResult.Status.Failed };

            try
            {
                // Quick exits
                if (combatRoundResults == null || combatRoundResults.Count != 2)
                {
                    return result;
                }

                // For example, [true, false] gives 1 attack round won and 1 defend round won, and
                // [false, false] gives 0 and 2.
                int attackRoundsWon = combatRoundResults!.Count(x => x == true);
                int defendRoundsWon = combatRoundResults.Count - attackRoundsWon;

                GameClanComponent clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);

                // Quick exits
                if (clanComponent?.Clan == null)
                {
                    return result;
                }

                List<int> deadChampsList = GetDeadChampsIds(champDeadCount);
                // Built before the server task so the callback can record it as a won or lost
                // matchup.
                BattleLog attLog = GW_GetEndMissionBattleLog(GW_AttackerFedId, GW_DefenderFedId, deadChampsList, combatRoundResults);

                bool victory_triggered = false;
                bool war_over = false;
                GuildwarInfo info = null;
                // The callback sets the captured flags and info. A null info marks the war as over
                // and returns false with no change. The returned info then replaces the one
                // captured in the callback.
                info = await RunGuildwarServerTask(gwInfo =>
                {
                    info = gwInfo;
                    victory_triggered = attackRoundsWon > 0;
                    war_over = info == null || war_over;
                    if (war_over || info == null) return false;

                    if (victory_triggered)
                        info.SetWinMatchup(attLog);
                    else
                        info.SetLoseMatchup(attLog);

                    // Because victory_triggered equals attackRoundsWon > 0, this condition holds
                    // for every count, so UpdateAttackLogic runs whenever info exists.
                    if (victory_triggered || attackRoundsWon == 0)
                        info.UpdateAttackLogic();

                    return true;
                }, true, false);

                // EventOver is set here and kept until the end. Success is set only at the end,
                // after tokens, action points and the event.
                result.StatusCode = war_over ? MissionResult.Status.EventOver : result.StatusCode;
                if (!war_over && info != null)
                {
                    if (victory_triggered)
                    {
                        await PostLeaderboardGuildwarServer(info, GW_IsGhost);
                    }

                    // Dead champions are recorded only while the war continues.
                    GW_RecordDeadChampions(deadChampsList);

                    // Switches to the log stored in the current matchup for this attacker/defender
                    // pair. If none is found, the chat data below gets a null enemy name.
                    attLog = info?.MatchupInfo?.CurrentLog?.BattleLogs?.Find(x => x.AttFedId == GW_AttackerFedId && x.DefFedId == GW_DefenderFedId);
                    BattleLog defLog = await GW_GetDefenseBattleLog(GW_AttackerFedId, GW_DefenderFedId, attLog);

                    if (defLog != null)
                    {
                        // The opponent's record mirrors the attack result: an attacker victory is
                        // stored as a lost defence for the matchup clan, and a loss as a won
                        // defence.
                        GuildwarInfo info2 = await RunGuildwarOpponentServerTask(info.MatchupInfo?.MatchupClanId, oppInfo =>
                        {
                            if (victory_triggered)
                                oppInfo.SetLoseMatchupDef(defLog);
                            else
                                oppInfo.SetWinMatchupDef(defLog);

                            return true;
                        });

                        // On a victory, the opponent's leaderboard entry is posted only if its
                        // season is active. It uses the matchup clan fetched fresh and this clan's
                        // leaderboard id.
                        if (victory_triggered && info2 != null && info2.IsSeasonActive())
                        {
                            GetClanResult matchupClanResult = await clanComponent.GetClan(World.CancellationToken, info.MatchupInfo.MatchupClanId);

                            await PostLeaderboardGuildwarServer(info2, matchupClanResult.Clan, info.GetClanLeaderboardId(), false);
                        }
                    }

                    // The chat key follows the round count: 2 gives win, 1 gives draw, 0 gives
                    // loss.
                    result.ChatInfo = new ResponseChatInfo()
                    {
                        message = attackRoundsWon == 2 ? "guildwar.battle_end_win" : (attackRoundsWon == 1 ? "guildwar.battle_end_draw" : "guildwar.battle_end_loss"),
                        data = { $"playerName:{PlayerName}", $"enemyPlayerName:{attLog?.DefName}" }
                    };
                }

                // Give token before "war_over"
                int earnedTokens = 0;
                // Tokens are granted even when the war is over, but they are added to
                // GW_LastPlayedPts only while it runs. For example, with GW_MissionWarToken at 10
                // and both rounds won, 20 tokens are given.
                if (attackRoundsWon > 0)
                {
                    earnedTokens = GW_MissionWarToken * attackRoundsWon;
                    GiveWarTokenServer(earnedTokens);

                    if (!war_over)
                        GW_LastPlayedPts += earnedTokens;
                }

                if (defendRoundsWon > 0)
                {
                    // The defender gets the per-round bonus for each round the attacker lost. A
                    // failed send is swallowed so it cannot fail the mission.
                    int defendReward = defendRoundsWon * GW_GetMissionDefendBonusReward();

                    try
                    {
                        await SendDefWinTokens(new Credential(GW_DefenderFedId), defendReward);
                    }
                    catch {};
                }

                // Action Points
                UpdateActionPoints(PointActions.WinGuildWarRound, null, attackRoundsWon);

                // Mission length is measured from GW_MissionStartTime in UTC seconds and reported
                // with both loadouts' team ids.
                var elapsedSecs = (DateTime.UtcNow - GW_MissionStartTime).TotalSeconds;
                var myLoadout1 = GetLoadout(GuildwarRoundLoadoutParamName);
                var myLoadout2 = GetLoadout(GuildwarRoundLoadoutParamName2);
                // Indexing [0] and [1] is safe because the count was checked to be 2 above.
                var eventArg = new GuildwarPlayedEventArgs(
                                    (string)FedId,
                                    myLoadout1?.TeamIds, myLoadout2?.TeamIds,
                                    combatRoundResults[0], combatRoundResults[1],
                                    info?.ClanId, info?.MatchupInfo?.MatchupClanId, 
                                    elapsedSecs);
                GuildwarPlayedEvent?.Invoke(this, eventArg);
                
                // Keeps EventOver if the war ended, otherwise reports Success.
                result.StatusCode = war_over ? result.StatusCode : MissionResult.Status.Success;
                return result;
            }
            catch (Exception)
            {
                // Ignored
            }
            
            // Reached only after an exception, so callers must handle null separately from a
            // Failed result.
            return null;
        }

        /// <summary>
        /// Sends a FreeChat message with empty text to the target credential. The reward type and
        /// amount travel in the metadata dictionary, with the value as a string.
        /// </summary>
        public async Task SendDefWinTokens(Credential targetCredential, int value)
        {
            var messagingComponent = await World.Messaging.GetUserComponentAsync<Ixtarex.Engine.MessagingSessionComponent>(FedId, World.CancellationToken);

            await messagingComponent.GetTransport(MessagingTransportType.FreeChat).PostMessage(targetCredential, "", true, false, default(TimeSpan), null, false, false, new Dictionary<string, string>
            {
            	["type"] = InboxMessage.MessageType.GWDefenseReward.ToString(),
                ["value"] = value.ToString()
            }, World.CancellationToken);
        }
        
        /// <summary>
        /// Builds the defender-side battle log from the attacker's current loadouts and the
        /// defender's stored profile snapshot. It returns null when not running on the server, when
        /// the player has no clan, or on any exception.
        /// </summary>
        public async Task<BattleLog> GW_GetDefenseBattleLog(string attId, string defId, BattleLog attLog)
        {
            if (!this.IsServer())
                return null;

                try
                {
                    // Loads or creates this player's guild-war info to find the current matchup
                    // clan, which is treated as the defender's clan.
                    GuildwarInfo info = await GetGuildwarInfoServer(create: true, internalServerTask: true);
                    GameClanComponent clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
                    
                    // Quick exits
                    if (clanComponent?.Clan == null)
                        return null;

                    GetClanResult defClan = await clanComponent.GetClan(World.CancellationToken, info.MatchupInfo.MatchupClanId);

                    // Asks storage for only two profile fields, joined by a comma: the player name
                    // and the guild-war defence.
                    string defSnapshot = $"{ SnapshotExtentions.playerNameKey},{ GuildwarDefenseExtensions.gwDefKey}";
                    string output = await Session.GetService<StorageService>().GetBatchProfiles(defId, defSnapshot, World.CancellationToken);

                    // The response is a JSON array. Only its first entry is read, and an empty
                    // array leaves an empty name and a default defence.
                    List<JObject> outputList = JsonConvert.DeserializeObject<List<JObject>>(output);

                    string defName = "";
                    GuildwarDefense gwDef = new GuildwarDefense();

                    if (outputList.Count > 0)
                    {
                        defName = outputList[0].SelectToken(SnapshotExtentions.playerNameKey)?.ToObject<string>() ?? "";
                        gwDef = outputList[0].SelectToken(GuildwarDefenseExtensions.gwDefKey)?.ToObject<GuildwarDefense>() ?? new GuildwarDefense();
                    }

                    int attemptsDone = info.MatchupInfo.GetAttackCount(attId);

                    // Both dates use server time. DelayDate is pushed forward by the configured
                    // defeat-log delay in minutes.
                    BattleLog result = new BattleLog()
                    {
                        IsDef = false,
                        Date = GetServerTime(),
                        DelayDate = GetServerTime().AddMinutes(GameCrmComponent.GuildwarLogsDefeatDelay(this)),

                        AttFedId = attId,
                        DefFedId = defId,

                        AttName = PlayerName,
                        AttClan = World.Clan.GetUserComponent<GameClanComponent>(FedId)?.Clan?.Name ?? "",
                        AttAvtr = this.GetHeroRep().HeroID,

                        DefName = defName,
                        DefClan = defClan?.Clan?.Name ?? "",
                        DefClanTag = defClan?.Clan?.GetClanAlias() ?? "",
                        DefAvtr = defClan?.Clan?.Members?.Find(x => (string)x.FedId == defId)?.GetAvatar().Replace("heroPortraits/", "").Replace(".png", ""),

                        AttAtt1 = this.GetSimplifiedLoadoutHero(GuildwarRoundLoadoutParamName),
                        AttTrt1 = this.GetLoadout(GuildwarRoundLoadoutParamName)?.LeaderTraitIdx ?? 0,

                        AttAtt2 = this.GetSimplifiedLoadoutHero(GuildwarRoundLoadoutParamName2),
                        AttTrt2 = this.GetLoadout(GuildwarRoundLoadoutParamName2)?.LeaderTraitIdx ?? 0,

                        DefDef1 = gwDef.HeroesDefenseList,
                        DefTrt1 = gwDef.LeaderTraitIdxDefense,
                        
                        DefDef2 = gwDef.HeroesDefenseList2,
                        DefTrt2 = gwDef.LeaderTraitIdxDefense2
                    };

                    return result;
                } catch (Exception e) { }

                return null;
        }

        /// <summary>
        /// Runs the same settlement as EndGuildwarMissionAsync inside RunServerTask, but for the
        /// given attacker id against oppFedId. It gives no tokens, records no dead champions,
        /// updates no action points and raises no event.
        /// </summary>
        public async Task<MissionResult> EndFakeGuildWarMissionAsync(List<bool> combatRoundResults, string oppFedId, string fakeAttackerFedId)
        {
            return await RunServerTask(async (component, instance) =>
            {
                MissionResult result = new MissionResult()
                {
                    StatusCode = MissionResult.Status.Failed
                };

                try
                {
                    // Quick exits
                    if (combatRoundResults == null || combatRoundResults.Count != 2)
                    {
                        return result;
                    }

                    int attackRoundsWon = combatRoundResults.Count(x => x == true);

                    GameClanComponent clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);

                    // Quick exits
                    if (clanComponent?.Clan == null)
                    {
                        return result;
                    }

                    // An empty dead-champion list is passed, so the log carries no dead champions.
                    BattleLog log = GW_GetEndMissionBattleLog(fakeAttackerFedId, oppFedId, new List<int>(), combatRoundResults);

                    bool victory_triggered = false;
                    bool war_over = false;
                    GuildwarInfo info = null;
                    // Same callback logic as the real mission, applied to the fake attacker's
                    // guild-war info with score increment on and the already fetched clan
                    // component.
                    info = await RunGuildwarServerTaskFake(fakeAttackerFedId, gwInfo =>
                    {
                        info = gwInfo;
                        victory_triggered = attackRoundsWon > 0;
                        war_over = info == null || war_over;
                        if (war_over || info == null) return false;

                        if (victory_triggered)
                            info.SetWinMatchup(log);
                        else
                            info.SetLoseMatchup(log);

                        if (victory_triggered || attackRoundsWon == 0)
                            info.UpdateAttackLogic();

                        return true;
                    }, shouldIncrementScore: true, clanComponent: clanComponent);

                    result.StatusCode = war_over ? MissionResult.Status.EventOver : result.StatusCode;
                    if (!war_over && info != null)
                    {
                        if (victory_triggered)
                        {
                            await PostLeaderboardGuildwarServer(info, GW_IsGhost);
                        }

                        // Re-reads the stored log for the fake attacker and opponent pair, as the
                        // real mission does.
                        log = info?.MatchupInfo?.CurrentLog?.BattleLogs?.Find(x => x.AttFedId == fakeAttackerFedId && x.DefFedId == oppFedId);
                        BattleLog defLog = await GW_GetDefenseBattleLog(fakeAttackerFedId, oppFedId, log);

                        if (defLog != null)
                        {
                            GuildwarInfo info2 = await RunGuildwarOpponentServerTaskFake(oppFedId, info.MatchupInfo?.MatchupClanId, oppInfo =>
                            {
                                if (victory_triggered)
                                    oppInfo.SetLoseMatchupDef(defLog);
                                else
                                    oppInfo.SetWinMatchupDef(defLog);

                                return true;
                            });

                            if (victory_triggered && info2 != null && info2.IsSeasonActive())
                            {
                                GetClanResult matchupClanResult = await clanComponent.GetClan(World.CancellationToken, info.MatchupInfo.MatchupClanId);

                                // The fake leaderboard post is tied to the fake attacker id and
                                // uses this clan's leaderboard id for the opponent's clan.
                                await PostLeaderboardGuildwarServerFake(fakeAttackerFedId, info2, matchupClanResult.Clan, info.GetClanLeaderboardId());
                            }
                        }
                    }

                    result.StatusCode = war_over ? result.StatusCode : MissionResult.Status.Success;
                    return result;
                }
                catch (Exception)
                {
                    // Ignored
                }

                // Returned only after an exception inside the server task, so the caller sees null
                // rather than Failed.
                return null;
            });
        }
    }
}
