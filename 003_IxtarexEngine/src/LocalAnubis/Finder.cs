using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The local matchmaker: answers, over http on localhost, the room searches and automatch
    /// requests that the matchmaker service sends to it, from the rooms of the local lobby.
    /// </summary>
    public class Finder : HTTPServer
    {
        public string PublicHost { get { return LocalAnubisManager.PublicHost; } }
        public int PublicPort { get; private set; }

        public Finder(Session session, Lobby lobby, int port) : base(new FinderMessageHandler(session, lobby), port, "localhost", "http")
        {
            PublicPort = port;
        }
    }
}
