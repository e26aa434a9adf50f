/*
 * Holds developer switches as static members, each tagged with a Debug attribute carrying a group
 * label, plus instance proxy properties that forward to static tuning values in HUD and touch
 * classes so the IFastAccess side can read and write them. The two mute switches keep their own
 * flags and push a volume to an audio group whenever they change. The popup actions build text,
 * look up the RootManager on the SWF stage by name, and show the text line by line in a
 * ParentalInfoPopUp on the popup layer. The engagement action subscribes a handler before it sends
 * the request, and the handler removes itself once it has printed the reply.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface;
using UserInterface.Menus;
using UserInterface.Config;
using Ixtarex.DeltaDNA;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Menus.Debug;
using Ixtarex.Engine.Morpheme;

namespace UserInterface.Managers
{
    /// <summary>
    /// Every switch and action here is static; the instance members are only the proxy properties
    /// at the end.
    /// </summary>
    public class DebugTweakers : Sprite, IFastAccess
    {
        #region Menu
        [Debug("Menu")]
        public static bool MusicMute {
            // Returns the stored flag, not the current volume of the music group.
            get { return _musicMute; }
            set {
                _musicMute = value;
                // Unmuting restores the current MusicVolume preference, not a level saved at mute
                // time: setting true sends 0.0, and setting false with a preference of 0.7 sends
                // 0.7.
                VoxManager.SetGroupVolume("MUSIC_SLIDER", _musicMute ? 0.0f : GameApplication.Instance.World.GetGlobalComponent<GamePreferencesComponent>().MusicVolume);
            }
        }

        [Debug("Menu")]
        public static bool SFXMute {
            get { return _sfxMute; }
            set {
                _sfxMute = value;
                // Same rule for the SFX group: 0.0 while muted, otherwise the SFXVolume preference
                // read at the moment of the change.
                VoxManager.SetGroupVolume("SFX_SLIDER", _sfxMute ? 0.0f : GameApplication.Instance.World.GetGlobalComponent<GamePreferencesComponent>().SFXVolume);
            }
        }

        /// <summary>
        /// These auto-properties only store a flag and have no side effects when set.
        /// </summary>
        [Debug("Multiplayer")]
        public static bool TurnOnDebugMobaMenu { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool EnableTeamSwitching { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableSocialSentRequests { get; set; } = false;

        [Debug("Menu")]
        public static bool EnablePatronage { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableRoadmap { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableEventBingoTab { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableNearMe { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableSocialGifts { get; set; } = false;

        [Debug("Menu")]
        public static bool ShowStringID { get; set; } = false;

        [Debug("Friend")]
        public static bool ShowFriendAlias { get; set; } = false;

        /// <summary>
        /// One of two switches here that start as true; AddCurrencyOnTap is the other.
        /// </summary>
        [Debug("Gacha")]
        public static bool ShowFreeFusion { get; set; } = true;

        [Debug("Menu")]
        public static bool ShowTouchEventTarget { get; set; } = false;

        [Debug("Menu")]
        public static bool AddCurrencyOnTap { get; set; } = true;

        [Debug("Menu")]
        public static bool DisplayInvalidWSRedirection { get; set; } = false;

        [Debug("Menu")]
        public static bool UseBetaRooms { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool ShowOpponentName { get; set; } = false;

        /// <summary>
        /// Both start unmuted, so no volume is applied until a setter runs.
        /// </summary>
        private static bool _musicMute = false;
        private static bool _sfxMute = false;

        #endregion

        #region DeltaDNA

        [Debug("DeltaDNA")]
        public static void DebugEngagement()
        {
            // The as-cast gives null when the named child is missing or is not a RootManager, and
            // the menu check is then skipped.
            RootManager rm = GameApplication.Instance.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(Global.RootName) as RootManager;
            if (rm != null)
            {
                // Pops only when the debug menu is on top, so the request goes out with that menu
                // closed.
                if(rm.MenuStack.Top is DHDebugMenu)
                    rm.MenuStack.Pop();
            }

            // Names one decision point and attaches one mission parameter.
            Engagement request = new Engagement("TestDecisionPoint")
                .AddParam("mission_Name", "S05M01");

            // The handler is subscribed before the trigger so it is already attached when a reply
            // comes back; two calls before a reply attach it twice.
            GameApplication.Instance.World.GetGlobalComponent<GameDeltaDNA>().OnEngagement += OnEngagementReceived;
            GameApplication.Instance.World.GetGlobalComponent<GameDeltaDNA>()?.TriggerEngagement(request);
        }

        /// <summary>
        /// Prints every key and value between separator lines, then unsubscribes, so each
        /// subscription handles one reply.
        /// </summary>
        private static void OnEngagementReceived(Dictionary<string, object> config)
        {
            Console.WriteLine("-------------------------------------------------");
            foreach (KeyValuePair<string, object> keyValue in config)
            {
                Console.WriteLine($"{keyValue.Key}: {keyValue.Value}");
            }
            Console.WriteLine("-------------------------------------------------");
            GameApplication.Instance.World.GetGlobalComponent<GameDeltaDNA>().OnEngagement -= OnEngagementReceived;
        }
        #endregion

        /// <summary>
        /// Builds datacenter and silo lines, a header, and one "- tag" line per CRM tag; with two
        /// tags that is five lines.
        /// </summary>
        [Debug("Debug")]
        private static void ShowCrmDebug()
        {
            string crmResult = "";

            crmResult += $"datacenter: {GameApplication.Instance.DataCenter}\n";
            crmResult += $"silo: {GameApplication.Instance.Silo}\n";

            crmResult += "crm campaigns:\n";
            GameCrmComponent crmComponent = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>();
            {
                // Every line ends in a newline, so the Split further down also yields a trailing
                // empty entry.
                foreach (string tag in crmComponent.CrmConfig.Tags)
                    crmResult += $"- {tag}\n";
            }
            RootManager rm = GameApplication.Instance.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(Global.RootName) as RootManager;
            if (rm != null)
            {
                // The popup is attached to the popup layer before its lines are set and it is
                // shown.
                ParentalInfoPopUp ppu = new ParentalInfoPopUp("CRM Debug");
                rm.LayerPopUps.AddChild(ppu);
                ppu.TextLines = crmResult.Split('\n');
                ppu.Show();
            }
        }

        [Debug("User")]
        private static void DebugUserBirthdate()
        {
            string result = "";

            // Birthdate and age both come from the profile's user details, giving two lines and a
            // trailing empty entry after the split.
            result += $"Birthdate: {GameApplication.Instance.World.GetProfile().MyUserDetails.Birthdate}\n";
            result += $"Age: {GameApplication.Instance.World.GetProfile().MyUserDetails.Age}\n";

            RootManager rm = GameApplication.Instance.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(Global.RootName) as RootManager;
            if (rm != null)
            {
                ParentalInfoPopUp ppu = new ParentalInfoPopUp("Birthdate and Age");
                rm.LayerPopUps.AddChild(ppu);
                ppu.TextLines = result.Split('\n');
                ppu.Show();
            }
        }

        [Debug("Debug")]
        private static void ShowDeltaDNADebug()
        {
            GameCrmComponent crmComponent = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>();
            {
                // A single line with no newline, so the split gives exactly one entry.
                string result = $"UserID: {crmComponent.GetDeltaDNAUserID()}";
                RootManager rm = GameApplication.Instance.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(Global.RootName) as RootManager;

                if (rm != null)
                {
                    ParentalInfoPopUp ppu = new ParentalInfoPopUp("DeltaDNA Debug");
                    rm.LayerPopUps.AddChild(ppu);
                    ppu.TextLines = result.Split('\n');
                    ppu.Show();
                }
            }
        }

        [Debug("Newsfeed")]
        private static void DebugNewsfeed()
        {
            GameCrmComponent crmComponent = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>();
            {
                // The newsfeed work is done inside the CRM component's own debug method.
                crmComponent.DebugNewsfeed();
            }
        }

        [Debug("Newsfeed")]
        private static void DebugNewsfeedPopup()
        {
            GameCrmComponent crmComponent = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>();
            {
                // Like the action above, it hands off to a CRM component method, in this case the
                // popup variant.
                crmComponent.DebugNewsfeedPopup();
            }
        }

        #region proxy properties for Fast Access functionality
        /// <summary>
        /// Each proxy reads and writes a static member directly, so a change through any
        /// DebugTweakers instance affects every user of that value.
        /// </summary>
        public float CombatTextDuration
        {
            get { return HUDCombatText.AnimationDuration; }
            set { HUDCombatText.AnimationDuration = value; }
        }
        public float CombatTextDistanceX
        {
            get { return HUDCombatText.AnimationDistanceX; }
            set { HUDCombatText.AnimationDistanceX = value; }
        }
        public float CombatTextDistanceY
        {
            get { return HUDCombatText.AnimationDistanceY; }
            set { HUDCombatText.AnimationDistanceY = value; }
        }
        public float CombatTextFallOffDistanceY
        {
            get { return HUDCombatText.AnimationFallOffDistanceY; }
            set { HUDCombatText.AnimationFallOffDistanceY = value; }
        }
        public float CombatTextInitialScale
        {
            get { return HUDCombatText.AnimationInitialScale; }
            set { HUDCombatText.AnimationInitialScale = value; }
        }
        public float CombatTextFinalScale
        {
            get { return HUDCombatText.AnimationFinalScale; }
            set { HUDCombatText.AnimationFinalScale = value; }
        }
        public CombatTextEasingTypes CombatTextEasing
        {
            get { return HUDCombatText.AnimationEasing; }
            set { HUDCombatText.AnimationEasing = value; }
        }
        /// <summary>
        /// The chip duration is an int while the threshold beside it is a float, matching the
        /// HUDHealthBar members.
        /// </summary>
        public int HealthBarChipAnimationDuration
        {
            get { return HUDHealthBar.DefaultFullChipDuration; }
            set { HUDHealthBar.DefaultFullChipDuration = value; }
        }
        public float HealthBarChipAnimationThreshold
        {
            get { return HUDHealthBar.ChipDisplayThreshold; }
            set { HUDHealthBar.ChipDisplayThreshold = value; }
        }
        public int TapDelay
        {
            // Forwards to TouchManager's TAP_DELAY.
            get { return TouchManager.TAP_DELAY; }
            set { TouchManager.TAP_DELAY = value; }
        }
        public int TapDistance
        {
            get { return TouchManager.TAP_MAX_DISTANCE; }
            set { TouchManager.TAP_MAX_DISTANCE = value; }
        }
        public int TapHoldDelay
        {
            // Forwards to TouchManager's HOLD_DELAY.
            get { return TouchManager.HOLD_DELAY; }
            set { TouchManager.HOLD_DELAY = value; }
        }
        public int TouchDistance
        {
            // TouchDistance and TapDistance both forward to TAP_MAX_DISTANCE, so setting either
            // one changes the same value.
            get { return TouchManager.TAP_MAX_DISTANCE; }
            set { TouchManager.TAP_MAX_DISTANCE = value; }
        }
        #endregion
    }
}
