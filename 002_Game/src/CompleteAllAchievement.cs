/*
 * Matcher whose progress counts other achievements completed on the same profile. On Register it
 * sets RequiredAmount to the number of ids listed in CompleteMissions for Goal quests, or
 * otherwise to the number of non-optional other quests of the same type. Each completion on the
 * profile adds one to that type unless the completed quest is optional or is not in
 * CompleteMissions. When this quest itself completes, AchievementCompletedEvent unregisters it.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /**
     * @class CompleteAllAchievement
     * @brief Achievement matcher for completing all other achievements.
     */

    public class CompleteAllAchievement : AchievementMatcher
    {
        public string CompleteMissions { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            // Removing before adding keeps a repeated Register from attaching the handlers twice.
            // Removing a handler that is not attached does nothing.
            AchievementCompletedEvent -= OnAchievementCompleted;
            profile.OnCompletedAchievement -= OnAnyAchievementCompleted;
            AchievementCompletedEvent += OnAchievementCompleted;
            profile.OnCompletedAchievement += OnAnyAchievementCompleted;

            Dictionary<string, AchievementState> dict = profile.AchievementSection.GetAchievementDict(type);
            AchievementComponent achievementComponent = profile.World.GetGlobalComponent<AchievementComponent>();

            uint requiredAmount = 0;

            if (type == AchievementType.Goal)
            {
                // Example: "a,b,c" gives 3. An empty string still gives 1, because Split returns
                // one empty element. A null CompleteMissions throws here for Goal quests.
                requiredAmount = (uint)CompleteMissions.Split(',').Count();
            }
            else
            {
                foreach (AchievementData data in achievementComponent.GetAchievementList(type))
                {
                    // The quest itself is excluded. IsOptional null counts as required, since only
                    // true skips a quest.
                    if (achi != data)
                    {
                        if (!(data.IsOptional == true))
                            requiredAmount++;
                    }
                }
            }

            // The quest's id must already be a key in the dictionary, or the indexer throws
            // KeyNotFoundException.
            dict[achi.Id].RequiredAmount = requiredAmount;
        }


        public void OnAchievementCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
            Unregister(type, data, profile);
        }


        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnCompletedAchievement -= OnAnyAchievementCompleted;
                AchievementCompletedEvent -= OnAchievementCompleted;
            }
        }

        public void OnAnyAchievementCompleted(System.Object sender, AchievementArgs args)
        {
            PlayerProfileComponent profile = (PlayerProfileComponent)sender;

            if (args.Achi.IsOptional == true)
                return;

            // A null or empty CompleteMissions lets any non-optional completion count. Otherwise
            // the id must equal one token exactly; for example, with "q1,q2", a completed "q3" is
            // ignored.
            if (!string.IsNullOrEmpty(CompleteMissions) && !CompleteMissions.Split(',').ToList().Any(x => x == args.Achi.Id))
                return;

            // Progress goes to the completed quest's own type, not necessarily the type this
            // matcher registered with.
            AddProgressToType(profile, args.Type, 1);
        }
    }
}
