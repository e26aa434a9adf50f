/*
 * Records UI navigation and raises tracking events. FocusMenu and FocusTab set the current menu
 * and tab, append to RedirectionStack and notify subscribers. LootsHintsOpened and
 * DispatchEndMission raise their events with fixed values or the level type from GameplayBridge.
 * LastTouchId carries the id of the button that led to a menu into the next MenuFocused event and
 * is then cleared.
 */
using Game;
using UserInterface.Managers;
using Ixtarex.Engine;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;

namespace UserInterface.Bridges.Tracking
{
    public class TrackingBridge : Bridge
    {
        /// <summary>
        /// Append-only history: menus are stored as their ids and tabs as "Tab:" plus the number.
        /// For example, FocusMenu("Shop") then FocusTab(2) gives ["Shop", "Tab:2"]. Nothing in this
        /// class removes entries.
        /// </summary>
        public List<string> RedirectionStack { get; private set; }
        public string CurrentMenu { get; private set; }
        public int CurrentTab { get; private set; }

        /// <summary>
        /// Called every time the player selects a new menu
        /// </summary>
        public event UITrackingEventHandler MenuFocused;
        /// <summary>
        /// Called every time the user opens a new tab
        /// </summary>
        public event UITrackingEventHandler TabFocused;
        /// <summary>
        /// Called when a mission is ended, with the level type and time
        /// </summary>
        public event UITrackingMissionEndHandler MissionEnded;
        public event UITrackingEventHandler HintsLoots;


        public delegate void UITrackingEventHandler(object sender, UITrackingEventArgs args);
        public delegate void UITrackingMissionEndHandler(object sender, UITrackingMissiondEndEventArgs args);

        public static MissionRedirection StartMissionRedirection { get; set; }

        /// <summary>
        /// id of last button pressed, reset to null on FocusMenu
        /// </summary>
        public string LastTouchId
        { get; set; }

        public TrackingBridge(RootManager root)
            : base(root)
        {
            RedirectionStack = new List<string>();
        }

        #region Methods

        public void FocusMenu(string menuId)
        {
            CurrentMenu = menuId;
            // -1 marks that no tab has been chosen yet in the new menu.
            CurrentTab = -1;
            RedirectionStack.Add(menuId);

            // An empty LastTouchId becomes null, so subscribers see null both when no id was set
            // and when it was empty.
            UITrackingEventArgs args = new UITrackingEventArgs()
            {
                CurrentMenu = CurrentMenu,
                CurrentTab = CurrentTab,
                ButtonId = string.IsNullOrEmpty(LastTouchId) ? null : LastTouchId
            };

            // LastTouchId is cleared after the event, so a button id is reported with one menu
            // focus only.
            MenuFocused?.Invoke(this, args);

            // reset last touch id
            LastTouchId = null;
        }

        /// <summary>
        /// CurrentMenu is kept from the last FocusMenu, and ButtonId is left unset for tab events.
        /// </summary>
        public void FocusTab(int tabId)
        {
            CurrentTab = tabId;
            RedirectionStack.Add("Tab:" + tabId);

            UITrackingEventArgs args = new UITrackingEventArgs()
            {
                CurrentMenu = CurrentMenu,
                CurrentTab = CurrentTab
            };

            TabFocused?.Invoke(this, args);
        }

        public void LootsHintsOpened()
        {
            // Sends a fixed empty menu and tab 0 and ignores the current menu and tab.
            UITrackingEventArgs args = new UITrackingEventArgs()
            {
                CurrentMenu = "",
                CurrentTab = 0
            };

            HintsLoots?.Invoke(this, args);
        }

        public void DispatchEndMission(Time time)
        {
            // Reads the static GameplayBridge.LevelType at dispatch time, so the event reports
            // whatever level type is set when this is called.
            var levelIndex = GameplayBridge.LevelType;

            UITrackingMissiondEndEventArgs args = new UITrackingMissiondEndEventArgs()
            {
                LevelType = levelIndex,
                Time = time
            };

            MissionEnded?.Invoke(this, args);
        }

        #endregion
    }
}
