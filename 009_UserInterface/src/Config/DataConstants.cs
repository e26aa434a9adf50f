/*
 * Gathers the fixed strings the UI keys on: currency categories and ids, portrait file names,
 * energy ids, reward types and ids, shop tab text keys, exclusive location tags and cache entry
 * keys, plus one array of hero ids. Every member is a const string except FAKE_HERO_IDS, a static
 * readonly array, so no call order applies. String equality goes by text, so constants that share
 * a value cannot be told apart by any lookup, and several currency, reward and energy constants
 * below do share values; editing one leaves its twins as they were.
 */
namespace UserInterface.Config
{
    public class DataConstants
    {
        // CURRENCY
        public const string CURRENCYCATEGORY_ESSENCE = "Essence";
        /// <summary>
        /// With Essence above, six of the seven category values have a CURRENCYID_ constant of
        /// identical text ("Hard", "Pvp", "Soft", "Social", "Essence", "RealMoney"). Only "Gacha"
        /// has none, so a bare string does not show whether it names a category or an id.
        /// </summary>
        public const string CURRENCYCATEGORY_GACHA = "Gacha";
        public const string CURRENCYCATEGORY_HARD = "Hard";
        public const string CURRENCYCATEGORY_PVP = "Pvp";
        public const string CURRENCYCATEGORY_SOFT = "Soft";
        public const string CURRENCYCATEGORY_SOCIAL = "Social";
        public const string CURRENCYCATEGORY_REALMONEY = "RealMoney";

        /// <summary>
        /// Id values often differ from the constant names: CURRENCYID_PVPCURRENCY is "Pvp" and
        /// CURRENCYID_PVPTROPHY is "AsyncPVPTrophy". Use the constant rather than rebuilding a
        /// string from its name.
        /// </summary>
        public const string CURRENCYID_HARD = "Hard";
        public const string CURRENCYID_SOFT = "Soft";
        public const string CURRENCYID_SOCIAL = "Social";
        public const string CURRENCYID_EXP = "Exp";
        public const string CURRENCYID_ESSENCE = "Essence";
        public const string CURRENCYID_PVPCURRENCY = "Pvp";
        public const string CURRENCYID_PVPTROPHY = "AsyncPVPTrophy";
        public const string CURRENCYID_EVENT_CURRENCY = "EventCurrency";
        public const string CURRENCYID_REALMONEY = "RealMoney";
        public const string CURRENCYID_FREE = "Free";
        /// <summary>
        /// The thirteen summon stone and shard ids from here through CURRENCYID_SUMMON_JOKER_SHARD
        /// reappear with identical text as REWARDID_ constants below. For example,
        /// CURRENCYID_SUMMON_COMMON and REWARDID_SUMMONING_STONE are both "SummoningStone", so
        /// keeping the pairs equal means a rename must touch both lists.
        /// </summary>
        public const string CURRENCYID_SUMMON_COMMON = "SummoningStone";
        public const string CURRENCYID_SUMMON_RARE = "RareStone";
        public const string CURRENCYID_SUMMON_LEGENDARY = "LegendaryStone";
        public const string CURRENCYID_SUMMON_ULTIMATE = "UltimateStone";
        public const string CURRENCYID_SUMMON_FIRE = "FireStone";
        public const string CURRENCYID_SUMMON_WATER = "WaterStone";
        public const string CURRENCYID_SUMMON_NATURE = "NatureStone";
        public const string CURRENCYID_SUMMON_LIGHTDARK = "LightDarkStone";
        public const string CURRENCYID_SUMMON_LEGENDARY_LIGHTDARK_STONE = "LegendaryLightDarkStone";

