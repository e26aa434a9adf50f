/*
 * Exposes one event carrying CharacterPathProgressionEventArgs for path progression subscribers.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    public interface ICharacterPathProgression
    {
        event EventHandler<CharacterPathProgressionEventArgs> CharacterPathProgressionUpdateEvent;
    }
}                 
