/*
 * Quest kinds tied to game areas, numbered implicitly from None = 0.
 */
namespace UserInterface.Bridges.Quest.VO
{
    /// <summary>
    /// Type of Quest
    /// </summary>
    public enum QuestType : int
    {
        None = 0,
        Moba,
        WorldMap,
        Shop,
        ShopRefill,
        ShopSpecial,
        ShopPvp,
        BlackMarket,
        ShopBundle,
        PowerUp,
        PowerUpGear,
        Summon,
        Boss,
        Friends,
        Gear,
        Evolve,
        Awaken,
        Rivals,
        Tower,
        Arena,
        Coop,

        /// <summary>
        /// Count is implicitly 21, one past Coop, so it equals the number of members above it.
        /// </summary>
        Count,
    }
}
