/*
 * Groups an OutfitData, an Element and a ChampionVO into one mutable object so the three can be
 * passed around together.
 */
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory
{
    public class OutfitPreviewParam
    {
        public OutfitData OutfitData { get; set; }
        public Element Element { get; set; }
        public ChampionVO ChampionVO { get; set; }

        /// <summary>
        /// Stores each argument as given, with no null checks; the public setters can still replace
        /// any of them later.
        /// </summary>
        public OutfitPreviewParam(OutfitData outfitData, Element element, ChampionVO championVO)
        {
            OutfitData = outfitData;
            Element = element;
            ChampionVO = championVO;
        }
    }
}
