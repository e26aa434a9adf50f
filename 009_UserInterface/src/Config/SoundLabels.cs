/*
 * Names each sound the interface refers to as a compile-time string constant, so callers write a
 * name such as SFX_CONFIRM instead of repeating the raw text. The prefix of the constant name
 * sorts the values into groups: SNAPSHOT_ for snapshot names, MUSIC_ for music tracks, SFX_ for
 * sound effects, then a lone RV_ entry and a closing DEPRECATED_ block. The class holds no logic
 * and checks nothing, so a misspelt value is not caught here. Because the class is internal, only
 * code in its own assembly can reach these names.
 */
namespace UserInterface.Config
{
    /// <summary>
    /// Holds only const fields and no instance state. Each value keeps its exact spelling, capitals
    /// and hyphens included. Editing one changes the key that callers pass on, not just a label.
    /// </summary>
    internal class SoundLabels
    {
        /// <summary>
        /// Snapshot values are upper-case words with underscores, unlike the lower-case m_ and sfx_
        /// keys below, so they cannot be mistaken for a music or effect key.
        /// </summary>
        public const string SNAPSHOT_MAINMENU = "MAIN_MENU_DEFAULT";
        public const string SNAPSHOT_SOCIALHUB = "SOCIALHUB_NAVIGATION";
        public const string SNAPSHOT_PAUSEMENU = "PAUSE_MENU";
        public const string SNAPSHOT_END_GAME = "MENU_END_GAME";
        public const string SNAPSHOT_REWARDS = "REWARDS";
        public const string SNAPSHOT_LOADING = "LOADING";

        /// <summary>
        /// Music values start with m_, but a constant name does not always mirror its value.
        /// MUSIC_SOCIALHUB holds m_mainmenu_hub and MUSIC_MOBA holds m_menu_pvp, so search by value
        /// when tracing which track a screen uses.
        /// </summary>
        public const string MUSIC_SOCIALHUB = "m_mainmenu_hub";
        public const string MUSIC_GUILDWAR_IDLE = "m_ui_hub_guildwar_idle";
        public const string MUSIC_GUILDWAR_WAR = "m_ui_hub_guildwar_war";
        /// <summary>
        /// This key and MUSIC_GUILDWAR_WAR are separate entries whose values differ only by the ui_
        /// segment. They are not aliases of one track.
        /// </summary>
        public const string MUSIC_HUB_GUILDWAR_WAR = "m_hub_guildwar_war";
        public const string MUSIC_GUILDWAR_DECLARE = "m_ui_hub_guildwar_declare";
        public const string MUSIC_MOBA = "m_menu_pvp";
        public const string MUSIC_VICTORY = "m_ui_victory";
        public const string MUSIC_DEFEAT = "m_ui_defeat";
        public const string MUSIC_GACHA = "m_ui_gacha";
        public const string MUSIC_MAINMENU_SPLASH = "m_mainmenu_splash";
        public const string MUSIC_MOBA_CHARACTER_SELECT = "m_ui_moba_character_select";
        public const string MUSIC_MOBA_WIN = "m_ui_moba_match_win";
        public const string MUSIC_MOBA_LOSE = "m_ui_moba_match_lose";
        /// <summary>
        /// In this block a PLAYER_TEAM name pairs with a _negative value and an ENEMY_TEAM name
        /// with a _positive one. The CORE constants carry inhibitor in their values.
        /// </summary>
        public const string MUSIC_MOBA_PLAYER_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_positive";
        public const string MUSIC_MOBA_PLAYER_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_positive";

        public const string MUSIC_VS_SINGLEPLAYER = "m_ui_vs_singleplayer_stinger";

        public const string MUSIC_ADVENTURE = "m_ui_adventure_mode";
        public const string MUSIC_DIALOG_DEBRIEF = "m_dialog_debrief1";

        public const string MUSIC_VICTORY_ENCOUNTER = "m_cin_victory_anim";

        public const string MUSIC_CREDITS = "m_credits";

        public const string MUSIC_TRAINING_SUCCESS = "m_ui_train_success";

