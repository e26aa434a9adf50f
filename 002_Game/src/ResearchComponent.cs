using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	/// <summary>
	/// The research's design tables: the buildings (a hero building raises a champion stat of an
	/// element, a player building a player stat) and their levels, each with its price and the
	/// buildings that reaching it unlocks.
	/// </summary>
	public class ResearchComponent : Component
	{
		// A row of the buildings' table.
		class BuildingRow
		{
			public string Id { get; set; }
			public BuildingType Type { get; set; }
			public string Name { get; set; }
			public Element Element { get; set; }
			public Stats.Type HeroStat { get; set; }
			public PlayerStats.Type PlayerStat { get; set; }
		}

		// A row of the building levels' table; the buildings a level unlocks are listed with ','.
		class LevelRow
		{
			public string BuildingId { get; set; }
			public int Level { get; set; }
			public string Currency { get; set; }
			public int Cost { get; set; }
			public float Bonus { get; set; }
			public string Unlocks { get; set; }
		}

		readonly DatabaseLoader loader = new DatabaseLoader();

		[FileName("All", "*.xlsx")]
		public string ResearchDatabase { get; set; } = "Design/Research.xlsx";

		public Dictionary<string, Building> Buildings { get; set; } = new Dictionary<string, Building>();

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnResearchDatabaseChanged;
			loader.LoadAsync(ResearchDatabase, World, true);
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

		void OnResearchDatabaseChanged(Database database)
		{
			var buildings = new Dictionary<string, Building>();
			foreach (var row in Rows<BuildingRow>(database, "Buildings").Where(x => x.Id != null))
			{
				Building building = row.Type == BuildingType.Hero
					? new HeroBuilding { Element = row.Element, Stat = row.HeroStat }
					: new PlayerBuilding { Stat = row.PlayerStat };
				building.Id = row.Id;
				building.Type = row.Type;
				building.Name = row.Name;
				buildings[row.Id] = building;
			}
			foreach (var row in Rows<LevelRow>(database, "BuildingLevels").OrderBy(x => x.Level))
			{
				Building building;
				if (row.BuildingId != null && buildings.TryGetValue(row.BuildingId, out building))
				{
					building.Levels.Add(new BuildingLevel
					{
						Level = row.Level,
						Currency = row.Currency,
						Cost = row.Cost,
						Bonus = row.Bonus,
						BuildingsToUnlock = (row.Unlocks ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList(),
					});
				}
			}
			Buildings = buildings;
		}
	}

	public class Building
	{
		public string Id { get; set; }
		public BuildingType Type { get; set; }
		public string Name { get; set; }
		// Level 0 is the building before any research; Levels[n] is what reaching level n costs.
		public List<BuildingLevel> Levels { get; set; } = new List<BuildingLevel>();
	}

	public class HeroBuilding : Building
	{
		public Element Element { get; set; }
		public Stats.Type Stat { get; set; }
	}

	public class PlayerBuilding : Building
	{
		public PlayerStats.Type Stat { get; set; }
	}

	public class BuildingLevel
	{
		public int Level { get; set; }
		public string Currency { get; set; }
		public int Cost { get; set; }
		public float Bonus { get; set; }
		public List<string> BuildingsToUnlock { get; set; } = new List<string>();
	}

	public class ResearchLevelUpResponse : UserInterfaceRequestResponse
	{
		private ResearchLevelUpResult subStatus;

		// Setting SubStatus sets Status: Success maps to Success, anything else to Failure.
		public ResearchLevelUpResult SubStatus
		{
			get { return subStatus; }
			set
			{
				subStatus = value;
				Status = value == ResearchLevelUpResult.Success ? RequestStatus.Success : RequestStatus.Failure;
			}
		}
	}
}