        public const string CURRENCYID_SUMMON_RARE_SHARD = "RareShard";
        public const string CURRENCYID_SUMMON_LIGHTDARK_SHARD = "LightDarkShard";
        public const string CURRENCYID_SUMMON_LEGENDARY_SHARD = "LegendaryShard";
        public const string CURRENCYID_SUMMON_JOKER_SHARD = "JokerShard";
        public const string CURRENCYID_HEALTH_POTION = "HealthPotion";
        public const string CURRENCYID_GUILD_BANK = "GuildBankMoney";
        public const string CURRENCYID_GUILD_CURRENCY = "GuildCurrency";
        /// <summary>
        /// The four outfit ids all start with "OutfitCurrency". A prefix test on that text matches
        /// all four, while an equality test matches only this first one.
        /// </summary>
        public const string CURRENCYID_OUTFIT_CURRENCY = "OutfitCurrency";
        public const string CURRENCYID_OUTFIT_CURRENCY_RARE1 = "OutfitCurrencyRare1";
        public const string CURRENCYID_OUTFIT_CURRENCY_PREMIUM = "OutfitCurrencyPremium";
        public const string CURRENCYID_OUTFIT_CURRENCY_SNK = "OutfitCurrencySNK";
        public const string CURRENCYID_CHAOS_ORB = "ChaosOrb";
        public const string CURRENCYID_CHAOS_ORB_SHARD = "ChaosOrbShard";
        public const string CURRENCYID_WAR_TOKEN = "WarToken";
        public const string CURRENCYID_COWBOY_TOKEN = "CowboyToken";
        public const string CURRENCYID_WRIT_OF_WAR = "WritOfWar";
        public const string CURRENCYID_MYSTERIOUS_SHARD = "MysteriousShard";
        public const string CURRENCYID_WATCH_AD = "WatchAd";
        public const string CURRENCYID_BRONZE_SKULL = "BronzeSkull";
        public const string CURRENCYID_SILVER_SKULL = "SilverSkull";
        public const string CURRENCYID_GOLD_SKULL = "GoldSkull";
        public const string CURRENCYID_FOX_NINJA_TOKEN = "FoxNinjaToken";
        public const string CURRENCYID_SPEED_STONE = "SpeedStone";
        public const string CURRENCYID_SPEED_SHARD = "SpeedShard";
        /// <summary>
        /// This differs from CURRENCYID_HARD only by the "SNK" ending, so an equality check against
        /// "Hard" misses it, but StartsWith("Hard") would catch both.
        /// </summary>
        public const string CURRENCYID_HARD_SNK = "HardSNK";

        //PORTRAITS
        public const string PORTRAIT_NOT_FOUND = "portrait_default.png";
        /// <summary>
        /// These five portrait constants all hold the same file name, which differs from
        /// PORTRAIT_NOT_FOUND. Each is its own constant, so pointing one at another image means
        /// editing only that line. The values are bare file names with an extension, unlike the
        /// folder strings in Paths.
        /// </summary>
        public const string PORTRAIT_CUSTOMER_CARE = "bossdragon_fire_awk.png";
        public const string PORTRAIT_DAILY_GIFT = "bossdragon_fire_awk.png";
        public const string PORTRAIT_POINT_CUT = "bossdragon_fire_awk.png";
        public const string PORTRAIT_SHOP = "bossdragon_fire_awk.png";
        public const string PORTRAIT_IXTAREX = "bossdragon_fire_awk.png";

        // ENERGY
        public const string ENERGYCATEGORY_ENERGY = "Energy";

        /// <summary>
        /// ENERGYID_SCENARIO, ENERGYCATEGORY_ENERGY and REWARDID_ENERGY all hold "Energy", so that
        /// text alone cannot tell category, id and reward id apart. ENERGYID_PVP likewise equals
        /// REWARDID_ENERGYPVP.
        /// </summary>
        public const string ENERGYID_SCENARIO = "Energy";
        public const string ENERGYID_PVP = "EnergyPVP";
        public const string ENERGYID_SNK = "EnergySNK";
        /// <summary>
        /// Unlike the other three energy ids, this one puts "Energy" first-word last, so a
        /// StartsWith("Energy") test misses it.
        /// </summary>
        public const string ENERGYID_EVENT = "EventEnergy";

        // REWARDS
        public const string REWARDTYPE_CHAMPION = "HeroReward";
        /// <summary>
        /// All eleven reward type values end in "Reward", and suffix tests overlap.
        /// EndsWith("ExpReward") matches both "HeroExpReward" and "ExpReward", and
        /// EndsWith("GearReward") matches both GearReward and RolledGearReward.
        /// </summary>
        public const string REWARDTYPE_CHAMPIONEXP = "HeroExpReward";
        public const string REWARDTYPE_CURRENCY = "CurrencyReward";
        public const string REWARDTYPE_ENERGY = "EnergyReward";

