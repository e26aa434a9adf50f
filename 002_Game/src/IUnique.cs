/*
 * Gives an object an integer identifier through a method call.
 */
namespace Game
{
  public interface IUnique
  {
    int GetUniqueID();
  }
}
