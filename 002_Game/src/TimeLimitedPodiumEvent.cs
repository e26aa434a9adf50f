/*
 * Reads the template's "podiums" array into Podiums, keyed by kiosk number, and then defers to the
 * base event initialization. Without a template or a "podiums" key, the dictionary stays empty.
 */
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Podium event: while it runs, the social hub's advertising kiosks (by number) show the
    /// event's hero or object and open the event's menu.
    /// </summary>
    public class TimeLimitedPodiumEvent : GameTimeLimitedEvent
    {
        public class Podium
        {
            public string ObjectToSpawn { get; set; }
            public bool IsHero { get; set; }
            public string MenuID { get; set; }
        }

        public Dictionary<int, Podium> Podiums { get; private set; } = new Dictionary<int, Podium>();

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            JToken podiums;
            if (template != null && template.TryGetValue("podiums", out podiums))
            {
                foreach (var podium in podiums)
                {
                    // Entries with the same kiosk number overwrite each other, so the last one
                    // wins. An entry without "kiosk" is stored under key 0, and missing strings
                    // stay null.
                    Podiums[podium.SafeGet<int>("kiosk", 0)] = new Podium
                    {
                        ObjectToSpawn = podium.SafeGetString("object_to_spawn", null),
                        IsHero = podium.SafeGet<bool>("is_hero", false),
                        MenuID = podium.SafeGetString("menu_id", null),
                    };
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }
    }
}
