using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The MOBA levels: the XP each one needs for the next and the respawn delay at that level.
	/// </summary>
	public partial class MOBADataComponent
	{
		public class MobaLevelData
		{
			public int XPForNextLevel { get; set; }

			public Time RespawnDelay { get; set; }
		}

		public List<MobaLevelData> Levels { get; set; } = new List<MobaLevelData>();

		// How much the respawn delay grows for each minute of the match.
		public Time RespawnDelayPerMinute { get; set; }

		public int MaxLevel => Levels.Count;

		public Time CalculateRespawnDelay(Time gameTime, int level)
		{
			Time delay = (level >= 1 && level <= Levels.Count) ? Levels[level - 1].RespawnDelay : Time.Zero;
			return delay + RespawnDelayPerMinute * (gameTime.Seconds / 60f);
		}
	}
}
