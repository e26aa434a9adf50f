/*
 * Holds a settable wake-up flag and an event raised to wake listeners.
 */
using System;

namespace Game
{
  internal interface IWakeUpTransmitter
  {
    bool ShouldWakeUp { set; get; }

    event EventHandler WakeUpEvent;
  }
}
