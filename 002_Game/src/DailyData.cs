using Ixtarex.Engine;

namespace Game
{
    /**
     * @class DailyData
     * @brief Represent a daily quest.
     * There is no daily rewards. The rewards is the progression through the achievements.
     */
    public class DailyData : AchievementData
    {
        /// <summary>
        /// Uses the matcher, as the base class does; throws if Matcher is null.
        /// </summary>
        public override bool IsEnable(World world, PlayerProfileComponent profile)
        {
            return Matcher.IsEnable(world, profile);
        }

        public override void Claim(PlayerProfileComponent player)
        {
            base.Claim(player);
        }
    }
}
