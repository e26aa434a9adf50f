/*
 * Lets callers destroy the visual effects tied to a named event.
 */
using Ixtarex.Engine;

namespace Game
{
    public interface ICharacterVFXComponent
    {
        void DestroyVFXForEvent(string eventName);
    }
}
