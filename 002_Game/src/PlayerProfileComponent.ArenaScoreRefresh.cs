/*
 * Reads the player's arena score from profile storage and, on the server, joins the player to the
 * arena group. RefreshArenaScore works on the current session, or on one opened with the super
 * credential when forUser is given. Only for the own player does it auto-post the score once per
 * arena event index, add a story, and on a Forbidden reply clear IsArenaScoreSet and call
 * SetArenaScoreIfNotSetAszyncOnPrepareSystem. JoinAreanGroup takes the first clan found under the
 * arena group name and tries to join it up to twice. After a Conflict reply it leaves that clan
 * before the next try.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;
using System.Linq;
using System.Net;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {

        public async Task<int> RefreshArenaScore(CancellationToken ct, string forUser = null)
        {
            // Returned as is only if an exception comes before parsing. If the text does not
            // parse, TryParse sets score to 0 and that is returned.
            int score = 1000;
            try
            {
                Session session = Session;
                if (!string.IsNullOrEmpty(forUser))
                {
                    // With forUser set, the score is only read and returned; the posting, story
                    // and Forbidden handling below are skipped.
                    session = await World.OnlinePlatform.Federation.OpenSessionForUser(World.Authentication.SuperCredential, World.Authentication.SuperPassword, forUser, "default", null, ProfileManagerComponent.GetScopeList(), ct);
                }

                // The read uses World.CancellationToken, so ct is only honoured by the check right
                // after it.
                string scoreText = await session.GetService<StorageService>().GetProfileField("_dhc.ArenaDefense.ArenaScore", "storage_ro storage_restricted", Credential.Me, World.CancellationToken);
                ct.ThrowIfCancellationRequested();
                if (int.TryParse(scoreText, out score) && string.IsNullOrEmpty(forUser))
                {
                    try
                    {
                        int scoreEventValue = GetCurrentEventIndex(EventType.Arena);
                        if (GameCrmComponent.ArenaNewSeasonAutoPost(this))
                        {
                            // ArenaAutoPostSeason holds the event index of the last auto-post. For
                            // example, stored 5 and current 6 posts once, then stores 6. If the
                            // post throws, the index is not stored, so the next refresh tries
                            // again.
                            if (ArenaAutoPostSeason != scoreEventValue)
                            {
                                if (IsCurrentEventAvailable(EventType.Arena))
                                {
                                    await PostLeaderboardArena(ct, score, -1, false);
                                    ArenaAutoPostSeason = scoreEventValue;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Runs even when the auto-post block failed, since that block swallows its
                    // exceptions.
                    AddArenaStory(score, fxFirst: false);
                }
            }
            catch (OnlineRequestFailedException ex)
            {
                // A Forbidden reply for the own player is treated as the score not yet being set.
                if (ex.Response?.StatusCode == HttpStatusCode.Forbidden && string.IsNullOrEmpty(forUser))
                {
                    try
                    {
                        IsArenaScoreSet = false;
                        await SetArenaScoreIfNotSetAszyncOnPrepareSystem(ct);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return score;
        }

        public async Task JoinAreanGroup(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            // The cheap local checks come first, so the awaited server event check only runs when
            // they pass.
            if (World.IsServer() && !IsInArenaGroup && IsArenaUnlock() && await IsCurrentEventAvailableServer(ct, EventType.Arena))
            {
                ct.ThrowIfCancellationRequested();
                ClanService ClanService = Session.GetService<ClanService>();
                List<Clan> list = await ClanService.SearchClan(GetArenaGroupName(), 100, 0, random: false, ct: World.CancellationToken);
                ct.ThrowIfCancellationRequested();
                if (list.Count > 0)
                {
                    string groupId = list.First().Id;
                    // With i starting at 2, at most two join attempts are made.
                    int i = 2;
                    bool joined = false;
                    for (; i > 0 && !joined; i--)
                    {
                        try
                        {
                            System.Net.Http.HttpResponseMessage joinResponse = await ClanService.JoinClan(World.CancellationToken, groupId);
                            ct.ThrowIfCancellationRequested();
                            // Any status other than OK leaves joined false, so the loop tries
                            // again if an attempt remains.
                            if (joinResponse != null && joinResponse.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                IsInArenaGroup = true;
                                joined = true;
                            }
                        }
                        catch (OnlineRequestFailedException ex)
                        {
                            // After a Conflict the clan is left, and the next iteration rejoins. A
                            // Conflict on the last attempt ends the loop without joining.
                            if (ex.Response?.StatusCode == System.Net.HttpStatusCode.Conflict)
                            {
                                try
                                {
                                    await ClanService.LeaveClan(groupId, World.CancellationToken);
                                    ct.ThrowIfCancellationRequested();
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
