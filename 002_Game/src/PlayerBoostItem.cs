using System;

namespace Game
{
	/// <summary>
	/// An item that raises a player stat by a percent for a while once used.
	/// </summary>
	public class PlayerBoostItem
	{
		public PlayerStats.Type PlayerStatType { get; set; }

		public int Percent { get; set; }

		public float DurationHours { get; set; }

		public TimeSpan GetDuration()
		{
			return TimeSpan.FromHours(DurationHours);
		}
	}
}
