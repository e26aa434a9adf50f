/*
 * Sort orders for champion lists; most criteria come as an ascending value followed by its Desc
 * counterpart.
 */
namespace UserInterface.Bridges.PlayerProfile
{
    public enum ChampionFilterSortType
    {
       Level,
        LevelDesc,
        Star,
        StarDesc,
        Element,
        ElementDesc,
        Family,
        FamilyDesc,
        FamilyAlphabet,
        FamilyAlphabetDesc,
        Awaken,
        AwakenDesc,
        Available,
        AvailableDesc,
        CanCombat,
        CanCombatDesc,
        CritterSkill,
        CritterSkillDesc,
        CritterStar,
        CritterStarDesc,
        CritterStarWithLevel0,
        CritterStarWithLevel0Desc,
        CritterXP,
        CritterXPDesc,
        BattleRating,
        BattleRatingDesc,
        /// <summary>
        /// IsMaxEvolution has no Desc partner; values are implicit, so it is 26.
        /// </summary>
        IsMaxEvolution,
    }
}
