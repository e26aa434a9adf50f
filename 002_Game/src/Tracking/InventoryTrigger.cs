/*
 * Inventory trigger ids, explicit for the first six and counted on from RESET_GAME after that.
 */
namespace Game.Tracking
{
    public enum InventoryTrigger
    {
        GAME_LAUNCH = 193994,
        CC_MESSAGE = 193997,
        CONNECT_TO_SNS = 223739,
        FRESH_INSTALL = 193996,
        PROFILE_CHANGE = 193995,
        RESET_GAME = 283491,
        // Named by the game's tracking (008_Game).
        SOCIAL_MESSAGE_MAIL,
        TrackingErrorRelated_9_FirstLaunchInventoryFailed,
        TrackingInventoryChange_1_Launch_FirstLaunch,
        TrackingInventoryChange_1_Launch_FreshInstall,
        TrackingInventoryChange_1_Launch_NotFreshInstall,
    }
}
