using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// What an automatch request to the local lobby asks for: the game, the automatcher, the
    /// filters a room must pass, the score range and the team room the player comes from.
    /// </summary>
    public class AutomatchSettings
    {
        public GameConfig GameConfig { get; set; }
        public string ServerType { get; set; }
        public string Automatcher { get; set; }
        public Dictionary<string, string> Filters { get; set; } = new Dictionary<string, string>();
        public string TeamRoomId { get; set; }
        public bool GroupAutomatchByTeamCapacity { get; set; }
        public int? Score { get; set; }
        public bool UseScore { get { return Score != null; } }
        public int ScoreMaxRange { get; set; } = int.MaxValue;
        public JObject DefaultRoomArgs { get; set; }
        public bool AutomatchWaitLaunch { get; set; }

        /// <summary>
        /// Reads the parameters of a matchmaker automatch request ("filter_" names are the
        /// filters); the automatcher named there gives the defaults that the request does not set.
        /// </summary>
        public static AutomatchSettings FromRequest(GameConfig gameConfig, string serverType, NameValueCollection query)
        {
            // The values come escaped as the query carried them.
            var parameters = new NameValueCollection();
            foreach (string key in query.AllKeys)
                parameters[key] = query[key]?.UnescapeDataString();
            var settings = new AutomatchSettings
            {
                GameConfig = gameConfig,
                ServerType = serverType,
                Automatcher = parameters["automatcher"],
                TeamRoomId = parameters["team_room_id"],
                Score = parameters["score"] != null ? int.Parse(parameters["score"]) : null,
                DefaultRoomArgs = parameters["default_room_args"] != null ? JObject.Parse(parameters["default_room_args"]) : null,
            };
            var automatcher = settings.Automatcher != null && gameConfig.Automatchers != null
                && gameConfig.Automatchers.Properties().Any(x => x.Value.SafeGetString("name") == settings.Automatcher)
                ? gameConfig.GetAutomacher(settings.Automatcher) : null;
            if (automatcher != null)
            {
                settings.AutomatchWaitLaunch = automatcher.WaitLaunch;
                settings.GroupAutomatchByTeamCapacity = automatcher.GroupAutomatchByTeamCapacity;
                settings.ScoreMaxRange = automatcher.ScoreMaxRange;
            }
            if (parameters["score_max_range"] != null)
                settings.ScoreMaxRange = int.Parse(parameters["score_max_range"]);
            foreach (string key in parameters.AllKeys)
            {
                if (key != null && key.StartsWith("filter_"))
                    settings.Filters[key.Substring("filter_".Length)] = parameters[key];
            }
            return settings;
        }
    }
}
