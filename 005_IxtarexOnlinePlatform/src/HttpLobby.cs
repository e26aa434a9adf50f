/*
 * Sends lobby room operations to the server, each as one authenticated HTTP POST to the "commands"
 * path. Every public operation builds a JObject with LobbyApi and hands it to Commands. Commands
 * has MakeCommands build the request, then sends it through the session's AnubisRequest and
 * disposes it afterwards. The request goes to OnlineService.HttpsLobby unless both host and port
 * are given, and isLocal switches the scheme from HTTPS to HTTP. The access token's scopes depend
 * on whether the session is a game server.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform.Lobby;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class HttpLobby : Service
    {
        /// <summary>
        /// Single point through which Commands sends every request built in this class, returning
        /// the session's parsed JSON response.
        /// </summary>
        protected Task<JObject> AnubisRequest(FedRequestMessage request, CancellationToken ct)
        {
            return Session.AnubisRequest(request, ct);
        }

        /// <summary>
        /// Builds the request, sends it, and returns the response JSON unchanged; host, port and
        /// isLocal pass straight through to MakeCommands to pick the endpoint.
        /// </summary>
        public async Task<JObject> Commands(
            JObject command,
            CancellationToken ct = default(CancellationToken),
            string host = null, int? port = null, bool isLocal = false)
        {
            FedRequestMessage request = await MakeCommands(command, ct, host, port, isLocal);
            // Disposes the request once the response arrives or the send throws, so no caller has
            // to release it.
            using(request)
            {
                var requestResult = await AnubisRequest(request, ct);
                // Checked again after the response arrives, so a cancellation during the send
                // throws OperationCanceledException instead of returning a result.
                ct.ThrowIfCancellationRequested();
                return requestResult;
            }
        }

        public async Task<JObject> GetRoomInfo(string roomId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.GetRoomInfo(roomId), ct, host, port, isLocal);
        }

        public async Task<JObject> CreateRoom(
            string serverType, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes = null, System.TimeSpan? timeout = null, CancellationToken ct = default(CancellationToken),
            string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.CreateRoom(serverType, roomInfo, reservationCodes, timeout), ct, host, port, isLocal);
        }

        public async Task<JObject> CreateTeamRoom(
            string roomId, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes = null, System.TimeSpan? timeout = null, CancellationToken ct = default(CancellationToken),
            string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.CreateTeamRoom(roomId, roomInfo, reservationCodes, timeout), ct, host, port, isLocal);
        }

        public async Task<JObject> UpdateRoom(string roomId, Dictionary<string, object> roomInfo, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.UpdateRoom(roomId, roomInfo), ct, host, port, isLocal);
        }

        public async Task<JObject> Reserve(string roomId, IEnumerable<string> reservationCodes, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.Reserve(roomId, reservationCodes), ct, host, port, isLocal);
        }

        public async Task<JObject> RemoveReservations(string roomId, IEnumerable<string> reservationCodes, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.RemoveReservations(roomId, reservationCodes), ct, host, port, isLocal);
        }

        /// <summary>
        /// Reuses the leave-room command with the target's fed id as a string, while LeaveRoom
        /// passes null for the same argument.
        /// </summary>
        public async Task<JObject> KickUser(string roomId, Credential fedId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.LeaveRoom(roomId, (string)fedId), ct, host, port, isLocal);
        }

        public async Task<JObject> DeleteRoom(string roomId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.DeleteRoom(roomId), ct, host, port, isLocal);
        }

        public async Task<JObject> GetGameController(string roomId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.GetGameController(roomId), ct, host, port, isLocal);
        }

        public async Task<JObject> JoinRoom(string roomId, string reservationCode = null, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.JoinRoom(roomId, reservationCode), ct, host, port, isLocal);
        }

        public async Task<JObject> LeaveRoom(string roomId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.LeaveRoom(roomId, null), ct, host, port, isLocal);
        }

        /// <summary>
        /// Unlike KickUser, the fed id is passed to LobbyApi as a Credential, not cast to a string.
        /// </summary>
        public async Task<JObject> UpdateUser(string roomId, Credential fedId, Dictionary<string, object> roomUserInfo, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.UpdateUser(roomId, fedId, roomUserInfo), ct, host, port, isLocal);
        }

        public async Task<JObject> LaunchGame(string roomId, CancellationToken ct = default(CancellationToken), string host = null, int? port = null, bool isLocal = false)
        {
            return await Commands(LobbyApi.LaunchGame(roomId), ct, host, port, isLocal);
        }

        /// <summary>
        /// Chooses the endpoint, fetches an access token, then fills in method, auth header and the
        /// serialized command; the caller must dispose the returned request.
        /// </summary>
        private async Task<FedRequestMessage> MakeCommands(
            JObject command, CancellationToken ct = default(CancellationToken),
            string host = null, int? port = null, bool isLocal = false)
        {
            string path = "commands";
            // A custom endpoint needs both values: a host without a port, or a port alone, falls
            // back to the default lobby endpoint.
            bool hasCustomHost = host != null && port.HasValue;
            Protocol protocol = isLocal ? Protocol.HTTP : Protocol.HTTPS;

            var request = hasCustomHost ?
                new FedRequestMessage(new System.UriBuilder(protocol.ToString().ToLower(), host, port.Value, path).Uri, Session) :
                new FedRequestMessage(OnlineService.HttpsLobby, path, Session);

            // Game-server sessions ask for the lobby_admin scope and other sessions for lobby.
            var accessToken = await Session.GetAccessToken(Session.IsGameServer ? GameServerScopes : Scopes, true, null, ct);

            // The token fetch can take time, so cancellation is checked before the request is
            // finished.
            ct.ThrowIfCancellationRequested();

            // Set again here so the default-endpoint branch also follows isLocal.
            request.Protocol = isLocal ? Protocol.HTTP : Protocol.HTTPS;
            request.Method = System.Net.Http.HttpMethod.Post;
            // The token travels in the Authorization header under the custom scheme "GLFedToken".
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("GLFedToken", accessToken);
            // The whole command travels as one compact JSON string in the "command" parameter.
            request.Parameters.Add("command", Json.ToCompactString(command));

            return request;
        }

        /// <summary>
        /// Each read returns a new array, so callers cannot change the scopes used later.
        /// </summary>
        private string[] Scopes { get { return new[] { "lobby" } ; } }
        private string[] GameServerScopes { get { return new[] { "lobby_admin" } ; } }
    }
}
