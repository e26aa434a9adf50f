using System.Collections.Generic;
using Ixtarex.Engine.ComponentModel;

namespace Game
{
    /// <summary>
    /// A clan's season figures used to work out rewards.
    /// </summary>
    public class SeasonDataForRewards
    {
        /// <summary>
        /// Gets or sets the start elo.
        /// </summary>
        /// <value>The start elo.</value>
        public int StartELO { get; set; }

        /// <summary>
        /// Gets or sets the end elo.
        /// </summary>
        /// <value>The end elo.</value>
        public int EndELO { get; set; }

        /// <summary>
        /// Gets or sets the diff elo.
        /// </summary>
        /// <value>The diff elo.</value>
        public int DiffELO { get; set; }

        /// <summary>
        /// Gets or sets the contributions.
        /// </summary>
        /// <value>The contributions.</value>
        public Dictionary<string, float> Contributions { get; set; } = new Dictionary<string, float>();

        /// <summary>
        /// Gets or sets the def member count.
        /// </summary>
        /// <value>The def member count.</value>
        public int DefMemberCount { get; set; }

        /// <summary>
        /// Marks the season as disqualified for rewards.
        /// </summary>
        public bool Dsq { get; set; }
    }
}
