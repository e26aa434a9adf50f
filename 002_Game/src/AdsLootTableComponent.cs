/*
 * Loads the ADS loot table from the design workbook through a database loader started at creation.
 * The list is rebuilt whenever the loader reports changed tables, and is read through a property
 * that calls the loader's EnsureLoaded first.
 */
namespace Game
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine;
    using Game.Util;

    /// <summary>
    /// Provides access to the ADS loot tables loaded from the database.
    /// </summary>
    [Ixtarex.Aspects.FastAccess]
    public class AdsLootTableComponent : Component
    {
        List<LootTableData> lootTableDataList;

        /// <summary>
        /// The list of loot tables.
        /// </summary>
        public List<LootTableData> LootTableDataList
        {
            // The field is assigned only by the TablesChanged handler, so EnsureLoaded is called
            // before it is returned.
            get { adsLootTableDatabaseLoader.EnsureLoaded(); return lootTableDataList; }
        }

        DatabaseLoader adsLootTableDatabaseLoader = new DatabaseLoader();

        protected override void OnCreate()
        {
            base.OnCreate();

            // Subscribing before LoadAsync starts means a change raised by this load is not
            // missed.
            adsLootTableDatabaseLoader.TablesChanged += AdsLootTableDatabaseChanged;
            adsLootTableDatabaseLoader.LoadAsync("Design/Ads.xlsx", World, false,
                World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            adsLootTableDatabaseLoader.Dispose();
        }

        private void AdsLootTableDatabaseChanged(Database database)
        {
            // Make sure the script types are available.
            Database.AddNamespaceFromType<AdsLootTableComponent>();

            // The list is reset before the lookup so that, when "Ads_LootTable" is absent, callers
            // get an empty list rather than null or the list from an earlier load.
            lootTableDataList = new List<LootTableData>();

            // Try to load the table.
            Database.Table table;

            if (database.Tables.TryGetValue("Ads_LootTable", out table))
            {
                var list = TableLoader.LoadTable<LootTableDataListCollection<LootTableData>>(table);
                lootTableDataList = list.ToList();
            }
        }
    }
}
