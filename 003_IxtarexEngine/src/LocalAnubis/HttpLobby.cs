/*
 * HTTP server bound on localhost that hands every request to a lobby message handler built from
 * the given session and lobby.
 */
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine.LocalAnubis
{
    public class HttpLobby : HTTPServer
    {
        public string PublicHost { get { return LocalAnubisManager.PublicHost; } }
        public int PublicPort { get; private set; }

        public HttpLobby(Session session, Lobby lobby, int port = 0) : base(new HttpLobbyMessageHandler(session, lobby), port, "localhost", "http")
        {
            // Keeps the port argument as given, so it is 0 when no port is passed.
            PublicPort = port;
        }
    }
}