        public const string REWARDTYPE_INVENTORY_EXPANSION = "InventoryExpansionReward";
        public const string REWARDTYPE_GEAR = "GearReward";
        public const string REWARDTYPE_ROLLED_GEAR = "RolledGearReward";
        public const string REWARDTYPE_PLAYER_EXP = "ExpReward";
        public const string REWARDTYPE_PLAYER_EXP_BOOST = "XPBoostReward";

        public const string REWARDTYPE_CHAMPION_SHARDS = "ShardReward";
        public const string REWARDTYPE_CHAMPION_OUTFIT = "OutfitReward";

        /// <summary>
        /// Reward ids repeat other ids exactly: "Hard", "Soft" and "Exp" equal CURRENCYID_HARD,
        /// CURRENCYID_SOFT and CURRENCYID_EXP, and "Energy" and "EnergyPVP" equal ENERGYID_SCENARIO
        /// and ENERGYID_PVP.
        /// </summary>
        public const string REWARDID_HARD = "Hard";
        public const string REWARDID_SOFT = "Soft";
        public const string REWARDID_ENERGY = "Energy";
        /// <summary>
        /// The name says hero experience, but the text "Exp" is the same as CURRENCYID_EXP. The
        /// champion experience reward type is the separate string "HeroExpReward".
        /// </summary>
        public const string REWARDID_HEROXP = "Exp";
        public const string REWARDID_ENERGYPVP = "EnergyPVP";

        public const string REWARDID_SUMMONING_STONE = "SummoningStone";
        public const string REWARDID_RARE_STONE = "RareStone";
        public const string REWARDID_LEGENDARY_STONE = "LegendaryStone";
        public const string REWARDID_FIRE_STONE = "FireStone";
        public const string REWARDID_WATER_STONE = "WaterStone";
        public const string REWARDID_NATURE_STONE = "NatureStone";
        public const string REWARDID_LIGHTDARK_STONE = "LightDarkStone";
        public const string REWARDID_LEGENDARY_LIGHTDARK_STONE = "LegendaryLightDarkStone";
        public const string REWARDID_ULTIMATE_STONE = "UltimateStone";
        public const string REWARDID_RARE_SHARD = "RareShard";
        public const string REWARDID_LIGHTDARK_SHARD = "LightDarkShard";
        public const string REWARDID_LEGENDARY_SHARD = "LegendaryShard";
        public const string REWARDID_JOKER_SHARD = "JokerShard";

        public const string REWARDID_MYSTERIOUS_SHARD = "MysteriousShard";

        //SHOP
        public const string SHOP_TAB_ADS = "menu.shop_tab_ads";
        /// <summary>
        /// Shop tab values are dotted text keys, not display text. Most sit under the "menu."
        /// prefix with "shop_tab_" names.
        /// </summary>
        public const string SHOP_TAB_BLACKMARKET = "menu.shop_tab_blackmarket";
        public const string SHOP_TAB_BUNDLES = "menu.shop_tab_bundles";
        public const string SHOP_TAB_PVP = "menu.shop_tab_pvp";
        public const string SHOP_TAB_REFILL = "menu.shop_tab_refill";
        public const string SHOP_TAB_SPECIAL = "menu.shop_tab_special";
        public const string SHOP_TAB_SUBSCRIPTIONS = "menu.shop_tab_subscriptions";
        public const string SHOP_TAB_GUILD = "menu.shop_tab_guild";
        /// <summary>
        /// This tab uses a key under the "coop." prefix instead of a "menu.shop_tab_" key.
        /// </summary>
        public const string SHOP_TAB_COOP = "coop.grouplobby_mode_coop";
        public const string SHOP_TAB_GUILDWAR = "menu.shop_tab_guildwar";
        public const string SHOP_TAB_EVENT = "menu.shop_tab_event";
        public const string SHOP_TAB_OUTFITS = "menu.shop_tab_outfits";
        public const string SHOP_TAB_SNK = "menu.shop_tab_snk";
        /// <summary>
        /// This value is "menu.shop_promo_banner", the only "menu." key here without the
        /// "shop_tab_" part.
        /// </summary>
        public const string SHOP_TAB_HOT = "menu.shop_promo_banner";
        public const string SHOP_TAB_ADS_REPLACEMENT = "china.shop_tab_iv_ads_replacement";

