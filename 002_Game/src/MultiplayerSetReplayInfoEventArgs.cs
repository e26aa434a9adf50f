using System;

namespace Game
{
	/// <summary>
	/// A match's replay team was set for the player: the team, the game mode and the difficulty.
	/// </summary>
	public class MultiplayerSetReplayInfoEventArgs : EventArgs
	{
		public MultiplayerSetReplayInfoEventArgs(string replayTeamId, GameMode gameMode, Difficulty difficulty)
		{
			ReplayTeamId = replayTeamId;
			GameMode = gameMode;
			Difficulty = difficulty;
		}

		public string ReplayTeamId { get; set; }
		public GameMode GameMode { get; set; }
		public Difficulty Difficulty { get; set; }
	}
}
