/*
 * Two ban states with explicit ids; no member has the value zero.
 */
namespace Game.Tracking
{
    public enum BanAction
    {
        BAN_LIFTED = 123832,
        BAN_PLACED = 123831,
    }
}
