
/*
 * Holds settings for opening the champion inventory: which tab to show (Stats unless another is
 * given) and a PlayVo flag that starts true.
 */
namespace UserInterface.Menus.Inventory
{
    public class ChampionInventoryParams
    {
        public InventoryTab? Tab { get; set; }

        /// <summary>
        /// Chains to the tab constructor, so a default instance has Tab set to Stats rather than
        /// null.
        /// </summary>
        public ChampionInventoryParams()
            : this(InventoryTab.Stats)
        {
        }

        public bool PlayVo { get; set; } = true;

        public ChampionInventoryParams(InventoryTab tab)
        {
            Tab = tab;
        }
    }
}
