/*
 * Tracking view of an item, exposing only its tracking item name.
 */
using Game.Tracking;

namespace Game
{
  public interface TrackableItem
  {
    ItemName TrackingId { get; }
  }
}
