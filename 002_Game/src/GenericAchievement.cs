/*
 * Counts named generic profile events: when the event's string equals String, the event's count is
 * added to every achievement this matcher feeds.
 */
namespace Game
{
    using Ixtarex.Engine;
    using System;

    public class GenericAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnGenericAchievement -= new PlayerProfileComponent.GenericAchievementDelegate(this.Generic);
            profile.OnGenericAchievement += new PlayerProfileComponent.GenericAchievementDelegate(this.Generic);
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            // The base only queues the removal, so the handler is detached when the count that
            // still includes the removed achievement is one.
            if (base.RegisteredAchievements.Count == 1)
            {
                profile.OnGenericAchievement -= new PlayerProfileComponent.GenericAchievementDelegate(this.Generic);
            }
        }

        public string String { get; set; }

        private void Generic(PlayerProfileComponent profile, string s, uint count = 1)
        {
            if (this.String == s)
            {
                this.AddProgress(profile, count, false);
            }
        }
    }
}
