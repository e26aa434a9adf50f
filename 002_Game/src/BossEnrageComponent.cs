/*
 * Gives a boss buffs on a schedule read from a named table in the combat workbook, so it gets
 * stronger as the fight goes on. Each update adds the frame time to a running clock. Once the
 * clock passes the next row's time, that row's buff is applied the given number of times. The AI
 * controller's neutral flag switches the component on and off: it is subscribed in OnCreate and
 * unsubscribed in OnDestroy.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Util;
using Ixtarex.Templates;

using Game.Components.Online;

namespace Game
{
    /// <summary>
    /// Applies specified buffs after certain amounts of time, allowing bosses to get stronger during the fight.
    /// </summary>
    [Component("Character/Boss Enrage")]
    internal class BossEnrageComponent : UserTableComponent
    {
        private class EnrageData
        {
            public float TimeInSeconds { get; private set; }
            public string BuffID { get; private set; }
            public int NumberOfStacks { get; private set; }
        }

        [Choice("Table_Values")]
        public string EnrageTableName { get; set; }

        public BossEnrageComponent()
        {
            DatabasePath = "Design/Combat_Data.xlsx";
        }

        CharacterComponent character;
        GameDatabase gameDatabase;
        Time time;

        List<EnrageData> data;

        /// <summary>
        /// Index of the last row applied; -1 means none yet, so the next row to check is always
        /// currentIndex + 1.
        /// </summary>
        int currentIndex = -1;

        protected override void OnCreate()
        {
            base.OnCreate();

            character = GetComponent<CharacterComponent>();
            gameDatabase = World.GetGameDatabase();

            if (!string.IsNullOrEmpty(EnrageTableName))
            {
                character.AIController.PropertyChanged += AIControllerPropertyChanged;
                // A boss that starts neutral begins disabled, and the handler below re-enables it
                // when the flag changes.
                Enabled = !character.AIController.IsNeutral;
                Table table;
                // If no table has this name, data stays null and OnUpdate never applies anything.
                if (Database.Tables.TryGetValue(EnrageTableName, out table))
                {
                    data = SmartTableLoader.LoadTableAsList<EnrageData>(table);
                }
            }
            else
            {
                // Without a table name the component stays off and never subscribes to the AI
                // controller.
                Enabled = false;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            time += World.DeltaTime;

            // At most one row is applied per update, in row order. For rows at 10 and 20 seconds
            // and a clock already at 30, one update applies the first row and the next update
            // applies the second.
            if (data != null && currentIndex + 1 < data.Count && data[currentIndex + 1].TimeInSeconds < time.Seconds)
            {
                currentIndex++;
                BuffData dataForBuff = gameDatabase.GetBuffData(data[currentIndex].BuffID);
                // The index has already moved on, so a row whose buff id is not found is skipped
                // for good and never retried.
                if (dataForBuff == null)
                {
                    return;
                }
                for (int i = 0; i < data[currentIndex].NumberOfStacks; i++)
                {
                    character.Buff.AddBuff(dataForBuff, true, null, GameObject);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            character.AIController.PropertyChanged -= AIControllerPropertyChanged;
        }

        private void AIControllerPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            if (propertyName == "IsNeutral")
            {
                Enabled = !character.AIController.IsNeutral;
            }
        }
    }
}
