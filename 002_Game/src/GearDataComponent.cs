using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	/// <summary>
	/// The gear's design tables: the sets and their effects, the rarities (how many sub stats a
	/// piece rolls), the slots and the main stats each may roll, the stats' values by star and
	/// level, and the prices to sell or unequip a piece.
	/// </summary>
	public class GearDataComponent : Component
	{
		public class GearSlotData
		{
			public int Id { get; set; }
			// The main stats the slot may roll, by name, separated by commas.
			public string MainStats { get; set; }

			public List<GearStatsType> MainStatTypes =>
				(MainStats ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(x => { GearStatsType t; return Enum.TryParse(x.Trim(), out t) ? t : GearStatsType.Invalid; })
					.Where(t => t != GearStatsType.Invalid)
					.ToList();
		}

		// A main stat's value at a star: its base at level 0, and what each level adds.
		public class MainStatsValueData
		{
			public GearStatsType Type { get; set; }
			public int Star { get; set; }
			public float BaseValue { get; set; }
			public float ValuePerLevel { get; set; }
		}

		// What a sub stat gives (at its roll and at each upgrade) on a piece of a star.
		public class SubStatIncrementData
		{
			public GearStatsType Type { get; set; }
			public int Star { get; set; }
			public float Increment { get; set; }
		}

		// A price by star (display star, from 1), in a currency; selling also depends on the
		// piece's rarity.
		public class GearPriceData
		{
			public int Star { get; set; }
			public Rarity.Type Rarity { get; set; }
			public string Currency { get; set; }
			public int Amount { get; set; }
		}

		readonly DatabaseLoader loader = new DatabaseLoader();

		[FileName("All", "*.xlsx")]
		public string GearDatabase { get; set; } = "Design/Gear.xlsx";

		public List<GearSetData> GearSets { get; set; } = new List<GearSetData>();

		public List<GearSetEffect> GearSetEffects { get; set; } = new List<GearSetEffect>();

		public List<Rarity> Rarities { get; set; } = new List<Rarity>();

		public List<GearSlotData> GearSlots { get; set; } = new List<GearSlotData>();

		public List<MainStatsValueData> MainStatsValues { get; set; } = new List<MainStatsValueData>();

		public List<SubStatIncrementData> SubStatIncrements { get; set; } = new List<SubStatIncrementData>();

		public List<GearPriceData> SellPrices { get; set; } = new List<GearPriceData>();

		public List<GearPriceData> UnequipPrices { get; set; } = new List<GearPriceData>();

		// The levels at which a piece's sub stats grow: new ones, or else one of them upgraded.
		public List<LevelSubStatsData> LevelSubStats { get; set; } = new List<LevelSubStatsData>();

		// How many pieces and heroes a player may hold before upgrades; no limit unless the
		// tables give one.
		public int BaseGearInventoryLimit { get; set; } = int.MaxValue;

		public int BaseHeroInventoryLimit { get; set; } = int.MaxValue;

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnGearDatabaseChanged;
			loader.LoadAsync(GearDatabase, World, true);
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

		// The inventory limits' table: a row a limit, named in its Name column.
		class LimitRow
		{
			public string Name { get; set; }
			public int Value { get; set; }
		}

		void OnGearDatabaseChanged(Database database)
		{
			GearSets = Rows<GearSetData>(database, "GearSets");
			GearSetEffects = Rows<GearSetEffect>(database, "GearSetEffects");
			Rarities = Rows<Rarity>(database, "Rarities");
			GearSlots = Rows<GearSlotData>(database, "GearSlots");
			MainStatsValues = Rows<MainStatsValueData>(database, "MainStats");
			SubStatIncrements = Rows<SubStatIncrementData>(database, "SubStats");
			SellPrices = Rows<GearPriceData>(database, "SellPrices");
			UnequipPrices = Rows<GearPriceData>(database, "UnequipPrices");
			LevelSubStats = Rows<LevelSubStatsData>(database, "LevelSubStats");
			foreach (var limit in Rows<LimitRow>(database, "InventoryLimits"))
			{
				if (limit.Name == "Gear")
					BaseGearInventoryLimit = limit.Value;
				else if (limit.Name == "Hero")
					BaseHeroInventoryLimit = limit.Value;
			}
		}

		public int GetBaseGearInventoryLimit()
		{
			return BaseGearInventoryLimit;
		}

		public int GetBaseHeroInventoryLimit()
		{
			return BaseHeroInventoryLimit;
		}

		public List<GearSetEffect> GetGearSetEffects(GearSetData.Type type)
		{
			return GearSetEffects.Where(x => x.GearSetType == type).ToList();
		}

		public bool IsMaxLevel(GearInstance gear)
		{
			return gear.Level >= GearInstance.MAX_LEVEL;
		}

		public float GetMainStatsValue(GearStatsType type, int level, int star)
		{
			var data = MainStatsValues.FirstOrDefault(x => x.Type == type && x.Star == star);
			return data == null ? 0f : data.BaseValue + data.ValuePerLevel * level;
		}

		// The main stat follows the piece's level.
		public void UpgradeMainStats(GearInstance gear)
		{
			gear.MainStats.Value = GetMainStatsValue(gear.MainStats.Type, gear.Level, gear.Star);
		}

		public float GetSubStatIncrement(GearStatsType type, int star)
		{
			return SubStatIncrements.FirstOrDefault(x => x.Type == type && x.Star == star)?.Increment ?? 0f;
		}

		// One of the main stats the slot may roll, at random (Invalid for a slot with none).
		public GearStatsType GetRandomGearStatsBySlotIndex(int slotIndex)
		{
			var types = GearSlots.FirstOrDefault(x => x.Id == slotIndex)?.MainStatTypes;
			if (types == null || types.Count == 0)
				return GearStatsType.Invalid;
			return types[GameRandom.NonDeterministic.Next(0, types.Count)];
		}

		/// <summary>
		/// A new piece at level 0: its main stat (rolled for the slot when Random), and as many
		/// sub stats as its rarity gives, each of another type than the main stat and of the
		/// others.
		/// </summary>
		public GearInstance GenerateGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity, bool isNew = true)
		{
			if (mainStatsType == GearStatsType.Random)
				mainStatsType = GetRandomGearStatsBySlotIndex(slotIndex);

			var gear = new GearInstance
			{
				GearSetType = gearSet,
				SlotIndex = slotIndex,
				Star = star,
				RarityType = rarity,
				IsNew = isNew,
				MainStats = new MainStats(mainStatsType, GetMainStatsValue(mainStatsType, 0, star)),
			};

			var candidates = SubStatIncrements.Where(x => x.Star == star && x.Type != mainStatsType).Select(x => x.Type).Distinct().ToList();
			int count = Rarities.FirstOrDefault(x => x.RarityType == rarity)?.NumSubStats ?? 0;
			for (int i = 0; i < count && candidates.Count > 0; i++)
			{
				var type = candidates[GameRandom.NonDeterministic.Next(0, candidates.Count)];
				candidates.Remove(type);
				gear.SubStats.Add(new SubStats(type, GetSubStatIncrement(type, star), true));
			}
			return gear;
		}

		/// <summary>
		/// A piece's sub stats on reaching its level: the level's new sub stats are rolled (of types
		/// it has not), or, at a level that gives none, one upgradable sub stat grows by its
		/// increment. Returns the sub stat that was added or grew (null at a level that does
		/// neither).
		/// </summary>
		public SubStats UpgradeSubStats(GearInstance gear)
		{
			var data = LevelSubStats.FirstOrDefault(x => x.Level == gear.Level);
			if (data == null)
				return null;
			SubStats changed = null;
			if (data.NumNewSubStats > 0)
			{
				var candidates = SubStatIncrements.Where(x => x.Star == gear.Star && x.Type != gear.MainStats.Type && !gear.SubStats.Any(s => s.Type == x.Type)).Select(x => x.Type).Distinct().ToList();
				for (int i = 0; i < data.NumNewSubStats && candidates.Count > 0; i++)
				{
					var type = candidates[GameRandom.NonDeterministic.Next(0, candidates.Count)];
					candidates.Remove(type);
					changed = new SubStats(type, GetSubStatIncrement(type, gear.Star), true);
					gear.SubStats.Add(changed);
				}
			}
			else
			{
				var upgradable = gear.SubStats.Where(x => x.Upgradable).ToList();
				if (upgradable.Count > 0)
				{
					changed = upgradable[GameRandom.NonDeterministic.Next(0, upgradable.Count)];
					changed.Value += GetSubStatIncrement(changed.Type, gear.Star);
					gear.SubStatsUpgradeCount++;
				}
			}
			return changed;
		}

		// What selling a piece gives: a currency and an amount.
		public KeyValuePair<string, int> GetSellPrices(GearSetData.Type gearSet, Rarity.Type rarity, int displayStar, int displaySlot)
		{
			var price = SellPrices.FirstOrDefault(x => x.Star == displayStar && x.Rarity == rarity);
			return price == null ? new KeyValuePair<string, int>(Currency.Type.Soft.ToString(), 0) : new KeyValuePair<string, int>(price.Currency, price.Amount);
		}

		// What taking a piece of a (zero-based) star off a hero costs.
		public KeyValuePair<string, int> GetUnequipPrice(int star, PlayerProfileComponent profile)
		{
			var price = UnequipPrices.FirstOrDefault(x => x.Star == star + 1);
			return price == null ? new KeyValuePair<string, int>(Currency.Type.Soft.ToString(), 0) : new KeyValuePair<string, int>(price.Currency, price.Amount);
		}
	}
}
