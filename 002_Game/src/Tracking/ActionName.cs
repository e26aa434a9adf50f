/*
 * Lists action identifiers, each with a fixed integer id; the members are not declared in numeric
 * order.
 */
namespace Game.Tracking
{
    public enum ActionName
    {
        ACTION_PHASE_MAIN_MENU = 301556,
        MAIN_MENU_REACH_ACTION_PHASE = 108492,
        FIRST_LAUNCH_TIME_TO_MAIN_MENU_TUTORIAL_IN_ACTION_PHASE = 108490,
        NORMAL_LAUNCH_TIME_TO_MAIN_MENU_ACTION_PHASE_TUTORIAL = 108491,
        IAP_PAGE_DISPLAY_TIME = 108494,
        TIME_TO_LOAD_FRIENDS_LIST_FAILED = 124906,
        TIME_TO_LOAD_FRIENDS_LIST_SUCCESSFUL = 124905,
        // Named by the game's tracking (008_Game).
        CLOSE_FRIENDS_LIST = 301557,
        /// <summary>
        /// Takes the value after CLOSE_FRIENDS_LIST, so it is 301558 and OPEN_SHOP below is 301559.
        /// </summary>
        OPEN_FRIENDS_LIST,
        OPEN_SHOP,
    }
}
