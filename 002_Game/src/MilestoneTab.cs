using System.Collections.Generic;

namespace Game
{
    /**
     * @class MilestoneTab
     * @brief Represent a milestone in the roadmap.
     */
    public class MilestoneTab
    {
        public string Id { get; set; }

        public string StringIdTitle { get; set; }
        public string StringIdDesc { get; set; }
        public string ImgPath { get; set; }
        public string ImgPathPopup { get; set; }
        public string Hero3D { get; set; }              //ID of the 3D hero to show in the popup for this milestone
        public RoadmapCharacters Hero3DData { get; set; }   //data of the hero above

        public string CompleteGoal { get; set; }        // id of the achievement that serve as complete screen
        public AchievementData CompleteGoalData { get; set; }

        /// <summary>
        /// Write-only setter that splits on commas into GoalIds; null throws, and GoalIds can also
        /// be set directly.
        /// </summary>
        public string Goals { set { GoalIds = value.Split(','); } }
        public string[] GoalIds { get; set; }

        /// <summary>
        /// Stays null until assigned; nothing here builds it from GoalIds.
        /// </summary>
        public List<AchievementData> GoalList { get; set; }
    }

    public class RoadmapCharacters
    {
        public string Id { get; set; }
        public string TemplatePath { get; set; }
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float RotationY { get; set; }
        public float Scale { get; set; }
    }
}
