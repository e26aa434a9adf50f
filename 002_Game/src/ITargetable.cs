/*
 * Something selectable that has a health component and can be dead.
 */
namespace Game
{
  public interface ITargetable : ISelectable
  {
    bool IsDead { get; }
    HealthComponent Health { get; }
  }
}
