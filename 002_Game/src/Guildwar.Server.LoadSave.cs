using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using System.Net;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        protected async Task PostGuildwarServerSaveTask(GuildwarInfo info)
        {
            if (!string.IsNullOrEmpty(info?.ClanId) && info?.Etag != null)
            {
                info.Version = 1;
                info.SavedDate = GetServerTime();
                info.ChangedBy = (string)FedId;
                if (string.IsNullOrEmpty(info.CreatedBy))
                    info.CreatedBy = (string)FedId;

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(info);
                info.IsNew = false;
                info.Etag = await GuildwarFederationSave(info.ClanId, json, info.Etag);

                info.PostLoad();
                var current_clan = (await World?.Clan?.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken))?.Clan?.Id;
                if (current_clan == info.ClanId)
                {
                    GuildwarInfoCache = info;
                    SetGuildwarInfoServer(info);
                }
            }
        }
#if GUILDWAR
        public async Task<GuildwarInfo> GetGuildwarInfoAsync(bool allow_fake, bool allow_cache)
        {
            if (allow_fake)
                return GetGuildwarInfo();
            var clan = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
            if (string.IsNullOrEmpty(clan?.Clan?.Id))
            {
                GuildwarInfoCache = null;
                return GetGuildwarInfo();
            }
            if (!allow_cache || GuildwarInfoCache == null || GuildwarInfoCache.ClanId != clan?.Clan?.Id)
            {
                GuildwarInfoCache = await RunGuildwarServerLoadTask(clan?.Clan?.Id, true);
            }
            return GuildwarInfoCache;
        }
#endif
        // loads lastest war and runs the load code below
        protected async Task<GuildwarInfo> RunGuildwarServerLoadTask(string clan_id, bool is_my_clan)
        {
            GuildwarInfo info = null;
            if (!string.IsNullOrEmpty(clan_id))
            {
                var workaround_tries = 2;
                for (; ; )
                {
                    try
                    {
                        info = await GuildwarFederationLoad(clan_id);
                        // server may return a null, I think this is a bug
                        if (is_my_clan && info != null && !info.IsNew)
                        {
                            GW_NotFoundClan = clan_id;
                        }
                        break;
                    }
                    catch (OnlineRequestFailedException exc)
                    {
                        // if we don't correctly detect that the clan has no record
                        // then members don't get new records for the current war
                        if (exc.Response?.StatusCode == HttpStatusCode.NotFound)
                        {
                            // for each tries give an extra chance before we leak the exception
                            if (workaround_tries-- <= 0)
                            {
                                // non-member requests are not allowed to create
                                if (!is_my_clan)
                                    throw;
                                // if the negative result is cached, it will kill a member's ability to create new entries
                                if (clan_id == GW_NotFoundClan && GameCrmComponent.UseGuildwarNotFoundWorkaround(this))
                                {
                                    throw;
                                }
                                // fake record to be saved, later we verify the user has permission
                                var clan = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
                                if (clan?.Clan?.Me?.GetRank() == ClanHierarchy.Member)
                                    throw;

                                // Asume we have read/write permission if we get to here
                                // because server make sure the clan id belong to this player
                                bool status = false;
                                try
                                {
                                    using (var showClanRequest = ClanApi.ShowClan(Session, clan_id))
                                    {
                                        var res = await Session.JsonRequest(showClanRequest, CancellationToken);
                                        var json = res.Token as Newtonsoft.Json.Linq.JObject;
                                        // verify that guildwar does not exist
                                        if (json != null && json["_guildwar"]?.IsNullOrEmpty() != false)
                                        {
                                            // verify that the member list exists before we say yes
                                            if (json["members"]?.IsNullOrEmpty() == false)
                                            {
                                                status = true;
                                            }
                                        }
                                    }
                                }
                                catch { } // ignore, this is just a should-be-ok-logic-check.
                                // we say yes if it was empty and the list did not fail
                                if (status == false)
                                {
                                    throw;
                                }

                                // fake the record to be new
                                info = new GuildwarInfo();
                                info.IsNew = true;

                                // submit the new record to the server
                                info.Etag = await GuildwarFederationSave(clan_id, Newtonsoft.Json.JsonConvert.SerializeObject(info), null);
                                break;
                            }
                        }
                        else
                            throw;
                    }
                }
            }
            if (info == null)
            {
                info = new GuildwarInfo();
                info.IsNew = true;
            }
            info.profile = this;
            info.ClanId = clan_id;
            if (info.MatchupInfo != null)
                info.MatchupInfo.info = info;
            info.PostLoad();
            return info;
        }


        protected async Task ProcessWarCoinClaimServer()
        {
            if(GW_WarTokenBank > 0)
            {
                GiveWarTokenServer(GW_WarTokenBank);
                GW_WarTokenBank = 0;

                await PostTransaction(World.CancellationToken);
            }
        }


        protected async Task<UserInterfaceRequestResponse> GW_ClaimWarTokenFromBankRequest()
        {
            var api = this.RemoteRequest("GW_ClaimWarTokenFromBankRequest");
            if (api.ShouldInvoke)
            {
                var resp = (UserInterfaceRequestResponse)await api.InvokeAsync();
                return resp;
            }
            else
            {
                var resp = new UserInterfaceRequestResponse();
                resp.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                try
                {
                    if (GW_WarTokenBank > 0)
                    {
                        GiveWarTokenServer(GW_WarTokenBank);
                        GW_WarTokenBank = 0;

                        await PostTransaction(World.CancellationToken);
                    }
                    resp.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
                catch (Exception)
                {

                }
                return resp;
            }
        }
    }




}
