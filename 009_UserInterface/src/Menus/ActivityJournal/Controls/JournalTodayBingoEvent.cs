/*
 * Shows a bingo event as a vertical list of BingoItem rows plus one extra closing row.
 * RefreshDisplay gets the QuestBridge from Root and initialises its raw data first if needed.
 * RefreshQuestDisplay then sizes the list and fills each row from EventInfos and Rewards. It also
 * subscribes QuestEventHandler, which rebuilds Rewards and EventInfos from the profile and calls
 * RefreshDisplay again. EventInfos must be set before the first refresh.
 */
using System.Linq;
using static Game.PlayerProfileComponent;
using Ixtarex.Engine.UI.Controls;
using System.Collections.Generic;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Action = System.Action;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    class JournalTodayBingoEvent : ContainerBase
    {
        public string EventId { get; internal set; }
        private ListBase list_bingo;
        public BingoEventDataState EventInfos { get; set; }
        private QuestBridge questBridge;
        /// <summary>
        /// One list per row. After QuestEventHandler, each task row ends with its row reward, and a
        /// final list holds the column rewards followed by the grid reward.
        /// </summary>
        public List<List<BingoEventRewardState>> Rewards { get; set; }


        public JournalTodayBingoEvent()
        {

            list_bingo = new ListBase();
            list_bingo.Name = "list_bingo";
            list_bingo.X = 8f;
            list_bingo.Y = 150f;
            // TabsItemCreationHandler stacks the items 164 units apart.
            list_bingo.CreateItemFunction = TabsItemCreationHandler;
            AddChild(list_bingo);

        }

        private void BingoListDataItemHandler(object sender, ListViewItemEventArgs e)
        {
            BingoItem item = e.DisplayItem as BingoItem;

            if (item == null)
            {
                return;
            }

            // ItemIndex is the row index into both Rewards and EventInfos.Tasks.
            // ElementAtOrDefault yields null past the end instead of throwing.
            item.Rewards = Rewards.ElementAtOrDefault(e.ItemIndex);
            item.EventId = EventId;
            item.ColumnIndex = e.ItemIndex;

            // Every item but the last is a task row. With RowCount 3 the list has 4 items: items 0
            // to 2 get Tasks[0] to Tasks[2], and item 3 is flagged IsLastRow.
            if (e.ItemIndex < list_bingo.ItemCount - 1)
            {
                item.BingoRowData = EventInfos.Tasks.ElementAtOrDefault(e.ItemIndex);
                item.RefreshDisplay(Root, EventInfos.ColumnCount);
            }
            else
            {
                item.IsLastRow = true;
                item.RefreshDisplay(Root, EventInfos.ColumnCount);
            }
        }

        protected override void Destroy()
        {
            // Nothing was subscribed if RefreshDisplay never found a bridge.
            if (questBridge == null) return;
            questBridge.OnQuestEvent -= QuestEventHandler;
        }

        public override void Show()
        {
            base.Show();
            if (EventInfos != null) 
                EventInfos.SetDisplayed();
        }

        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
        {
            return new BingoItem()
            {
                Name = "item_" + itemIndex,
                Y = itemIndex * 164

            };
        }

        internal void RefreshDisplay()
        {
            questBridge = Root?.GetBridge<QuestBridge>();
            if (questBridge == null) return;

            if (questBridge.IsInit)
            {
                RefreshQuestDisplay();
            }
            else
            {
                // When the bridge is not initialised yet, RefreshQuestDisplay runs as the
                // InitRawData callback.
                questBridge.InitRawData(RefreshQuestDisplay);
            }
        }

        private void RefreshQuestDisplay()
        {
            questBridge.ParseRawData();

            // The data handler is attached only around the ItemCount assignment, so later ItemData
            // events don't reach it. The +1 adds the closing row.
            list_bingo.ItemData += BingoListDataItemHandler;
            list_bingo.ItemCount = EventInfos.RowCount + 1;
            list_bingo.ItemData -= BingoListDataItemHandler;

            // Removing before adding keeps a single subscription across repeated refreshes.
            questBridge.OnQuestEvent -= QuestEventHandler;
            questBridge.OnQuestEvent += QuestEventHandler;
        }

        private void QuestEventHandler(object sender, QuestEventArgs args)
        {
            var tmp = Root?.Profile.GetBingoEventDataState(EventId);
            if (tmp != null && Root != null)
            {
                var rowsRewards = Root.Profile.GetBingoEventRowRewards(EventId);
                var columnRewards = Root.Profile.GetBingoEventColumnRewards(EventId);
                var bigRewards = Root.Profile.GetBingoEventGridRewards(EventId);

                Rewards = Root.Profile.GetBingoEventTaskRewards(EventId);

                for (int i = 0; i < Rewards.Count; i++)
                {
                    Rewards.ElementAtOrDefault(i).Add(rowsRewards.ElementAtOrDefault(i));
                }
                // The column rewards become the trailing row that matches the extra list item, and
                // the grid reward is appended to that row.
                Rewards.Add(columnRewards);
                Rewards.LastOrDefault().Add(bigRewards);
                EventInfos = tmp;
                RefreshDisplay();
            }
        }
    }
}