        /// <summary>
        /// Effect values mostly start with sfx_ui_, but some drop the ui_ segment, such as
        /// sfx_potion_use and sfx_push_notification. A few also mix in capitals or hyphens.
        /// </summary>
        public const string SFX_BACK = "sfx_ui_back";
        public const string SFX_CONFIRM = "sfx_ui_confirm";
        public const string SFX_PURCHASE = "sfx_ui_button_purchase";
        public const string SFX_SPECIAL_ACTION = "sfx_ui_button_special";
        public const string SFX_MOVE = "sfx_ui_move";
        public const string SFX_ITEM_SELECT = "sfx_ui_item_select";
        public const string SFX_ITEM_DESELECT = "sfx_ui_item_deselect";
        public const string SFX_SLAB_EXTENDED = "sfx_ui_slab_extended";
        public const string SFX_SLAB_REDUCED = "sfx_ui_slab_reduced";
        public const string SFX_GENERIC_FRAME = "sfx_ui_generic_frame";
        public const string SFX_GENERIC_POPUP = "sfx_ui_pop-up_opening";
        public const string SFX_GENERIC_TAB = "sfx_ui_tabs";
        public const string SFX_UI_REWARDS_ANIM = "sfx_ui_rewards_anim";
        /// <summary>
        /// The upper-case XP in this value is part of the key and has to stay as written.
        /// </summary>
        public const string SFX_XP_INCREASE = "sfx_ui_hero_XP_increase";
        public const string SFX_BATTLE_START = "sfx_ui_battle_start";
        public const string SFX_BATTLE = "sfx_ui_battle";
        public const string SFX_HUD_OBJECTIVE = "sfx_ui_gameplay_objective";
        public const string SFX_HUD_OBJECTIVE_FAIL = "sfx_ui_gameplay_objective_fail";
        public const string SFX_GENERAL_CONFIRM = "sfx_ui_general_button_confirm";
        public const string SFX_GEAR_EQUIP = "sfx_ui_gear_equip";
        public const string SFX_GEAR_REMOVE = "sfx_ui_gear_remove";
        /// <summary>
        /// Of the gear-upgrade keys only this one ends in _loop. Success, fail and BR-up each get
        /// their own key.
        /// </summary>
        public const string SFX_GEAR_POWERUP_LOOP = "sfx_ui_gear-upgrade_loop";
        public const string SFX_GEAR_POWERUP_SUCCESS = "sfx_ui_gear-upgrade_success";
        public const string SFX_GEAR_POWERUP_FAIL = "sfx_ui_gear-upgrade_fail";
        public const string SFX_GEAR_POWERUP_BR_UP = "sfx_ui_gear-upgrade_BR-up";

        public const string SFX_HEALTH_POTION_USE = "sfx_potion_use";

        public const string SFX_MISSION_COMPLETE = "sfx_ui_mission_completed";
        public const string SFX_PUSH_NOTIFICATION = "sfx_push_notification";

        /// <summary>
        /// One tap cue per social hub destination, each of the form sfx_ui_tap_ plus an area.
        /// SUMMON maps to summons and BOSSRAIDS to boss_raids.
        /// </summary>
        public const string SFX_SOCIALHUB_MISSION_TAP = "sfx_ui_tap_missions";
        public const string SFX_SOCIALHUB_ADVENTURE_TAP = "sfx_ui_tap_adventure";
        public const string SFX_SOCIALHUB_BATTLEFIELD_TAP = "sfx_ui_tap_battlefield";
        public const string SFX_SOCIALHUB_BLITZ_TAP = "sfx_ui_tap_blitz";
        public const string SFX_SOCIALHUB_BOSSRAIDS_TAP = "sfx_ui_tap_boss_raids";
        public const string SFX_SOCIALHUB_CHAMPIONS_TAP = "sfx_ui_tap_champions";
        public const string SFX_SOCIALHUB_SHOP_TAP = "sfx_ui_tap_shop";
        public const string SFX_SOCIALHUB_SUMMON_TAP = "sfx_ui_tap_summons";

        public const string SFX_SELECT_SCENARIO = "sfx_ui_change_map";
        public const string SFX_SELECT_MODE = "sfx_ui_game_mode_select";
        public const string SFX_SKILL_RELOADED = "sfx_ui_skill_reloaded";
        public const string SFX_LEVELUP_PLAYER = "sfx_ui_level-up_splash";
        public const string SFX_LEVELUP_CHAMPION = "sfx_ui_hero_level_up";
        public const string SFX_LEVELUP_SKILL = "sfx_ui_skill_level_increased";
        public const string SFX_CLAIM_REWARD = "sfx_ui_button_claim_reward";
        public const string SFX_CHAMPION_ASCENDING = "sfx_ui_hero_ascending";
        public const string SFX_ADD_STAR = "sfx_ui_gain-star";
        public const string SFX_DANGER = "sfx_hero_danger_loop";

