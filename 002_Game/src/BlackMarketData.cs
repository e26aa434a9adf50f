using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The player's black market, saved with the profile: how many slots were bought, the offers
	/// on them, when the offers run out, and the earliest time a failed automatic refresh is tried
	/// again.
	/// </summary>
	public class BlackMarketData
	{
		public int NumSlots { get; set; }

		public List<BlackMarketSlot> Slots { get; set; } = new List<BlackMarketSlot>();

		public DateTime ExpirationDate { get; set; } = DateTime.MinValue;

		public DateTime NextSlotRefreshAttempt { get; set; } = DateTime.MinValue;
	}
}
