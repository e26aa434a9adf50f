/*
 * Matcher that adds one progress each time the profile raises OnDefenseSet. For a Challenge quest,
 * registering while the profile already has a non-empty DefenseTeamId credits one progress at
 * once, so a defense set earlier still counts.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    public class DefenseSetAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnDefenseSet -= DefenseSetup;
            // Removing before adding prevents a second subscription when Register runs again for
            // the same profile.
            profile.OnDefenseSet += DefenseSetup;

            if (
                 type == AchievementType.Challenge &&
                 !string.IsNullOrEmpty(profile.DefenseTeamId)
                 )
            {
                AddProgress(profile, 1, achi, type);
            }
        }


        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
                profile.OnDefenseSet -= DefenseSetup;
        }

        public void DefenseSetup(PlayerProfileComponent profile,List<int> heroesId)
        {
            // The hero list is not read; each defense setup is worth exactly one.
            AddProgress(profile, 1);
        }
    }
}
