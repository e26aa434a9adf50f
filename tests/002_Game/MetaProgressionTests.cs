using System;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class MetaProgressionTests
	{
		static T Add<T>() where T : Component, new()
		{
			return new World().Root.AddGameObject("meta").AddComponent<T>();
		}

		// The player's level follows the experience table, and each level caps each energy by the
		// column named after it (none: -1).
		[Fact]
		public void PlayerLevelAndEnergyCapComeFromTheMetaTables()
		{
			Database db = new Database("Design/Meta.xlsx");
			db.AddTable("Energies", new[] { "Id", "RefillInterval" }, new[] { new object[] { "Energy", "300" } });
			db.AddTable("PlayerLevels", new[] { "Level", "Exp", "Energy" }, new[]
			{
				new object[] { "1", "0", "30" },
				new object[] { "2", "100", "32" },
				new object[] { "3", "250", "35" },
			});
			MetaComponent meta = Add<MetaComponent>();

			Assert.Equal(2, meta.GetPlayerLevelByExp(249));
			Assert.Equal(3, meta.GetPlayerLevelByExp(250));
			Assert.Equal(250, meta.GetExpToNextLevel(2));
			Assert.Equal(32, meta.GetMaxEnergyByLevel(2, "Energy"));
			Assert.Equal(-1, meta.GetMaxEnergyByLevel(2, "EnergyPVP"));
			Assert.Equal(300, meta.GetEnergy("Energy").GetRefillIntervalInSeconds());
		}

		// A mission opens once the one before it is cleared, a scenario is cleared on a difficulty
		// once each of its missions is; only the first clear of a mission counts as new, and the
		// tower's reset keeps its first floor only.
		[Fact]
		public void ScenarioClearsAndTowerReset()
		{
			var tower = new AllScenarios();
			tower.UnlockScenario(2, 0, false, Difficulty.Normal, true);
			tower.UnlockScenario(2, 1, false, Difficulty.Normal, false);

			Assert.False(tower.IsMissionUnlocked(0, Difficulty.Normal, 1));
			Assert.True(tower.ClearMission(0, Difficulty.Normal, 0, DateTime.MinValue));
			Assert.True(tower.IsMissionUnlocked(0, Difficulty.Normal, 1));
			Assert.False(tower.IsScenarioCleared(0, Difficulty.Normal));
			Assert.False(tower.ClearMission(0, Difficulty.Normal, 0, DateTime.MinValue));
			Assert.False(tower.ClearMission(0, Difficulty.Hard, 1, DateTime.MinValue));
			tower.ClearMission(0, Difficulty.Normal, 1, DateTime.MinValue);
			Assert.True(tower.IsScenarioCleared(0, Difficulty.Normal));

			tower.ResetTowerProgress();
			Assert.False(tower.IsScenarioUnlocked(1));
			Assert.False(tower.IsMissionCompleted(0, Difficulty.Normal, 0));
		}

		// Open dungeons take their scenario by the order they were opened; a live event's data
		// replaces the dungeon of its name.
		[Fact]
		public void OpenDungeonsTakeTheirPlaceAndDays()
		{
			Database db = new Database("Design/Missions.xlsx");
			db.AddTable("Dungeon", new[] { "Scenario", "Mission", "Level", "EnergyQty" }, new[]
			{
				new object[] { "Boss_Dragon", "1", "Normal", "8" },
				new object[] { "Boss_Spider", "1", "Normal", "10" },
			});
			MissionComponent missions = Add<MissionComponent>();

			missions.AddDungeonEnabledDayData(new DungeonEnabledData("Boss_Spider"));
			missions.AddDungeonEnabledDayData(new DungeonEnabledData("Boss_Dragon"));
			missions.AddDungeonEnabledDayData(new DungeonEnabledData("Boss_Spider") { SEMId = "ev1", EnabledDays = { DayOfWeek.Monday } });

			Assert.Equal(1, missions.GetDungeonScenarioIndex("Boss_Spider"));
			Assert.Equal("2", missions.GetDungeonScenario("Boss_Dragon"));
			Assert.Null(missions.GetDungeonScenarioIndex("Boss_Outer"));
			Assert.Equal("ev1", missions.GetDungeonSEMId("Boss_Spider"));
			Assert.Equal(10, missions.GetLevelData(LevelType.Dungeon, "1", "1").Difficulties[0].EnergyQty);
			Assert.Equal("Boss_Dragon", missions.GetDungeon("2").DungeonName);

			missions.RemoveAllDungeons();
			Assert.Empty(missions.GetList(LevelType.Dungeon));
			new Database("Design/Missions.xlsx");    // the sheet blank again for the other tests' worlds
		}
	}
}
