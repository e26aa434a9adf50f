/*
 * Exposes a game object's validity flag and an event for when it changes.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
  internal interface IValidity
  {
    GameObject GameObject { get; }

    bool IsValid { get; }

    event EventHandler ValidityChangedEvent;
  }
}
