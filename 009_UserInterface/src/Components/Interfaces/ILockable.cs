/*
 * Contract for controls that expose a settable locked state.
 */
namespace UserInterface.Components.Interfaces
{
    public interface ILockable
    {
        bool IsLocked { get; set; }
    }
}
