using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The game controller of the local lobby: a launched room's players connect to it, log in,
    /// and ask to join the room's game; after the reply their socket becomes the game socket,
    /// which the server of the room takes over.
    /// </summary>
    public class Controller : BaseServer
    {
        protected override string ServerName { get; set; } = "LocalAnubisController";

        public Lobby Lobby { get; private set; }

        public Controller(Session session, Lobby lobby, IPAddress host, int port, int backlog)
            : base(session, host, port, backlog)
        {
            Lobby = lobby;
        }

        protected override async Task<JObject> ProcessRequest(ConnectionContext connectionContext, JObject request, CancellationToken ct)
        {
            var action = request["action"].ToString();
            if (action != "join game")
                return await base.ProcessRequest(connectionContext, request, ct);

            var response = MakeResponse(action);
            var room = Lobby.GetRoom(request);
            if (room == null || !room.GameStarted)
            {
                return MakeErrorResponse(response, string.Format("Room {0} not launched.", request["room_id"]?.ToString()));
            }
            if (room.GetMember(connectionContext.FedId) == null)
            {
                return MakeErrorResponse(response, string.Format("User {0} not found in room {1}.", connectionContext.FedId, room.Id));
            }

            var gameConfig = await GameConfig.FindGame(Session, room.ServerType, ct);
            ct.ThrowIfCancellationRequested();
            connectionContext.SetContext(room, gameConfig);

            // The socket is handed over only once the reply has left on it.
            connectionContext.PostAfterSend(c =>
            {
                c.SwitchToGameSocket();
                ServerManager.AddClient(c.Room, c.FedId, c.Credential, c.GameSocket);
            });
            return MakeSuccessResponse(response);
        }
    }
}
