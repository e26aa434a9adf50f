using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	/// <summary>
	/// The outfits' design tables: the outfits, their levels, and what raising an outfit to a
	/// level costs.
	/// </summary>
	public class OutfitDataComponent : Component
	{
		// A row of the outfits' levels table.
		class OutfitUpRow : OutfitData.OutfitUpData
		{
			public string OutfitID { get; set; }
		}

		// A row of the upgrade costs' table: one currency of a level's cost.
		class UpgradeCostRow
		{
			public int Level { get; set; }
			public string Currency { get; set; }
			public int Amount { get; set; }
		}

		readonly DatabaseLoader loader = new DatabaseLoader();
		List<UpgradeCostRow> upgradeCosts = new List<UpgradeCostRow>();

		[FileName("All", "*.xlsx")]
		public string OutfitDatabase { get; set; } = "Design/Outfits.xlsx";

		public Dictionary<string, OutfitData> Outfits { get; set; } = new Dictionary<string, OutfitData>();

		// Where each outfit's 3D preview stands in the shop and in the outfit pop-up (the
		// "RenderData" table, by outfit id).
		Dictionary<string, OutfitRenderData> renderData = new Dictionary<string, OutfitRenderData>();

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnOutfitDatabaseChanged;
			loader.LoadAsync(OutfitDatabase, World, true);
		}

		protected override void OnDestroy()
		{
			loader.Dispose();
			base.OnDestroy();
		}

		static List<T> Rows<T>(Database database, string name)
		{
			Database.Table table;
			if (!database.Tables.TryGetValue(name, out table))
				return new List<T>();
			return table.Rows.Select(r => (T)Database.LoadRow(table, r, typeof(T))).ToList();
		}

		void OnOutfitDatabaseChanged(Database database)
		{
			var outfits = Rows<OutfitData>(database, "Outfits").Where(x => x.OutfitID != null).ToDictionary(x => x.OutfitID);
			foreach (var up in Rows<OutfitUpRow>(database, "OutfitUps").OrderBy(x => x.OutfitUpLevel))
			{
				OutfitData outfit;
				if (up.OutfitID != null && outfits.TryGetValue(up.OutfitID, out outfit))
					outfit.OutfitUps.Add(up);
			}
			foreach (var cost in Rows<OutfitUnlockCost>(database, "UnlockCosts"))
			{
				OutfitData outfit;
				if (cost.OutfitID != null && outfits.TryGetValue(cost.OutfitID, out outfit))
					outfit.UnlockCost.Add(cost);
			}
			foreach (var point in Rows<OutfitSellingPointData>(database, "SellingPoints"))
			{
				OutfitData outfit;
				if (point.OutfitID != null && outfits.TryGetValue(point.OutfitID, out outfit))
					outfit.SellingPoints.Add(point);
			}
			Outfits = outfits;
			upgradeCosts = Rows<UpgradeCostRow>(database, "UpgradeCosts");
			renderData = Rows<OutfitRenderData>(database, "RenderData").Where(x => x.OutfitID != null).GroupBy(x => x.OutfitID).ToDictionary(g => g.Key, g => g.First());
		}

		public OutfitData GetOutfitData(string outfitID)
		{
			OutfitData outfit;
			return outfitID != null && Outfits.TryGetValue(outfitID, out outfit) ? outfit : null;
		}

		/// <summary>
		/// Where the outfit's preview stands; the plain placing (no offset, full size) when the
		/// table has no row for it.
		/// </summary>
		public OutfitRenderData GetOutfitRenderData(string outfitID)
		{
			OutfitRenderData data;
			return outfitID != null && renderData.TryGetValue(outfitID, out data) ? data : new OutfitRenderData { OutfitID = outfitID };
		}

		// The outfits of a hero's family (the hero id before its first '_').
		public List<OutfitData> GetOutfitDataListByHeroId(string heroId)
		{
			int index = heroId?.IndexOf('_') ?? -1;
			string family = index < 0 ? heroId : heroId.Substring(0, index);
			return Outfits.Values.Where(x => x.HeroFamily == family).ToList();
		}

		// What raising an outfit to a level costs, by currency.
		public Dictionary<string, int> GetUpgradeCost(int level)
		{
			var cost = new Dictionary<string, int>();
			foreach (var row in upgradeCosts.Where(x => x.Level == level && x.Currency != null))
				cost[row.Currency] = cost.TryGetValue(row.Currency, out int amount) ? amount + row.Amount : row.Amount;
			return cost;
		}
	}
}
