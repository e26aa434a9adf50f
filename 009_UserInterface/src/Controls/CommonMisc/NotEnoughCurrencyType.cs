/*
 * Currencies that a not-enough-currency message can refer to; the enum is internal, so only code
 * in this assembly can use it.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges;
using UserInterface.Utilities;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    internal enum NotEnoughCurrencyType
    {
        Soft = 0,
        Hard,
        Stone,
        Shard,
        Essence,
        EssenceSNK,
        Pvp,
        Energy,
        EnergySNK,
        EnergyPVP,
        /// <summary>
        /// Count is 10 and counts only Soft through EnergyPVP; members after it, starting with
        /// GuildBankMoney at 11, have values above Count.
        /// </summary>
        Count,
        GuildBankMoney,
        GuildCurrency,
        OutfitCurrency,
        OutfitCurrencySNK,
        EventCurrency,
        HardSNK,
        ChaosOrb,
        ChaosOrbShard,
        EventEnergy,
        WritOfWar,
        WarToken,
        CowboyToken,
        FoxNinjaToken,
        BronzeSkull,
        SilverSkull,
        GoldSkull,
        SpeedStone,
        SpeedShard,
    }
}
