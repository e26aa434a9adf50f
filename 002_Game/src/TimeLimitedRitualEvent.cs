/*
 * Collects the "ritual_ids" entries of the template as strings, keeping their order, and then runs
 * the base initialization. A template without the key leaves RitualIds empty.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Ixtarex.Engine.Morpheme;

namespace Game
{
    public class TimeLimitedRitualEvent : GameTimeLimitedEvent
    {
        public List<string> RitualIds { get; private set; } = new List<string>();

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            JToken rituals;
            if (template.TryGetValue("ritual_ids", out rituals))
            {
                foreach (var ritual in rituals)
                {
                    RitualIds.Add(ritual.ToString());
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }
    }
}
