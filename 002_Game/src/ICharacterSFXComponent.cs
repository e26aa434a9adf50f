/*
 * Lets callers stop the sound effects tied to a named event.
 */
using Ixtarex.Core.FileSystem;
using Ixtarex.Engine;
using Sequences;

namespace Game
{
    public interface ICharacterSFXComponent
    {
        void StopSFXForEvent(string eventName);
    }
}
