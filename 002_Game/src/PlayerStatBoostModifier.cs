using System;

namespace Game
{
	/// <summary>
	/// A boost that raises one player stat by a percent until it expires.
	/// </summary>
	public class PlayerStatBoostModifier : PlayerBoost
	{
		public PlayerStats.Type Type { get; set; }

		public int Percent { get; set; }

		public override string StatBoostType => Type.ToString();

		public PlayerStatBoostModifier()
		{
		}

		// Server time is UTC, so the boost runs for the item's duration from now.
		public PlayerStatBoostModifier(PlayerBoostItem item) : this(item.PlayerStatType, item.GetDuration(), item.Percent)
		{
		}

		public PlayerStatBoostModifier(PlayerStats.Type type, TimeSpan duration, int percent)
		{
			Type = type;
			Percent = percent;
			Expiration = DateTime.UtcNow + duration;
		}
	}
}
