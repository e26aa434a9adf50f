/*
 * Lists what faction visibility needs from an object: faction, bush, grid cell, position, death
 * and local visibility.
 */
using Ixtarex.Engine;

namespace Game
{
    interface IFactionVisible
    {
        GameObject GameObject { get; }
        FactionComponent Faction { get; }
        BushComponent Bush { get; set; }
        GridComponent.Cell Cell { get; set; }
        Vector3 Position { get; }
        bool IsDead { get; }
        bool IsLocallyVisible();
    }
}
