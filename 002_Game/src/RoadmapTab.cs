using Ixtarex.Collections;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /**
     * @class RoadmapTab
     * @brief Represent a tab in the roadmap.
     * Associate the tab with an quest which serve as the complete screen.
     * Each tab can contains many milestones.
     */
    public class RoadmapTab
    {
        public string Id { get; set; }
        public bool Enabled { get; set; }

        public string StringIdTitle { get; set; }
        public string StringIdDesc { get; set; }
        public string ImgPath { get; set; }

        public string CompleteGoal { get; set; }        // id of the achievement that serve as complete screen
        public AchievementData CompleteGoalData { get; set; }

        /// <summary>
        /// Write-only: setting it replaces MilestoneTabIds with the comma-split parts; null throws.
        /// </summary>
        public string MilestoneTabs { set { MilestoneTabIds = value.Split(','); } }
        public string[] MilestoneTabIds { get; private set; }

        /// <summary>
        /// Not filled from MilestoneTabIds here; it stays null until assigned.
        /// </summary>
        public List<MilestoneTab> MilestoneTabList { get; set; }

        private string[] _tutoVersionTokens;
        private string _exclusiveTutoVersion;
        public string ExclusiveTutoVersion
        {
            get
            {
                return _exclusiveTutoVersion;
            }

            set
            {
                _exclusiveTutoVersion = value;
                // A null version clears the tokens so the tab shows in every tutorial version.
                _tutoVersionTokens = _exclusiveTutoVersion?.Split(',');
            }
        }

        /// <summary>
        /// Enabled unless a version list exists and lacks this exact token.
        /// </summary>
        public virtual bool EnableInTutoVersion(string version)
        {
            return _tutoVersionTokens == null || _tutoVersionTokens.Contains(version);
        }
    }
}
