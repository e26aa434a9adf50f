/*
 * Champion location kinds with explicit values 0 through 20.
 */
namespace UserInterface.Bridges.PlayerProfile
{
    public enum ChampionLocationType
    {
        Gacha = 0,
        Scenario = 1,
        Dungeon = 2,
        ShardsInDungeon = 3,
        BlackMarket = 4,
        PvpShop = 5,
        Critter = 6,
        Event = 7,
        Moba = 8,
        Ads = 9,
        AdsReplacement = 10,
        Fusion = 11,
        SNK_SUMMON = 12,
        SNK_SNK_SHOP = 13,

        /// <summary>
        /// The Exclusive kinds form a block from 14 to 20; because the numbers are explicit,
        /// reordering members does not change existing values.
        /// </summary>
        ExclusiveUndefined = 14,
        ExclusiveNoRedirection = 15,
        ExclusiveHidden = 16,
        ExclusiveArena = 17,
        ExclusiveMoba = 18,
        ExclusiveGacha = 19,
        ExclusiveNews = 20,
    }
}
