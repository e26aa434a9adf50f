/*
 * Optional phase and milestone indices; either may be null.
 */
namespace UserInterface.Menus.ActivityJournal
{
    public class RoadmapParam
    {
        public int? PhaseIndex { get; set; }
        public int? MilestoneIndex { get; set; }
    }
}
