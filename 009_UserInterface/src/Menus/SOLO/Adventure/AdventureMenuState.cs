using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.SOLO.Adventure
{
    #region -- State type definitions

    /// <summary>
    /// State of the Adventure menu
    /// </summary>
    public enum AdventureMenuState
    {
        /// <summary>
        /// Phases follow a START, RUN or IDLE, END pattern, and values follow declaration order.
        /// </summary>
        INIT_START,

        INIT_RUN,

        INIT_END,

        NORMAL_START,

        NORMAL_IDLE,

        NORMAL_END,

        OPEN_CHEST_START,

        OPEN_CHEST_RUN,

        OPEN_CHEST_END,

        DIALOG_START,

        DIALOG_RUN,

        DIALOG_END,

        MISSION_POPUP_START,

        MISSION_POPUP_IDLE,

        MISSION_POPUP_END,

        /// <summary>
        /// CHAMPION_ADS_RESERVED sits before the ads START state.
        /// </summary>
        CHAMPION_ADS_RESERVED,

        CHAMPION_ADS_START,

        CHAMPION_ADS_IDLE,

        CHAMPION_ADS_END,

        EDIT_START,

        EDIT_IDLE,

        /// <summary>
        /// Node moving is a sub-phase that sits inside edit mode.
        /// </summary>
        EDIT_NODE_MOVING_START,

        EDIT_NODE_MOVING_RUN,

        EDIT_NODE_MOVING_END,

        /// <summary>
        /// EDIT_END is last; there is no Count member.
        /// </summary>
        EDIT_END
    }

    /// <summary>
    /// Delegate definition for getting the current menu state
    /// </summary>
    internal delegate AdventureMenuState GetCurrentMenuState();

    /// <summary>
    /// Delegate definition for updating the menu state
    /// </summary>
    internal delegate void UpdateMenuState(AdventureMenuState nextState, object param = null);

    /// <summary>
    /// Delegate definition for updating the pathways
    /// </summary>
    internal delegate void UpdatePathways();

    #endregion
}
