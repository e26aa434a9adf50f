/*
 * Supplies modified stats for a calculated stat level and signals when they change.
 */
using System;
using System.Collections.Generic;

namespace Game
{
  internal interface IStatModifier
  {
    event EventHandler StatModifierChanged;

    Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel);
  }
}
