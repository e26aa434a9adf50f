using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An outfit of the design tables: the hero family that wears it, its levels (each with its
	/// look), its name and rarity; a debug outfit is for developers only.
	/// </summary>
	public class OutfitData
	{
		public class OutfitUpData
		{
			public int OutfitUpLevel { get; set; }
			public string VisualTemplate { get; set; }

			// The bonus an outfit level gives in PvE to the outfit's selling-point stat (the
			// OutfitUps table's columns of these names): a fraction when PvEValue_percent is above
			// 0 (0.05 is 5%), else the flat amount in PvEValue_flat. The wardrobe's outfit tab shows it.
			public float PvEValue_percent { get; set; }

			public float PvEValue_flat { get; set; }
		}

		public string OutfitID { get; set; }

		public string HeroFamily { get; set; }

		public bool Debug { get; set; }

		public string NameLocID { get; set; }

		public Rarity.Type Rarity { get; set; }

		public bool HasChinaVersion { get; set; }

		public List<OutfitUpData> OutfitUps { get; set; } = new List<OutfitUpData>();

		// What an outfit costs to unlock (one or more prices, each in up to two currencies), how the
		// shop may sell it (the CRM's setting: "unavailable", "shopexclusive", "softonly",
		// "hardonly", "hardandsoft"), and the stat bonuses it shows.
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
