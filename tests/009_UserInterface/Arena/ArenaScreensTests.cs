using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using UserInterface;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Menus.Arena;
using UserInterface.Menus.TeamSelection;
using Xunit;

namespace Tests.UserInterface.Arena
{
	public class ArenaScreensTests
	{
		// The arena shows the player's score as the profile answers it; a ranking row's battle hands its
		// opponent to the async PvP bridge and opens the team selection for the arena's fight.
		[Fact]
		public async Task TheArenaShowsTheScoreAndARowsBattleGoesToTheTeamSelection()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			var level = new LevelData { LevelType = LevelType.Arena, Scenario = "1", Mission = "1" };
			level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "EnergyPVP", EnergyQty = 1 });
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Arena] = new List<LevelData> { level };
			GameplayBridge.Difficulty = Difficulty.Normal;
			GameplayBridge.ScenarioID = GameplayBridge.MissionID = "1";
			RootMeta root = await UiWorld.Root<RootMeta>(world);

			root.MenuStack.Push(typeof(global::UserInterface.Menus.Arena.Arena));
			var arena = Assert.IsType<global::UserInterface.Menus.Arena.Arena>(root.MenuStack.Top);
			var score = (TextBase)typeof(global::UserInterface.Menus.Arena.Arena).GetField("tf_score", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(arena);
			await UiWorld.Pump(world, () => !string.IsNullOrEmpty(score.Text));
			Assert.Equal("0", score.Text);

			var opponent = new AsyncOpponentVO { UniqueID = "rival", PlayerName = "Rival" };
			arena.OnActionButtonReleased(opponent);
			Assert.IsType<TeamSelection>(root.MenuStack.Top);
			Assert.Same(opponent, root.GetBridge<AsyncPVPBridge>().PreSelectedOpponent);
			root.Stage.RemoveChild(root);
		}
	}
}
