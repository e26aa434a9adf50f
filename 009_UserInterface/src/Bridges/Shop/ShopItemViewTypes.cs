/*
 * The way a shop item displays, covering currencies and energy as well as bundles, gear, boosters,
 * daily offers and gacha kinds.
 */
namespace UserInterface.Bridges.Shop
{
    public enum ShopItemViewTypes : int
    {
        /// <summary>
        /// None is 0, the default value.
        /// </summary>
        None = 0,
        Energy,
        EnergyPVP,
        Soft,
        /// <summary>
        /// Hard is 4 here but 14 in RewardType; the two enums share names but not numbers, so map
        /// between them by name, not by casting.
        /// </summary>
        Hard,
        Champion,
        Stone,
        Shard,
        ChaosOrb,
        ChaosOrbShard,
        HardSNK,
        OutfitCurrency,
        OutfitCurrencyPremium,
        OutfitCurrencyRare1,
        Naming,
        Bundle,
        Unlock,
        Gear,
        GearPack,
        XPBooster,
        GoldBooster,
        AllMobaChampAutoRenewal,
        AllMobaChampFree,
        DailyGems,
        DailySoft,
        DailyEnergy,
        DailyPvpEnergy,
        DailyShard,
        DailyStone,
        Essence,
        EssencePack,
        HealthPotion,
        Ads,
        AdsGacha,
        MysteryGacha,
        CoopGacha,
        AdsReplacementGacha,
        ChampionOutfit,
        CrmDefined,
        ChampionShards,
        EventCurrency,
        DailyEventCurrency,
        InventoryUpgrade,
        EnergySNK,
        WritOfWar,
        WarToken,
        CowboyToken,
        FoxNinjaToken,
        JokerShard,
        BronzeSkull,
        SilverSkull,
        GoldSkull,      
        OutfitCurrencySNK,
        SpeedStone,
        SpeedShard, 

        /// <summary>
        /// Count is implicitly 55, one past SpeedShard.
        /// </summary>
        Count,
    }
}
