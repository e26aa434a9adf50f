using System;

namespace Game
{
	/// <summary>
	/// An energy of the design tables: it refills by one unit each refill interval, up to the cap
	/// of the player's level.
	/// </summary>
	public class Energy
	{
		public enum Type
		{
			Energy,
			EnergyPVP,
		}

		public string Id { get; set; }

		// Seconds to refill, and how much each refill gives.
		public int RefillInterval { get; set; }

		public int RefillAmount { get; set; } = 1;

		public string LocId { get; set; }

		public string IconPath { get; set; }

		public string EffectiveIconPath => string.IsNullOrEmpty(IconPath) ? Id + ".png" : IconPath;

		public double GetRefillIntervalInSeconds()
		{
			return RefillInterval;
		}
	}
}
