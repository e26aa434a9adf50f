/*
 * Exposes a faction, a kill counter change callback and the matching change event.
 */
using System;

namespace Game
{
    public interface IKillCounter
    {
        FactionComponent Faction { get; }
        void OnKillCounterChanged();
        event EventHandler<KillCounterChangedEventArgs> KillCounterChangedEvent;
    }

}
