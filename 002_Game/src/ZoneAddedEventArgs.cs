/*
 * Event data naming a zone and the object it was placed on.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    public class ZoneAddedEventArgs : EventArgs
    {
        public GameObject Zone { get; set; }

        public GameObject PlacedOn { get; set; }
    }
}
