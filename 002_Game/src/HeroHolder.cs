/*
 * Groups a hero definition, an outfit and a list of gear instances, and the list starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game
{
    public class HeroHolder
    {
        public HeroDef Hero { get; set; }
        public OutfitDef Outfit { get; set; }
        public List<GearInstance> GearList { get; set; } = new List<GearInstance>();
        public HeroHolder() { }
    }
}
