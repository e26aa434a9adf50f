/*
 * Friend actions, where explicit large ids sit beside a short run of small values.
 */
namespace Game.Tracking
{

    public enum FriendAction
    {
        INVITE_FRIEND_PLAY_COOP = 332821,
        INVITE_FRIEND_PLAY_MOBA = 325756,
        ADD_FRIEND_FROM_SOCIAL_HUB = 319236,
        ADD_FRIEND_FROM_GUILD = 325623,
        INVITE_FRIEND_PLAY_MOBA_LFG = 343855,
        INVITE_FRIEND_PLAY_COOP_LFG = 343854,
        REMOVE_FRIEND = 316495,
        ADD_FRIEND = 316494,
        /// <summary>
        /// Starts the small run, so MISSION_END follows RECEIVE_INVITE_PLAY_COOP as 3 and each
        /// later member adds one, ending with FRIEND_REMOVE_FRIEND as 12.
        /// </summary>
        RECEIVE_INVITE_PLAY_MOBA = 1,
        RECEIVE_INVITE_PLAY_COOP = 2,
        MISSION_END,
        // Named by the game's tracking (008_Game).
        FRIEND_ADD_CANCEL,
        FRIEND_ADD_FROM_GUILD_MENU,
        FRIEND_ADD_FROM_SOCHUB,
        FRIEND_INVITE_COOP,
        FRIEND_INVITE_COOP_CHAT,
        FRIEND_INVITE_GUILD,
        FRIEND_INVITE_GUILD_CHAT,
        FRIEND_REMOVE_CANCEL,
        FRIEND_REMOVE_FRIEND,
    }
}
