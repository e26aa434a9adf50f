namespace Game.Tracking
{

    /// <summary>
    /// Most members use large service codes, but the two receive-invite members use 1 and 2. Code
    /// that checks ranges must allow for both.
    /// </summary>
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
        RECEIVE_INVITE_PLAY_MOBA = 1,
        RECEIVE_INVITE_PLAY_COOP = 2,
        MISSION_END,
    }
}
