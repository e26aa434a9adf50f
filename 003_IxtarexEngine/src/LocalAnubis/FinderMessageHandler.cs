/*
 * Serves the local matchmaker's room routes over HttpListener. HandleMessage splits the path into
 * unescaped segments and identifies the caller through GetClientId. It then dispatches to the
 * Lobby's find, automatch or quick-launch operation and writes the compact JSON result. An
 * HTTPException raised along that path supplies the response body and status code instead, while
 * other exceptions leave the method. Session serves both to verify tokens and to look up the game
 * configuration.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Routes of the local matchmaker: GET /rooms/{server type} finds rooms, POST
    /// /rooms/{server type}/automatch (or team_automatch) matches the user into a room, and POST
    /// /rooms/{server type}/quick_launch launches a room of its own. Answers are JSON.
    /// </summary>
    public class FinderMessageHandler : HTTPServerMessageHandler
    {
        protected Session Session { get; set; }
        protected Lobby Lobby { get; set; }

        public FinderMessageHandler(Session session, Lobby lobby)
        {
            Session = session;
            Lobby = lobby;
        }

        protected internal override async Task HandleMessage(HttpListenerContext context, CancellationToken ct)
        {
            string response;
            try
            {
                // A path such as "/rooms/pvp/automatch" becomes ["rooms", "pvp", "automatch"],
                // with each segment URL-unescaped.
                var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                if (parts.Length < 2 || parts[0] != "rooms")
                    throw new HTTPException($"No match found for URI {context.Request.Url.AbsolutePath}", HttpStatusCode.NotFound);
                var query = ParseQueryString(context.Request);
                string serverType = parts[1];
                // The client id is resolved before any route is chosen, so even a find request has
                // its token verified.
                string clientId = await GetClientId(context, ct);
                if (parts.Length == 2)
                {
                    // limit is optional, but when it is present it must be an integer: int.Parse
                    // throws otherwise, and only HTTPException is caught below.
                    int? limit = query["limit"] != null ? int.Parse(query["limit"]) : null;
                    // Each query key starting with "filter_" becomes a filter without that prefix.
                    // For example, filter_map=desert gives the entry map → desert.
                    var filters = query.AllKeys.Where(k => k != null && k.StartsWith("filter_"))
                        .ToDictionary(k => k.Substring("filter_".Length), k => query[k].UnescapeDataString());
                    response = Lobby.FindRooms(clientId, filters, limit, serverType).ToCompactString();
                }
                else
                {
                    // Any path with three or more segments needs the game configuration and a
                    // mandatory "user" JSON parameter. Segments after the third are ignored.
                    var gameConfig = await GameConfig.FindGame(Session, serverType, ct);
                    var user = new RoomUser(JObject.Parse(query.GetMandatory<string>("user").UnescapeDataString()));
                    switch (parts[2])
                    {
                        case "automatch":
                        case "team_automatch":
                            // Both automatch routes share one call, and AutomatchSettings reads
                            // the remaining options from the query.
                            response = (await Lobby.Automatch(user, AutomatchSettings.FromRequest(gameConfig, serverType, query), ct)).ToCompactString();
                            break;
                        case "quick_launch":
                            response = (await Lobby.QuickLaunch(user, gameConfig, ct)).ToCompactString();
                            break;
                        default:
                            throw new HTTPException($"No match found for URI {context.Request.Url.AbsolutePath}", HttpStatusCode.NotFound);
                    }
                }
                // The content type is set only on success. Error responses keep the default type
                // and take the exception's status code.
                context.Response.ContentType = "application/json";
            }
            catch (HTTPException e)
            {
                response = e.Response;
                context.Response.StatusCode = e.ResponseCode;
            }
            // Disposing the StreamWriter also closes the response output stream, which ends the
            // response.
            using (var writer = new StreamWriter(context.Response.OutputStream))
            {
                await writer.WriteAsync(response);
                await writer.FlushAsync();
            }
        }

        /// <summary>
        /// The client of the access token the request carries, or the lobby's own without one.
        /// </summary>
        async Task<string> GetClientId(HttpListenerContext context, CancellationToken ct)
        {
            // The token must arrive as "Authorization: GLFedToken <token>". Any other header, or
            // none, falls back to the session's own client id, as does a verified answer that
            // lacks "client_id".
            const string prefix = "GLFedToken ";
            string authorization = context.Request.Headers["Authorization"];
            if (authorization == null || !authorization.StartsWith(prefix))
                return Session.ClientId;
            var verified = await Session.Verify(authorization.Substring(prefix.Length), ct);
            return verified.SafeGetString("client_id", Session.ClientId);
        }
    }
}
