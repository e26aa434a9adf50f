/*
 * Tracking view of a bundle: currency id, item name, gear name, and whether it is currency or
 * gear.
 */
using Game.Tracking;

namespace Game
{
  public interface TrackableBundle
  {
    Currency CurrencyId { get; }
    ItemName ItemName { get; }
    string GetGearName { get; }
    bool IsCurrency { get; }
    bool IsGear { get; }
  }
}
