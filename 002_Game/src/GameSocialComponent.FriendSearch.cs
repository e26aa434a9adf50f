/*
 * Runs friend searches and location updates against the storage service. The alias search sends an
 * "alias" matcher request with the lowercased alias as a profile override and keeps only filled
 * entries. If that first pass does not give exactly one filled entry and the search qualifies, it
 * retries by resolving the alias to a credential and fetching batch profiles. The near-me search
 * builds entries from each result's snapshot and adds the arena score, event ranks and last login.
 * The location update either forwards to a remote invocation or writes the location profile field
 * itself.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.OnlinePlatform;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public partial class GameSocialComponent : SocialRequestComponent, IFastAccess
    {
        /// <summary>
        /// Yields a list only when exactly one filled entry remains after either pass; zero or
        /// several matches end in null, so callers get a single unambiguous friend or nothing.
        /// </summary>
        public async Task<List<ExtraSocialData>> GetFriendsByAliasMatcher(
            CancellationToken ct, string alias, int limit = 10)
        {
            // Lowercased once so the matcher override and the credential lookup both receive the
            // same string; a null alias stays null here.
            alias = alias?.ToLower();
            var friendList = await this.GetFriendsByMatcher(
                ct,
                "alias", // matcher
                limit, // limit
                new Dictionary<string, string>
                {
                    {
                        "_dhc.snapshot.Alias", alias // profile_override
                    }
                }); // profile_override

            ct.ThrowIfCancellationRequested();
            // Counted before unfilled entries are removed, so the fallback test sees the raw
            // result size; with limit 10 and ten returned entries of which three are filled,
            // length is 10 and the fallback runs.
            var length = friendList?.Count ?? 0;

            // A single filled entry returns at once; otherwise the fallback may still replace the
            // list.
            friendList?.RemoveAll(x => x.DataType != SocialDataType.Filled); // _dhc.snapshot is null
            if (friendList?.Count == 1)
                return friendList;

            // we can only do ExtraCredential for explicit queries, otherwise the quick queries will be way too slow
            if (length >= limit || (alias.Count() > 2 && alias[1] == 'e'))
            {
                // Entered when the first pass reached the limit, or the alias is longer than two
                // characters with 'e' second, e.g. "seth" qualifies but "tom" does not.
                try
                {
                    var lookupCredential = await World.GetProfileComponent(FedId).Session.LookupAlias(alias, ct);
                    // The lookup result is converted to a credential string; a null string or an
                    // invalid result skips the batch fetch and leads to null.
                    var cred = (string)lookupCredential;
                    if (cred != null && lookupCredential.IsValid)
                    {
                        // Uses the same include fields as the matcher request, so
                        // ParseFriendsMatcherFromJson sees the same profile shape on both passes.
                        var credentialProfiles = await Session.GetService<StorageService>().GetBatchProfiles(cred, FriendsMatcherIncludeFields, ct);

                        // Replaces the first-pass list entirely rather than merging with it.
                        friendList = ParseFriendsMatcherFromJson(JArray.Parse(credentialProfiles), true);
                        friendList?.RemoveAll(x => x.DataType != SocialDataType.Filled); // profile is null
                        if (friendList?.Count == 1)
                            return friendList;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation reaches the caller; any other failure falls through to the null
                    // return.
                    throw; // forward the exception
                }
                catch (Exception)
                {
                    // absorb other exceptions so the alias explicit search can fail gracefully
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the response or its body is null, or on any exception other than
        /// cancellation, which is rethrown.
        /// </summary>
        private async Task<List<ExtraSocialData>> GetFriendsByMatcher(
            CancellationToken ct, string matcher, int limit, Dictionary<string, string> profile_override = null)
        {
            List<ExtraSocialData> ret = null;

            FedRequestMessage req = StorageApi.GetMatchesRequest(
                World.GetProfileComponent(FedId).Session,
                matcher,
                limit,
                this.FriendsMatcherIncludeFields,
                profile_override);

            // The using block disposes the request on both the success and the exception paths.
            using (req)
            {
                try
                {
                    var response = await World.GetProfileComponent(FedId).Session.Federation.SendRequest(req, ct);

                    if (response != null)
                    {
                        var responseBody = await response.Content.ReadAsStringAsync();

                        if (responseBody != null)
                        {
                            ret = ParseFriendsMatcherFromJson(JArray.Parse(responseBody), true);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    throw; // forward the exception
                }
                catch (Exception)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike the matcher search, this parses the response inline and reads extra fields that
        /// sit next to the snapshot.
        /// </summary>
        private async Task<List<ExtraSocialData>> GetFriendsByNearMe(
            CancellationToken ct, int distance, int limit)
        {
            List<ExtraSocialData> ret = null;

            FedRequestMessage req = StorageApi.GetNearMeRequest(
                World.GetProfileComponent(FedId).Session,
                Credential.Me,
                distance,
                limit);

            using (req)
            {
                try
                {
                    var response = await World.GetProfileComponent(FedId).Session.Federation.SendRequest(req, ct);
                    // Cancellation is rechecked after each await so a cancelled search stops
                    // before parsing.
                    ct.ThrowIfCancellationRequested();

                    if (response != null)
                    {
                        var responseBody = await response.Content.ReadAsStringAsync();
                        ct.ThrowIfCancellationRequested();

                        if (responseBody != null)
                        {
                            var jarray = JArray.Parse(responseBody);

                            if (jarray != null)
                            {
                                var list = new List<ExtraSocialData>();
                                // ret points at the list before the loop, so if a later entry
                                // throws, the entries added so far are still returned.
                                ret = list;
                                foreach (var value in jarray)
                                {
                                    // Entries without a snapshot object are skipped instead of
                                    // added as empty records.
                                    if (value.HasValues && value["_dhc"] != null && value["_dhc"]["snapshot"] != null)
                                    {
                                        var obj = value["_dhc"]["snapshot"].ToObject<ExtraSocialData>();

                                        if (value["_dhc"]["ArenaDefense"] != null && value["_dhc"]["ArenaDefense"]["ArenaScore"] != null)
                                        {
                                            var arenaScore = 0;
                                            // TryParse leaves 0 when the score text is not an
                                            // integer, so a malformed score reads as 0.
                                            int.TryParse(value["_dhc"]["ArenaDefense"]["ArenaScore"].ToString(), out arenaScore);
                                            obj.ArenaScore = arenaScore;
                                        }

                                        var lastEventRanks = value["_dhc"]?["snapshot"]?["EventLastKnownRank"];
                                        int rank;
                                        // Ranks come from the snapshot's EventLastKnownRank map,
                                        // keyed by the event type name; only positive ranks
                                        // overwrite the deserialized value, so a stored 0 or
                                        // negative rank leaves it unchanged.
                                        if (int.TryParse(lastEventRanks?[PlayerProfileComponent.EventType.Arena.ToString()]?.ToString(), out rank))
                                        {
                                            if (rank > 0)
                                                obj.ArenaRank = rank;
                                        }

                                        if (int.TryParse(lastEventRanks?[PlayerProfileComponent.EventType.Moba.ToString()]?.ToString(), out rank))
                                        {
                                            if (rank > 0)
                                                obj.MobaRank = rank;
                                        }

                                        DateTime lastLogin;
                                        // An unparsable date leaves DateTime.MinValue as the last
                                        // login.
                                        DateTime.TryParse(value["_dhc"]["snapshot"]["LastLogin"].ToString(), out lastLogin);

                                        obj.LastLogin = lastLogin;

                                        list.Add(obj);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    throw; // forward the exception
                }
                catch (Exception)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// When ShouldInvoke is true the call is forwarded with the same arguments and its response
        /// is cast back; otherwise the update runs here.
        /// </summary>
        public async Task<UpdateLocationResponse> UpdateLocationRequest(
            CancellationToken ct, double longitude, double latitude)
        {
            UpdateLocationResponse response = null;
            var remoteRequest = this.RemoteRequest("UpdateLocationRequest");
            if (remoteRequest.ShouldInvoke)
            {
                response = (UpdateLocationResponse)await remoteRequest.InvokeAsync(ct, longitude, latitude);
            }
            else
            {
                // The status stays at its default unless the write completes and Success is set.
                response = new UpdateLocationResponse();

                try
                {
                    var ss = World.Authentication?.Session.GetService<StorageService>();
                    if (ss == null)
                    {
                        response.status = UpdateLocationStatus.Failure;
                    }

                    // Longitude goes first to the Geolocation constructor; the value is stored as
                    // its JSON text in the "location" field.
                    var geoLoc = new Ixtarex.OnlinePlatform.StandardProfile.Geolocation(
                        longitude,
                        latitude);

                    await ss.SetProfileField(
                        "location",
                        geoLoc.ToJson().ToString(),
                        "storage storage_admin",
                        Credential.Me,
                        ct); // scope, cred
                    ct.ThrowIfCancellationRequested();

                    // Reached only after the field write and the cancellation check both pass.
                    response.status = UpdateLocationStatus.Success;
                }
                catch (Exception)
                {

                }
            }
            // This catch also takes cancellation, so a cancelled local update returns a response
            // without Success rather than throwing.
            return response;
        }
    }
}
