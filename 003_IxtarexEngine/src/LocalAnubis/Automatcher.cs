using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// One automatcher of a game's config: its name and how it matches.
    /// </summary>
    public class Automatcher
    {
        public Automatcher(JObject json)
        {
            Json = json;
        }

        public JObject Json { get; private set; }

        public string Name { get { return Json.SafeGetString("name"); } }
        public bool WaitLaunch { get { return Json.SafeGetBool("wait_launch"); } }
        public bool GroupAutomatchByTeamCapacity { get { return Json.SafeGetBool("group_automatch_by_team_capacity"); } }
        public int ScoreMaxRange { get { return Json.SafeGetInt("score_max_range", int.MaxValue); } }
    }
}
