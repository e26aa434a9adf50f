using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Boost event: while it runs, each named player stat (a PlayerStats.Type name) is raised by
    /// its percent.
    /// </summary>
    public class TimeLimitedBoostEvent : GameTimeLimitedEvent
    {
        public Dictionary<string, int> Boosts { get; private set; } = new Dictionary<string, int>();

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            JToken boosts;
            if (template != null && template.TryGetValue("boosts", out boosts))
            {
                foreach (var boost in boosts)
                {
                    // The stat is a plain string or a label object, as in the other events.
                    var statTypeName = boost.SafeGetString("stat_type", null) ?? GetLabel<string>(boost as JObject, "stat_type");
                    if (!string.IsNullOrEmpty(statTypeName))
                        Boosts[statTypeName] = boost.SafeGet<int>("percent", 0);
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }
    }
}
