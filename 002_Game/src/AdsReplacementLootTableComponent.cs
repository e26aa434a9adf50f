/*
 * Reads the loot tables from a design workbook that loads asynchronously once the component is
 * created. Each time the loader reports its tables changed, two lists of LootTableData rows are
 * rebuilt. Both public properties call EnsureLoaded on the loader before returning their list.
 * Each change replaces the lists with new instances, so a caller holding an older list keeps the
 * old rows. The loader is disposed when the component is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.RunTimeTasks;
using RewardUI;
using Ixtarex.OnlinePlatform;
using Game.Util;

namespace Game
{
    // Load AdsReplacement Design file and store 2 types of loot table

    public class AdsReplacementLootTableComponent : Component
    {

        /// <summary>
        /// Until the first TablesChanged callback runs, the backing field is null, which is why
        /// EnsureLoaded is called before the field is read.
        /// </summary>
        public List<LootTableData> LootTableDataList_Mystical
        {
            get
            {
                adsReplacementLootTableDatabaseLoader.EnsureLoaded();
                return lootTableDataList_Mystical;
            }
        }
        public List<LootTableData> LootTableDataList_Common
        {
            get
            {
                adsReplacementLootTableDatabaseLoader.EnsureLoaded();
                return lootTableDataList_Common;
            }
        }
        

        List<LootTableData> lootTableDataList_Mystical;
        List<LootTableData> lootTableDataList_Common;

        DatabaseLoader adsReplacementLootTableDatabaseLoader = new DatabaseLoader();

        protected override void OnCreate()
        {
            base.OnCreate();

            // The handler is attached before LoadAsync starts, so the notification from the first
            // load reaches it.
            adsReplacementLootTableDatabaseLoader.TablesChanged += AdsReplacementLootTableDatabaseChanged;

            // The client's DLCTask is passed to the loader along with the workbook path and World.
            adsReplacementLootTableDatabaseLoader.LoadAsync(
                "Design/AdsReplacement.xlsx",
                World,
                false,
                World.GetGlobalComponent<GameClientComponent>().DLCTask 
            );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            adsReplacementLootTableDatabaseLoader.Dispose();
        }

        private void AdsReplacementLootTableDatabaseChanged(Database database)
        {
            // Registers this component's namespace with Database before any table is read into
            // LootTableData rows.
            Database.AddNamespaceFromType<AdsReplacementLootTableComponent>();

            // Starting from a fresh empty list means a workbook without this sheet yields an empty
            // list, not null or the previous rows.
            lootTableDataList_Mystical = new List<LootTableData>();
            Database.Table LootTableDataList_Mystical_Table;
            if (database.Tables.TryGetValue("AdsReplacement_LootTable_Mystical", out LootTableDataList_Mystical_Table))
            {
                var LootTableDataList_Mystical_LootTableDataListCollection = TableLoader.LoadTable<LootTableDataListCollection<LootTableData>>(LootTableDataList_Mystical_Table);
                lootTableDataList_Mystical = LootTableDataList_Mystical_LootTableDataListCollection.ToList();
            }

            // Same pattern as the mystical table: an empty list unless the common sheet exists.
            lootTableDataList_Common = new List<LootTableData>();
            Database.Table LootTableDataList_Common_Table;
            if (database.Tables.TryGetValue("AdsReplacement_LootTable_Common", out LootTableDataList_Common_Table))
            {
                var LootTableDataList_Common_LootTableDataListCollection = TableLoader.LoadTable<LootTableDataListCollection<LootTableData>>(LootTableDataList_Common_Table);
                lootTableDataList_Common = LootTableDataList_Common_LootTableDataListCollection.ToList();
            }

        }
    }
}
