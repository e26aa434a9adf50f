/*
 * Guild action ids, all set explicitly and declared out of numeric order, so their order here says
 * nothing about their values; none is zero.
 */
namespace Game.Tracking
{
    public enum GuildAction
    {
        DEMOTE = 324448,
        JOIN_GUILD = 324442,
        EDIT = 327972,
        REJECTING_APPLY = 328897,
        UPGRADE = 324452,
        KICK = 324443,
        CHECK_IN = 324451,
        LEAVE = 324444,
        PROMOTE = 324447,
        ACCEPTING_APPLY = 328896,
        KICKED_OUT = 326146,
        SEND_GIFT = 325432,
        CONTRIBUTE = 326170,
        CREATE_GUILD = 324441,
        SEARCH_GUILD = 328898,
        REQUEST_APPLY = 328899,
    }
}
