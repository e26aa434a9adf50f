/*
 * Gives the HUD screen a numbered lookup of its members through IFastAccess. bsl turns a
 * type-and-name key into a token and packs in how many types up the hierarchy the name was found.
 * GetFastValue takes a token and a level as separate arguments, steps up one base type per level,
 * and at level zero switches on the token to return the member's current value. The switch and the
 * map hold two hand-kept copies of one numbering. The map is static, so every HUD instance shares
 * it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;

using UserInterface.Components;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess {
        /// <summary>
        /// Returns the member that a token names, for this screen or for a screen further up the
        /// base chain. Member values come back as object, so value-type fields and properties are
        /// boxed on every call. The token numbers in this switch must match the numbers given to
        /// the same names in the map built by bsl. If either side is renumbered alone, a name
        /// resolves to the wrong member with no error.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            // A nonzero level means the token belongs to a type further up the chain. The request
            // goes to the base member with the level reduced by one, so each step up the hierarchy
            // takes off one level until it reaches zero at the type that owns the token.
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);

            // Only level zero reaches this switch, so the token here is a number from this class's
            // own map, between 1 and 123.
            switch (token)
            {
                // Tokens 1 to 123 read members through this. The order follows the map, so new
                // entries should take the next free number in both places.
                case 1:// _gameMode
                    // Numbering starts at 1. Token 0, or any negative token, has no case here and
                    // reaches the throw below.
                    return this._gameMode;
                // Every case returns the member's value at the moment of the call. Nothing is
                // cached, so two calls can give different results if the member changed in
                // between.
                case 2:// _hudComponent
                    return this._hudComponent;
                case 3:// _gamepadComponent
                    return this._gamepadComponent;
                // A token only has meaning together with its level. At level zero, token 4 is
                // _healthBarsComponent. Token 4 sent with level 1 goes to the base type, where 4
                // is whatever that type numbered 4.
                case 4:// _healthBarsComponent
                    return this._healthBarsComponent;
                case 5:// _offScreenMarkersComponent
                    return this._offScreenMarkersComponent;
                case 6:// _controlModeManager
                    return this._controlModeManager;
                // Renaming a member breaks its case here at compile time, but the compiler does
                // not check the string key in bsl. The this. reference and the map string have to
                // change together, or lookups by the new name get passed on to the base types.
                case 7:// _tacticalModeComponent
                    return this._tacticalModeComponent;
                case 8:// _combatTextAnimationComponent
                    return this._combatTextAnimationComponent;
                case 9:// _characterPathProgressionComponent
                    return this._characterPathProgressionComponent;
                case 10:// _killCounterComponents
                    return this._killCounterComponents;
                // Worked lookup: bsl is asked for _potionManagerComponent at level 0, finds 11 and
                // returns 11 | (0 << 24) = 11. GetFastValue(11, 0) then skips the level branch and
                // lands on this case.
                case 11:// _potionManagerComponent
                    return this._potionManagerComponent;
                case 12:// _defendMonitorComponent
                    return this._defendMonitorComponent;
                case 13:// _resultScreenArgs
                    return this._resultScreenArgs;
                case 14:// tick_buff
                    return this.tick_buff;
                case 15:// tick_debuffChanneling
                    return this.tick_debuffChanneling;
                // Tokens 1 to 35 cover the underscore-style fields and the tick_ and tween_
                // members, in the same order as the first block of the map. Keeping the two blocks
                // aligned makes a mismatch easier to spot.
                case 16:// _touchMoveTouchID
                    return this._touchMoveTouchID;
                case 17:// _selectedChampion
                    return this._selectedChampion;
                case 18:// _selectedOpponent
                    return this._selectedOpponent;
                // The map is shared by every HUD, but the values come from the instance the call
                // is made on. The same token read on two HUD objects can give two different
                // values.
                case 19:// _portraitsByChampion
                    return this._portraitsByChampion;
                case 20:// _debugTextByID
                    return this._debugTextByID;
                case 21:// _healthBarsByGO
                    return this._healthBarsByGO;
                case 22:// _healthBarsPool
                    return this._healthBarsPool;
                case 23:// _combatTextPool
                    return this._combatTextPool;
                case 24:// _offScreenIndicators
                    return this._offScreenIndicators;
                case 25:// tween_fade
                    return this.tween_fade;
                case 26:// tween_warning
                    return this.tween_warning;
                case 27:// _transitionCT
                    return this._transitionCT;
                // Each case must return the member named in its trailing comment. Nothing checks
                // that comment, so a case can drift from its label without any error; compare each
                // number against the map entry with the same name.
                case 28:// _skillDescMap
                    return this._skillDescMap;
                case 29:// HoldedButtons
                    return this.HoldedButtons;
                case 30:// _touchMap
                    return this._touchMap;
                case 31:// _arenaTimer
                    return this._arenaTimer;
                // Tokens 32 to 35 and 116 to 119 name two sets of members whose names differ only
                // by a leading underscore and case. The map lists them as separate entries with
                // separate numbers, so a lookup needs the exact spelling to reach the intended
                // one.
                case 32:// _encounterAnimationDelay
                    return this._encounterAnimationDelay;
                case 33:// _encounterAnimationDuration
                    return this._encounterAnimationDuration;
                case 34:// _encounterAnimationScale
                    return this._encounterAnimationScale;
                case 35:// _encounterText
                    return this._encounterText;
                // From 36 to 93 the names carry display prefixes such as mc_, tf_, btn_, list_ and
                // cmp_. These cases return the member itself, not its text or state.
                case 36:// mc_touchMap
                    return this.mc_touchMap;
                case 37:// mc_mapBlocker
                    return this.mc_mapBlocker;
                case 38:// tf_encounterText
                    return this.tf_encounterText;
                case 39:// mc_blocker
                    return this.mc_blocker;
                case 40:// btn_skipTransition
                    return this.btn_skipTransition;
                case 41:// mc_fade
                    return this.mc_fade;
                case 42:// mc_characterIntro
                    return this.mc_characterIntro;
                case 43:// mc_interfaceHolder
                    return this.mc_interfaceHolder;
                case 44:// mc_tacticalMode
                    return this.mc_tacticalMode;
                case 45:// tf_tacticalMode
                    return this.tf_tacticalMode;
                // Removing a member from the HUD makes its case fail to compile. Removing only its
                // map entry leaves the case unreachable by name, but a caller holding the number
                // can still read the member through it.
                case 46:// tf_timer
                    return this.tf_timer;
                case 47:// tf_fps
                    return this.tf_fps;
                case 48:// tf_skillError
                    return this.tf_skillError;
                case 49:// mc_warning
                    return this.mc_warning;
                case 50:// tf_warning
                    return this.tf_warning;
                case 51:// tf_loading
                    return this.tf_loading;
                case 52:// mc_skillDetail
                    return this.mc_skillDetail;
                case 53:// list_champions
                    return this.list_champions;
                case 54:// list_opponents
                    return this.list_opponents;
                // Tokens 55 to 57 read the guild war members. Like every case here, they return
                // null when the member is null instead of throwing.
                case 55:// mc_guildwarScore
                    return this.mc_guildwarScore;
                case 56:// list_guildWarPlayer
                    return this.list_guildWarPlayer;
                case 57:// list_guildWarOpponent
                    return this.list_guildWarOpponent;
                case 58:// list_speedBtns
                    return this.list_speedBtns;
                case 59:// btn_tacticalMode
                    return this.btn_tacticalMode;
                case 60:// btn_pause
                    return this.btn_pause;
                case 61:// mc_timerSeparator
                    return this.mc_timerSeparator;
                case 62:// btn_debug
                    return this.btn_debug;
                case 63:// btn_activeFPS
                    return this.btn_activeFPS;
                case 64:// btn_onlineDisconnect
                    return this.btn_onlineDisconnect;
                case 65:// cmp_channelingBar
                    return this.cmp_channelingBar;
                case 66:// mc_debuffBar
                    return this.mc_debuffBar;
                case 67:// mc_debuffBarFill
                    return this.mc_debuffBarFill;
                case 68:// mc_debuffIcon
                    return this.mc_debuffIcon;
                case 69:// btn_autoMode
                    return this.btn_autoMode;
                case 70:// btn_slowMode
                    return this.btn_slowMode;
                case 71:// tf_speed
                    return this.tf_speed;
                case 72:// btn_speed
                    return this.btn_speed;
                case 73:// mc_killcount
                    return this.mc_killcount;
                // GetFastValue takes no lock, unlike bsl, and reads each member as it stands on
                // the calling thread.
                case 74:// mc_killRace
                    return this.mc_killRace;
                case 75:// mc_escort
                    return this.mc_escort;
                case 76:// mc_objectives
                    return this.mc_objectives;
                case 77:// mc_chaseBar
                    return this.mc_chaseBar;
                case 78:// mc_crystalDefence
                    return this.mc_crystalDefence;
                case 79:// mc_comboText
                    return this.mc_comboText;
                case 80:// mc_inputsHolder
                    return this.mc_inputsHolder;
                // The five skill buttons use consecutive tokens 81 to 85, with btn_attack at 86.
                // Putting a new entry among them would shift every later number in both places, so
                // new members go after 123.
                case 81:// btn_skill1
                    return this.btn_skill1;
                case 82:// btn_skill2
                    return this.btn_skill2;
                case 83:// btn_skill3
                    return this.btn_skill3;
                case 84:// btn_skill4
                    return this.btn_skill4;
                case 85:// btn_skill5
                    return this.btn_skill5;
                case 86:// btn_attack
                    return this.btn_attack;
                case 87:// mc_cancelZone
                    return this.mc_cancelZone;
                case 88:// mc_AILockZone
                    return this.mc_AILockZone;
                case 89:// btn_potion
                    return this.btn_potion;
                case 90:// btn_move
                    return this.btn_move;
                case 91:// mc_debugTextHolder
                    return this.mc_debugTextHolder;
                case 92:// mc_healthBarsHolder
                    return this.mc_healthBarsHolder;
                case 93:// mc_offScreenIndicatorsHolder
                    return this.mc_offScreenIndicatorsHolder;
                // Tokens 94 to 99 are lower-case members that sit outside the prefixed groups.
                case 94:// speedMode
                    return this.speedMode;
                case 95:// maincharcomp
                    return this.maincharcomp;
                case 96:// mRightPressState
                    return this.mRightPressState;
                case 97:// SkillIsPressed
                    return this.SkillIsPressed;
                case 98:// isHintKeyPress
                    return this.isHintKeyPress;
                case 99:// isTacticalActive
                    return this.isTacticalActive;
                // From 100 on the names start with a capital letter. If one of these is a
                // property, its getter runs on every call, with whatever side effects it has; a
                // field is simply read.
                case 100:// TransitionID
                    return this.TransitionID;
                case 101:// ChampionIntroID
                    return this.ChampionIntroID;
                case 102:// HasBeenPaused
                    return this.HasBeenPaused;
                case 103:// IsTacticalModeOn
                    return this.IsTacticalModeOn;
                case 104:// DebugHasShownTutorial
                    return this.DebugHasShownTutorial;
                case 105:// HealthBarPositionModifier
                    return this.HealthBarPositionModifier;
                // Tokens 106 to 110 are five offset members, each read by its own token. A caller
                // that needs all five makes five lookups and five calls.
                case 106:// IphonexEdgeOffset
                    return this.IphonexEdgeOffset;
                case 107:// IphonexLeftInputOffset
                    return this.IphonexLeftInputOffset;
                case 108:// IphonexRightInputOffset
                    return this.IphonexRightInputOffset;
                case 109:// IphonexLeftCameraOffset
                    return this.IphonexLeftCameraOffset;
                case 110:// IphonexRightCameraOffset
                    return this.IphonexRightCameraOffset;
                case 111:// TransitionTypes
                    return this.TransitionTypes;
                case 112:// IsInTransition
                    return this.IsInTransition;
                // A packed value from bsl splits back into the two arguments. A name numbered 113
                // found at level 0 comes back as 113. A name numbered 113 in a type two levels up
                // comes back as 113 + 2 × 16777216 = 33554545, which means token 113 at level 2.
                case 113:// TouchMapVisibilityStack
                    return this.TouchMapVisibilityStack;
                case 114:// MissionTimer
                    return this.MissionTimer;
                case 115:// EncounterTextSize
                    return this.EncounterTextSize;
                case 116:// EncounterAnimationDelay
                    return this.EncounterAnimationDelay;
                case 117:// EncounterAnimationDuration
                    return this.EncounterAnimationDuration;
                case 118:// EncounterAnimationScale
                    return this.EncounterAnimationScale;
                case 119:// EncounterText
                    return this.EncounterText;
                case 120:// HasExitedHUD
                    return this.HasExitedHUD;
                case 121:// BossHealthBars
                    return this.BossHealthBars;
                case 122:// TouchMap
                    return this.TouchMap;
                // This is the highest token. A new member needs a case 124 here and an entry
                // numbered 124 under the same name in bsl. The map's initial capacity of 123 is
                // then one short, so the map resizes once while it is filled unless the capacity
                // is raised to match.
                case 123:// DebugDrawTouchMap
                    return this.DebugDrawTouchMap;
            }

            // A token with no case at level zero fails loudly rather than returning null. That way
            // a stale or mismatched token cannot pass for a member that is really null.
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Synchronized on a static method locks on the type itself. Only one caller at a time can
        /// run the null check and build the map, so the map is created once, even when the first
        /// lookups come from several threads. Every lookup also pays for that lock, not only the
        /// first.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bsl(FastTokenKey fastTokenKey, int level)
        {
            // The map is built lazily on the first lookup and reused afterwards. Nothing here ever
            // clears it.
            if (__FastAccessMap == null)
            {
                // The capacity of 123 equals the number of entries, so filling the map does not
                // force it to grow. Each key pairs the assembly-qualified type name with a member
                // name. The indexer form overwrites a repeated key instead of throwing, so a
                // duplicate name would silently keep only its last number. The numbers must be
                // unique, stay between 1 and 123, and match the cases in GetFastValue.
                __FastAccessMap = new Dictionary<FastTokenKey, int>(123)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_gameMode")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_hudComponent")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_gamepadComponent")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_healthBarsComponent")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_offScreenMarkersComponent")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_controlModeManager")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_tacticalModeComponent")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_combatTextAnimationComponent")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_characterPathProgressionComponent")] = 9,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_killCounterComponents")] = 10,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_potionManagerComponent")] = 11,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_defendMonitorComponent")] = 12,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_resultScreenArgs")] = 13,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tick_buff")] = 14,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tick_debuffChanneling")] = 15,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_touchMoveTouchID")] = 16,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_selectedChampion")] = 17,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_selectedOpponent")] = 18,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_portraitsByChampion")] = 19,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_debugTextByID")] = 20,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_healthBarsByGO")] = 21,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_healthBarsPool")] = 22,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_combatTextPool")] = 23,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_offScreenIndicators")] = 24,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tween_fade")] = 25,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tween_warning")] = 26,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_transitionCT")] = 27,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_skillDescMap")] = 28,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "HoldedButtons")] = 29,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_touchMap")] = 30,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_arenaTimer")] = 31,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_encounterAnimationDelay")] = 32,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_encounterAnimationDuration")] = 33,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_encounterAnimationScale")] = 34,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "_encounterText")] = 35,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_touchMap")] = 36,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_mapBlocker")] = 37,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_encounterText")] = 38,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_blocker")] = 39,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skipTransition")] = 40,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_fade")] = 41,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_characterIntro")] = 42,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_interfaceHolder")] = 43,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_tacticalMode")] = 44,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_tacticalMode")] = 45,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_timer")] = 46,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_fps")] = 47,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_skillError")] = 48,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_warning")] = 49,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_warning")] = 50,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_loading")] = 51,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_skillDetail")] = 52,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "list_champions")] = 53,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "list_opponents")] = 54,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_guildwarScore")] = 55,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "list_guildWarPlayer")] = 56,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "list_guildWarOpponent")] = 57,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "list_speedBtns")] = 58,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_tacticalMode")] = 59,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_pause")] = 60,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_timerSeparator")] = 61,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_debug")] = 62,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_activeFPS")] = 63,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_onlineDisconnect")] = 64,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "cmp_channelingBar")] = 65,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_debuffBar")] = 66,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_debuffBarFill")] = 67,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_debuffIcon")] = 68,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_autoMode")] = 69,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_slowMode")] = 70,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "tf_speed")] = 71,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_speed")] = 72,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_killcount")] = 73,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_killRace")] = 74,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_escort")] = 75,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_objectives")] = 76,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_chaseBar")] = 77,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_crystalDefence")] = 78,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_comboText")] = 79,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_inputsHolder")] = 80,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skill1")] = 81,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skill2")] = 82,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skill3")] = 83,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skill4")] = 84,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_skill5")] = 85,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_attack")] = 86,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_cancelZone")] = 87,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_AILockZone")] = 88,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_potion")] = 89,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "btn_move")] = 90,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_debugTextHolder")] = 91,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_healthBarsHolder")] = 92,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mc_offScreenIndicatorsHolder")] = 93,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "speedMode")] = 94,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "maincharcomp")] = 95,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "mRightPressState")] = 96,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "SkillIsPressed")] = 97,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "isHintKeyPress")] = 98,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "isTacticalActive")] = 99,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "TransitionID")] = 100,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "ChampionIntroID")] = 101,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "HasBeenPaused")] = 102,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IsTacticalModeOn")] = 103,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "DebugHasShownTutorial")] = 104,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "HealthBarPositionModifier")] = 105,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IphonexEdgeOffset")] = 106,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IphonexLeftInputOffset")] = 107,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IphonexRightInputOffset")] = 108,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IphonexLeftCameraOffset")] = 109,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IphonexRightCameraOffset")] = 110,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "TransitionTypes")] = 111,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "IsInTransition")] = 112,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "TouchMapVisibilityStack")] = 113,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "MissionTimer")] = 114,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "EncounterTextSize")] = 115,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "EncounterAnimationDelay")] = 116,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "EncounterAnimationDuration")] = 117,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "EncounterAnimationScale")] = 118,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "EncounterText")] = 119,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "HasExitedHUD")] = 120,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "BossHealthBars")] = 121,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "TouchMap")] = 122,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.HUD", "DebugDrawTouchMap")] = 123,
                };
            }

            // A name this type does not hold is passed on with the level raised by one, so the
            // level counts how many steps up the chain the name was finally found. When the name
            // is found here, the level is returned unchanged.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var tmp))
                return dsl(fastTokenKey, level + 1);

            // Packs the level into bits 24 and up and the token into the low 24 bits. For example,
            // token 5 found one level up gives 5 | (1 << 24) = 16777221, and token 5 at level 0
            // stays 5. This keeps the two fields apart only while tokens stay below 16777216. A
            // level of 128 or more reaches the sign bit and makes the result negative.
            return tmp | (level << 24);
        }
    }
}
