using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// What a gacha roll gave: its status and the rewards drawn.
	/// </summary>
	public class GachaResult
	{
		public GachaStatus Status { get; set; }

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
	}
}
