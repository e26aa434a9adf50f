/*
 * Serves HTTP requests for a local lobby by routing on the first path segment. A "commands"
 * request must carry a GLFedToken authorization header. Its unescaped "command" query value and
 * the token are forwarded to the Lobby, and the returned string becomes the response body. Known
 * error kinds are turned into a response body with a status code. Any other exception propagates,
 * and no body is written.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine.LocalAnubis
{
    public class HttpLobbyMessageHandler : HTTPServerMessageHandler
    {
        protected Session Session { get; set; }
        protected Lobby Lobby { get; set; }

        public HttpLobbyMessageHandler(Session session, Lobby lobby)
        {
            Session = session;
            Lobby = lobby;
        }

        protected internal override async Task HandleMessage(HttpListenerContext context, CancellationToken ct)
        {
            var response = "";
            try
            {
                // The leading slash yields an empty first element, so "/commands" gives ["",
                // "commands"] and "/" gives ["", ""], which reaches the welcome case below.
                var parts = context.Request.Url.LocalPath.Split('/');
                var query = ParseQueryString(context.Request);
                if (parts.Length > 1)
                {
                    switch (parts[1])
                    {
                        case "commands":
                            response = await Commands(context, query, ct);
                            break;

                        case "":
                            response = "<html><body>Welcome to <b>local</b> Anubis lobby!</body></html>";
                            break;

                        default:
                            throw new HTTPException(string.Format("<html><body>404 Not Found : No match found for URI/{0}</body>", context.Request.Url.LocalPath), HttpStatusCode.NotFound);
                    }
                }
                else if (parts[0] == "/")
                {
                    response = "<html><body>Welcome to <b>local</b> Anubis lobby!</body></html>";
                }
                else
                {
                    throw new HTTPException(string.Format("<html><body>404 Not Found : No match found for URI/{0}</body>", context.Request.Url.LocalPath), HttpStatusCode.NotFound);
                }
            }
            catch (HTTPException e)
            {
                response = e.Response;
                context.Response.StatusCode = e.ResponseCode;
            }
            catch (ArgumentException e)
            {
                response = string.Format("({0} Unauthorized : {1} argument must be supplied", 401, e.ParamName);
                context.Response.StatusCode = 401;
            }
            catch (Exception e)
            {
                // Exceptions implementing IOnlineRequestException become a 401 carrying their
                // message; anything else is rethrown before the response is written.
                if (e is IOnlineRequestException)
                {
                    response = e.Message;
                    context.Response.StatusCode = 401;
                }
                else
                {
                    throw;
                }
            }
            // Disposing the writer also closes the response output stream, which completes the
            // response.
            using (var outputStream = new StreamWriter(context.Response.OutputStream))
            {
                await outputStream.WriteAsync(response);
                await outputStream.FlushAsync();
            }
        }

        /// <summary>
        /// A missing header and a header without the "GLFedToken " prefix both end in a 401
        /// HTTPException. For example, "GLFedToken abc" yields the token "abc". The lobby's result
        /// string is returned as is.
        /// </summary>
        protected async Task<string> Commands(HttpListenerContext context, NameValueCollection query, CancellationToken ct)
        {
            string authorizationHeader = context.Request.Headers["Authorization"];
            if (authorizationHeader == null)
            {
                throw new HTTPException("<html><body>401 Unauthorized : Authorization header not given</body>", HttpStatusCode.Unauthorized);
            }

            const string prefix = "GLFedToken ";
            string accessTokenStr = authorizationHeader.StartsWith(prefix) ? authorizationHeader.Substring(prefix.Length) : null;
            if (accessTokenStr == null)
            {
                throw new HTTPException("<html><body>401 Unauthorized : Missing authorization header</body>", HttpStatusCode.Unauthorized);
            }

            var cmd_str = query.GetMandatory<string>("command").UnescapeDataString();
            var ret = await Lobby.ProcessCommand(accessTokenStr, cmd_str, ct);
            return ret;
        }
    }
}
