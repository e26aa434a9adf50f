/*
 * Matcher that adds one progress to its registered quests each time the profile raises
 * OnRecruitPlayer.
 */
using Ixtarex.Engine;

namespace Game
{
    public class MissionRecruitment : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnRecruitPlayer -= RecruitPlayer;
            // Removing first keeps repeated registration from subscribing RecruitPlayer more than
            // once.
            profile.OnRecruitPlayer += RecruitPlayer;
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnRecruitPlayer -= RecruitPlayer;
            }
        }

        private void RecruitPlayer(PlayerProfileComponent profile)
        {
            // Each recruit event counts as exactly one, whatever was recruited.
            AddProgress(profile, 1);
        }
    }
}
