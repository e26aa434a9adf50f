/*
 * Income source ids, mostly gacha kinds with explicit ids listed out of numeric order, plus a
 * small sequence starting at zero.
 */
namespace Game.Tracking
{
    public enum IncomeCriteria
    {
        GACHA_TUTO_C_COMMON_S2 = 307137,
        GACHA_TUTO_C_RARE_S2 = 307138,
        GACHA_TUTO_C_LEGENDARY_S2 = 307139,
        GACHA_CHAMPIONS_SHARDS = 328716,
        GACHA_TUTO_COMMON_S2 = 288404,
        GACHA_TUTO_COMMON = 288400,
        GACHA_TUTO_LEGENDARY = 288401,
        GACHA_TUTO_LEGENDARY_S2 = 288402,
        GACHA_TUTO_RARE_S2 = 288403,
        GACHA_RARE = 288393,
        GACHA_ULTIMATE = 353006,
        GACHA_MYSTERIOUS = 353007,
        GACHA_NINJAFROG = 305921,
        EXCLUSIVE_GACHA = 328046,
        GACHA_LEGENDARY = 288394,
        GACHA_LEGENDARYLIGHTDARK = 353009,
        GACHA_FIRE = 288395,
        GACHA_WATER = 288396,
        GACHA_NATURE = 288397,
        GACHA_COMMON = 288392,
        GACHA_LEGENDARYSHARD = 310188,
        GACHA_LIGHTANDDARKSHARD = 310187,
        GACHA_RARESHARD = 310186,
        GACHA_LIGHT_AND_DARK = 288398,
        GACHA_TUTO_RARE = 288399,
        // Named by the game's tracking (008_Game).
        undefined = 0,
        BOSS_RSC,
        COOP,
        DIVINE_DRAW_SELL,
        /// <summary>
        /// Gets 4, a different value from GACHA_CHAMPIONS_SHARDS above.
        /// </summary>
        GACHA_CHAMPIONS,
    }
}
