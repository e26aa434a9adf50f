/*
 * Holds a single purchase action, NEW_PURCHASE, with an explicit id.
 */
namespace Game.Tracking
{
    public enum IapAction
    {
        NEW_PURCHASE = 124735,
    }
}
