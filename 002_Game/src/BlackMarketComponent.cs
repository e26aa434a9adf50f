/*
 * Loads black market settings from a spreadsheet and serves them to callers: slot upgrade costs,
 * and definitions that each have a maximum player level and loot tables. OnCreate hooks the
 * loader's change event, then starts an asynchronous load tied to the client's DLC task. The
 * handler replaces both cached lists whenever the tables change. Every public reader calls
 * EnsureLoaded before it touches the lists, and OnDestroy disposes the loader.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


using Ixtarex.Engine;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Util;

using Newtonsoft.Json;
using Ixtarex.DeltaDNA;
using Game.Util;

namespace Game
{
    [Component("Meta/BlackMarket", false)]
    public class BlackMarketComponent : Component
    {
        #region Definitions

        public class SlotCost {
            public Dictionary<string, int> Cost {get; set;} = new Dictionary<string, int>();
        }


        public class BlackMarketDef
        {
            public int MaxLevel { get; set; }
            public List<LootTableData> LootTable { get; set; }
            public LootTableData Test { get; set; }
        }

        #endregion
        
        // --------------------------------------------------
        // Fields
        private List<SlotCost> blackMarketSlotUpgradeCost;
        private List<BlackMarketDef> blackMarketDefinitions;

        /// <summary>
        /// Fixed refresh price of 3 in currency id "Hard". The attribute excludes it from template
        /// handling, and only this class can replace it.
        /// </summary>
        [TemplateIgnore(true)]
        public CurrencyCost RefreshCost { get; private set; } = new CurrencyCost {Id = "Hard", Amount = 3};
        
        DatabaseLoader blackMarketDatabaseLoader = new DatabaseLoader();

        // --------------------------------------------------
        // Component Lifetime
        public List<SlotCost> BlackMarketSlotUpgradeCost
        {
            get
            {
                blackMarketDatabaseLoader.EnsureLoaded();
                return blackMarketSlotUpgradeCost;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Subscribing before LoadAsync starts attaches the handler before any table can
            // arrive.
            blackMarketDatabaseLoader.TablesChanged += BlackMarketDatabaseChanged;
            blackMarketDatabaseLoader.LoadAsync("Design/BlackMarket.xlsx", World, false, World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            blackMarketDatabaseLoader.Dispose();
        }

        void BlackMarketDatabaseChanged(Database database)
        {
            Database.AddNamespaceFromType<BlackMarketComponent>();

            // Each change replaces both lists outright rather than merging them, so readers see
            // the rows of the latest load.
            blackMarketSlotUpgradeCost = database.LoadTableAsList<SlotCost>("SlotCost");

            blackMarketDefinitions = database.LoadTableAsList<BlackMarketDef>("BlackMarket");
        }

        // --------------------------------------------------
        // Public Methods

        public BlackMarketDef GetCurrentDefinition(PlayerProfileComponent cmp)
        {
            blackMarketDatabaseLoader.EnsureLoaded();

            foreach (var def in blackMarketDefinitions)
            {
                // Returns the first row whose MaxLevel is at or above the player's level, so rows
                // are expected in ascending MaxLevel order. For example, with rows capped at 10
                // and 20, level 15 gets the second row and level 25 gets null.
                if (cmp.GetPlayerLevel() <= def.MaxLevel)
                    return def;
            }
            return null;
        }

        public bool CanGenerateHero(GameDatabase gameDb, HeroData heroData)
        {
            blackMarketDatabaseLoader.EnsureLoaded();

            foreach (var def in blackMarketDefinitions)
            {
                foreach (var lootTableEntry in def.LootTable)
                {
                    // Returns true as soon as any entry in any definition can produce the hero. It
                    // returns false only after every entry has been checked.
                    if (lootTableEntry.CanGenerateHero(gameDb, heroData)) return true;
                }
            }
            return false;
        }
    }
}
