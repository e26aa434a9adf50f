using Game.Tracking;

namespace Game
{
  public interface TrackableCurrency
  {
    Currency CurrencyId { get; }
    ItemName ItemName { get; }
    bool IsCurrency { get; }
  }
}