        /// <summary>
        /// The three gacha animation steps are numbered 1 to 3 in both the name and the value.
        /// </summary>
        public const string SFX_GACHA_ANIM_STEP1 = "sfx_gacha_anim_step_1";
        public const string SFX_GACHA_ANIM_STEP2 = "sfx_gacha_anim_step_2";
        public const string SFX_GACHA_ANIM_STEP3 = "sfx_gacha_anim_step_3";

        public const string SFX_CHAMPION_PROMOTE = "m_ui_champion_promote";
        public const string SFX_VICTORY_WING = "sfx_ui_victory_wings";
        public const string SFX_TEXT_SCROLL = "sfx_ui_text_scroll";
        public const string SFX_UI_SUMMON_STARS = "sfx_ui_summon_stars";

        public const string SFX_ADVENTURE_CHEST_OPEN = "sfx_ingame_chest_open";

        public const string SFX_UI_NEW_BOARD_UNLOCKED = "sfx_ui_new_board_unlocked";

        /// <summary>
        /// The Fusion and Champion capitals in these values are part of the keys.
        /// </summary>
        public const string SFX_UI_FUSION_CHAMPION_SELECT = "sfx_ui_Fusion_Champion-select";
        public const string SFX_UI_FUSION_CHAMPION_ANIMATION = "sfx_ui_Fusion_anim";
        /// <summary>
        /// The value names a skills-upgrade sound rather than anything called guardian, so look it
        /// up by value.
        /// </summary>
        public const string SFX_UI_GUARDIAN_ANIMATION = "sfx_skills_upgrade";
        public const string SFX_UI_DECLARE_WAR_ANIM = "sfx_ui_declare_war_anim";

        /// <summary>
        /// This key and SFX_ADVENTURE_CHEST_OPEN are distinct: sfx_chest_open versus
        /// sfx_ingame_chest_open.
        /// </summary>
        public const string SFX_CHEST_OPEN = "sfx_chest_open";

        public const string SFX_USER_JOINED = "sfx_ui_online_player_connect";
        public const string SFX_MATCH_FOUND = "sfx_ui_match_found";
        public const string SFX_MOBA_COUNTDOWN = "sfx_moba_preparing_countdown";
        /// <summary>
        /// The three reload cues carry the numbers 1 to 3 in both name and value.
        /// </summary>
        public const string SFX_MOBA_SKILL_RELOADED_1 = "sfx_moba_reloaded_skill_1";
        public const string SFX_MOBA_SKILL_RELOADED_2 = "sfx_moba_reloaded_skill_2";
        public const string SFX_MOBA_SKILL_RELOADED_3 = "sfx_moba_reloaded_skill_3";
        public const string SFX_MOBA_SCORING_ALLY = "sfx_moba_scoring_ally";
        /// <summary>
        /// Keep this value letter for letter. Its spelling of the last word differs from the
        /// constant name's.
        /// </summary>
        public const string SFX_MOBA_SCORING_ENEMY = "sfx_moba_scoring_ennemy";
        public const string SFX_MOBA_BOSS_KILLED = "sfx_moba_boss_killed";
        public const string SFX_MOBA_PING_ATTACK = "sfx_ui_ping_attack";
        public const string SFX_MOBA_PING_DEFEND = "sfx_ui_ping_defend";
        public const string SFX_MOBA_PING_GROUP_UP = "sfx_ui_ping_group_up";
        public const string SFX_MOBA_PING_BUTTON = "sfx_ui_ping_minimap";
        public const string SFX_MOBA_PING_MINIMAP = "sfx_ui_ping_minimap_select";

        /// <summary>
        /// Holds the bare word menu, following none of the snapshot, m_ or sfx_ patterns.
        /// </summary>
        public const string RV_MENU = "menu";

        /// <summary>
        /// DEPRECATED_SFX_START_BATTLE holds the same text as SFX_BATTLE_START, so both names point
        /// at one sound. The other two deprecated values appear nowhere else in this class.
        /// </summary>
        public const string DEPRECATED_SFX_SELECT_CHAMPION = "sfx_ui_select_hero";
        public const string DEPRECATED_SFX_START_BATTLE = "sfx_ui_battle_start";
        public const string DEPRECATED_MUSIC_MAINMENU = "m_mainmenu_solo";
    }
}
