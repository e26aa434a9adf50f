using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Util;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The meta game's design tables: the currencies and energies, the player's levels (the
	/// experience each needs and the energy caps it gives), the heroes' and gear's experience per
	/// level, what heroes give as power-up material, the inventory upgrades and the evolution costs.
	/// </summary>
	public class MetaComponent : Component
	{
		// A level of the player: the experience it takes to reach it and the cap of each energy
		// (by energy id) at that level.
		public class PlayerLevelData
		{
			public int Level { get; set; }
			public int Exp { get; set; }
			public Dictionary<string, int> MaxEnergies { get; set; } = new Dictionary<string, int>();
		}

		// The experience a hero (or saga hero) of a star, or a gear of a star, needs to reach a
		// level.
		public class LevelXPData
		{
			public int Star { get; set; }
			public int Level { get; set; }
			public int XP { get; set; }
			public bool Saga { get; set; }
		}

		readonly DatabaseLoader loader = new DatabaseLoader();

		[FileName("All", "*.xlsx")]
		public string MetaDatabase { get; set; } = "Design/Meta.xlsx";

		public Dictionary<string, Currency> Currencies { get; set; } = new Dictionary<string, Currency>();

		public Dictionary<string, Energy> Energies { get; set; } = new Dictionary<string, Energy>();

		public List<PlayerLevelData> PlayerLevels { get; set; } = new List<PlayerLevelData>();

		public List<LevelXPData> HeroLevels { get; set; } = new List<LevelXPData>();

		public List<LevelXPData> GearLevels { get; set; } = new List<LevelXPData>();

		public List<InventoryUpgrades> Upgrades { get; set; } = new List<InventoryUpgrades>();

		public List<EvolutionCostData> EvolutionCosts { get; set; } = new List<EvolutionCostData>();

		// What each point of a stat weighs in a champion's battle rating.
		public Dictionary<Stats.Type, float> BattleRatingWeights { get; set; } = new Dictionary<Stats.Type, float>();

		// A row of the battle rating's table.
		class BattleRatingRow
		{
			public Stats.Type Stat { get; set; }
			public float Weight { get; set; }
		}

		public List<string> CurrencyTypes => Currencies.Keys.ToList();

		public List<string> EnergyTypes => Energies.Keys.ToList();

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnMetaDatabaseChanged;
			loader.LoadAsync(MetaDatabase, World, true);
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

		void OnMetaDatabaseChanged(Database database)
		{
			this.database = database;
			Currencies = Rows<Currency>(database, "Currencies").Where(x => x.Id != null).ToDictionary(x => x.Id);
			Energies = Rows<Energy>(database, "Energies").Where(x => x.Id != null).ToDictionary(x => x.Id);

			// The player levels' table has a column per energy, named by the energy, with its cap.
			PlayerLevels = Rows<PlayerLevelData>(database, "PlayerLevels");
			Database.Table levels;
			if (database.Tables.TryGetValue("PlayerLevels", out levels))
			{
				for (int i = 0; i < PlayerLevels.Count; i++)
				{
					foreach (string energy in Energies.Keys)
					{
						int index = levels.GetFieldIndex(energy);
						int cap = 0;
						if (index >= 0 && Database.TryConvert(levels.Rows[i][index], ref cap))
							PlayerLevels[i].MaxEnergies[energy] = cap;
					}
				}
			}
			PlayerLevels = PlayerLevels.OrderBy(x => x.Level).ToList();

			HeroLevels = Rows<LevelXPData>(database, "HeroLevels");
			GearLevels = Rows<LevelXPData>(database, "GearLevels");
			EvolutionCosts = Rows<EvolutionCostData>(database, "EvolutionCosts");
			BattleRatingWeights = Rows<BattleRatingRow>(database, "BattleRating").GroupBy(x => x.Stat).ToDictionary(g => g.Key, g => g.Last().Weight);
			GearPowerUps = Rows<GearPowerUpData>(database, "GearPowerUp");
			GearReRollCosts = Rows<ChaosOrbCost>(database, "GearReRoll");
			GearReRollMinLevel = Rows<GearReRollLevelRow>(database, "GearReRollLevel").Select(x => x.MinLevel).LastOrDefault();
			ElixirRecipes = Rows<ElixirRecipeData>(database, "ElixirRecipes");
			ElixirLabs = Rows<ElixirLabRow>(database, "ElixirLabs");
			Upgrades = Rows<InventoryUpgradeRowData>(database, "InventoryUpgrades")
				.GroupBy(x => x.Name)
				.Select(g => new InventoryUpgrades { Name = g.Key, InventoryUpgradeTable = g.Select(x => new InventoryUpgradeRow { UpgradeLevel = x.UpgradeLevel, Currency = x.Currency, Cost = x.Cost, Bonus = x.Bonus }).OrderBy(x => x.UpgradeLevel).ToList() })
				.ToList();
		}

		// A row of the inventory upgrades' table: the upgrade's name and one of its levels.
		class InventoryUpgradeRowData : InventoryUpgradeRow
		{
			public string Name { get; set; }
		}

		#region Currencies and energies
		public Currency GetCurrency(string id)
		{
			Currency currency;
			return id != null && Currencies.TryGetValue(id, out currency) ? currency : null;
		}

		public List<Currency> GetCurrenciesByCategory(Currency.Type category)
		{
			return Currencies.Values.Where(x => x.Category == category).ToList();
		}

		public Energy GetEnergy(string id)
		{
			Energy energy;
			return id != null && Energies.TryGetValue(id, out energy) ? energy : null;
		}
		#endregion

		#region Player level
		// The highest level whose experience the player has reached (0 before the first).
		public int GetPlayerLevelByExp(int exp)
		{
			int level = 0;
			foreach (var data in PlayerLevels)
			{
				if (data.Exp > exp)
					break;
				level = data.Level;
			}
			return level;
		}

		// The experience that reaching the level after this one takes (the last level's when
		// there is none after it).
		public int GetExpToNextLevel(int level)
		{
			var next = PlayerLevels.FirstOrDefault(x => x.Level == level + 1) ?? PlayerLevels.LastOrDefault();
			return next?.Exp ?? 0;
		}

		// The cap of an energy at a level; -1 when the table gives none.
		public int GetMaxEnergyByLevel(int level, string id)
		{
			var data = PlayerLevels.LastOrDefault(x => x.Level <= level);
			int cap;
			return data != null && id != null && data.MaxEnergies.TryGetValue(id, out cap) ? cap : -1;
		}
		#endregion

		#region Hero and gear experience
		IEnumerable<LevelXPData> HeroTable(int star, bool saga)
		{
			return HeroLevels.Where(x => x.Star == star && x.Saga == saga).OrderBy(x => x.Level);
		}

		public int GetXPForLevel(int star, int zeroBasedLevel, bool saga)
		{
			return HeroTable(star, saga).LastOrDefault(x => x.Level <= zeroBasedLevel)?.XP ?? 0;
		}

		public int GetMaxXPForStar(int star, bool saga)
		{
			return HeroTable(star, saga).LastOrDefault()?.XP ?? 0;
		}

		public int GetLevelForXP(int star, int xp, bool saga)
		{
			return HeroTable(star, saga).LastOrDefault(x => x.XP <= xp)?.Level ?? 0;
		}

		// What a hero fed to another as power-up material gives (experience) and costs (soft
		// currency), by its star and from its level: a row of the table its data names.
		public class PowerUpXPData
		{
			public int Star { get; set; }
			public int Level { get; set; }
			public int XP { get; set; }
			public int Cost { get; set; }
		}

		Database database;

		// The row of a power-up table for a material of a star at a level; null when none.
		public PowerUpXPData GetPowerUpXP(string table, int star, int zeroBasedLevel)
		{
			if (table == null || database == null)
				return null;
			return Rows<PowerUpXPData>(database, table).Where(x => x.Star == star && x.Level <= zeroBasedLevel).OrderBy(x => x.Level).LastOrDefault();
		}

		IEnumerable<LevelXPData> GearTable(int star)
		{
			return GearLevels.Where(x => x.Star == star).OrderBy(x => x.Level);
		}

		public int GetGearXPForLevel(int star, int level)
		{
			return GearTable(star).LastOrDefault(x => x.Level <= level)?.XP ?? 0;
		}

		public int GetGearLevelForXP(int star, int xp)
		{
			return GearTable(star).LastOrDefault(x => x.XP <= xp)?.Level ?? 0;
		}
		#endregion

		public List<InventoryUpgrades> GetUpgradesTable()
		{
			return Upgrades;
		}

		/// <summary>
		/// A champion's battle rating: its stats before combat, each weighted by the table, with
		/// the clan's bonus on them when one is given (a flat amount, then a percent as a fraction).
		/// </summary>
		public int GetChampionBattleRating(HeroDef hero, ClanBonus clanBonus = null)
		{
			if (hero == null)
				return 0;
			float rating = 0f;
			foreach (var weight in BattleRatingWeights)
			{
				float value = hero.PreCombatStats[weight.Key];
				StatValue bonus;
				if (clanBonus != null && clanBonus.StatsList.TryGetValue(weight.Key, out bonus) && bonus != null)
					value = (value + bonus.Flat) * (1f + bonus.Percent);
				rating += value * weight.Value;
			}
			return (int)Math.Round(rating);
		}

		public EvolutionCostData GetEvolutionCostByStar(int star)
		{
			return EvolutionCosts.FirstOrDefault(x => x.Star == star);
		}

		#region Gear power up, reroll and elixirs
		// What powering up a gear of a star at a level costs (soft currency) and its chance to
		// succeed.
		public class GearPowerUpData
		{
			public int Star { get; set; }
			public int Level { get; set; }
			public int Cost { get; set; }
			public float Chance { get; set; }
		}

		class GearReRollLevelRow
		{
			public int MinLevel { get; set; }
		}

		public List<GearPowerUpData> GearPowerUps { get; set; } = new List<GearPowerUpData>();

		public List<ChaosOrbCost> GearReRollCosts { get; set; } = new List<ChaosOrbCost>();

		public int GearReRollMinLevel { get; set; }

		public List<ElixirRecipeData> ElixirRecipes { get; set; } = new List<ElixirRecipeData>();

		public int GetGearPowerUpCostValueOld(int star, int level)
		{
			return GearPowerUps.LastOrDefault(x => x.Star == star && x.Level <= level)?.Cost ?? 0;
		}

		// The chance of a power up from a level: the table's row of that level, whatever the star.
		public float GetGearPowerUpChance(int level)
		{
			return GearPowerUps.LastOrDefault(x => x.Level <= level)?.Chance ?? 0f;
		}

		public List<ChaosOrbCost> GetGearReRollCostValue()
		{
			return GearReRollCosts;
		}

		public int GetGearReRollMinLevel()
		{
			return GearReRollMinLevel;
		}

		public ElixirRecipeData GetElixirRecipe(string recipeId)
		{
			return ElixirRecipes.FirstOrDefault(x => x.RecipeId == recipeId);
		}

		public List<ElixirRecipeData> GetElixirRecipesByRecipeGroup(string recipeGroup)
		{
			return ElixirRecipes.Where(x => x.RecipeGroup == recipeGroup).ToList();
		}

		// The elixir labs: each lab groups recipe groups (one row of the labs' table per group, in
		// the table's order); the lab's first group is the one it opens on.

		// A row of the elixir labs' table.
		class ElixirLabRow
		{
			public string LabId { get; set; }
			public string NameLocID { get; set; }
			public string RecipeGroup { get; set; }
			public string Icon { get; set; }
		}

		List<ElixirLabRow> ElixirLabs { get; set; } = new List<ElixirLabRow>();

		public List<ElixirLabData> GetElixirLabs()
		{
			return ElixirLabs.Where(x => x.LabId != null && x.RecipeGroup != null)
				.GroupBy(x => x.LabId)
				.Select(g => new ElixirLabData
				{
					LabId = g.Key,
					NameLocID = g.First().NameLocID,
					RecipeGroups = g.Select(x => x.RecipeGroup).ToList(),
					Icons = g.Select(x => x.Icon).ToList(),
				})
				.ToList();
		}
		#endregion
	}

	/// <summary>
	/// An elixir lab: its name and its recipe groups (with each group's icon).
	/// </summary>
	public class ElixirLabData
	{
		public string LabId { get; set; }
		public string NameLocID { get; set; }
		public List<string> RecipeGroups { get; set; } = new List<string>();
		public List<string> Icons { get; set; } = new List<string>();

		public string PrimaryRecipeGroup => RecipeGroups.FirstOrDefault();
	}
}
