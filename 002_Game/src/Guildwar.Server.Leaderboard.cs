/*
 * Guild war code on the player profile component covers dev-only cheat requests and server-side
 * leaderboard upkeep. The cheats fake a combat result, grant energy or reset the clan's guild war
 * field. The helpers post or delete the clan's entry on a guild war leaderboard. Each request
 * method first asks RemoteRequest whether to forward the call. If so, it returns the forwarded
 * result; otherwise it runs locally, gated by World.IsDev(), and turns any exception into null or
 * false. The reset path reads the leaderboard id before clearing the field, so the old entry can
 * then be deleted.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using GLLive;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        bool Guildwar_UseRematch { get { return true; } }

        //NOTE: called by client RPC:
        async System.Threading.Tasks.Task<MissionResult> FakeGuildwarCombatRequest(List<bool> combatRoundResults, string oppFedId, string fakeAttackerFedId = null)
        {
            // When ShouldInvoke is set, the arguments are forwarded in declaration order and the
            // cast result is returned; the code below runs only where the call is not forwarded.
            var remoteRequest = this.RemoteRequest("FakeGuildwarCombatRequest");
            if (remoteRequest.ShouldInvoke)
                return (MissionResult)await remoteRequest.InvokeAsync(new object[] { combatRoundResults, oppFedId, fakeAttackerFedId });

            try
            {
                var CheatDefender = World.IsDev();

                if (CheatDefender)
                {
                    // With no fake attacker given, the caller's own formatted credential is used,
                    // so the combat is recorded as this player attacking oppFedId.
                    this.GW_AttackerFedId = string.IsNullOrEmpty(fakeAttackerFedId)
                                                ? this.FedId.FormattedCredential
                                                : fakeAttackerFedId;

                    this.GW_DefenderFedId = oppFedId;

                    // Both ids are stored on the component before the end-of-mission task runs; a
                    // null result aborts the fake combat with null.
                    var info = await this.RunGuildwarServerTask(EndGuildwarMissionServerTask, true, false);
                    if (info == null)
                        return null;

                    // An empty map is passed, so the faked combat carries no sequence conditions.
                    var sequence_conditions = new Dictionary<int, int>();
                    var result = await this.EndGuildwarMission(combatRoundResults, sequence_conditions);
                    return result;
                }
                else
                {
                    // Outside a dev world the request does nothing and the caller gets null, the
                    // same as on any exception.
                    return null;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        //NOTE: unsecure: cheat to give energy when no missions
        async System.Threading.Tasks.Task<bool> GW_GiveEnergyCheatRequest(int energy_count)
        {
            var remoteRequest = this.RemoteRequest("GW_GiveEnergyCheatRequest");
            if (remoteRequest.ShouldInvoke)
                return (bool)await remoteRequest.InvokeAsync(new object[] { energy_count });

            try
            {
                if (World.IsDev())
                {
                    // The lambda still returns true when it receives null info, because ?. only
                    // skips the energy increment.
                    var info = await this.RunGuildwarServerTask(async lambda_info =>
                    {
                        lambda_info?.IncEnergy(energy_count, false);
                        return true;
                    }, true, false);

                    // Success means the task produced a result, not that energy actually changed.
                    return info != null;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        async System.Threading.Tasks.Task EndGuildwarMission_Server(GuildwarInfo info, bool is_ghost = false)
        {
            // The post runs only on the server with info present; if the clan lookup yields null,
            // clan?.Clan passes null and the post becomes a no-op.
            if (World.Ts_IsServer() && info != null)
            {
                var clan = await World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, World.CancellationToken);
                await PostLeaderboardGuildwarServer(info, clan?.Clan, null, is_ghost);
            }
        }

        async System.Threading.Tasks.Task PostLeaderboardGuildwarServer(GuildwarInfo info, Ixtarex.OnlinePlatform.Clan clan, string leaderboardId = null, bool is_ghost = false)
        {
            if (World.Ts_IsServer() && info != null && clan != null)
            {
                var customProperties = GameClanComponent.GetClanLeaderboardCustomProperties(clan, false);
                customProperties.Add("_lastMatches", info.LastMatchmakingDate);
                // With no active defense log or no end date, DateTime.MinValue is stored.
                customProperties.Add("_endMatch", (info.ActiveDefenseLog?.EndDate).GetValueOrDefault(DateTime.MinValue));
                customProperties.Add("_nbMatch", info.DefenseCount);
                customProperties.Add("_ver", info.Version);
                if (is_ghost)
                    customProperties.Add("_ghost", "1");
                if (this.World.IsDev())
                    customProperties.Add("_dev_version", "v1");

                var leaderboardService = this.Session.GetService<LeaderboardService>();
                // An explicit leaderboardId takes precedence over the id derived from info.
                var leaderboard = leaderboardService.GetLeaderboard(leaderboardId ?? info.GetClanLeaderboardId(), Leaderboard.LeaderboardSort.Descending);

                // At most two attempts. A Forbidden failure decrements 2 to 1 and retries; a
                // second failure decrements to 0 and rethrows. Any other error rethrows at once.
                int retriesLeft = 2;
                while (true)
                {
                    try
                    {
                        // The clan id is the entry key and ELO is the score; replacement is
                        // requested only when the new score is higher.
                        await leaderboard.PostArbitraryScore(clan.Id, info.ELO, clan.Name, customProperties, replaceWhen: Leaderboard.ReplaceWhen.Higher);
                        break;
                    }
                    catch (OnlineRequestFailedException exception)
                    {
                        if (--retriesLeft > 0 &&
                            exception != null &&
                            exception.Response?.StatusCode == HttpStatusCode.Forbidden)
                        {
                            continue;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
        }

        async System.Threading.Tasks.Task DeleteLeaderboardGuildwarServer(string clan_id, string leaderboardId = null)
        {
            // Unlike posting, there is no fallback to an id from info, so a missing leaderboardId
            // deletes nothing.
            if (string.IsNullOrEmpty(clan_id) || string.IsNullOrEmpty(leaderboardId))
                return;

            if (World.Ts_IsServer())
            {
                var leaderboardService = this.Session.GetService<LeaderboardService>();
                var leaderboard = leaderboardService.GetLeaderboard(leaderboardId, Leaderboard.LeaderboardSort.Descending);

                try
                {
                    await leaderboard.DeleteArbitraryEntry(clan_id);
                }
                //NOTE: not found is not an error
                catch (OnlineRequestFailedException exception)
                {
                    // A missing entry counts as already deleted; every other failure propagates.
                    if (exception?.Response?.StatusCode != HttpStatusCode.NotFound)
                        throw;
                }
            }
        }

        async System.Threading.Tasks.Task<bool> ResetGuildwarField_CHEAT()
        {
            try
            {
                var remoteRequest = this.RemoteRequest("ResetGuildwarField_CHEAT");
                if (remoteRequest.ShouldInvoke)
                    return (bool)await remoteRequest.InvokeAsync(new object[0]);

                if (!World.IsDev())
                    return false;

                var clan = await World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, World.CancellationToken);
                // The reset only happens for a user whose clan has a non-empty id.
                if (!string.IsNullOrEmpty(clan.Clan.Id))
                {
                    // The request sets _guildwar to an empty JSON object but is only sent further
                    // down.
                    using (var request = Ixtarex.OnlinePlatform.ClanApi.SetClanField(this.Session, clan.Clan.Id, "_guildwar", "{}"))
                    {
                        // The info is read before the field is cleared, so the leaderboard id
                        // comes from the state being removed.
                        var info = await this.GetGuildwarInfoServer(true, true);
                        var leaderboardId = info?.GetClanLeaderboardId();

                        await this.Session.JsonRequest(request, CancellationToken);
                        // The cache is dropped after the write so later reads fetch the cleared
                        // field.
                        this.GuildwarInfoCache = null;

                        await this.DeleteLeaderboardGuildwarServer(clan.Clan.Id, leaderboardId);
                    }
                }
            }
            catch (Exception)
            {
            }
            // True is returned even when the reset was skipped or threw; false comes only from a
            // non-dev world.
            return true;
        }
    }
}
