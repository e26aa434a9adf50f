/*
 * Redirect targets, covering game modes and shops as well as guild, summon, news and inbox
 * screens; the implicit values end with Count at 57.
 */
namespace UserInterface.Managers
{
    public enum RedirectionType
    {
        None = 0,
        Moba,
        Coop,
        /// <summary>
        /// QuestType shares names with this enum but not numbers: WorldMap is 2 there and 3 here,
        /// so map between them by name, not by casting.
        /// </summary>
        WorldMap,
        Shop,
        ShopRefill,
        ShopSpecial,
        /// <summary>
        /// SpecialShop (7) is a separate value from ShopSpecial (6), just as BundleShop (20) is
        /// separate from ShopBundle (19).
        /// </summary>
        SpecialShop,
        PVPShop,
        AdShop,
        AdsReplacementShop,
        GuildShop,
        GuildJoin,
        GuildCreate,
        GuildGift,
        GuildCheckin,
        GuildInfo,
        GuildWar,
        BlackMarket,
        ShopBundle,
        BundleShop,
        ShopCoop,
        ShopOutfits,
        ShopSNK,
        ShopEvent,
        PowerUp,
        PowerUpGear,
        Summon,
        SummonCommon,
        SummonRare,
        SummonChampionShard,
        Boss,
        Dungeon,
        Friends,
        UseFriendLending,
        Gear,
        Evolve,
        Awaken,
        Rivals,
        Tower,
        Arena,
        Advertisement,
        RitualSummon,
        Fusion,
        Missions,
        ByAchievementData,
        Leaderboard,
        Roadmap,
        NewsFeed,
        NewsFeedBingoEvent,
        NewsFeedCurrencyEvent,
        CascadeOffer,
        MultipleOffer,
        CustomerCare,
        RedeemCode,
        Inbox,
        RoadmapGoal,
        Count,
    }
}
