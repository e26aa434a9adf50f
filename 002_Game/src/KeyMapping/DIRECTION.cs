/*
 * Input enums: four directions plus NONE, and the keyboard and gamepad functions that keys and
 * buttons map to. Each function enum counts its members up from zero, ends in COUNT, and places
 * one negative member outside that range.
 */
using Ixtarex.Engine;

namespace Game.KeyMapping
{
    public enum DIRECTION
    {
        UP, DOWN, LEFT, RIGHT,

        NONE,
    }

    public enum KBFUNC
    {
        NORMAL_ATTACK,
        SKILL_1, 
        SKILL_2,
        SKILL_3,
        SKILL_CANCEL, SKILL_RETURN,
        POTION,
        AUTOPLAY,
        TACTICAL_MODE,
        SPEED,
        PAUSE, RESUME,
        SWITCH_CHAMP1, SWITCH_CHAMP2, SWITCH_CHAMP3, SWITCH_CHAMP4, SWITCH_CHAMP5, SWITCH_CHAMP_TAB,
        TODAY, INBOX, FRIENDS, RANKINGS, GUILD, BATTLE_FIELD, ADVENTURE, MISSIONS, CHAMPIONS, SUMMON, SHOP, SETTINGS,
        CHAT, HINT,
        SWITCH_TAB,

        KB_FUNC_TOGGLE_SLOW_MOTION,
        KB_FUNC_TOGGLE_DEFENSE,
        MAIN_MENU_VIEW,
        MAIN_MENU_CHALLENGE,
        DEBUG_HELP_HINT,
        KBF_FIRST_TAB, KBF_SECOND_TAB, KBF_THIRD_TAB, KBF_FOURTH_TAB,

        /// <summary>
        /// Its value equals the number of keyboard functions above it, since they count up from
        /// zero; INVALID at -1 falls outside 0 to COUNT - 1.
        /// </summary>
        COUNT,

        // No function (the hints of buttons without a key).
        INVALID = -1,
    }

    public enum GPFUNC
    {
        MOVE_CHAMP,
        NORMAL_ATTACK,
        SKILL_1,
        SKILL_2,
        SKILL_3,
        SKILL_CANCEL,
        DIRECT_SKILL,
        SWITCH_CHAMP,
        FOCUS_TARGET,
        CANCEL_FOCUS,
        AUTOPLAY,
        SPEED,
        POTION,
        AUTOATTACK_MINION,
        AUTOATTACK_BUILDING,

        LEFT_TALENT,
        RIGHT_TALENT,
        START_TALENT,
        PING_GATHER,
        PING_SELF,
        PING_RETREAT,
        PING_ATTACK,
        TELEPORT,
        SKILL_GUARDIAN_1,
        SKILL_GUARDIAN_2,

        REVIVE,
        TACTICAL_MODE,

        NEXT_TUTORIAL,
        PREVIOUS_TUTORIAL,

        SKILL_4,
        SKILL_5,
        SLOW_MOTION,
        PUSH_TO_TALK,

        /// <summary>
        /// Likewise equals the number of gamepad functions above it; TOUCH at -1 lies outside 0 to
        /// COUNT - 1, so it never matches a listed function.
        /// </summary>
        COUNT,

        // Not a gamepad's function: the touch screen.
        TOUCH = -1,
    }
}
