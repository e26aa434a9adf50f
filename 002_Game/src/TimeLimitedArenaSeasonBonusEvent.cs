/*
 * Reads arena season bonuses from an event template into two maps, one for attack and one for
 * defense. Each map is keyed by the entry's "element" label and holds a list of stat bonuses.
 * Initialize walks the "attack" and "defense" arrays and hands each entry to ParseBonus with the
 * matching map, then runs the base initialization. Entries that share an element add to the same
 * list rather than replacing it.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TimeLimitedArenaSeasonBonusEvent : GameTimeLimitedEvent
    {
        public Dictionary<string, List<StatValue>> Attack { get; private set; } = new Dictionary<string, List<StatValue>>();
        public Dictionary<string, List<StatValue>> Defense { get; private set; } = new Dictionary<string, List<StatValue>>();

        /// <summary>
        /// Adds one template entry's stats to the given map. An entry whose "stats" is missing or
        /// empty is skipped before its element key is looked up, so it creates no map entry.
        /// </summary>
        private void ParseBonus(JObject bonus, Dictionary<string, List<StatValue>> bonuses)
        {
            JToken stats;
            if (bonus.TryGetValue("stats", out stats) && stats.HasValues)
            {
                var element = GetLabel<string>(bonus, "element");
                if (!bonuses.ContainsKey(element))
                {
                    bonuses.Add(element, new List<StatValue>());
                }

                foreach (var stat in stats)
                {
                    // A plain "stat_type" string is used first; if it is missing or empty, the
                    // name is read through GetLabel instead.
                    var statTypeName = stat.SafeGetString("stat_type", null);
                    if (string.IsNullOrEmpty(statTypeName))
                    {
                        statTypeName = GetLabel<string>(stat as JObject, "stat_type");
                    }
                    // Missing "flat" or "percent" values become 0, so a stat may carry only one of
                    // the two.
                    var statFlat = stat.SafeGet<float>("flat", 0);
                    var statPercent = stat.SafeGet<float>("percent", 0);
                    // Enum.Parse throws on a name that is not a Stats.Type member, and nothing
                    // here catches it, so the exception leaves Initialize before base.Initialize
                    // runs.
                    var statType = (Stats.Type)Enum.Parse(typeof(Stats.Type), statTypeName);
                    bonuses[element].Add(new StatValue()
                    {
                        Type = statType,
                        Flat = statFlat,
                        Percent = statPercent
                    });
                }
            }
        }
        
        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            JToken attackBonus;
            if (template.TryGetValue("attack", out attackBonus))
            {
                foreach (var bonus in attackBonus)
                {
                    ParseBonus(bonus as JObject, Attack);
                }
            }

            JToken defenseBonus;
            if (template.TryGetValue("defense", out defenseBonus))
            {
                foreach (var bonus in defenseBonus)
                {
                    ParseBonus(bonus as JObject, Defense);
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }
    }
}
