using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Threading;
using UserInterface.Components;
using UserInterface.Controls.Popups;
using UserInterface.Controls.Social;
using UserInterface.GameFlow;
using UserInterface.Menus.HUD.Controls;
using TweenLite = UserInterface.Utilities.TweenLite;
using TweenMax = UserInterface.Utilities.TweenMax;

namespace UserInterface.Managers
{
    public partial class RootManager : MovieClip, IFastAccess
    {
        #region Fast Access

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level means the token belongs to a base class. The level is lowered by one
            // at each step up, so the value is handled by the class that dig found it in.
            if (level != 0)
            {
                base.__SetFastValue(token, level - 1, value);
                return;
            }

            switch (token)
            {
                // Tokens 66 to 75 are accepted but ignored on write, so assigning them through
                // fast access has no effect and does not throw. They are still readable through
                // GetFastValue.
                case 66: // IsDeviceIphoneX
                    break;

                case 67: // IsWorldRunning
                    break;

                case 68: // LayerSystem
                    break;

                case 69: // LayerThrobber
                    break;

                case 70: // LayerDebug
                    break;

                case 71: // LayerTutorial
                    break;

                case 72: // LayerPopUps
                    break;

                case 73: // LayerNavigation
                    break;

                case 74: // LayerMenus
                    break;

                case 75: // LayerBackground
                    break;

                // Each cast below throws InvalidCastException if value has the wrong type. For the
                // value-type cases (bool, int, double and the enums), a null value throws as well,
                // instead of leaving the field at its default.
                case 1: // RootInitialized
                    RootInitialized = (RootEventHandler)value; // C# field RootInitialized is directly accessible from its name.
                    break;

                case 2: // tf_debug
                    tf_debug = (TextBase)value; // C# field tf_debug is directly accessible from its name.
                    break;

                case 3: // tf_betaTextfield
                    tf_betaTextfield = (TextBase)value; // C# field tf_betaTextfield is directly accessible from its name.
                    break;

                case 4: // layer_system
                    layer_system = (Sprite)value; // C# field layer_system is directly accessible from its name.
                    break;

                case 5: // layer_throbber
                    layer_throbber = (Sprite)value; // C# field layer_throbber is directly accessible from its name.
                    break;

                case 6: // layer_debug
                    layer_debug = (Sprite)value; // C# field layer_debug is directly accessible from its name.
                    break;

                case 7: // layer_filler
                    layer_filler = (Sprite)value; // C# field layer_filler is directly accessible from its name.
                    break;

                case 8: // layer_tutorial
                    layer_tutorial = (Sprite)value; // C# field layer_tutorial is directly accessible from its name.
                    break;

                case 9: // layer_popUps
                    layer_popUps = (Sprite)value; // C# field layer_popUps is directly accessible from its name.
                    break;

                case 10: // layer_navigation
                    layer_navigation = (Sprite)value; // C# field layer_navigation is directly accessible from its name.
                    break;

                case 11: // layer_menus
                    layer_menus = (Sprite)value; // C# field layer_menus is directly accessible from its name.
                    break;

                case 12: // layer_background
                    layer_background = (Sprite)value; // C# field layer_background is directly accessible from its name.
                    break;

                case 13: // mc_developperStatus
                    mc_developperStatus = (Sprite)value; // C# field mc_developperStatus is directly accessible from its name.
                    break;

                case 14: // mc_annoyingPersonStatus
                    mc_annoyingPersonStatus = (Sprite)value; // C# field mc_annoyingPersonStatus is directly accessible from its name.
                    break;

                case 15: // mc_qaInfos
                    mc_qaInfos = (ControlBase)value; // C# field mc_qaInfos is directly accessible from its name.
                    break;

                case 16: // mc_topFiller
                    mc_topFiller = (Sprite)value; // C# field mc_topFiller is directly accessible from its name.
                    break;

                case 17: // mc_bottomFiller
                    mc_bottomFiller = (Sprite)value; // C# field mc_bottomFiller is directly accessible from its name.
                    break;

                case 18: // mc_leftFiller
                    mc_leftFiller = (Sprite)value; // C# field mc_leftFiller is directly accessible from its name.
                    break;

                case 19: // mc_rightFiller
                    mc_rightFiller = (Sprite)value; // C# field mc_rightFiller is directly accessible from its name.
                    break;

                case 20: // mc_iphonexDisplay
                    mc_iphonexDisplay = (BitmapBase)value; // C# field mc_iphonexDisplay is directly accessible from its name.
                    break;

                case 21: // tf_startApp
                    tf_startApp = (TextBase)value; // C# field tf_startApp is directly accessible from its name.
                    break;

                case 22: // _debugNumber
                    _debugNumber = (double)value; // C# field _debugNumber is directly accessible from its name.
                    break;

                case 23: // hudComponent
                    hudComponent = (HudComponent)value; // C# field hudComponent is directly accessible from its name.
                    break;

                case 24: // mExtraRoot
                    mExtraRoot = (RootManager)value; // C# field mExtraRoot is directly accessible from its name.
                    break;

                case 25: // mPreviousScreenID
                    // The cast goes straight to the enum, so the boxed value must already be an
                    // ExtraScreen or an int.
                    mPreviousScreenID = (ExtraScreen)value;
                    break;

                case 26: // mProfilePopUp
                    mProfilePopUp = (PlayerProfilePopUp)value;
                    break;

                case 27: // mThrobberVisibility
                    mThrobberVisibility = (bool)value;
                    break;

                case 28: // mProfilePopUpVisibility
                    mProfilePopUpVisibility = (Sprite)value;
                    break;

                case 29: // mCharnullcounter
                    mCharnullcounter = (bool)value;
                    break;

                case 30: // mPlayerBR
                    mPlayerBR = (int)value;
                    break;

                case 31: // mPlayerEXP
                    mPlayerEXP = (int)value;
                    break;

                case 32: // mPlayerLevel
                    mPlayerLevel = (int)value;
                    break;

                case 33: // mc_separatorV1
                    mc_separatorV1 = (AssetBase)value;
                    break;

                case 34: // mc_separatorV2
                    mc_separatorV2 = (AssetBase)value;
                    break;

                case 35: // mc_separatorV3
                    mc_separatorV3 = (AssetBase)value;
                    break;

                case 36: // mc_separatorH1
                    mc_separatorH1 = (AssetBase)value;
                    break;

                case 37: // mc_background
                    mc_background = (NineSliceBase)value;
                    break;

                case 38: // mc_teamElementHolder
                    mc_teamElementHolder = (Sprite)value;
                    break;

                case 39: // mc_opponentElementHolder
                    mc_opponentElementHolder = (Sprite)value;
                    break;

                case 40: // tf_title
                    tf_title = (TextBase)value;
                    break;

                case 41: // tf_teamElementLabel
                    tf_teamElementLabel = (TextBase)value;
                    break;

                case 42: // tf_opponentElementLabel
                    tf_opponentElementLabel = (TextBase)value;
                    break;

                case 43: // mc_championGlowBar
                    mc_championGlowBar = (BitmapBase)value;
                    break;

                case 44: // mc_opponentGlowBar
                    mc_opponentGlowBar = (BitmapBase)value;
                    break;

                case 45: // _skillDescMap
                    _skillDescMap = (System.Collections.Generic.Dictionary<string, string>)value;
                    break;

                case 46: // _hudComponent
                    _hudComponent = (HudComponent)value;
                    break;

                case 47: // mc_extraChampionPortrait
                    mc_extraChampionPortrait = (HUDChampionPortrait)value;
                    break;

                case 48: // mc_extraBossPortrait
                    mc_extraBossPortrait = (HUDChampionPortrait)value;
                    break;

                case 49: // PopUpStack
                    PopUpStack = (MenuStack)value;
                    break;

                case 50: // MenuStack
                    MenuStack = (MenuStack)value;
                    break;

                case 51: // MasterBounds
                    MasterBounds = (Sprite)value;
                    break;

                case 52: // Environment
                    Environment = (EnvironmentTypes)value;
                    break;

                case 53: // ActiveGameMode
                    ActiveGameMode = (MenuGameMode)value;
                    break;

                case 54: // GameDataBase
                    GameDataBase = (GameDatabase)value;
                    break;

                case 55: // ControlsByType
                    ControlsByType = (System.Collections.Generic.Dictionary<System.Type, Control>)value;
                    break;

                case 56: // BridgesByType
                    BridgesByType = (System.Collections.Generic.Dictionary<System.Type, Bridges.Bridge>)value;
                    break;

                case 57: // Random
                    Random = (System.Random)value;
                    break;

                case 58: // GlobalEventDispatcher
                    GlobalEventDispatcher = (GlobalEventDispatcher)value;
                    break;

                case 59: // VfxManager
                    VfxManager = (VFXManager)value;
                    break;

                case 60: // RootClass
                    RootClass = (Type)value;
                    break;

                case 61: // RootCancellationTokenSource
                    RootCancellationTokenSource = (CancellationTokenSource)value;
                    break;

                case 62: // RootMusic
                    RootMusic = (string)value;
                    break;

                case 63: // Profile
                    Profile = (PlayerProfileComponent)value;
                    break;

                case 64: // HasBeenInitialized
                    HasBeenInitialized = (bool)value;
                    break;

                case 65: // IsWiderThanMaster
                    IsWiderThanMaster = (bool)value;
                    break;

                case 76: // DebugNumberToFormat
                    DebugNumberToFormat = (double)value;
                    break;

                case 77: // DebugNumberFormatted
                    DebugNumberFormatted = (string)value;
                    break;
            // Any token not listed, including 0, is rejected with FastAccessException rather than
            // silently dropped.
            default:
                throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// This mirrors SetFastValue. The same level rule applies, and each token returns the
        /// member that SetFastValue assigns under that number.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__GetFastValue(token, level - 1);
            }

