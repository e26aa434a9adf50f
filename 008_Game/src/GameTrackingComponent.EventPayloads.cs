/*
 * Turns game-side occurrences into analytics events: each Track method takes the event's fields as
 * separate arguments, packs them in a fixed order into a generic payload object whose type
 * arguments mirror those fields, and hands it with a TrackingEvents constant to TrackEvent from
 * the base TrackingComponent. Several methods turn nullable enum arguments into uint, with 0 for
 * an absent value, so every payload has the same set of columns. Only the achievement method
 * filters its input. The class also declares shared state here: menu and tab names, string keys,
 * per-agent counters, fixed-size champion arrays, a pending-conversion map and two nested data
 * types.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Game.Tracking;
using Ixtarex.OnlinePlatform;
using UserGender = Game.Tracking.UserGender;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        /// <summary>
        /// Sends one tutorial event with the action and progress in the order they arrive.
        /// </summary>
        protected void TrackTutorialInteraction(TutorialAction tutorial_action, TutorialProgress tutorial_progress)
        {
            TrackEvent(TrackingEvents.TUTORIAL_INTERACTION, new TutorialEventPayload<TutorialAction, TutorialProgress>(tutorial_action, tutorial_progress));
        }

        /// <summary>
        /// The only method here that can drop an event: the achievements value is checked, and none
        /// of the other arguments are.
        /// </summary>
        protected void TrackAchievementsUnlockedThroughGamePlay(AchievementStatus achievement_status, Tracking.AchievementType achievement_type, Achievements achievements, int progression, T_Type type)
        {
            // An undefined achievement returns before TrackEvent is reached, so no payload is
            // built and no event is sent.
            if (achievements == Achievements.undefined)
            {
                return;
            }
            TrackEvent(TrackingEvents.ACHIEVEMENTS_UNLOCKED_THROUGH_GAME_PLAY, new AchievementEventPayload<AchievementStatus, Tracking.AchievementType, Achievements, int, T_Type>(achievement_status, achievement_type, achievements, progression, type));
        }

        /// <summary>
        /// Four skill levels, six slot strings paired by index with six slot levels, and a star
        /// count, all passed on unchanged. Many parameters share a type, so swapping two of them
        /// still compiles and silently moves data into the wrong column.
        /// </summary>
        protected void TrackChampionSetup(
            ItemName item_name,
            int skill_level01,
            int skill_level02,
            int skill_level03,
            int skill_level04,
            string slot01,
            string slot02,
            string slot03,
            string slot04,
            string slot05,
            string slot06,
            int slot_level01,
            int slot_level02,
            int slot_level03,
            int slot_level04,
            int slot_level05,
            int slot_level06,
            int stars_amount)
        {
            // The eighteen type arguments must stay in step with the eighteen constructor
            // arguments below. Changing one list without the other either fails to compile or
            // shifts values into the wrong fields.
            TrackEvent(
                TrackingEvents.CHAMPION_SETUP,
                new ChampionSetupPayload<ItemName, int, int, int, int, string, string, string, string, string, string, int, int, int, int, int, int, int>(
                item_name,
                skill_level01,
                skill_level02,
                skill_level03,
                skill_level04,
                slot01,
                slot02,
                slot03,
                slot04,
                slot05,
                slot06,
                slot_level01,
                slot_level02,
                slot_level03,
                slot_level04,
                slot_level05,
                slot_level06,
                stars_amount));
        }
        //tracks match (online, offline & ladder)
        protected void TrackMobaMatchInteraction(int champ_deaths, int champ_kills, int champ_level, ItemName champ_slected, int champ_star, T_GameMode game_mode, int loading_time, int lobby, string match_guid, MissionDificulty mission_difficulty, MobaAction moba_action, long peak_memory, string preset, int rank, Result? result, string talent_list, int team, int time_spent)
        {
            // The payload order differs from the parameter order: talent_list is placed fifteenth
            // and the result sixteenth. A null result becomes 0 and is then cast to uint, so an
            // unfinished match sends 0. A Result member whose value is 0 would send the same
            // number as no result at all.
            TrackEvent(TrackingEvents.MOBA_MATCH_INTERACTION, new MobaMatchPayload<int, int, int, ItemName, int, T_GameMode, int, int, string, MissionDificulty, MobaAction, long, string, int, string, uint, int, int>(champ_deaths, champ_kills, champ_level, champ_slected, champ_star, game_mode, loading_time, lobby, match_guid, mission_difficulty, moba_action, peak_memory, preset, rank, talent_list, (uint)(result ?? 0), team, time_spent));
        }
        //tracks guildhall and user guild member(self and other members) actions
        protected void TrackGuildInteraction(int battle_rating, int battle_rating_edited, GuildAction guild_action, int guild_level, string guild_name, GuildRank guild_rank, string guild_tag, int guild_xp, int guild_xp_earned, int guild_xp_spent, int is_private, int members_count, GuildRank new_rank, int player_level_edited, string subject_player)
        {
            // Fifteen guild fields are passed unchanged. is_private travels as an int, and
            // guild_rank and new_rank share the GuildRank type, so the compiler cannot catch those
            // two being swapped.
            TrackEvent(TrackingEvents.GUILD_INTERACTION, new GuildInteractionPayload<int, int, GuildAction, int, string, GuildRank, string, int, int, int, int, int, GuildRank, int, string>(battle_rating, battle_rating_edited, guild_action, guild_level, guild_name, guild_rank, guild_tag, guild_xp, guild_xp_earned, guild_xp_spent, is_private, members_count, new_rank, player_level_edited, subject_player));
        }
        //tracks results of GW matches
        protected void TrackGuildWarsPlayed(ItemName champion01, ItemName champion02, ItemName champion03, string enemy_guild_id, string guild_id, Result result, int time_spent)
        {
            // Result is not nullable here, unlike in match tracking, so callers must always supply
            // one. The three champion slots keep their ItemName type.
            TrackEvent(TrackingEvents.GUILD_WARS_PLAYED, new GuildWarsPayload<ItemName, ItemName, ItemName, string, string, Result, int>(champion01, champion02, champion03, enemy_guild_id, guild_id, result, time_spent));
        }
        //track after login to get user demographics
        protected void TrackUserDemographicsInfo(int user_age, UserGender user_gender)
        {
            // Age and gender go out exactly as given. Age is not range-checked, so a zero or
            // negative age is sent as is.
            TrackEvent(TrackingEvents.USER_DEMOGRAPHICS_INFO, new UserDemographicsPayload<int, UserGender>(user_age, user_gender));
        }
        /// <summary>
        /// The nullable mission name and type stay nullable in the payload instead of being turned
        /// into uint with a 0 default, unlike the item income method. The six gear ids are plain
        /// strings and are sent even when null or empty.
        /// </summary>
        protected void TrackGearItemIncomes(string content_id, string gear_id01, string gear_id02, string gear_id03, string gear_id04, string gear_id05, string gear_id06, IncomeSource income_source, MissionName? mission_name, MissionType? mission_type, string tle_event_id)
        {
            TrackEvent(TrackingEvents.GEAR_ITEM_INCOMES, new GearIncomePayload<string, string, string, string, string, string, string, IncomeSource, MissionName?, MissionType?, string>(content_id, gear_id01, gear_id02, gear_id03, gear_id04, gear_id05, gear_id06, income_source, mission_name, mission_type, tle_event_id));
        }
        /// <summary>
        /// Material rarities, stars and names are each grouped by slot 1 to 6. Champion1 follows
        /// the six materials as the seventh uint column. Example: with only Mat3 null, the third
        /// material name column gets 0 and its rarity and star columns still carry whatever ints
        /// were passed.
        /// </summary>
        protected void TrackItemInteraction(int Mat1Rarity, int Mat2Rarity, int Mat3Rarity, int Mat4Rarity, int Mat5Rarity, int Mat6Rarity, ItemName Champion, ItemName? Mat1, ItemName? Mat2, ItemName? Mat3, ItemName? Mat4, ItemName? Mat5, ItemName? Mat6, ItemName? Champion1, int star, int MatStar1, int MatStar2, int MatStar3, int MatStar4, int MatStar5, int MatStar6, int XPGained, string OutfitID, string interactionUID, TransactionSource source)
        {
            // Every optional item name is sent as a uint, and a null slot becomes 0, so empty
            // slots in the six-slot layout still fill their columns. Champion itself is not
            // nullable and keeps its enum type.
            TrackEvent(TrackingEvents.ITEM_INTERACTION, new ItemInteractionPayload<int, int, int, int, int, int, ItemName, uint, uint, uint, uint, uint, uint, uint, int, int, int, int, int, int, int, int, string, string, TransactionSource>(Mat1Rarity, Mat2Rarity, Mat3Rarity, Mat4Rarity, Mat5Rarity, Mat6Rarity, Champion, (uint)(Mat1 ?? 0), (uint)(Mat2 ?? 0), (uint)(Mat3 ?? 0), (uint)(Mat4 ?? 0), (uint)(Mat5 ?? 0), (uint)(Mat6 ?? 0), (uint)(Champion1 ?? 0), star, MatStar1, MatStar2, MatStar3, MatStar4, MatStar5, MatStar6, XPGained, OutfitID, interactionUID, source));
        }
        /// <summary>
        /// reason is a plain int and is not checked against any range.
        /// </summary>
        protected void TrackClickOnIapPacks(string content_id, InteractionResult interaction_result, Screen purchase_location, int reason)
        {
            TrackEvent(TrackingEvents.CLICK_ON_IAP_PACKS, new IapClickPayload<string, InteractionResult, Screen, int>(content_id, interaction_result, purchase_location, reason));
        }
        /// <summary>
        /// Sends the friend action with the invited friend's id string, which may be empty when the
        /// action concerns no one.
        /// </summary>
        protected void TrackFriendInteraction(FriendAction friend_action, string invited_friend_id)
        {
            TrackEvent(TrackingEvents.FRIEND_INTERACTION, new FriendInteractionPayload<FriendAction, string>(friend_action, invited_friend_id));
        }
        /// <summary>
        /// Sends the friend count as given, with no check that it is non-negative.
        /// </summary>
        protected void TrackFriendListChange(int friend_amount)
        {
            TrackEvent(TrackingEvents.FRIEND_LIST_CHANGE, new FriendListPayload<int>(friend_amount));
        }
        /// <summary>
        /// The two message counters and the interaction type keep their parameter order in the
        /// payload.
        /// </summary>
        protected void TrackChatInteraction(int global_message_number, int guild_message_number, ChatInteraction interaction_type)
        {
            TrackEvent(TrackingEvents.CHAT_INTERACTION, new ChatInteractionPayload<int, int, ChatInteraction>(global_message_number, guild_message_number, interaction_type));
        }
        /// <summary>
        /// Eleven ints, some of them counts and some of them 0/1 values such as is_slow_motion,
        /// plus peak_memory as the only long. Because so many share the int type, argument order is
        /// the only thing that maps each value to its column.
        /// </summary>
        protected void TrackMissionStatus(int destroyed_breakables, int enemies_killed, int gem_random_loot, int gold_from_goblin, int gold_goblin_killed, int gold_random_loot, int is_slow_motion, int nb_potions_used, int open_chest, long peak_memory, int potion_random_loot, int target_focus)
        {
            TrackEvent(TrackingEvents.MISSION_STATUS, new MissionStatusPayload<int, int, int, int, int, int, int, int, int, long, int, int>(destroyed_breakables, enemies_killed, gem_random_loot, gold_from_goblin, gold_goblin_killed, gold_random_loot, is_slow_motion, nb_potions_used, open_chest, peak_memory, potion_random_loot, target_focus));
        }

        //reports to DDNA gifts received due to events
        protected void TrackHermesMessageReceived(string gift_source)
        {
            // Sends the gift source string unchanged.
            TrackEvent(TrackingEvents.HERMES_MESSAGE_RECEIVED, new HermesMessagePayload<string>(gift_source));
        }

        //reports to DDNA bans
        protected void TrackBanEvent(BanAction ban_action)
        {
            // Sends a single ban action value.
            TrackEvent(TrackingEvents.BAN_EVENT, new BanEventPayload<BanAction>(ban_action));
        }

        /// <summary>
        /// income_criteria and the six item names are nullable and each becomes a uint, with 0 when
        /// null. The mission name and type are not nullable, so every income must name a mission
        /// context.
        /// </summary>
        protected void TrackItemIncomes(string content_id, IncomeCriteria? income_criteria, IncomeSource income_source, int income_step, int item_amount01, int item_amount02, int item_amount03, int item_amount04, int item_amount05, int item_amount06, ItemName? item_name01, ItemName? item_name02, ItemName? item_name03, ItemName? item_name04, ItemName? item_name05, ItemName? item_name06, int item_star01, int item_star02, int item_star03, int item_star04, int item_star05, int item_star06, MissionName mission_name, MissionType mission_type, string outfit_id, string tle_event_id, string transaction_id)
        {
            // Example: receiving two items with item_name01 and item_name02 set and names 03 to 06
            // null gives name columns 3 to 6 equal to 0, while the matching amount and star
            // columns carry the ints passed, typically 0.
            TrackEvent(TrackingEvents.ITEM_INCOMES, new ItemIncomePayload<string, uint, IncomeSource, int, int, int, int, int, int, int, uint, uint, uint, uint, uint, uint, int, int, int, int, int, int, MissionName, MissionType, string, string, string>(content_id, (uint)(income_criteria ?? 0), income_source, income_step, item_amount01, item_amount02, item_amount03, item_amount04, item_amount05, item_amount06, (uint)(item_name01 ?? 0), (uint)(item_name02 ?? 0), (uint)(item_name03 ?? 0), (uint)(item_name04 ?? 0), (uint)(item_name05 ?? 0), (uint)(item_name06 ?? 0), item_star01, item_star02, item_star03, item_star04, item_star05, item_star06, mission_name, mission_type, outfit_id, tle_event_id, transaction_id));
        }

        /// <summary>
        /// Thirty-three fields: the hard currency balance and amount earned, then nine soft
        /// currencies, each as a balance and earned pair.
        /// </summary>
        protected void TrackCurrencyIncomes(YesNo ads_muted, string content_id, int common_disc_balance, string gear_id, int hard_currency_balance, int hard_currency_earned, IncomeSource income_source, int income_step, MissionName mission_name, MissionType mission_type, int rare_disc_balance, int rare_shard_balance, int soft_currency1_balance, int soft_currency1_earned, int soft_currency2_balance, int soft_currency2_earned, int soft_currency3_balance, int soft_currency3_earned, int soft_currency4_balance, int soft_currency4_earned, int soft_currency5_balance, int soft_currency5_earned, int soft_currency6_balance, int soft_currency6_earned, int soft_currency7_balance, int soft_currency7_earned, int soft_currency8_balance, int soft_currency8_earned, int soft_currency9_balance, int soft_currency9_earned, string tle_event_id, string transaction_id, int xp_earned)
        {
            // The payload puts common_disc_balance before content_id, the reverse of the parameter
            // order. Each soft currency keeps its balance immediately before its earned amount,
            // from currency 1 to 9.
            TrackEvent(TrackingEvents.CURRENCY_INCOMES, new CurrencyIncomePayload<YesNo, int, string, string, int, int, IncomeSource, int, MissionName, MissionType, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, string, string, int>(ads_muted, common_disc_balance, content_id, gear_id, hard_currency_balance, hard_currency_earned, income_source, income_step, mission_name, mission_type, rare_disc_balance, rare_shard_balance, soft_currency1_balance, soft_currency1_earned, soft_currency2_balance, soft_currency2_earned, soft_currency3_balance, soft_currency3_earned, soft_currency4_balance, soft_currency4_earned, soft_currency5_balance, soft_currency5_earned, soft_currency6_balance, soft_currency6_earned, soft_currency7_balance, soft_currency7_earned, soft_currency8_balance, soft_currency8_earned, soft_currency9_balance, soft_currency9_earned, tle_event_id, transaction_id, xp_earned));
        }

        /// <summary>
        /// Both switches start true and are public settable properties, so other code can change
        /// them at runtime.
        /// </summary>
        public bool DisableServerTrackingKills { get; set; } = true;
        public bool DisableServerTrackingCaptures { get; set; } = true;

        /// <summary>
        /// Menu name strings that start empty rather than null.
        /// </summary>
        private string PiesdestalMenu = "";
        private string TableMenu = "";

        /// <summary>
        /// Slot 1 is not nullable and keeps its ItemName type. Slots 2 to 5 are nullable and become
        /// uint, with 0 when empty. Example: a three-champion team sends real names in slots 1 to 3
        /// and 0 in slots 4 and 5.
        /// </summary>
        protected void TrackTeamEquipped(int champion_battle_rating01, int champion_battle_rating02, int champion_battle_rating03, int champion_battle_rating04, int champion_battle_rating05, ItemName champion_lend, int champion_level01, int champion_level02, int champion_level03, int champion_level04, int champion_level05, ItemName champion_selected01, ItemName? champion_selected02, ItemName? champion_selected03, ItemName? champion_selected04, ItemName? champion_selected05, int champion_star01, int champion_star02, int champion_star03, int champion_star04, int champion_star05, T_GameMode game_mode, MissionName mission_name, MissionType mission_type)
        {
            TrackEvent(TrackingEvents.TEAM_EQUIPPED, new TeamEquippedPayload<int, int, int, int, int, ItemName, int, int, int, int, int, ItemName, uint, uint, uint, uint, int, int, int, int, int, T_GameMode, MissionName, MissionType>(champion_battle_rating01, champion_battle_rating02, champion_battle_rating03, champion_battle_rating04, champion_battle_rating05, champion_lend, champion_level01, champion_level02, champion_level03, champion_level04, champion_level05, champion_selected01, (uint)(champion_selected02 ?? 0), (uint)(champion_selected03 ?? 0), (uint)(champion_selected04 ?? 0), (uint)(champion_selected05 ?? 0), champion_star01, champion_star02, champion_star03, champion_star04, champion_star05, game_mode, mission_name, mission_type));
        }

        protected void TrackCharacterOptions(int champion_level, int champion_star, ItemName champions, int locked, int shared, int social_avatar)
        {
        }

        /// <summary>
        /// Sends hard currency earned together with a progress index.
        /// </summary>
        protected void TrackProgression(int hard_currency_earned, int progress_index)
        {
            TrackEvent(TrackingEvents.PROGRESSION, new ProgressionPayload<int, int>(hard_currency_earned, progress_index));
        }

        /// <summary>
        /// Nineteen click counters, all ints, are passed by position. A reordering compiles cleanly
        /// and mislabels the data.
        /// </summary>
        protected void TrackNumberOfClicks(int hub_iap_icon, int hub_newsfeed, int nb_adventure, int nb_adventure_btn, int nb_champions_click, int nb_click_collectionbook, int nb_friends, int nb_friends_btn, int nb_invocation, int nb_invocation_btn, int nb_leaderboards_button, int nb_leaderboards_view, int nb_loot_table_hints, int nb_moba, int nb_moba_btn, int news_redirect, int opened_hints, int piedestal_shop, int piedestal_summon)
        {
            TrackEvent(TrackingEvents.NUMBER_OF_CLICKS, new ClickCountPayload<int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int, int>(hub_iap_icon, hub_newsfeed, nb_adventure, nb_adventure_btn, nb_champions_click, nb_click_collectionbook, nb_friends, nb_friends_btn, nb_invocation, nb_invocation_btn, nb_leaderboards_button, nb_leaderboards_view, nb_loot_table_hints, nb_moba, nb_moba_btn, news_redirect, opened_hints, piedestal_shop, piedestal_summon));
        }

        //reports to DDNA IAP refunds
        protected void TrackIapRefund(string content_currency_code, string content_id, string country_code, int hard_currency_refunded, float price_paid, int progress_index, RefundReason refund_reason, int soft_currency1_refunded, string transaction_id)
        {
            // price_paid is a float and the currency code is a separate string, so the amount and
            // its currency travel as two unconnected fields.
            TrackEvent(TrackingEvents.IAP_REFUND, new IapRefundPayload<string, string, string, int, float, int, RefundReason, int, string>(content_currency_code, content_id, country_code, hard_currency_refunded, price_paid, progress_index, refund_reason, soft_currency1_refunded, transaction_id));
        }

        //reports to DDNA key code redeemption
        protected void TrackIrisRedeemCode(string code_redeemed, int hard_currency_earned, int soft_currency1_earned, RedeemResult redeem_result)
        {
            // The payload puts redeem_result before soft_currency1_earned, the reverse of the
            // parameter order.
            TrackEvent(TrackingEvents.IRIS_REDEEM_CODE_REWARD, new IrisRedeemCodePayload<string, int, RedeemResult, int>(code_redeemed, hard_currency_earned, redeem_result, soft_currency1_earned));
        }

        //reports to DDNA results of rivals refreshment
        protected void TrackAdsReplacementRivalRefresh(string button_tap_result, string challenger_name)
        {
            // Both values are free-form strings that are sent unchanged.
            TrackEvent(TrackingEvents.ADS_REPLACEMENT_RIVAL_REFRESH, new RivalRefreshPayload<string, string>(button_tap_result, challenger_name));
        }

        //reports to DDNA results of double rewards
        protected void TrackAdsReplacementDoubleRewards(string button_tap_result, MissionName mission_name, MissionType mission_type, int remaining_times)
        {
            // remaining_times is sent as given, alongside the mission context and the tap result.
            TrackEvent(TrackingEvents.ADS_REPLACEMENT_DOUBLE_REWARD, new DoubleRewardsPayload<string, MissionName, MissionType, int>(button_tap_result, mission_name, mission_type, remaining_times));
        }

        //reports to DDNA results of free renewal of blackmarket offerings
        protected void TrackAdsReplacementRenewBlackmarket(string button_tap_result)
        {
            // Only the tap result is sent for this event.
            TrackEvent(TrackingEvents.ADS_REPLACEMENT_RENEW_BLACKMARKET, new BlackmarketRenewPayload<string>(button_tap_result));
        }

        //reports to DDNA results of free daily shop refresh 
        protected void TrackAdsReplacementShopFreeDaily(string button_tap_result, ItemName item_name, int common_remaining_times, int mystical_remaining_times)
        {
            // Carries the item plus two separate remaining counts, one common and one mystical.
            TrackEvent(TrackingEvents.ADS_REPLACEMENT_SHOP_FREE_DAILY, new ShopFreeDailyPayload<string, ItemName, int, int>(button_tap_result, item_name, common_remaining_times, mystical_remaining_times));
        }

        /// <summary>
        /// The new modifier hides a member of the same name inherited from the base class. Being
        /// static, the value is shared by every instance and starts as "menu_main".
        /// </summary>
        public new static string CurrentMenu { get; set; } = "menu_main";
        /// <summary>
        /// Static and shared across all instances, starting at -1.
        /// </summary>
        public static int CurrentTab { get; set; } = -1;
        /// <summary>
        /// Per-instance text fields that start empty, and a flag that starts true.
        /// </summary>
        private string lastOutfitName = "";
        private string opponentTeamId = "";
        private string multiType = "";
        private bool exitShop = true;
        
        /// <summary>
        /// Readonly static strings: they are shared by all instances and cannot be reassigned after
        /// the type is initialized.
        /// </summary>
        private static readonly string LAST_TRACKED_ITEMS = "tracked_items";
        private static readonly string TUTORIAL_STARTED_KEY = "tracking_tutorial_started";
        private static readonly string MATCH_STARTED = "tracking_match_started";
        private static readonly string MATCH_STARTED_ARENA = "tracking_match_started_arena";

        /// <summary>
        /// Another set of readonly static strings, grouped by chat.
        /// </summary>
        private static readonly string CHAT_INTERACTION_KEY = "Chat_interaction";
        private static readonly string CHAT_INTERACTION_NB_GLOBAL = "Nb_messages_sent_global";
        private static readonly string CHAT_INTERACTION_NB_GUILD = "Nb_messages_sent_guild";

        /// <summary>
        /// Two int-to-int maps, one pair per component instance, that start empty.
        /// </summary>
        private Dictionary<int, int> TimePlayedPerAgent = new Dictionary<int, int>();
        private Dictionary<int, int> AbilityPerAgent = new Dictionary<int, int>();
        /// <summary>
        /// Both arrays have a fixed length of 15 and start with zero-valued entries, so reading an
        /// index from 15 upward throws.
        /// </summary>
        private ItemName[] sName = new ItemName[15];
        private int[] sStar = new int[15];
        /// <summary>
        /// Keyed by string and empty at construction. Adding a duplicate key with Add throws, while
        /// indexer assignment replaces the entry.
        /// </summary>
        private Dictionary<string, CurrencyConversion> pendingConversion = new Dictionary<string, CurrencyConversion>();
        /// <summary>
        /// A static delegate bound once to GetIapGameParameters when the type is initialized and
        /// shared by all instances.
        /// </summary>
        private static TrackingManager.GetIapGameParametersFunction GetIapGameParametersDelegate = new TrackingManager.GetIapGameParametersFunction(GetIapGameParameters);
        /// <summary>
        /// Public and settable, defaulting to 10.
        /// </summary>
        public int SamplingPercentage { get;set; } = 10;

        /// <summary>
        /// A private holder for one champion with its level and star, exposed as public fields.
        /// </summary>
        private class ChampionTrackingInfo
        {
            public ItemName champion;
            public int level;
            public int star;
        }

        /// <summary>
        /// A public argument bag made entirely of auto-properties. Unset numeric and enum
        /// properties default to 0, and unset strings default to null.
        /// </summary>
        public class TrackEventSpentArgs
        {
            public Tracking.Currency CurrencyID { get; set; }
            public int CurrencyAmount { get; set; }
            public int ItemLevel { get; set; }
            public ItemName Item { get; set; }
            public ItemName PackName { get; set; }
            public int ItemAmount { get; set; }
            public int ItemAmountDiscount { get; set; }
            public ItemName SecondCurrency { get; set; }
            public int QuantitySecondCurrency { get; set; }
            public ItemName SnkElixir { get; set; }
            public int QuantitySnkElixir { get; set; }
            public int PriceDiscount { get; set; }
            public Screen Location { get; set; }
            public SpendAction Action { get; set; }
            public MissionName MissionName { get; set; }
            public MissionType MissionType { get; set; }
            public string GearID { get; set; }
            public int IsPiedestal { get; set; }
            public string TleID { get; set; }
            public string OutfitID { get; set; }
            public YesNo KeepStats { get; set; }
            public int joker { get; set; }
            public string ContentID { get; set; }
            public string DDNAName { get; set; }
        }
    }
}
