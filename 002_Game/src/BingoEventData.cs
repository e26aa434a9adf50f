using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// A bingo event's grid: its tasks by row, the rewards for a full row, a full column and the
	/// whole grid, and how long the rewards can be claimed after the event.
	/// </summary>
	public class BingoEventData
	{
		/// <summary>
		/// A square of the grid: the achievement to complete, how many times, and its rewards.
		/// </summary>
		public class BingoTask
		{
			public string TaskId { get; set; }
			public int Amount { get; set; }
			public List<Reward> TaskRewards { get; set; } = new List<Reward>();
		}

		public string Title { get; set; }
		public int RewardExpiration { get; set; }
		public List<List<BingoTask>> Tasks { get; set; } = new List<List<BingoTask>>();
		public List<List<Reward>> RowRewards { get; set; } = new List<List<Reward>>();
		public List<List<Reward>> ColumnRewards { get; set; } = new List<List<Reward>>();
		public List<Reward> GridRewards { get; set; } = new List<Reward>();

		public BingoTask GetTask(string taskId)
		{
			return Tasks.SelectMany(x => x).FirstOrDefault(x => x.TaskId == taskId);
		}
	}
}
