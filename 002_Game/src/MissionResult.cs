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
			Win,
			Complete,
			Lose,
			Abandon,
			PlayerDead,
			PlayerRun,
		}

		public static readonly MissionResult EmptyResult = new MissionResult();

		public Status StatusCode { get; set; }

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();

		public string ErrorMessage { get; set; }

		public int? CompletedRounds { get; set; }
	}
}
