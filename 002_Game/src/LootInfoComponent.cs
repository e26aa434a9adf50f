/*
 * Loads loot data rows from a spreadsheet-backed database when the component is created and
 * exposes them as a list. OnCreate attaches the change handler before starting the asynchronous
 * load. Each time the loader raises TablesChanged, the handler rebuilds the list from the
 * "LootInfo" table. The property calls EnsureLoaded on the loader before returning the list, and
 * OnDestroy disposes the loader.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using Game.Util;
using ComponentAttribute = Ixtarex.Engine.ComponentAttribute;

namespace Game
{
    [Component("Meta/LootInfo", false)]
    public class LootInfoComponent : Component
    {
        #region Variables
        public List<LootInfo> LootInfoCollection
        {
            get
            {
                lootInfoDatabaseLoader.EnsureLoaded();
                // The field stays null until LootInfoDatabaseChanged has run at least once.
                return lootInfoCollection;
            }
        }
        #endregion

        #region Private
        protected override void OnCreate()
        {
            base.OnCreate();

            // Subscribing before LoadAsync means table changes raised by this load reach the
            // handler.
            lootInfoDatabaseLoader.TablesChanged +=
                LootInfoDatabaseChanged;
            // Needs a GameClientComponent registered globally in the World at creation time,
            // because its DLCTask is passed to the load.
            lootInfoDatabaseLoader.LoadAsync(
                "Design/LootInfo.xlsx", World, false,
                World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            lootInfoDatabaseLoader.Dispose();
        }

        void LootInfoDatabaseChanged(Database database)
        {
            Database.AddNamespaceFromType<LootInfoComponent>();
            // Replaces the whole list rather than merging into it, so callers holding the previous
            // list keep the old rows.
            lootInfoCollection = database.LoadTableAsList<LootInfo>(
                "LootInfo");
        }

        private DatabaseLoader lootInfoDatabaseLoader =
            new DatabaseLoader();
        private List<LootInfo> lootInfoCollection;
        #endregion

        /// <summary>
        /// Every list property starts empty and ChampionShardId starts as an empty string, so a
        /// newly constructed row has no null members.
        /// </summary>
        public class LootInfo
        {
            public LevelType LevelType { get; set; }
            public Difficulty Difficulty { get; set; }
            public int WorldId { get; set; }
            public int DisplayStar { get; set; }
            public int DisplayLevel { get; set; }
            public List<GearSetData.Type> GearSetType { get; set; } = new List<GearSetData.Type>();
            public List<GearSetData.Type> CategorizedGearSetType { get; set; } = new List<GearSetData.Type>();
            public List<string> CategorizedGearSetTypeLocIds { get; set; } = new List<string>();
            public List<string> ChampionIds { get; set; } = new List<string>();
            public List<string> EssenceIds { get; set; } = new List<string>();
            public List<string> EnergyIds { get; set; } = new List<string>();
            public List<string> CurrencyIds { get; set; } = new List<string>();
            public List<string> StoneIds { get; set; } = new List<string>();
            public List<string> CritterIds { get; set; } = new List<string>();
            public List<string> GearIcons { get; set; } = new List<string>();
            public string ChampionShardId { get; set; } = string.Empty;
            public List<string> UnknownChampionShards { get; set; } = new List<string>();
            public List<string> DisplayPriority { get; set; } = new List<string>();
        }
    }
}
