/*
 * Matcher that converts a finished match into progress, using configurable amounts for a victory,
 * a defeat and an MVP, which are added together.
 */
using Ixtarex.Engine;

namespace Game
{
    public class MOBAProgressionAchievement : AchievementMatcher
    {
        public int MOBAVictoryProgress { get; set; }
        public int MOBADefeatProgress { get; set; }
        public int MOBAMVPProgress { get; set; }

        public void FinishMOBA(PlayerProfileComponent playerProfile, MissionResult.Status status, bool mvp)
        {
            int progress = 0;
            // Statuses other than Success and Failed add nothing from this switch.
            switch (status)
            {
                case MissionResult.Status.Success:
                    progress += MOBAVictoryProgress;
                    break;
                case MissionResult.Status.Failed:
                    progress += MOBADefeatProgress;
                    break;
            }
            if (mvp)
                progress += MOBAMVPProgress;
            // Example: with victory 3 and MVP 2, a won MVP match adds 5. A total of zero or less
            // adds nothing, which also keeps negative values out of the uint cast.
            if (progress > 0)
                AddProgress(playerProfile, (uint)progress);
        }
    }
}
