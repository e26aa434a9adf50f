/*
 * Wraps a game configuration JSON object fetched through the matchmaker service for a given server
 * type, and exposes typed settings read from its "game" section. The only way to build one is
 * FindGame, since the constructor is private. Every getter reads the stored JSON again on each
 * access, so nothing is cached. GetAutomacher searches the "automatchers" section for the entry
 * whose "name" field equals the requested name.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    public class GameConfig
    {
        private JObject json;
        /// <summary>
        /// Returns null when "game" is absent or is not a JSON object; the setting getters below
        /// all read through this property.
        /// </summary>
        public JObject Game { get { return json["game"] as JObject; } }
        public JObject Automatchers { get { return json["automatchers"] as JObject; } }

        public string ServerType { get { return Game.SafeGetString("server_type", "default"); } }
        public bool RoomInfoOnStart { get { return Game.SafeGetBool("room_info_on_start", true); } }
        public bool MidgameJoin { get { return Game.SafeGetBool("midgame_join"); } }
        public int RoomCapacity { get { return Game.SafeGetInt("room_capacity", 5); } }
        public int MaxTags { get { return Game.SafeGetInt("max_tags", 2); } }
        public int RoomTimeout { get { return Game.SafeGetInt("room_timeout", 600); } }
        public int RoomLaunchTimeout { get { return Game.SafeGetInt("room_launch_timeout"); } }
        public int ReconnectGracePeriod { get { return Game.SafeGetInt("reconnect_grace_period", 10); } }
        public int SocketTimeout { get { return Game.SafeGetInt("socket_timeout", 10); } }
        public string CmdArgs { get { return Game.SafeGetString("cmd_args"); } }

        public Automatcher GetAutomacher(string name)
        {
            // First throws InvalidOperationException when no entry matches, so the null return
            // below is reached only when the matched value is not a JObject.
            var ret = Automatchers.Properties().First(x => x.Value.SafeGetString("name") == name).Value as JObject;
            if (ret != null)
            {
                return new Automatcher(ret);
            }
            return null;
        }

        public static async Task<GameConfig> FindGame(Session session, string serverType, CancellationToken cancellationToken)
        {
            // The returned JSON is kept as the whole configuration, with the "game" and
            // "automatchers" sections read from it later.
            var json = await session.GetService<MatchmakerService>().GetGameConfig(serverType, cancellationToken);
            return new GameConfig(json);
        }
        private GameConfig(JObject gameConfig)
        {
            json = gameConfig;
        }
    }
}