            switch (token)
            {
                // Value-type members are boxed on return, so callers receive a copy. Writing back
                // has to go through SetFastValue.
                case 66: // IsDeviceIphoneX
                    return IsDeviceIphoneX;

                case 67: // IsWorldRunning
                    return IsWorldRunning;

                case 68: // LayerSystem
                    return LayerSystem;

                case 69: // LayerThrobber
                    return LayerThrobber;

                case 70: // LayerDebug
                    return LayerDebug;

                case 71: // LayerTutorial
                    return LayerTutorial;

                case 72: // LayerPopUps
                    return LayerPopUps;

                case 73: // LayerNavigation
                    return LayerNavigation;

                case 74: // LayerMenus
                    return LayerMenus;

                case 75: // LayerBackground
                    return LayerBackground;

                case 1: // RootInitialized
                    return RootInitialized; // C# field RootInitialized is directly accessible from its name.

                case 2: // tf_debug
                    return tf_debug; // C# field tf_debug is directly accessible from its name.

                case 3: // tf_betaTextfield
                    return tf_betaTextfield; // C# field tf_betaTextfield is directly accessible from its name.

                case 4: // layer_system
                    return layer_system; // C# field layer_system is directly accessible from its name.

                case 5: // layer_throbber
                    return layer_throbber; // C# field layer_throbber is directly accessible from its name.

                case 6: // layer_debug
                    return layer_debug; // C# field layer_debug is directly accessible from its name.

                case 7: // layer_filler
                    return layer_filler; // C# field layer_filler is directly accessible from its name.

                case 8: // layer_tutorial
                    return layer_tutorial; // C# field layer_tutorial is directly accessible from its name.

                case 9: // layer_popUps
                    return layer_popUps; // C# field layer_popUps is directly accessible from its name.

                case 10: // layer_navigation
                    return layer_navigation; // C# field layer_navigation is directly accessible from its name.

                case 11: // layer_menus
                    return layer_menus; // C# field layer_menus is directly accessible from its name.

                case 12: // layer_background
                    return layer_background; // C# field layer_background is directly accessible from its name.

                case 13: // mc_developperStatus
                    return mc_developperStatus; // C# field mc_developperStatus is directly accessible from its name.

                case 14: // mc_annoyingPersonStatus
                    return mc_annoyingPersonStatus; // C# field mc_annoyingPersonStatus is directly accessible from its name.

                case 15: // mc_qaInfos
                    return mc_qaInfos; // C# field mc_qaInfos is directly accessible from its name.

                case 16: // mc_topFiller
                    return mc_topFiller; // C# field mc_topFiller is directly accessible from its name.

                case 17: // mc_bottomFiller
                    return mc_bottomFiller; // C# field mc_bottomFiller is directly accessible from its name.

                case 18: // mc_leftFiller
                    return mc_leftFiller; // C# field mc_leftFiller is directly accessible from its name.

                case 19: // mc_rightFiller
                    return mc_rightFiller; // C# field mc_rightFiller is directly accessible from its name.

                case 20: // mc_iphonexDisplay
                    return mc_iphonexDisplay; // C# field mc_iphonexDisplay is directly accessible from its name.

                case 21: // tf_startApp
                    return tf_startApp; // C# field tf_startApp is directly accessible from its name.

                case 22: // _debugNumber
                    return _debugNumber; // C# field _debugNumber is directly accessible from its name.

                case 23: // hudComponent
                    return hudComponent; // C# field hudComponent is directly accessible from its name.

                case 24: // mExtraRoot
                    return mExtraRoot; // C# field mExtraRoot is directly accessible from its name.

                case 25: // mPreviousScreenID
                    return mPreviousScreenID; // 'SimpleInt' value type.

                case 26: // mProfilePopUp
                    return mProfilePopUp; // Fetching object reference

                case 27: // mThrobberVisibility
                    return mThrobberVisibility;

                case 28: // mProfilePopUpVisibility
                    return mProfilePopUpVisibility; // Fetching object reference

                case 29: // mCharnullcounter
                    return mCharnullcounter;

                case 30: // mPlayerBR
                    return mPlayerBR; // 'SimpleInt' value type.

                case 31: // mPlayerEXP
                    return mPlayerEXP; // 'SimpleInt' value type.

                case 32: // mPlayerLevel
                    return mPlayerLevel; // 'SimpleInt' value type.

                case 33: // mc_separatorV1
                    return mc_separatorV1; // Fetching object reference

                case 34: // mc_separatorV2
                    return mc_separatorV2; // Fetching object reference

                case 35: // mc_separatorV3
                    return mc_separatorV3; // Fetching object reference

                case 36: // mc_separatorH1
                    return mc_separatorH1; // Fetching object reference

                case 37: // mc_background
                    return mc_background; // Fetching object reference

                case 38: // mc_teamElementHolder
                    return mc_teamElementHolder; // Fetching object reference

                case 39: // mc_opponentElementHolder
                    return mc_opponentElementHolder; // Fetching object reference

                case 40: // tf_title
                    return tf_title; // Fetching object reference

                case 41: // tf_teamElementLabel
                    return tf_teamElementLabel; // Fetching object reference

                case 42: // tf_opponentElementLabel
                    return tf_opponentElementLabel; // Fetching object reference

                case 43: // mc_championGlowBar
                    return mc_championGlowBar; // Fetching object reference

                case 44: // mc_opponentGlowBar
                    return mc_opponentGlowBar; // Fetching object reference

                case 45: // _skillDescMap
                    return _skillDescMap; // Fetching object reference

                case 46: // _hudComponent
                    return _hudComponent; // Fetching object reference

                case 47: // mc_extraChampionPortrait
                    return mc_extraChampionPortrait; // Fetching object reference

                case 48: // mc_extraBossPortrait
                    return mc_extraBossPortrait; // Fetching object reference

                case 49: // PopUpStack
                    return PopUpStack; // Fetching object reference

                case 50: // MenuStack
                    return MenuStack; // Fetching object reference

                case 51: // MasterBounds
                    return MasterBounds; // Fetching object reference

                case 52: // Environment
                    return Environment; // 'SimpleInt' value type.

                case 53: // ActiveGameMode
                    return ActiveGameMode; // 'SimpleInt' value type.

                case 54: // GameDataBase
                    return GameDataBase; // Fetching object reference

                case 55: // ControlsByType
                    return ControlsByType; // Fetching object reference

                case 56: // BridgesByType
                    return BridgesByType; // Fetching object reference

                case 57: // Random
                    return Random; // Fetching object reference

                case 58: // GlobalEventDispatcher
                    return GlobalEventDispatcher; // Fetching object reference

                case 59: // VfxManager
                    return VfxManager; // Fetching object reference

                case 60: // RootClass
                    return RootClass; // Fetching object reference

                case 61: // RootCancellationTokenSource
                    return RootCancellationTokenSource; // Fetching object reference

                case 62: // RootMusic
                    return RootMusic; // Fetching object reference

                case 63: // Profile
                    return Profile; // Fetching object reference

                case 64: // HasBeenInitialized
                    return HasBeenInitialized;

                case 65: // IsWiderThanMaster
                    return IsWiderThanMaster;

                case 76: // DebugNumberToFormat
                    return DebugNumberToFormat;

                case 77: // DebugNumberFormatted
                    return DebugNumberFormatted; // Fetching object reference
            // Unknown tokens throw here too, so a read never quietly returns null for a missing
            // member.
            default:
                throw new FastAccessException(token);
            }
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized on a static method locks on the type. Two threads racing on the first
        /// lookup therefore cannot both build the map or read it half-filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int dig(FastTokenKey fastTokenKey,
                               int level)
        {
            // The map is built lazily on the first lookup and then reused for every later call
            // from this class.
            if (__FastAccessMap == null)
            {
                // Each name here must map to the same number as its case in SetFastValue and
                // GetFastValue. Renumbering one side without the other sends reads and writes to
                // the wrong field or to the FastAccessException default. The capacity of 77
                // matches the highest token, since tokens run from 1 to 77 with no gaps.
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(77)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "RootInitialized")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_debug")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_betaTextfield")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_system")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_throbber")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_debug")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_filler")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_tutorial")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_popUps")] = 9,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_navigation")] = 10,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_menus")] = 11,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "layer_background")] = 12,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_developperStatus")] = 13,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_annoyingPersonStatus")] = 14,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_qaInfos")] = 15,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_topFiller")] = 16,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_bottomFiller")] = 17,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_leftFiller")] = 18,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_rightFiller")] = 19,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_iphonexDisplay")] = 20,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_startApp")] = 21,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "_debugNumber")] = 22,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "hudComponent")] = 23,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mExtraRoot")] = 24,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mPreviousScreenID")] = 25,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mProfilePopUp")] = 26,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mThrobberVisibility")] = 27,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mProfilePopUpVisibility")] = 28,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mCharnullcounter")] = 29,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mPlayerBR")] = 30,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mPlayerEXP")] = 31,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mPlayerLevel")] = 32,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_separatorV1")] = 33,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_separatorV2")] = 34,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_separatorV3")] = 35,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_separatorH1")] = 36,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_background")] = 37,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_teamElementHolder")] = 38,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_opponentElementHolder")] = 39,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_title")] = 40,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_teamElementLabel")] = 41,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "tf_opponentElementLabel")] = 42,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_championGlowBar")] = 43,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_opponentGlowBar")] = 44,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "_skillDescMap")] = 45,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "_hudComponent")] = 46,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_extraChampionPortrait")] = 47,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "mc_extraBossPortrait")] = 48,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "PopUpStack")] = 49,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "MenuStack")] = 50,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "MasterBounds")] = 51,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "Environment")] = 52,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "ActiveGameMode")] = 53,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "GameDataBase")] = 54,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "ControlsByType")] = 55,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "BridgesByType")] = 56,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "Random")] = 57,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "GlobalEventDispatcher")] = 58,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "VfxManager")] = 59,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "RootClass")] = 60,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "RootCancellationTokenSource")] = 61,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "RootMusic")] = 62,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "Profile")] = 63,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "HasBeenInitialized")] = 64,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "IsWiderThanMaster")] = 65,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "IsDeviceIphoneX")] = 66,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "IsWorldRunning")] = 67,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerSystem")] = 68,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerThrobber")] = 69,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerDebug")] = 70,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerTutorial")] = 71,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerPopUps")] = 72,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerNavigation")] = 73,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerMenus")] = 74,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "LayerBackground")] = 75,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "DebugNumberToFormat")] = 76,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Managers.RootManager", "DebugNumberFormatted")] = 77,
                };
            }

            // The key stays in the low bits and the level is added only after the lookup succeeds.
            // The map itself always holds plain level-zero indices.
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey,
                                                out token))
                return MovieClip.dig(fastTokenKey, level + 1);

            // The lookup level is packed into the top byte of the returned token and the field
            // index stays in the low 24 bits. For example, field 5 found one level up gives 5 | (1
            // << 24) = 16777221. Field indices must stay below 2^24 or they would collide with the
            // level bits.
            token |= (level << 24);
            return token;
        }
        #endregion
    }
}
