/*
 * Holds the champions offered in one rotation of the event, each with an id, level and star count,
 * plus a flag read from "default_event". Initialize parses "event_champions" only when the social
 * event's fields contain "_template". Any exception is swallowed, and base.Initialize still runs.
 * GetChampionByHeroId finds a parsed champion by id.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game
{
    public class TimeLimitedMobaChampionRotationEvent : GameTimeLimitedEvent
    {
        public class Champion
        {
            public string ChampionId { get; set; } = "";
            /// <summary>
            /// The defaults of 1 apply only to a Champion not built by Initialize. Parsed champions
            /// always take their values from the template.
            /// </summary>
            public int ChampionLevel { get; set; } = 1;
            public int ChampionStars { get; set; } = 1;
        }

        public List<Champion> ChampionsInRotation = new List<Champion>();

        public bool IsDefaultEvent { get; set; }

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            if (osirisEvent.Fields.ContainsKey("_template"))
            {
                try
                {
                    JToken eventChampions = null;
                    if (template.TryGetValue("event_champions", out eventChampions))
                    {
                        foreach (var champion in eventChampions)
                        {
                            JObject championObject = champion as JObject;
                            if (championObject != null)
                            {
                                // Level and stars are stored one below their template values. For
                                // example, "champion_level" 10 and "champion_stars" 3 become 9 and
                                // 2. Non-object entries are skipped.
                                var c = new Champion()
                                {
                                    ChampionId = GetLabel<string>(championObject, "id"),
                                    ChampionLevel = championObject.SafeGetInt("champion_level") - 1,
                                    ChampionStars = championObject.SafeGetInt("champion_stars") - 1
                                };
                                ChampionsInRotation.Add(c);
                            }
                        }
                    }
                    // This runs after the champion list. An exception while parsing champions
                    // skips it and leaves IsDefaultEvent false.
                    IsDefaultEvent = template.SafeGetBool("default_event");
                }
                catch (Exception)
                {
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }

        /// <summary>
        /// Returns the first champion whose id matches, or null if none does.
        /// </summary>
        public Champion GetChampionByHeroId(string heroId)
        {
            return ChampionsInRotation.Find(x => x.ChampionId == heroId);
        }
    }
}
