using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// What an outfit costs to unlock (one or more prices, each in up to two currencies), how the
	/// shop may sell it (the CRM's setting: "unavailable", "shopexclusive", "softonly",
	/// "hardonly", "hardandsoft"), and the stat bonuses it shows.
	/// </summary>
	public partial class OutfitData
	{
		public List<OutfitUnlockCost> UnlockCost { get; set; } = new List<OutfitUnlockCost>();

		public List<OutfitSellingPointData> SellingPoints { get; set; } = new List<OutfitSellingPointData>();

		public string PurchaseSetting { get; set; }
	}

	// A row of the outfits' unlock costs table.
	public class OutfitUnlockCost
	{
		public string OutfitID { get; set; }
		public string PrimaryCurrencyId { get; set; }
		public int PrimaryCurrencyQty { get; set; }
		public string SecondaryCurrencyId { get; set; }
		public int SecondaryCurrencyQty { get; set; }
	}

	// A row of the outfits' selling points table: a stat the outfit raises, by how much (the
	// one or two numbers its text shows), with its text; some show only in MOBA.
	public class OutfitSellingPointData
	{
		public string OutfitID { get; set; }
		public string Statname { get; set; }
		public List<int> Amount { get; set; } = new List<int>();
		public string SellingPointLocID { get; set; }
		public bool ShowOnlyIfMoba { get; set; }
	}
}