        // CHAMPIONS
        public const string CHAMPION_CLASS_BOSS = "Boss";

        /// <summary>
        /// Twenty-nine distinct hero id strings, each made of a base name, then fire, water or
        /// nature, and for some an "_awk" ending. For example, index 0 is "bountyhunter_fire" and
        /// index 1 is "dragonguard_nature_awk". Being static readonly fixes only the array
        /// reference; the array is public and its elements can still be reassigned, and any such
        /// write is seen by every reader.
        /// </summary>
        public readonly static string[] FAKE_HERO_IDS = new string[]
        {
                "bountyhunter_fire",
                "dragonguard_nature_awk",
                "faerie_water_awk",
                "archergirl_water_awk",
                "dragonguard_fire_awk",
                "archergirl_fire_awk",
                "dryad_water",
                "archergirl_nature_awk",
                "boonsister_fire",
                "boonsister_nature",
                "dinorider_nature_awk",
                "faerie_fire_awk",
                "dinorider_fire_awk",
                "dinorider_water_awk",
                "faerie_nature_awk",
                "bountyhunter_water",
                "bountyhunter_nature",
                "candygirl_fire",
                "candygirl_water",
                "candygirl_nature",
                "dryad_nature",
                "skandengine_fire",
                "invoker_water_awk",
                "invoker_fire_awk",
                "symbiot_nature",
                "symbiot_water",
                "dryad_fire",
                "boonsister_water",
                "dragonguard_water_awk",
        };

        /// <summary>
        /// Location tags are lowercase with underscores. Six start with "past_", four with
        /// "current_", and "hidden" has neither, so a prefix test sorts them into three groups. The
        /// two sets differ in shape, for example "past_release_exclusive" against
        /// "current_exclusive".
        /// </summary>
        public const string EXCLUSIVE_LOCATION_HIDDEN = "hidden";
        public const string EXCLUSIVE_LOCATION_PAST_ARENA = "past_arena";
        public const string EXCLUSIVE_LOCATION_PAST_MOBA = "past_moba";
        public const string EXCLUSIVE_LOCATION_PAST_RELEASE_ARENA = "past_release_arena";
        public const string EXCLUSIVE_LOCATION_PAST_RELEASE_EVENT = "past_release_event";
        public const string EXCLUSIVE_LOCATION_PAST_RELEASE_EXCLUSIVE = "past_release_exclusive";
        public const string EXCLUSIVE_LOCATION_PAST_RELEASE_MOBA = "past_release_moba";
        public const string EXCLUSIVE_LOCATION_CURRENT_RELEASE_EVENT = "current_release_event";
        public const string EXCLUSIVE_LOCATION_CURRENT_EXCLUSIVE = "current_exclusive";
        public const string EXCLUSIVE_LOCATION_CURRENT_MOBA = "current_moba";
        public const string EXCLUSIVE_LOCATION_CURRENT_ARENA = "current_arena";

