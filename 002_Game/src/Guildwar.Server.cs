/*
 * Handles server-side guild war work for a player's profile: loading and saving a clan's
 * "_guildwar" field through the federation clan API, deciding whether a clan is disqualified from
 * the active season, and sending translated push notifications to clan members. A load returns a
 * GuildwarInfo that carries the ETag of the read. Passing that ETag back to the save turns the
 * write into an If-Match conditional request, so callers load, change and then save. The
 * disqualification check reloads the clan before it decides, and it removes the clan from that
 * season's leaderboard.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Net.Http;
using System.Net.Http.Headers;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        public async Task<GuildwarInfo> GuildwarFederationLoad(string clan_id)
        {
            using (FedRequestMessage request = ClanApi.GetClanField(this.Session, clan_id, "_guildwar"))
            {
                var response = await this.Session.JsonRequest(request, World.CancellationToken);
                // Only a JSON object token is converted. A null response, a missing field or a
                // non-object value gives null, and that is replaced by an empty GuildwarInfo
                // flagged IsNew.
                GuildwarInfo info = (response?.Token as JObject)?.ToObject<GuildwarInfo>();
                if (info == null)
                {
                    info = new GuildwarInfo(); info.IsNew = true;
                }
                // The ETag is set on new infos too, and it is null when there was no response.
                info.Etag = response?.Etag;
                return info;
            }
        }

        public async Task<EntityTagHeaderValue> GuildwarFederationSave(string clan_id, string data, EntityTagHeaderValue etag = null)
        {
            using (FedRequestMessage request = ClanApi.SetClanField(this.Session, clan_id, "_guildwar", data))
            {
                // With no ETag the write is unconditional. With one, under HTTP If-Match rules,
                // the write succeeds only if the stored field still has that version.
                if (etag != null)
                {
                    request.Headers.IfMatch.Add(etag);
                }
                var result = await this.Session.Federation.SendRequest(request, CancellationToken);
                // The returned ETag identifies the saved version and can be passed to the next
                // save. It is null if there is no result or header.
                return result?.Headers?.ETag;
            }
        }

        public async Task<bool> GW_CheckLocalGuildwarDisq(GuildwarInfo gw_info, string removed_fedid = null)
        {
            World world = this.World;

            GameClanComponent clanInfo = await world.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, world.CancellationToken);

            // The cache is cleared before GetClan so the disqualification check sees current
            // membership, not a cached member list.
            clanInfo.ResetClanCache();
            await clanInfo.GetClan( world.CancellationToken, clanInfo.Clan.Id );

            if(gw_info.GW_CanBeDisqualified( clanInfo.Clan, removed_fedid ))
            {
                // The disqualification is recorded against the active season index and stamped
                // with the current server time.
                gw_info.DisqualifiedSeasonId = gw_info.ActiveIndex;
                gw_info.DisqualifiedTime = GetServerTime();

                // Only a matchup that is still running, with an end date after now, is flagged
                // Dsq. Finished matchup logs are left as they are.
                if(gw_info?.MatchupInfo?.CurrentLog != null && gw_info.MatchupInfo.CurrentLog.EndDate > GetServerTime())
                {
                    gw_info.MatchupInfo.CurrentLog.Dsq = true;
                }

                // The leaderboard id is derived from the guild war event id for the same active
                // index, so only that season's entry is removed.
                await DeleteLeaderboardGuildwarServer( clanInfo.Clan.Id, this.CreateLeaderboardId( this.CreateClanEventId( EventType.Guildwar, gw_info.ActiveIndex ) ) );
                return true;
            }
            return false;
        }

        public async Task<bool> GW_SendClanNotification(Clan clan, ResponseChatInfo message)
        {
            World world = this.World;
            // On a non-server world this returns false and nothing is sent.
            if(!world.IsServer()) return false;

            try
            {
                // All member FedIds are joined with commas so that one batch request fetches the
                // three listed profile fields for everyone.
                string fedids = string.Join<Credential>(",", clan.Members.Select(x => x.FedId).ToArray());
                string fields = string.Format("{0},{1},{2}", "available_transports", "language", "_dhc.snapshot.FedId");

                string response = await Session.GetService<StorageService>().GetBatchProfiles(fedids, fields, world.CancellationToken);
                List<JObject> profiles = JsonConvert.DeserializeObject<List<JObject>>(response);

                List<GW_RemoteNotificationData> notifications = new List<GW_RemoteNotificationData>();
                foreach(JObject profile in profiles)
                {
                    // A missing language falls back to "en". A missing FedId becomes empty and
                    // that profile is dropped further down.
                    var notification = new GW_RemoteNotificationData()
                    {
                        FedId = profile.SelectToken( "_dhc.snapshot.FedId" )?.ToObject<string>() ?? string.Empty,
                        Language = profile.SelectToken( "language" )?.ToObject<string>() ?? "en",
                        Transports = profile.SelectToken( "available_transports" )?.ToObject<List<string>>() ?? new List<string>()
                    };

                    // These flags force GCM, APNS or FCM onto every member's transport list. Each
                    // is added only when absent, so the list has no duplicates.
                    if(GameCrmComponent.GuildwarPNTryGCMAlways( this ))
                    {
                        notification.Transports.AddIf( !notification.Transports.Contains( MessagingTransportType.GCM.ToString() ), MessagingTransportType.GCM.ToString() );
                    }
                    if(GameCrmComponent.GuildwarPNTryAPNSAlways( this ))
                    {
                        notification.Transports.AddIf( !notification.Transports.Contains( MessagingTransportType.APNS.ToString() ), MessagingTransportType.APNS.ToString() );
                    }
                    if(GameCrmComponent.GuildwarPNTryFCMAlways( this ))
                    {
                        notification.Transports.AddIf( !notification.Transports.Contains( MessagingTransportType.FCM.ToString() ), MessagingTransportType.FCM.ToString() );
                    }

                    if(!string.IsNullOrEmpty( notification.FedId ))
                    {
                        notifications.Add( notification );
                    }
                }

                MessagingSessionComponent messaging = await world.Messaging.GetUserComponentAsync<MessagingSessionComponent>(this.FedId, world.CancellationToken);

                foreach(var notification in notifications)
                {
                    string text = GW_GetTranslatedString( message, notification.Language );

                    // In all-transports mode each listed push transport is posted to directly.
                    // Other or unparsable transport names are skipped, and a failure on one
                    // transport does not stop the rest. Otherwise GW_PNAnyPostMessage picks the
                    // delivery.
                    if(GameCrmComponent.GuildwarPNUseAllTransports( this ) && notification.Transports.Count > 0)
                    {
                        foreach(string transport in notification.Transports)
                        {
                            MessagingTransportType type;
                            if(!Enum.TryParse( transport, out type ) || (type != MessagingTransportType.GCM && type != MessagingTransportType.APNS && type != MessagingTransportType.FCM))
                            {
                                continue;
                            }

                            try
                            {
                                await messaging.GetTransport( type ).PostMessage( (Credential)notification.FedId, text, false, false, default(TimeSpan), null, false, false, null, world.CancellationToken );
                            }
                            catch(Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        await GW_PNAnyPostMessage( (Credential)notification.FedId, text, world.CancellationToken );
                    }
                }
            }
            catch(Exception)
            {
            }
            // This returns true even when the batch lookup or sending threw, because the outer
            // catch swallows every exception.
            return true;
        }
    }
}
