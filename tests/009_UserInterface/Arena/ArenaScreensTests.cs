using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.TeamSelection;
using Xunit;

namespace Tests.UserInterface.Arena
{
	public class ArenaScreensTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// The arena, from the hub's multiplayer modes (the mode opened for the player), shows the
		// player's score as the profile answers it and a row for each opponent the profile holds; a
		// row's battle hands its opponent to the async PvP bridge and opens the team selection for
		// the arena's fight.
		[Fact]
		public async Task TheArenaShowsTheScoreAndARowsBattleGoesToTheTeamSelection()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var level = new LevelData { LevelType = LevelType.Arena, Scenario = "1", Mission = "1" };
			level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "EnergyPVP", EnergyQty = 1 });
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Arena] = new List<LevelData> { level };
			GameplayBridge.Difficulty = Difficulty.Normal;
			GameplayBridge.ScenarioID = GameplayBridge.MissionID = "1";
			profile.UnlockMode(LevelType.Arena);
			// The opponent the server's search found, as its sync hands it to the client.
			var card = new PlayerProfileComponent.ArenaOpponent { FedId = "rival", PlayerName = "Rival", Level = 7, HeroesDefenseList = new List<LoadoutDataSimplified>() };
			profile.ArenaOpponentList = new List<PlayerProfileComponent.ArenaOpponent> { new PlayerProfileComponent.ArenaOpponent { FedId = "rival", ArenaOpponentInfo = card } };
			RootMeta root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_moba", "btn_arena");

			var arena = Assert.IsType<global::UserInterface.Menus.Arena.Arena>(root.MenuStack.Top);
			var score = Field<TextBase>(arena, "tf_score");
			var opponents = Field<ScrollableListBase>(arena, "list_opponents");
			await UiWorld.Pump(world, () => !string.IsNullOrEmpty(score.Text) && opponents.ItemCount == 1);
			Assert.Equal("0", score.Text);
			Assert.Equal(1, opponents.ItemCount);

			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
			Field<InteractiveObject>(opponents.GetItemByDataIndex(0), "btn_battle").DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<TeamSelection>(root.MenuStack.Top);
			Assert.Equal("rival", root.GetBridge<AsyncPVPBridge>().PreSelectedOpponent.UniqueID);
			UiWorld.TakeOff(root);
		}
	}
}
