/*
 * Returns the faction-visible items that a given faction can see.
 */
using System.Collections.Generic;

namespace Game
{
  internal interface IVisibilityListProvider
  {
    IEnumerable<IFactionVisible> GetVisibilityListForFaction( FactionComponent faction );
  }
}
