using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The arena bonus of the player's winning streak. No table or setting gives a bonus per streak,
	/// so it modifies no stat.
	/// </summary>
	public class ArenaWinningStreakStatModifier : IStatModifier
	{
		public event EventHandler StatModifierChanged;

		public ArenaWinningStreakStatModifier(PlayerProfileComponent profile)
		{
		}

		public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
		{
			return new Dictionary<Stats.Type, StatValue>();
		}
	}
}
