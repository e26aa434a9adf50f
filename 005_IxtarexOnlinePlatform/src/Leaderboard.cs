/*
 * Wraps one named leaderboard on the online service and binds it to a Session. Each call builds
 * its request through LeaderboardApi from the board's name and sort string, sends it through the
 * session, and disposes the request once the awaited call ends. Writes (posting scores, deleting
 * entries, creating a league) go through the session's Federation and read nothing back. Reads go
 * through session.JsonRequest and wrap the returned JSON object in LeaderboardData, whose
 * LeaderboardEntry items read their fields from the raw JObject on each access. The sort is fixed
 * at construction, and only GetSettings changes ContainerType and GroupSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;


namespace Ixtarex.OnlinePlatform
{
    public class Leaderboard
    {
        public enum LeaderboardType
        {
            Simple,
            League,
            Tiered
        }

        public enum LeaderboardSort
        {
            Ascending,
            Descending
        }

        public enum ReplaceWhen
        {
            Always,
            Higher,
            Lower
        }

        public int Score { get; private set; }
        public LeaderboardSort Sort { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public LeaderboardType ContainerType { get; private set; }
        public int GroupSize { get; private set; }
        /// <summary>
        /// Only Descending maps to "desc" and Ascending gives "asc". Every request below sends this
        /// string, so the direction chosen at construction applies to posts and queries alike.
        /// </summary>
        public string SortString
        {
            get
            {
                return this.Sort != LeaderboardSort.Descending ? "asc" : "desc";
            }
        }

        private Session session;

        /// <summary>
        /// The sort defaults to Descending and cannot be changed afterwards. ContainerType and
        /// GroupSize keep their default values until GetSettings runs.
        /// </summary>
        public Leaderboard(Session session, string name, LeaderboardSort sort = LeaderboardSort.Descending)
        {
            this.Name = name;
            this.Sort = sort;
            this.session = session;
        }

        /// <summary>
        /// Wraps one raw JSON entry and reads each field when the property is read instead of
        /// copying it, so any change to Data shows through every property. The fallbacks passed for
        /// missing keys are -1 for numbers and "" for strings.
        /// </summary>
        public class LeaderboardEntry
        {
            public JObject Data { get; set; }
            public string Name { get { return Data.SafeGetString("display_name", ""); } }
            /// <summary>
            /// The string is converted implicitly to a Credential on every read of this property.
            /// </summary>
            public Credential Credential { get { return Data.SafeGetString("credential", ""); } }
            public int Index { get { return Data.SafeGetInt("index", -1); } }
            public int Rank { get { return Data.SafeGetInt("rank", -1); } }
            public int Score { get { return Data.SafeGetInt("score", -1); } }
            public string FedId { get { return Data.SafeGetString("_fed_id", ""); } }
            // Where the entry stands among all of them, as the tournaments' percentile rewards count it.
            public float Percentile { get { return Data?["percentile"]?.ToObject<float>() ?? -1; } }

            public LeaderboardEntry()
            {
            }

            public LeaderboardEntry(JObject jsonObject)
            {
                this.Data = jsonObject;
            }
        }

        /// <summary>
        /// Result of every read method. It is filled from the response object, or left empty (no
        /// entries, totalEntries 0, myEntry null) when the response token is not a JSON object.
        /// </summary>
        public class LeaderboardData
        {
            public List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
            public LeaderboardEntry myEntry;
            public int totalEntries;
            public LeaderboardData()
            {
            }

            internal LeaderboardData(JObject leaderboard)
            {
                if (leaderboard != null)
                {
                    var jArray = leaderboard["data"] as JArray;
                    if (jArray != null)
                    {
                        // Each array cell becomes an entry in the order the server sent it; a cell
                        // that is not a JSON object yields an entry whose Data is null.
                        entries.AddRange(jArray.Select(cell => new LeaderboardEntry(cell as JObject)));
                    }

                    // Takes the larger of the reported total and the number of entries actually
                    // received, so a response claiming 40 entries while sending 50 yields 50.
                    totalEntries = Math.Max(leaderboard.Value<int>("total_entries"), entries.Count);
                    // A missing my_entry falls back to an empty object, so myEntry is set whenever
                    // the response was an object, and its properties then read from that empty
                    // object.
                    var myEntryObject = leaderboard.Value<JObject>("my_entry") ?? new JObject();
                    if (myEntryObject != null)
                    {
                        this.myEntry = new LeaderboardEntry(myEntryObject);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the score through the Federation without reading a reply. replaceWhen and both
        /// expiration arguments are handed to LeaderboardApi to build the request.
        /// </summary>
        public async Task PostScore(int score, string displayName = null, CustomProperties customArgs = null, ReplaceWhen replaceWhen = ReplaceWhen.Always, CancellationToken ct = default(CancellationToken), DateTime? expirationDate = null, int? expirationDuration = null)
        {
            // A session banned from "leaderboard" sends no request and gets no exception: the call
            // just completes, so the caller cannot tell that the score was dropped.
            if (this.session.BannedFroms.Any(x => x.From == "leaderboard"))
            {
                score = 0;
                return;
            }

            // Always is sent as null and the other values as lower-case names, so
            // ReplaceWhen.Higher becomes "higher".
            var whenString = (replaceWhen == ReplaceWhen.Always) ? null : replaceWhen.ToString().ToLower();

            using (var request = LeaderboardApi.GetPostRequest(this.session, this.Name, this.SortString, score, whenString, displayName, customArgs, expirationDate, expirationDuration))
            {
                await this.session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Reads entries placed relative to the given credential, "me" by default; offset and limit
        /// go into the request unchanged.
        /// </summary>
        public async Task<LeaderboardData> AroundMe(int offset = 0, int limit = 100, CancellationToken ct = default(CancellationToken), string credential = "me")
        {
            using (var request = LeaderboardApi.GetAroundMe(this.session, this.Name, this.SortString, offset, limit, credential))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        /// <summary>
        /// Uses the same location request as TopLocal but with the around-me flag set to true; the
        /// default distance of -1 is passed through unchanged.
        /// </summary>
        public async Task<LeaderboardData> AroundMeLocal(int offset = 0, int limit = 100, int distance = -1, CancellationToken ct = default(CancellationToken))
        {
            using (var request = LeaderboardApi.GetLocationEntries(this.session, this.Name, this.SortString, offset, limit, true, distance))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        /// <summary>
        /// Posts under entryName instead of the session's own entry, with the same silent ban check
        /// and replaceWhen mapping as PostScore. Here the expiration date arrives already as a
        /// string.
        /// </summary>
        public async Task PostArbitraryScore(string entryName, int score, string displayName = null, CustomProperties customArgs = null, ReplaceWhen replaceWhen = ReplaceWhen.Always, string expirationDate = null, int? expirationDuration = null, CancellationToken ct = default(CancellationToken))
        {
            if (this.session.BannedFroms.Any(x => x.From == "leaderboard"))
            {
                score = 0;
                return;
            }

            var whenString = (replaceWhen == ReplaceWhen.Always) ? null : replaceWhen.ToString().ToLower();

            using (var request = LeaderboardApi.GetPostArbitraryRequest(this.session, entryName, this.Name, this.SortString, score, whenString, displayName, expirationDate, expirationDuration, customArgs))
            {
                await this.session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Fetches the data for one given credential; a null limit is passed on as it is.
        /// </summary>
        public async Task<LeaderboardData> GetArbitraryEntry(string credential, int? limit = null, CancellationToken ct = default(CancellationToken))
        {
            using (var request = LeaderboardApi.GetArbitraryEntryRequest(this.session, this.Name, this.SortString, credential, limit))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        /// <summary>
        /// Removes the entry for the given credential and reads nothing back.
        /// </summary>
        public async Task DeleteArbitraryEntry(string credential, CancellationToken ct = default(CancellationToken))
        {
            using (var request = LeaderboardApi.DeleteArbitraryEntryRequest(this.session, this.Name, this.SortString, credential))
            {
                await this.session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Sends the same offset 0, limit 0 top-entries request as SelfData but keeps only the
        /// first element of data. It returns null when the response is not an object or has no data
        /// array, an entry with null Data when the array is empty, and otherwise a wrapper of
        /// element 0.
        /// </summary>
        public async Task<LeaderboardEntry> SelfEntry(CancellationToken ct)
        {
            using (var request = LeaderboardApi.GetTopEntries(this.session, this.Name, this.SortString, 0, 0))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                JObject response = jsonObject.Token as JObject;

                if (response != null)
                {
                    JArray entryJson = response["data"] as JArray;
                    if (entryJson != null)
                    {
                        if (entryJson.Count > 0)
                        {
                            return new LeaderboardEntry(entryJson[0] as JObject);
                        }

                        return new LeaderboardEntry();
                    }
                }

                return null;
            }
        }

        public async Task<LeaderboardData> SelfData(CancellationToken ct)
        {
            using (var request = LeaderboardApi.GetTopEntries(this.session, this.Name, this.SortString, 0, 0))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        /// <summary>
        /// Deletes the session's own entry on this board; unlike the two posting methods, it makes
        /// no ban check.
        /// </summary>
        public async Task DeleteScore(CancellationToken ct)
        {
            using (var request = LeaderboardApi.GetDeleteEntryRequest(this.session, this.Name, this.SortString))
            {
                await this.session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// forEntryId goes into the top-entries request along with offset and limit; with the
        /// defaults this reads the first 100 entries.
        /// </summary>
        public async Task<LeaderboardData> Top(int offset = 0, int limit = 100, CancellationToken ct = default(CancellationToken), string forEntryId = null)
        {
            using (var request = LeaderboardApi.GetTopEntries(this.session, this.Name, this.SortString, offset, limit, forEntryId))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        public async Task<LeaderboardData> TopLocal(int offset = 0, int limit = 100, int distance = -1, CancellationToken ct = default(CancellationToken))
        {
            using (var request = LeaderboardApi.GetLocationEntries(this.session, this.Name, this.SortString, offset, limit, false, distance))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                return new LeaderboardData(jsonObject.Token as JObject);
            }
        }

        /// <summary>
        /// Takes the token as its first parameter, unlike the other reads. Request failures are
        /// logged and thrown again, and other exceptions pass through without being logged.
        /// </summary>
        public async Task<LeaderboardData> Friends(CancellationToken ct, int offset = 0, int limit = 100)
        {
            try
            {
                using (var request = LeaderboardApi.GetFriends(this.session, this.Name, this.SortString, offset, limit, "friend"))
                {
                    var jsonObject = await this.session.JsonRequest(request, ct);
                    return new LeaderboardData(jsonObject.Token as JObject);
                }
            }
            catch (OnlineRequestFailedException ex)
            {
                Log.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Asks for a league with the given group size and expiration, both passed to the request
        /// unchanged.
        /// </summary>
        public async Task CreateLeague(int groupSize = 100, int expiration = 2592000, CancellationToken ct = default(CancellationToken))
        {
            using (var request = LeaderboardApi.GetCreateLeagueRequest(this.session, this.Name, this.SortString, groupSize, expiration))
            {
                try
                {
                    await this.session.Federation.SendRequest(request, ct);
                }
                catch (OnlineRequestFailedException e)
                {
                    // A 400 Bad Request response ends the call as if it had succeeded. Any other
                    // failure, including one that carries no response, is thrown again.
                    if (e.Response?.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        return;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Loads the board's container type and group size into this object.
        /// </summary>
        public async Task GetSettings(CancellationToken ct)
        {
            using (var request = LeaderboardApi.GetSettingsRequest(this.session, this.Name, this.SortString))
            {
                var jsonObject = await this.session.JsonRequest(request, ct);
                JObject response = jsonObject.Token as JObject;

                if (response != null)
                {
                    var containerTypeString = response.Value<string>("container_type");
                    if (containerTypeString != null)
                    {
                        LeaderboardType outType;
                        // Parsing ignores case. An unrecognised value makes TryParse leave outType
                        // at its default, so ContainerType becomes Simple.
                        Enum.TryParse(containerTypeString, true, out outType);
                        this.ContainerType = outType;
                    }

                    // Set whenever the response is an object, even when container_type was
                    // missing.
                    this.GroupSize = response.Value<int>("group_size");
                }
            }
        }
    }
}
