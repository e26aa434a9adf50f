/*
 * Three result ids running from SUCCESS to BLOCKED in one unbroken run; none is zero.
 */
namespace Game.Tracking
{
    public enum InteractionResult
    {
        FAILURE = 121026,
        BLOCKED = 121027,
        SUCCESS = 121025,
    }
}
