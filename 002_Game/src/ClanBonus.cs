/*
 * Stat modifier that returns the same stat dictionary whatever level is asked; assigning StatsList
 * raises StatModifierChanged so listeners recompute.
 */
using System.Collections.Generic;

namespace Game
{
    public class ClanBonus : IStatModifier
    {
        public event System.EventHandler StatModifierChanged;

        public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
        {
            // Returns the live dictionary, so in-place edits by callers raise no event.
            return statsList;
        }

        public ClanBonus()
        {
        }

        private Dictionary<Stats.Type, StatValue> statsList = new Dictionary<Stats.Type, StatValue>();
        public Dictionary<Stats.Type, StatValue> StatsList
        {
            get { return statsList; }
            set
            {
                statsList = value;
                StatModifierChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }
}
