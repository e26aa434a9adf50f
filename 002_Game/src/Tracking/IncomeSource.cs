namespace Game.Tracking
{
    /// <summary>
    /// Most sources use large fixed codes, but the small values are special. Because TRACKING_TODO
    /// is 0, default(IncomeSource) and any field left unset serialize as TRACKING_TODO, not as
    /// DEFAULT_VAUE_INCOME_SOURCE.
    /// </summary>
    public enum IncomeSource
    {
        FUSION = 332824,
        BINGO = 357436,
        WHEEL = 357437,
        COOP_SHOP = 356523,
        PATH_GLORY = 356531,
        ELIXIR_FUSION = 332825,
        UNLOCK_OUTFIT = 332826,
        RECRUIT = 332827,
        ADVENTURE_DOUBLE_REWARDS = 327853,
        EVENT_ENERGY = 327852,
        MOBA = 311415,
        CRM_REWARD = 230188,
        SOURCE_5_VS_5 = 310172,
        GUILD_GIFT = 325433,
        SUMMON = 287774,
        NEW_ADVENTURE_GIFT = 321011,
        SHOP = 291688,
        GUILD_LEADERBOARDS_REWARDS = 328717,
        ASYNC_DEFENSE = 311417,
        GUILD_CHECK_IN = 324430,
        GUILD_WAR = 340095,
        CREATE_GUILD_FAILED = 324432,
        ADS_REFRESH = 324433,
        ADS_FREE_REWARDS_SHOP = 324434,
        ASYNC_ATTACK = 311416,
        ACHIEVEMENT_QUEST = 310190,
        AD_REWARD = 230492,
        IAP_SUBSCRIPTION = 233656,
        CHAMPION_EVENT = 319875,
        SEASON_MOBA_REWARD = 318204,
        COLLECT_GOLD_SOCIAL_HUB = 318205,
        TUTORIAL = 293887,
        ACHIEVEMENT = 205681,
        BLACK_MARKET = 291689,
        SEASON_ASYNC_REWARD = 318203,
        BOSS_RAIDS = 291684,
        ADVENTURE = 291685,
        LEVEL_UP = 291686,
        SELL = 291687,
        ULTIMATE_BLITZ = 291682,
        CHALLENGERS = 291683,
        UNSUMMON = 311135,
        CC_GIFT = 311134,
        DAILY_REWARD = 205675,
        SUMMON_TEN = 317963,
        COLLECT_GUILD_REWARD = 324431,
        LEADERBOARD_REWARD_RECEIVED = 205677,
        ACHIEVEMENT_DAILIES = 310189,
        IAP_BUNDLE = 210631,
        COOP = 332799,
        /// <summary>
        /// DEFAULT_VAUE_INCOME_SOURCE is 1, which is separate from the zero default. It has to be
        /// assigned explicitly.
        /// </summary>
        DEFAULT_VAUE_INCOME_SOURCE = 1,
        TRACKING_TODO = 0,
        GUILD_JOIN_CREATE_REWARD = 360184,
        IV_ADS_REPLACEMENT = 332255,
        TWITCH = 362263,
    }
}
