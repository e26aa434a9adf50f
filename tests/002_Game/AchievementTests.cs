using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class AchievementTests
	{
		/// <summary>
		/// The weekly quests reset on the coming Monday: those a player holds on a Sunday are
		/// new on the next day, not a week later.
		/// </summary>
		[Fact]
		public void WeekliesHeldOnASundayResetTheNextMonday()
		{
			World world = new GameApplication(new string[0]).World;
			var design = Database.GetDatabase("Design/Achievements.xlsx") ?? new Database("Design/Achievements.xlsx");
			foreach (string table in new[] { "Weeklies", "Goals" })
				if (!design.Tables.ContainsKey(table))
					design.AddTable(table, new[] { "Id" }, new object[0][]);
			var achievements = world.GetGlobalComponent<AchievementComponent>();
			var profile = world.Root.AddGameObject("Player").AddComponent<PlayerProfileComponent>();
			profile.AchievementSection = new AchievementProfile();

			var sunday = new DateTime(2030, 6, 2, 18, 0, 0, DateTimeKind.Utc);
			world.SetServerTime(sunday);
			achievements.GetActiveWeeklyList(profile);
			var held = new Dictionary<string, AchievementState> { ["weekly_win"] = new AchievementState(AchievementState.State.Completed) };
			profile.AchievementSection.Weeklies = held;

			world.SetServerTime(sunday.AddHours(7));
			achievements.GetActiveWeeklyList(profile);
			Assert.NotSame(held, profile.AchievementSection.Weeklies);
		}
	}
}
