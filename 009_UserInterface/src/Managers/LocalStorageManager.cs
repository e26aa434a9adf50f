namespace UserInterface.Managers
{
	using Ixtarex.Engine;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

    /// <summary>
    /// All members are static and share one storage, so keys from every screen live in one
    /// namespace and two constants with the same string read and write the same entry.
    /// </summary>
    public class LocalStorageManager
    {
        /// <summary>
        /// Adventure scenario mode.
        /// </summary>
        public const string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO";

        /// <summary>
        /// Adventure scenario mode.
        /// </summary>
        public const string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION";

        /// <summary>
        /// The Loot Drop table that a user have seen (play a story mission). 
        /// </summary>
        public const string KEY_SOLO_EXPOSED_LOOT_TABLE = "HISTORY.SOLO_EXPOSED_LOOT_TABLE";

        /// <summary>
        /// The Scenario that the user have played and seen HardMode difficulty (used for triggering tutorial showing popup).
        /// </summary>
        public const string KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY = "HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY";

        /// <summary>
        /// The scenario that the user have played and seen 2nd part difficulty (used for triggering tutorial showing popup).
        /// </summary>
        public const string KEY_SOLO_EXPOSED_SCENARIO_MISSION = "HISTORY.SOLO_EXPOSED_SCENARIO_MISSION";

        /// <summary>
        /// The Daily Dungeons that a user have seen. 
        /// </summary>
        public const string KEY_SOLO_EXPOSED_DAILY_DUNGEON = "HISTORY.SOLO_EXPOSED_DAILY_DUNGEON";

        /// <summary>
        /// The Monthly Tower that a user have seen. 
        /// </summary>
        public const string KEY_SOLO_EXPOSED_MONTHLY_TOWER = "HISTORY.SOLO_EXPOSED_MONTHLY_TOWER";

        /// <summary>
        /// The Narrative stage that a user have seen. 
        /// </summary>
        public const string KEY_SOLO_EXPOSED_NARRATIVE = "HISTORY.SOLO_EXPOSED_NARRATIVE";

        /// <summary>
        /// The COOP_BOSS icon that a user have seen. 
        /// </summary>
        public const string KEY_COOP_BOSS_EXPOSED = "HISTORY.COOP_BOSS_EXPOSED";

        /// <summary>
        /// The Rating app popup that a user have seen. 
        /// </summary>
        public const string KEY_RATING_APP_POPUP_EXPOSED = "HISTORY.RATING_APP_POPUP_EXPOSED";

        /// <summary>
        /// Alert that a user has been read.
        /// </summary>
        public const string KEY_INBOX_MESSAGE_READ = "HISTORY.INBOX_MESSAGE_READ";

        /// <summary>
        /// The Total chance for lucky gacha.
        /// </summary>
        public const string KEY_TOTAL_GACHA_CHANCE = "HISTORY.GACHA_CHANCE_INCREASED";

        /// <summary>
        /// Tracking the complete status for Tutorial of Summoning.
        /// </summary>
        public const string KEY_GACHA_VISITED = "HISTORY.GACHA_VISITED";

        /// <summary>
        /// Tracking the complete status for Tutorial of Train.
        /// </summary>
        public const string KEY_TRAIN_VISITED = "HISTORY.TRAIN_VISITED";

        /// <summary>
        /// Tracking the complete status for Tutorial of Promote.
        /// </summary>
        public const string KEY_PROMOTE_VISITED = "HISTORY.PROMOTE_VISITED";

        /// <summary>
        /// Tracking the complete status for Tutorial of Ascend.
        /// </summary>
        public const string KEY_ASCEND_VISITED = "HISTORY.ASCEND_VISITED";

        /// <summary>
        /// Tracking the exposed status for Tutorial of Fuzzlepuff.
        /// </summary>
        public const string KEY_TUTOR_FUZZLEPUFF_EXPOSED = "HISTORY.TUTOR_FUZZLEPUFF_EXPOSED";

        /// <summary>
        /// Tracking the exposed status for Summoner special gachas.
        /// </summary>
        public const string KEY_SUMMONER_PACK_EXPOSED = "HISTORY.SUMMONER_PACK_EXPOSED";

        /// <summary>
        /// Whether COPPA popup was displayed in active game session, will not opened again till user close game.
        /// </summary>
        public const string KEY_COPPA_POPUP_SHOWN = "HISTORY.COPPA_POPUP_SHOWN";

        /// <summary>
        /// Whether the user is forced to change name or not .<br />
        /// <c>true</c> Must change. <br />
        /// <c>false</c> Not required.
        /// </summary>
        public const string KEY_COPPA_CHANGE_NAME_PASSED = "HISTORY.COPPA_CHANGE_NAME_PASSED";

        public const string KEY_NUM_IGNORE_EQUIP_GEAR_CONFIRM = "HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM";

        public const string KEY_IGNORE_PURCHASE_CONFIRM_PERM = "HISTORY.IGNORE_PURCHASE_CONFIRM_PERM";

        public const string KEY_IGNORE_PURCHASE_CONFIRM_24H = "HISTORY.IGNORE_PURCHASE_CONFIRM_24H";

        /// <summary>
        /// Loading automatically the latest open chat tab
        /// </summary>
        public const string KEY_LATEST_CHAT_TAB = "HISTORY.LATEST_CHAT_TAB";

        /// <summary>
        /// Character inventory: <br />
        /// PAGE_TYPE_LIST <br />
        /// PAGE_TYPE_SLOT
        /// </summary>
        public const string KEY_INVENTORY_DISPLAY_MODE = "INVENTORY.DISPLAY_MODE";

        public const string KEY_HISTORY_BEST_RECORD = "HISTORY.BEST_RECORD";

        public const string KEY_SKIP_BATTLE = "HISTORY.SKIP_BATTLE";

        public const string KEY_ANDROID_RATING_BOARD = "ANDROID.RATING_BOARD_LEVEL";

        public const string KEY_USER_HANDOVER_CODE = "HISTORY.KEY_USER_HANDOVER_CODE";

        public const string KEY_USER_HANDOVER_CODE_EXPIRED_TIME = "HISTORY.KEY_USER_HANDOVER_CODE_EXPIRED_TIME";

        public const string KEY_USE_GAMEPAD_AS_DEFAULT = "HISTORY.KEY_USE_GAMEPAD_DEFAULT";

        public const string KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN = "HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN";
        public static string KEY_USE_GAMEPAD_TUTORIAL_SHOWED = "HISTORY.KEY_USE_GAMEPAD_TUTORIAL_SHOWED";
        /// <summary>
        /// Null until Init runs; the members that check for null then write nothing and read a
        /// default or false.
        /// </summary>
        private static LocalStorageComponent localStorage;

        /// <summary>
        /// Must run before any other member for values to be kept; calling it again switches every
        /// later call to the new world's storage.
        /// </summary>
        public static void Init(World world)
        {
            localStorage = world.LocalStorage;
        }

        /// <summary>
        /// Before Init the value is dropped without any error.
        /// </summary>
        public static void SetData<T>(string key, T value)
        {
            // The value is stored as a JSON token built by the default Newtonsoft serializer, so a
            // later read should ask for a type with the same JSON shape.
            localStorage?.Set(key, JToken.FromObject(value));
        }
            
        public static bool HasData(string key)
        {
            // Without storage this reports false, the same answer as for a missing key.
            return localStorage?.HasMember(key) ?? false;
        }

        public static T GetData<T>(string key)
        {
            // Before Init every read yields default(T), such as 0, false or null, which cannot be
            // told apart from a stored default.
            if(localStorage == null)
            {
                return default(T);
            }
            // default(T) is passed as the fallback, so GetData<int> on an unset key gives 0 and
            // GetData<bool> gives false.
            return localStorage.Get<T>(key, default(T));
        }

        /// <summary>
        /// Lets a caller pick the fallback for an unset key, for example true for a flag that
        /// should start on.
        /// </summary>
        public static T GetData<T>(string key, T defaultValue)
        {
            return localStorage.Get<T>(key, defaultValue);
        }

        public static bool Remove(string key)
        {
            // False covers both the case before Init and whatever false the storage's own Remove
            // reports.
            return localStorage?.Remove(key) ?? false;
        }

        public static void Save()
        {
            // Before Init this does nothing.
            localStorage?.Save();
        }
    }
}
