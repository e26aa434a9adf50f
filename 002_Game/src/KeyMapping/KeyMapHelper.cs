/*
 * Holds the game's keyboard and gamepad bindings as two static tables of function-to-input
 * entries. Each entry has a default value and a current (custom) value. The extension methods on
 * KBFUNC and GPFUNC read, change and reset the current value by using the enum's numeric value as
 * an index into its table, so table order and enum order must agree. ToPair turns one entry into a
 * name/value string pair for saving, and GPMapperToGPInputSource turns a raw button index into an
 * InputSource. The tables are shared static state, so a SetKey or SetSource call is seen by every
 * later lookup.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using static Ixtarex.Engine.Keyboard;


using System.Collections.Generic;

namespace Game.KeyMapping
{
    public static class KeyMapHelper
    {
        /// <summary>
        /// Keyboard table, indexed by (int)KBFUNC: the entry at position n must be the one for the
        /// KBFUNC whose value is n. The in-game group and the main-menu group reuse NUM1–NUM5 and
        /// TAB. Entries are built when the type is first initialised, so the AZERTY swap in
        /// FuncMapKB is decided once at that point.
        /// </summary>
        static FuncMapKB[] FUNC_MAP_KEY = new FuncMapKB[] {
            new FuncMapKB(KBFUNC.NORMAL_ATTACK, Key.SPACE),
            new FuncMapKB(KBFUNC.SKILL_1, Key.Q),
            new FuncMapKB(KBFUNC.SKILL_2, Key.W),
            new FuncMapKB(KBFUNC.SKILL_3, Key.E),
            new FuncMapKB(KBFUNC.SKILL_CANCEL, Key.T),
            new FuncMapKB(KBFUNC.SKILL_RETURN, Key.B),
            new FuncMapKB(KBFUNC.POTION, Key.R),
            new FuncMapKB(KBFUNC.AUTOPLAY, Key.Z),
            new FuncMapKB(KBFUNC.TACTICAL_MODE, Key.X),
            new FuncMapKB(KBFUNC.SPEED, Key.V),
            new FuncMapKB(KBFUNC.PAUSE, Key.P),
            new FuncMapKB(KBFUNC.RESUME, Key.S),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP1, Key.NUM1),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP2, Key.NUM2),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP3, Key.NUM3),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP4, Key.NUM4),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP5, Key.NUM5),
            new FuncMapKB(KBFUNC.SWITCH_CHAMP_TAB, Key.TAB),

            //MainMenu
            new FuncMapKB(KBFUNC.TODAY, Key.NUM1),
            new FuncMapKB(KBFUNC.INBOX, Key.NUM2),
            new FuncMapKB(KBFUNC.FRIENDS, Key.NUM3),
            new FuncMapKB(KBFUNC.RANKINGS, Key.NUM4),
            new FuncMapKB(KBFUNC.GUILD, Key.NUM5),

            new FuncMapKB(KBFUNC.BATTLE_FIELD, Key.A),
            new FuncMapKB(KBFUNC.ADVENTURE, Key.D),
            new FuncMapKB(KBFUNC.MISSIONS, Key.M),
            new FuncMapKB(KBFUNC.CHAMPIONS, Key.J),
            new FuncMapKB(KBFUNC.SUMMON, Key.K),
            new FuncMapKB(KBFUNC.SHOP, Key.L),
            new FuncMapKB(KBFUNC.SETTINGS, Key.O),
            new FuncMapKB(KBFUNC.CHAT, Key.C),
            new FuncMapKB(KBFUNC.HINT, Key.H),
            new FuncMapKB(KBFUNC.SWITCH_TAB, Key.TAB)
        };

        /// <summary>
        /// Gamepad table, indexed by (int)GPFUNC in the same way. Several functions share one
        /// source (Y, A, B, S, DU, DL, DR), grouped by screen in the comments. The optional third
        /// argument is a fixed display label that GetSourceName shows instead of the button's own
        /// name.
        /// </summary>
        static FuncMapGP[] FUNC_MAP_GP = new FuncMapGP[] {
            new FuncMapGP(GPFUNC.MOVE_CHAMP, InputSource.L_THUMB, "L-Thumb"),
            new FuncMapGP(GPFUNC.NORMAL_ATTACK, InputSource.X),
            new FuncMapGP(GPFUNC.SKILL_1, InputSource.LB),
            new FuncMapGP(GPFUNC.SKILL_2, InputSource.RB),
            new FuncMapGP(GPFUNC.SKILL_3, InputSource.RT),
            new FuncMapGP(GPFUNC.SKILL_CANCEL, InputSource.LT),
            new FuncMapGP(GPFUNC.DIRECT_SKILL, InputSource.R_THUMB, "R-Thumb"),
            new FuncMapGP(GPFUNC.SWITCH_CHAMP, InputSource.DU, "D-Pad"),
            new FuncMapGP(GPFUNC.FOCUS_TARGET, InputSource.DR),
            new FuncMapGP(GPFUNC.CANCEL_FOCUS, InputSource.DL),
            new FuncMapGP(GPFUNC.AUTOPLAY, InputSource.S),
            new FuncMapGP(GPFUNC.SPEED, InputSource.A),
            new FuncMapGP(GPFUNC.POTION, InputSource.Y),
            new FuncMapGP(GPFUNC.AUTOATTACK_MINION, InputSource.A),
            new FuncMapGP(GPFUNC.AUTOATTACK_BUILDING, InputSource.B),
            new FuncMapGP(GPFUNC.LEFT_TALENT, InputSource.LSB, "LSB"),
            new FuncMapGP(GPFUNC.RIGHT_TALENT, InputSource.RSB, "RSB"),
            new FuncMapGP(GPFUNC.START_TALENT, InputSource.S),
            new FuncMapGP(GPFUNC.PING_GATHER, InputSource.DU),
            new FuncMapGP(GPFUNC.PING_SELF, InputSource.DD),
            new FuncMapGP(GPFUNC.PING_RETREAT, InputSource.DL),
            new FuncMapGP(GPFUNC.PING_ATTACK, InputSource.DR),
            //Arena
            new FuncMapGP(GPFUNC.TELEPORT, InputSource.Y),
            //Guardian
            new FuncMapGP(GPFUNC.SKILL_GUARDIAN_1, InputSource.Y),
            new FuncMapGP(GPFUNC.SKILL_GUARDIAN_2, InputSource.B),
            new FuncMapGP(GPFUNC.REVIVE, InputSource.DU),
            //Tutorial
            new FuncMapGP(GPFUNC.TACTICAL_MODE, InputSource.Y),
            new FuncMapGP(GPFUNC.NEXT_TUTORIAL, InputSource.DR),
            new FuncMapGP(GPFUNC.PREVIOUS_TUTORIAL, InputSource.DL),
            new FuncMapGP(GPFUNC.SKILL_4, InputSource.Y),
            new FuncMapGP(GPFUNC.SKILL_5, InputSource.B),
            new FuncMapGP(GPFUNC.SLOW_MOTION, InputSource.A),
            new FuncMapGP(GPFUNC.PUSH_TO_TALK, InputSource.DU, "D-Pad")
        };

        public static Key GetKey(this KBFUNC kf)
        {
            // Lookup by enum value; a value at or past the table length throws
            // IndexOutOfRangeException, and the same holds for every indexed access below.
            return FUNC_MAP_KEY[(int)kf].CustomKey;
        }

        public static string GetKeyName(this KBFUNC kf)
        {
            // Gives the Key enum name of the current binding, e.g. "SPACE" for NORMAL_ATTACK
            // before any change.
            return Enum.GetName(typeof(Key), FUNC_MAP_KEY[(int)kf].CustomKey);
        }

        public static void ResetKey(this KBFUNC kf)
        {
            // Copies the default back over the current binding; for SKILL_1 on an AZERTY layout
            // that default is A rather than Q.
            FUNC_MAP_KEY[(int)kf].CustomKey = FUNC_MAP_KEY[(int)kf].DefaultKey;
        }

        public static void SetKey(this KBFUNC kf, Key k)
        {
            // Replaces only the current binding, keeping the default so a later ResetKey can
            // restore it; no check is made that another function already uses the key.
            FUNC_MAP_KEY[(int)kf].CustomKey = k;
        }

        public static KeyValuePair<string, string> ToPair(this KBFUNC kf)
        {
            // Builds the saved form of one binding as (function name, current key name), e.g.
            // ("SKILL_1", "Q"); LoadHint turns these names back into values with Enum.Parse.
            FuncMapKB fm = FUNC_MAP_KEY[(int)kf];
            string k = Enum.GetName(typeof(KBFUNC), fm.Func);
            string v = Enum.GetName(typeof(Key), fm.CustomKey);
            
            return new KeyValuePair<string, string>(k, v);
        }

        public static void ResetAllKey()
        {
            // Walks every KBFUNC value from NORMAL_ATTACK up to but not including COUNT, so it
            // covers the whole table only if NORMAL_ATTACK is the first value and COUNT follows
            // the last one.
            for (KBFUNC kb = KBFUNC.NORMAL_ATTACK; kb < KBFUNC.COUNT; kb++)
            {
                kb.ResetKey();
            }
        }

        public static void ResetInGameKey()
        {
            // Resets the value range NORMAL_ATTACK..SWITCH_CHAMP_TAB inclusive, which in table
            // order is the in-game group ending at the TAB entry.
            for (KBFUNC kb = KBFUNC.NORMAL_ATTACK; kb <= KBFUNC.SWITCH_CHAMP_TAB; kb++)
            {
                kb.ResetKey();
            }
        }

        public static void ResetInMainMenu()
        {
            // Resets from TODAY through the last value before COUNT, i.e. the main-menu group up
            // to SWITCH_TAB, leaving in-game keys as they are.
            for (KBFUNC kb = KBFUNC.TODAY; kb <= KBFUNC.COUNT - 1; kb++)
            {
                kb.ResetKey();
            }
        }

        public static void ResetGPDefaultSetting()
        {
            // Same walk as ResetAllKey for the gamepad table, from MOVE_CHAMP up to but not
            // including GPFUNC.COUNT.
            for (GPFUNC gp = GPFUNC.MOVE_CHAMP; gp < GPFUNC.COUNT; gp++)
            {
                gp.ResetSource();
            }
        }

        public static InputSource GetDefaultSrc(this GPFUNC gf, DIRECTION direction = DIRECTION.NONE)
        {
            // The result is the default source's numeric value plus the direction's numeric value,
            // with NONE adding 0. For a base of DU and a direction of value 2, this gives the
            // InputSource two places after DU. The intended button comes out only where
            // InputSource lists the related buttons in that order.
            int directionOffset = direction == DIRECTION.NONE ? 0 : (int)direction;
            return (InputSource)((int)FUNC_MAP_GP[(int)gf].DefaultSource + directionOffset);
        }

        public static InputSource GetSrc(this GPFUNC gf, DIRECTION direction = DIRECTION.NONE)
        {
            int directionOffset = direction == DIRECTION.NONE ? 0 : (int)direction;
            // Same offset rule as GetDefaultSrc, applied to the current source, so remapping the
            // base shifts every directional result with it.
            return (InputSource)((int)FUNC_MAP_GP[(int)gf].CustomSource + directionOffset);
        }

        public static string GetSourceName(this GPFUNC gf)
        {
            // A non-empty fixed label wins, e.g. SWITCH_CHAMP shows "D-Pad" instead of "DU". The
            // label stays with the entry even after SetSource changes the source; otherwise the
            // current source's short name is used.
            if (FUNC_MAP_GP[(int)gf].CustomNameSource != "")
                return FUNC_MAP_GP[(int)gf].CustomNameSource;
            else
                return GetSourceName(FUNC_MAP_GP[(int)gf].CustomSource);
        }

        public static string GetSourceName(InputSource src)
        {
            // Short display names for the common buttons; any other source, such as L_CLICK or
            // R_CLICK, falls back to its enum name.
            switch (src)
            {
                case InputSource.A:
                    return "A";
                case InputSource.B:
                    return "B";
                case InputSource.X:
                    return "X";
                case InputSource.Y:
                    return "Y";
                case InputSource.LB:
                    return "LB";
                case InputSource.LT:
                    return "LT";
                case InputSource.RB:
                    return "RB";
                case InputSource.RT:
                    return "RT";
                case InputSource.DU:
                    return "DU";
                case InputSource.DR:
                    return "DR";
                case InputSource.DL:
                    return "DL";
                case InputSource.DD:
                    return "DD";
                case InputSource.S:
                    return "S";
                case InputSource.L_THUMB:
                    return "L-Thumb";
                case InputSource.R_THUMB:
                    return "R-Thumb";
                case InputSource.LSB:
                    return "LSB";
                case InputSource.RSB:
                    return "RSB";
                default:
                    return Enum.GetName(typeof(InputSource), src);
            }
        }

        public static void ResetSource(this GPFUNC gpf)
        {
            // Restores the table default, e.g. DU for SWITCH_CHAMP; the display label is not
            // touched.
            FUNC_MAP_GP[(int)gpf].CustomSource = FUNC_MAP_GP[(int)gpf].DefaultSource;
        }

        public static void SetSource(this GPFUNC gpf, InputSource src)
        {
            // Changes only the current source; the default and the fixed label stay, and nothing
            // stops two functions from sharing a source.
            FUNC_MAP_GP[(int)gpf].CustomSource = src;
        }

        public static KeyValuePair<string, string> ToPair(this GPFUNC gpf)
        {
            FuncMapGP fm = FUNC_MAP_GP[(int)gpf];
            // The "GP_" prefix keeps gamepad names apart from keyboard names in the single
            // dictionary LoadHint saves, so POTION and AUTOPLAY, which exist in both enums, do not
            // collide.
            string k = "GP_" + Enum.GetName(typeof(GPFUNC), fm.Func);
            string v = Enum.GetName(typeof(InputSource), fm.CustomSource);

            return new KeyValuePair<string, string>(k, v);
        }

        public static InputSource GPMapperToGPInputSource(int buttonIndex)
        {
            // Maps a raw button index to a source: 0–3 A, B, X, Y; 4–7 DU, DR, DD, DL; 8–10 LB,
            // LT, LSB; 11–13 RB, RT, RSB; 14 S; 15–16 L_CLICK, R_CLICK. Any other index, including
            // negatives, returns A, so it cannot be told apart from index 0.
            switch (buttonIndex)
            {
                case 0:
                    return InputSource.A;
                case 1:
                    return InputSource.B;
                case 2:
                    return InputSource.X;
                case 3:
                    return InputSource.Y;
                case 4:
                    return InputSource.DU;
                case 5:
                    return InputSource.DR;
                case 6:
                    return InputSource.DD;
                case 7:
                    return InputSource.DL;
                case 8:
                    return InputSource.LB;
                case 9:
                    return InputSource.LT;
                case 10:
                    return InputSource.LSB;
                case 11:
                    return InputSource.RB;
                case 12:
                    return InputSource.RT;
                case 13:
                    return InputSource.RSB;
                case 14:
                    return InputSource.S;
                case 15:
                    return InputSource.L_CLICK;
                case 16:
                    return InputSource.R_CLICK;
                default:
                    return InputSource.A;
            }
        }
    }

    /// <summary>
    /// One keyboard binding: the function, the key currently bound and the key a reset returns to.
    /// </summary>
    public class FuncMapKB
    {
        public KBFUNC Func;
        public Key CustomKey;
        public Key DefaultKey;

        public FuncMapKB(KBFUNC f, Key defaultK)
        {
            // On an AZERTY layout the defaults swap Q with A and W with Z. So SKILL_1 defaults to
            // A and SKILL_2 to Z, while AUTOPLAY moves from Z to W and BATTLE_FIELD from A to Q.
            // The else-if chain applies at most one swap per key.
            if (InputManager.IsKeyboardAZERTY())
            {
                if (defaultK == Key.Q)
                {
                    defaultK = Key.A;
                }
                else if (defaultK == Key.W)
                {
                    defaultK = Key.Z;
                }
                else if (defaultK == Key.A)
                {
                    defaultK = Key.Q;
                }
                else if (defaultK == Key.Z)
                {
                    defaultK = Key.W;
                }
            }
            Func = f;
            // Current and default start equal, so a freshly built table needs no reset.
            CustomKey = DefaultKey = defaultK;
        }
    }

    /// <summary>
    /// One gamepad binding: function, current and default source, and an optional fixed display
    /// label where an empty string means none.
    /// </summary>
    public class FuncMapGP
    {
        public GPFUNC Func;

        public string CustomNameSource;
        public InputSource CustomSource;
        public InputSource DefaultSource;

        public FuncMapGP(GPFUNC f, InputSource defaultSrc, string name = "")
        {
            Func = f;
            CustomSource = DefaultSource = defaultSrc;
            CustomNameSource = name;
        }
    }
}
