/*
 * Lays out one row of a bingo board as a horizontal list of mission cells, filling each cell when
 * the list raises its item-data event. RefreshDisplay must run after the row's tasks, rewards,
 * event id and column index are set, because the handler reads them. The row holds one more cell
 * than its column count, and that final cell is flagged as the last column.
 */
using Game;
using static Game.PlayerProfileComponent;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Linq;using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	internal class BingoItem : Sprite 
	{
		public List<BingoEventDataState.Task> BingoRowData { get; set; }
		public bool IsLastRow { get; set; }
		public RootManager Root { get; private set; }
		public List<BingoEventRewardState> Rewards { get; set; }
		public string EventId { get; set; }
		public int ColumnIndex { get; set; }
		private ListBase list_bingoMission;
		
		public BingoItem()
		{
			list_bingoMission = new ListBase
			{
				Name = "list_bingoMission",
				CreateItemFunction = TabsItemCreationHandler
			};
			AddChild(list_bingoMission);
		}
		
		/// <summary>
		/// Cells sit 392 pixels apart, so index 3 is placed at X = 1176.
		/// </summary>
		private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			return new BingoMissionItem
			{
				Name = "item_" + itemIndex,
				X = itemIndex * 392
			};
		}
		
		private void BingoMissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if(!(e.DisplayItem is BingoMissionItem bingoMissItem))
				return;
			
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
			List<RewardVO> rewardList = new List<RewardVO>();
			
			// Builds one RewardVO, through the inventory bridge, for each reward entry in the
			// reward state at this cell's index.
			foreach(LevelRewardData reward in Rewards.ElementAtOrDefault(e.ItemIndex).Rewards)
			{
				RewardVO rewardVo = new RewardVO(reward, inventoryBridge, false);
				rewardList.Add(rewardVo);
			}
			
			bingoMissItem.Rewards = Rewards.ElementAtOrDefault(e.ItemIndex);
			bingoMissItem.RewardVos = rewardList;
			bingoMissItem.EventId = EventId;
			bingoMissItem.RowIndex = e.ItemIndex;
			bingoMissItem.ColumnIndex = ColumnIndex;
			
			// Last-row and last-column cells get only flags and rewards; only ordinary task cells
			// receive task data and a quest item looked up by task id.
			if(IsLastRow)
			{
				if(e.ItemIndex < list_bingoMission.ItemCount - 1)
				{
					bingoMissItem.IsLastColumn = false;
					bingoMissItem.IsLastRow = true;
					bingoMissItem.RefreshDisplay();
				}
				else
				{
					bingoMissItem.IsLastColumn = true;
					bingoMissItem.IsLastRow = true;
					bingoMissItem.RefreshDisplay();
				}
			}
			else
			{
				if(e.ItemIndex < list_bingoMission.ItemCount - 1)
				{
					bingoMissItem.BingoMissioData = BingoRowData.ElementAtOrDefault(e.ItemIndex);
					bingoMissItem.IsLastColumn = false;
					bingoMissItem.IsLastRow = false;
					
					bingoMissItem.ItemVO = Root?.GetBridge<QuestBridge>()
					                      ?.GetItemById(4, BingoRowData.ElementAtOrDefault(e.ItemIndex).TaskId);
					
					bingoMissItem.RefreshDisplay();
				}
				else
				{
					bingoMissItem.IsLastColumn = true;
					bingoMissItem.IsLastRow = false;
					bingoMissItem.RefreshDisplay();
				}
			}
			
			// The cheat control shows only when the profile enables cheat menus, the cell has a
			// quest item, and its reward is neither claimed nor completed.
			bingoMissItem.ShowCheat = (Root?.Profile?.ShowCheatMenus ?? false) 
			                          && bingoMissItem.ItemVO != null 
			                          && !bingoMissItem.Rewards.Claimed 
			                          && !bingoMissItem.Rewards.Completed;
		}
		
		internal void RefreshDisplay(RootManager root, int columnCount)
		{
			Root = root;
			list_bingoMission.ItemData += BingoMissionItemDataHandler;
			// The handler is attached only around this assignment, so only item-data events raised
			// by it fill cells. For columnCount 4 there are 5 cells: indices 0 to 3 are tasks and
			// 4 is the last column.
			list_bingoMission.ItemCount = columnCount + 1;
			list_bingoMission.ItemData -= BingoMissionItemDataHandler;
		}
	}
}
