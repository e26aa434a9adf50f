/*
 * Server-side follow-ups run after the base component accepts a join request or an invitation. On
 * an accepted request, the clan leaderboard score is changed and a join chat notification is sent.
 * The new member's colon-separated status line is then parsed into rank, score, level and optional
 * league custom fields. Once those fields are saved, the member's score is passed on to the clan
 * score update. An accepted invitation replaces the cache, fetches the clan, posts a wall
 * notification without waiting, and informs the player's profile. DelayedLogin requests an access
 * token at most once per ten minutes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Timers;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Entity;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.PlayerProfile;
using Ixtarex.Engine.Resource.Core;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Component = Ixtarex.Engine.Component;
using static Game.GameComponent<Game.GameWorld>.GameTrace;
using Ixtarex.Sequences;
using System.Threading.Tasks;


namespace Game
{
    public partial class GameClanComponent : ClanComponent, IFastAccess
    {
        public enum ClanChatMemberEvent
        {
            guild_joined,
            guild_kicked_chat,
            guild_left,
            guild_join_request
        }

        async Task<ClanRequestResult> AcceptRequestsRequestServer(System.Threading.CancellationToken ct, string requestId)
        {
            var result = await base.AcceptRequestsRequestServer(ct, requestId);

            // A failed result, or one without a requester, is returned unchanged with no
            // follow-up.
            if (result.Result == ClanOperationResult.Success && result.Request?.Requester != null)
            {
                await ChangeClanLeaderboardScore(ct, FedId, Clan.Id, true);
                // Checked after the leaderboard await, so a cancelled token stops before any
                // member update begins.
                ct.ThrowIfCancellationRequested();
                var member = Clan.GetMember((Credential)result.Request.Requester.FedId);
                if (member != null)
                {
                    this.SendChatNotificationServer(result.Result, "clan.ClanMemberJoined", member, null, null, null);
                    // A status line such as "1200:15:a:b:3" gives score 1200, level 15 and league
                    // 3. At least four parts are needed, parts two and three are unused here, and
                    // non-numeric parts make int.Parse throw.
                    var otherClanMember = member.StatusLine.Split(':');
                    if (otherClanMember != null && otherClanMember.Length > 3)
                    {
                        CustomProperties CustomProps = new CustomProperties();
                        var score = int.Parse(otherClanMember[0], CultureInfo.InvariantCulture);
                        // A member who joins through an accepted request is always given Member
                        // rank.
                        CustomProps.AddOrReplace(RANK_PROPNAME, ClanHierarchy.Member.ToString());
                        CustomProps.AddOrReplace(SCORE_PROPNAME, score);
                        CustomProps.AddOrReplace(LEVEL_PROPNAME, int.Parse(otherClanMember[1], CultureInfo.InvariantCulture));
                        if (otherClanMember.Length > 4)
                            CustomProps.AddOrReplace(LEAGUE_PROPNAME, int.Parse(otherClanMember[4], CultureInfo.InvariantCulture));

                        var updateMemberResult = await UpdateMemberCustomFieldsServer(ct, member, CustomProps, ClanNotifictionType.Engine);

                        if (updateMemberResult == ClanOperationResult.Success)
                        {
                            // Runs only after the member's fields were saved; the score update's
                            // result is not used.
                            var updateClanResult = await UpdateClanScoreServer(ct, score);
                        }
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }

            return result;
        }

        async Task<ClanRequestResult> AcceptPendingInvitationRequestServer(System.Threading.CancellationToken ct, string requestId)
        {
            var result = await base.AcceptPendingInvitationRequestServer(ct, requestId);

            if (result.Result == ClanOperationResult.Success)
            {
                Cache = new ClanCache(ClanCacheExpiration);
                // Uses World.CancellationToken rather than ct, so cancelling this request does not
                // stop the fetch.
                await GetClan(World.CancellationToken, result.Request.Clan.Id);
                // Not awaited: the method returns without waiting for the wall notification or
                // seeing its errors.
                MoreAsync.FireAndForgetTask(SendWallNotificationServer(ct, Clan));
                var playerProfile = World.GetProfileComponent(FedId);
                playerProfile?.GW_PlayerJoinedClanServer(Clan);
                if (playerProfile != null)
                    await playerProfile.InitGuildwarGameMode();
            }

            return result;
        }

        private async Task DelayedLogin()
        {
            try
            {
                // Runs only for the local player who has a clan, and only if more than ten minutes
                // have passed since lastClientLoginTime. The time is recorded before the token
                // request, so a failing request is not retried within that window.
                if (BelongsToLocalPlayer && HasClan && DateTime.Now - lastClientLoginTime > TimeSpan.FromMinutes(10))
                {
                    lastClientLoginTime = DateTime.Now;
                    // The token is not used. If Authentication or Session is null, awaiting the
                    // null task throws, and the empty catch swallows that along with any other
                    // error.
                    var ent = await World.Authentication?.Session?.GetAccessToken(Enumerable.Repeat("auth", 1));
                }
            }
            catch (Exception )
            {

            }
        }
    }
}
