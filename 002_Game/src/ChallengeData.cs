namespace Game
{
    /**
     * @class ChallengeData
     * @brief Represent a challenge quest.
     * The goal of the challenge is to get the most points. The player need to complete the goal to allow himself to really receive the rewards.
     */
    public class ChallengeData : AchievementData
    {
        /// <summary>
        /// Grants rewards exactly as the base claim does.
        /// </summary>
        public override void Claim(PlayerProfileComponent player)
        {
            base.Claim(player);
        }
    }
}
