/*
 * Currency ids that mix explicit large ids with a small sequence starting at zero.
 */
namespace Game.Tracking
{
    public enum Currency
    {
        SOFT_CURRENCY_5 = 324428,
        SOFT_CURRENCY_4 = 310327,
        HARD_CURRENCY = 121383,
        SOFT_CURRENCY_3 = 121386,
        SOFT_CURRENCY_2 = 121385,
        SOFT_CURRENCY_1 = 121384,
        SOFT_CURRENCY_6 = 350974,
        GOLDSKULL = 356525,
        SILVERSKULL = 356532,
        BRONZESKULL = 356533,
        // Named by the game's tracking (008_Game).
        undefined = 0,
        ANTEICHAN,
        Common_Disc,
        Energy,
        Energy_PVP,
        Epic_Disc,
        Event_Currency_A,
        Event_Currency_B,
        Event_Currency_C,
        Gem,
        Gold,
        GuildCurrency,
        LegendaryDisc,
        PVPGem,
        PvPEnergyPoints,
        RaidEnergy,
        Rare_Disc,
        Tokens,
    }
}
