/*
 * Accumulates a clan level's stat bonuses into StatsList, summing flat and percent values per stat
 * type; both list overloads feed the per-type overload.
 */
using Ixtarex.Engine.TableLoader;
using System.Collections.Generic;

namespace Game
{
    public class ClanStatsBonusData
    {
        public int Level { get; set; }

        public int LevelIncreaseCost { get; set; }

        public List<string> StatsListId { get; set; } = new List<string>();

        public void AddStatList(List<StatValueData> statToAdd)
        {
            foreach(var stat in statToAdd)
            {
                AddStatList(stat.Type, stat.Flat, stat.Percent);
            }
        }

        public void AddStatList(List<StatValue> statToAdd)
        {
            foreach (var stat in statToAdd)
            {
                AddStatList(stat.Type, stat.Flat, stat.Percent);
            }
        }

        public void AddStatList(Stats.Type type, float flat, float percent)
        {
            if(StatsList.ContainsKey(type))
            {
                // Existing entries are changed in place, e.g. Flat 5 added twice gives Flat 10,
                // with no new StatValue.
                StatsList[type].Flat += flat;
                StatsList[type].Percent += percent;
            }

            else
            {
                StatsList[type] = new StatValue { Type = type, Flat = flat, Percent = percent };
            }
        }

        /// <summary>
        /// SortedDictionary keeps entries ordered by Stats.Type whatever order stats were added in.
        /// </summary>
        public SortedDictionary<Stats.Type, StatValue> StatsList { get; set; } = new SortedDictionary<Stats.Type, StatValue>();

    }
}