        //CACHE KEYS
        public const string CACHE_KEY_CURRENTLEVEL = "UI_CurrentLevel";
        /// <summary>
        /// All 41 cache key values are distinct, so no two constants address the same entry.
        /// Thirty-two start with "UI_" and nine do not, so code that selects entries by that prefix
        /// would skip those nine.
        /// </summary>
        public const string CACHE_KEY_HAD_ACTIONPHASE = "UI_HadActionPhase";
        public const string CACHE_KEY_IS_MOBA = "UI_IsMobaActionPhase";
        public const string CACHE_KEY_MULTIPLAYER_INVITATION_ROOM_ID = "UI_MultiplayerInvitationRoomId";
        /// <summary>
        /// The key text is "UI_MultiplayerGameMode", without the "Invitation" in the constant's
        /// name; anything searching stored entries must use the text.
        /// </summary>
        public const string CACHE_KEY_MULTIPLAYER_INVITATION_GAME_MODE = "UI_MultiplayerGameMode";
        public const string CACHE_KEY_MULTIPLAYER_INVITE_TYPE = "UI_MultiplayerInviteType";
        public const string CACHE_KEY_MULTIPLAYER_DIFFICULTY = "UI_MultiplayerDifficulty";
        public const string CACHE_KEY_IS_POST_ACTION_PHASE = "UI_IsPostActionPhase";
        public const string CACHE_KEY_ISFIRSTLOADING = "UI_IsFirstLoading";
        public const string CACHE_KEY_ISSPLASHPLAYING = "UI_IsSplashPlaying";
        public const string CACHE_KEY_LIVEOPS_REDIRECTION = "UI_liveOpsRedirection";
        public const string CACHE_KEY_MOBA_CURRENT_PLAYER = "UI_MobaCurrentPlayer";
        public const string CACHE_KEY_MOBA_TEAM1 = "UI_MobaTeam1";
        public const string CACHE_KEY_MOBA_TEAM2 = "UI_MobaTeam2";
        /// <summary>
        /// These three replay keys, and the keys for reload mode, the tutorial failsafe, the two
        /// debug spawners, auto replay and going on after a loss, carry no "UI_" prefix.
        /// </summary>
        public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY = "MultiplayerTeamReplayId";
        public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY_MODE = "MultiplayerTeamReplayMode";
        public const string CACHE_KEY_MULTIPLAYER_TEAM_REPLAY_DIFFICULTY = "MultiplayerTeamReplayDifficulty";
        public const string CACHE_KEY_NOT_FIRST_FOCUS = "UI_NotFirstFocus";
        public const string CACHE_KEY_NOTIFICATION_REDIRECTION = "UI_NotificationRedirection";
        public const string CACHE_KEY_PREV_SCENARIO_ID = "UI_PrevScenarioId";
        public const string CACHE_KEY_PREV_SCENARIO_DIFFICULTY = "UI_PrevScenarioDifficulty";
        public const string CACHE_KEY_PREV_DUNGEON_BOSS_ID = "UI_PrevDungeonBossId";
        public const string CACHE_KEY_PREV_TOWER_ID = "UI_PrevTowerId";
        public const string CACHE_KEY_PREV_TOWER_DIFFICULTY = "UI_PrevTowerDifficulty";
        public const string CACHE_KEY_PREV_MISSION_ID = "UI_PrevMissionId";
        public const string CACHE_KEY_REDIRECTION = "UI_Redirection";
        public const string CACHE_KEY_REDIRECTION_DETAIL = "UI_RedirectionDetail";
        public const string CACHE_KEY_REDIRECTION_TAB_INDEX = "UI_RedirectionTabIndex";
        public const string CACHE_KEY_ONLINE_RELOAD_GAME_MODE = "ReloadGameModeType";
        public const string CACHE_KEY_REVENGE_HISTORY_EXPOSED = "UI_RevengeHistoryExposed";
        public const string CACHE_KEY_GUIDANCE_TAB_INDEX = "UI_GuidanceTabIndex";
        public const string CACHE_KEY_CHAT_INPUT_TEXT = "UI_ChatInputText";
        public const string CACHE_KEY_IS_FIRST_LOGIN = "UI_IsFirstLogin";
        public const string CACHE_KEY_SHOP_TAB_INDEX = "UI_ShopTabIndex";
        public const string CACHE_KEY_GUILD_ADS_DATETIME_ON_CHAT = "UI_GuildAdsDateTime";
        public const string CACHE_KEY_GACHA_CURRENCY_CHANGED = "UI_GachaCurrencyChanged";
        public const string CACHE_KEY_HACKTUTORIALFAILSAFE_FIRSTLOGIN = "HackTutorialFailsafe_FirstLogin";
        public const string CACHE_KEY_DEBUGSPAWNER_PLAYER = "DebugSpawner_Player";
        public const string CACHE_KEY_DEBUGSPAWNER_ENEMY = "DebugSpawner_Enemy";
        public const string CACHE_KEY_AUTO_REPLAY = "AutoReplay";
        public const string CACHE_KEY_GO_ON_AFTER_LOSS = "GoOnAfterLoss";
    }
}
