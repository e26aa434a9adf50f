using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A reward of an item by id and amount, with the mission it came from for tracking.
	/// </summary>
	public partial class LevelRewardData
	{
		public string Id { get; set; }

		public int Amount { get; set; }

		public Tracking.IncomeSource Source { get; set; }

		public int Step { get; set; }

		public string DifficultyGroup { get; set; }

		public LevelType LvlType { get; set; }

		public string Mission { get; set; }

		public string MessageCtId { get; set; }

		public string MessageTrId { get; set; }

		public bool IsTracked { get; set; }

		public LevelRewardData Clone()
		{
			return (LevelRewardData)MemberwiseClone();
		}
	}
}
