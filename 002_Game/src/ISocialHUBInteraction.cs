/*
 * A social hub object that reacts to a single Interact call.
 */
namespace Game
{
  internal interface ISocialHUBInteraction
  {
    void Interact();
  }
}
