/*
 * Drives the rivals screen end to end against a running online server and design tables seeded in
 * memory. The test walks from the hub to the rivals list, checks one rival's row, opens its team
 * selection, picks a champion and answers the captcha, then waits until the profile records the
 * pre-mission state. Static bridge values and the design databases are put back in a finally block
 * so other tests don't see them.
 */
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.HUD;
using UserInterface.Menus.TeamSelection;
using Xunit;

namespace Tests.UserInterface.Arena
{
	public class RivalsTests
	{
		/// <summary>
		/// Reads a private instance field by name through reflection.
		/// </summary>
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		/// <summary>
		/// Pumps the world until the spam lock from an earlier touch clears, then dispatches a
		/// touch end on the button.
		/// </summary>
		static async Task TapWhenReady(World world, InteractiveObject button)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);    // a touch holds the buttons a moment
			button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.End, true, true));
		}

		// The rivals, once the server opened them (the adventure's 3-2 cleared), from the hub's
		// multiplayer button: the rivals' table gives each its portrait, name, level and what a clear
		// gives (a reward from each of its loot tables); a rival's battle opens its team selection,
		// whose battle, with a champion of the player's and the anti-bot check answered, starts the
		// rival's mission.
		[Fact]
		public async Task TheRivalsOpenFromTheHubListTheDesignsRivalsWithTheirRewardsAndABattleStartsOne()
		{
			// The server is disposed when the method exits, whether the test passes or fails.
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "CanBeAcquired", "CanBeWonInGacha" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", true, true } });
			var missions = new Database("Design/Missions.xlsx");
			missions.AddTable("Rivals", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "EnergyQty", "Avatar", "NameStrId", "RivalLevel", "LootTableNames" },
				new[] { new object[] { "1", "1", "Normal", "1", "EnergyPVP", "0", "heroPortraits/bandit.png", "rivals.bandit", 12, "RivalGold,RivalMedals" } });
			// A rate of 1 with equal minimum and maximum fixes each reward, giving exactly the
			// "300" and "20" the row's texts show.
			missions.AddTable("RivalGold", new[] { "Id", "Rate", "MinAmount", "MaxAmount" }, new[] { new object[] { "Soft", 1f, 300, 300 } });
			missions.AddTable("RivalMedals", new[] { "Id", "Rate", "MinAmount", "MaxAmount" }, new[] { new object[] { "Pvp", 1f, 20, 20 } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				// This one hero becomes item 0 of the team selection's champion list.
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
				global::Tests.UserInterface.SOLO.SoloScreensTests.CaptchaTexts(world);
				profile.UnlockMode(LevelType.Rivals);
				RootMeta root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_moba", "btn_rivals");
				var rivals = Assert.IsType<global::UserInterface.Menus.Arena.Rivals>(root.MenuStack.Top);
				var list = Field<ScrollableListBase>(rivals, "list_rivals");
				Assert.Equal(1, list.ItemCount);
				var rival = (RivalItem)list.GetItemByDataIndex(0);
				// Level 12 comes from the row's RivalLevel, and the rival shows as unlocked
				// because the profile unlocked the Rivals mode.
				Assert.Equal(("rivals.bandit", 12, false), (rival.RivalVO.NameStrId, rival.RivalVO.Level, rival.RivalVO.IsLocked));
				Assert.Equal(("300", "20"), (Field<TextBase>(rival, "tf_firstReward").Text, Field<TextBase>(rival, "tf_secondReward").Text));

				await TapWhenReady(world, rival.ButtonBattle);
				var team = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				// Pressing battle stores the rival row's level type, scenario and mission on the
				// static bridge.
				Assert.Equal((LevelType.Rivals, "1", "1"), (GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID));
				await Finger.Tap(world, Field<DragDropScrollList>(team, "list_champions").GetItemByDataIndex(0));
				await TapWhenReady(world, Field<InteractiveObject>(team, "btn_battle"));
				await global::Tests.UserInterface.SOLO.SoloScreensTests.AnswerCaptcha(world, root);
				// Waits for the mission start to fill in the profile's pre-mission state.
				await UiWorld.Pump(world, () => profile.PreMissionState != null, 200, true);
				Assert.Equal((LevelType.Rivals, "1", "1"), (profile.PreMissionState?.LevelType, profile.PreMissionState?.Scenario, profile.PreMissionState?.Mission));
				UiWorld.TakeOff(root);
			}
			finally
			{
				(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID) = (default(LevelType), "unassigned", "unassigned");
				// Both design databases are built again from their paths, without the tables this
				// test added.
				new Database("Design/Missions.xlsx");
				new Database("Design/Champions.xlsx");
			}
		}
	}
}
