using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The answer to a mission's end: its status, the rewards given, and why it failed.
	/// </summary>
	public class MissionResult
	{
		public enum Status
		{
			Success,
			OK = Success,
			Failed,
			Fail = Failed,
			Failure = Failed,
			Error,
			InvalidId,
			Expired,
			EventOver,
			Cancelled,
			Timeout,
			NotEnoughSpeedStones,
			// A match's win and loss are a mission's success and failure.
			Win = Success,
			Lose = Failed,
			Complete = NotEnoughSpeedStones + 1,
			Abandon,
			PlayerDead,
			PlayerRun,
		}

		public static readonly MissionResult EmptyResult = new MissionResult();

		public Status StatusCode { get; set; }

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();

		public string ErrorMessage { get; set; }

		public int? CompletedRounds { get; set; }

		// The guild war rounds won and the champions lost, as the mission's end reported them.
		public List<bool> GuildWarRoundResults { get; set; } = new List<bool>();

		public Dictionary<int, int> GuildWarDeathCount { get; set; } = new Dictionary<int, int>();

		/// <summary>
		/// The chat message that tells the clan how the mission ended.
		/// </summary>
		public PlayerProfileComponent.ResponseChatInfo ChatInfo { get; set; }
	}
}
