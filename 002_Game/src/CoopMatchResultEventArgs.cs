using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A won co-op match's result for its player: the difficulty and event, the rewards, the co-op
	/// currencies received in the event so far, and each player's report by id.
	/// </summary>
	public class CoopMatchResultEventArgs : EventArgs
	{
		public Difficulty Difficulty { get; set; }
		public List<LevelRewardData> Rewards { get; set; }
		public string EventId { get; set; }
		public List<LevelRewardData> CoopCurrenciesReceived { get; set; }
		public Dictionary<string, PlayerProfileComponent.CoopPlayerReport> MatchReport { get; set; }
	}
}
