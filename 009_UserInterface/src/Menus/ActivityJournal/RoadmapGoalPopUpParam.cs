/*
 * Holds the milestone and phase indices, selected goal, milestone tab and starting state for a
 * roadmap goal popup.
 */
using Game;
namespace UserInterface.Menus.ActivityJournal
{
    public class RoadmapGoalPopUpParam
    {
        public int MilestoneIndex
        {
            get;
            set;
        }

        public int PhaseIndex
        {
            get;
            set;
        }

        public GoalData SelectedGoalData;

        public MilestoneTab MilestoneData;

        public RoadmapGoalPopUpState DefaultState;
    }
}
