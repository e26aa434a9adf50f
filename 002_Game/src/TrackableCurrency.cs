/*
 * Tracking view of a currency: its id, item name and currency flag.
 */
using Game.Tracking;

namespace Game
{
  public interface TrackableCurrency
  {
    Tracking.Currency CurrencyId { get; }
    ItemName ItemName { get; }
    bool IsCurrency { get; }
  }
}
