namespace Game
{
    /**
     * @class SubAchievementData
     * @brief Display sub progression of another achievement.
     */
    public class SubAchievementData : AchievementData
    {
        /// <summary>
        /// Claiming grants nothing, as this type only shows another achievement's progress.
        /// </summary>
        public override void Claim(PlayerProfileComponent player)
        {
        }
    }
}
