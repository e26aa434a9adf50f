/*
 * Kinds of reward a player can receive, from energy and summoning stones to currencies, boosts,
 * champions, gear and outfits. Values are implicit, so inserting a member renumbers every member
 * after it.
 */
using UserInterface.Components;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public enum RewardType : int
    {
        /// <summary>
        /// None is 0, so a zero or default RewardType reads as no reward.
        /// </summary>
        None = 0,               //MissionBox Null Check
        RefillEnergy,           //Refill Energy
        Energy,
        EnergyPVP,
        SummoningStone,         // Regular Stone
        RareStone,              // Cat Paw Stone
        LegendaryStone,
        FireStone,
        WaterStone,
        NatureStone,
        LightDarkStone,
        LegendaryLightDarkStone,
        UltimateStone,
        Shard,
        Hard,
        Soft,                   // Silver
        Essence,                // Event currency
        PvpCurrency,
        BronzeSkull,
        SilverSkull,
        GoldSkull,
        PlayerXP,
        GoldBoost,              //Powerup
        XpBoost,                //PowerUp
        Champion,
        Gear,
        ChampionShards,
        EnergyMaxUp,            // Arena and TowerDefense
        GuildCurrency,                
        EventCurrency,          
        HealthPotion,           // TowerDefense and Arena
        ChampionOutfit,         // ChampionOutfit
        OutfitCurrency,
        OutfitCurrencyPremium,
        OutfitCurrencyRare1,
        ChaosOrb,
        ChaosOrbShard,
        WarToken,
        CowboyToken,
        FoxNinjaToken,
        InventoryUpgrade,
        HardSNK,
        WritOfWar,
        EnergySNK,
        OutfitCurrencySNK,
        JokerShard,
        SpeedStone,
        SpeedShard,
        AllMobaChampAutoRenewal,
        AllMobaChampFree,
        MysteriousShard,
        /// <summary>
        /// Count is implicitly 51, one past MysteriousShard, and equals the number of members
        /// before it, None included.
        /// </summary>
        Count,   
    }
}
