/*
 * Asks the matchmaker for rooms and game configuration. Quick launch, automatch and team automatch
 * each build a request with MatchmakerApi, send it through the Session's JSON path and wrap the
 * returned token in a Room. FindRooms turns a JSON array into a list of Rooms; on any exception it
 * logs the error and returns an empty list instead of throwing. GetGameConfig returns the raw
 * config object for a server type. Optional host and port are passed on to the request builder
 * wherever a method accepts them.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using Ixtarex.Logs;

    public class MatchmakerService : Service
    {
        public async Task<Room> QuickLaunch(string serverType, CancellationToken ct, string host = null, int? port = null)
        {            
            using (var request = MatchmakerApi.GetQuickLaunch(Session, serverType, host, port))
            {
                var response = await JsonRequest(request, ct);
                // Checked after the await so that a cancellation that arrives while the response
                // is being read still throws OperationCanceledException instead of returning a
                // Room.
                ct.ThrowIfCancellationRequested();
                return new Room(response.Token);
            }  
        }

        /// <summary>
        /// Every optional matching setting is forwarded unchanged to MatchmakerApi.GetAutomatch,
        /// and the user is passed in its ToString() form.
        /// </summary>
        public async Task<Room> Automatch(string serverType, string automatcher, RoomUser user,
            int? timeout = null,
            Dictionary<string, object> filters = null,
            int? score = null,
            int? scoreMinRange = null, int? scoreMaxRange = null, bool? scoreAutomatchEnabled = null,
            int? fill = null,
            bool? midgameJoin = null,
            int? joins = null,
            bool? instant = null,
            string country = null, bool? country_geolocation = null,
            string team_room_id = null,
            int? maxTags = null,
            CancellationToken ct = default(CancellationToken), string host = null, int? port = null, JObject defaultRoomArgs = null)
        {
            using (var request = MatchmakerApi.GetAutomatch(
                Session,
                serverType,
                automatcher,
                user.ToString(),
                timeout,
                filters,
                score,scoreMinRange,scoreMaxRange,scoreAutomatchEnabled,
                fill,
                midgameJoin,
                joins,
                instant,
                country, country_geolocation,
                team_room_id,
                maxTags,
                host,
                port,
                defaultRoomArgs
                ))
            {
                var response = await JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                return new Room(response.Token);
            }
        }

        /// <summary>
        /// Takes the same parameters as Automatch but builds the request with GetTeamAutomatch; the
        /// response becomes a Room in the same way.
        /// </summary>
        public async Task<Room> TeamAutomatch(string serverType, string automatcher, RoomUser user,
            int? timeout = null,
            Dictionary<string, object> filters = null,
            int? score = null,
            int? scoreMinRange = null, int? scoreMaxRange = null, bool? scoreAutomatchEnabled = null,
            int? fill = null,
            bool? midgameJoin = null,
            int? joins = null,
            bool? instant = null,
            string country = null, bool? country_geolocation = null,
            string team_room_id = null,
            int? maxTags= null,
            CancellationToken ct = default(CancellationToken), string host = null, int? port = null, JObject defaultRoomArgs = null)
        {
            using (var request = MatchmakerApi.GetTeamAutomatch(
                Session,
                serverType,
                automatcher,
                user.ToString(),
                timeout,
                filters,
                score, scoreMinRange, scoreMaxRange, scoreAutomatchEnabled,
                fill,
                midgameJoin,
                joins,
                instant,
                country, country_geolocation,
                team_room_id,
                maxTags,
                host, port, defaultRoomArgs
                ))
            {
                var response = await JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                return new Room(response.Token);
            }
        }

        public async Task<List<Room>> FindRooms(string serverType, Dictionary<string, object> filters, int limit, CancellationToken ct, string host = null,
            int? port = null)
        {
            // The request, the cancellation check and the parsing all sit inside this try. A
            // cancelled call therefore returns an empty list rather than throwing, and so does a
            // failed one.
            try
            {
                using (var request = MatchmakerApi.FindRooms(Session, serverType, filters, limit, host, port))
                {
                    var response = await JsonRequest(request, ct);
                    ct.ThrowIfCancellationRequested();

                    Log.Info($"[{Session?.Credential}] FindRooms response: {response.Token.ToString()}", Ixtarex.Logs.LogCategory.Online);

                    // A token that is not an array leaves array null, and the foreach then throws;
                    // the catch turns that into an empty list. A reply such as [{...},{...}]
                    // yields two Rooms, one per element.
                    var array = response.Token as JArray;
                    var logs = new List<Room>();

                    foreach (var jToken in array)
                    {
                        logs.Add(new Room(jToken));
                    }

                    return logs;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error($"[{Session?.Credential}] FindRooms failed", Ixtarex.Logs.LogCategory.Online, ex);
                return new List<Room>();
            }
        }

        public async Task<JObject> GetGameConfig(string serverType, CancellationToken ct)
        {
            using (var request = MatchmakerApi.GetGameConfig(Session, serverType))
            {
                var response = await JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                // Returns null when the token is not a JSON object, for example when it is an
                // array.
                return response.Token as JObject;
            }
        }
    }
}
