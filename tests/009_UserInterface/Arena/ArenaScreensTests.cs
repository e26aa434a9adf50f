using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Components;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.TeamSelection;
using Xunit;

namespace Tests.UserInterface.Arena
{
	public class ArenaScreensTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// A player who opened the arena (the debug menu's unlock: its defence is her champion) and
		// left is an opponent of another player who opened it too: his arena (from the hub's
		// multiplayer modes) shows his score and lists her; her row's battle opens the team
		// selection against her, whose battle starts the arena's level (its mode's first mission)
		// against her. The fight lost, the defeat, once tapped, shows what it cost him and gave
		// her (32 between his score of 1000 and hers of 0, never set as her arena opened before
		// the last season was out: all 32).
		[Fact]
		public async Task AnotherPlayersRowInTheArenaStartsTheArenaFightAgainstHer()
		{
			using var online = new OnlineServer.Server().Start();
			new Ixtarex.Engine.Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "CanBeUsedInCombat" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", true } });
			new Ixtarex.Engine.Database("Design/Arena.xlsx").AddTable("Settings", new[] { "Name", "Value" }, new[] { new object[] { "K_Rating", "32" } });
			new Ixtarex.Engine.Database("Design/Missions.xlsx").AddTable("Arena", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "IsRepeatable", "LevelFile" },
				new[] { new object[] { "1", "1", "Normal", "3", "EnergyPVP", true, "Levels/arena.level" } });
			RootAction action = null;
			try
			{
				var (world, profile) = await UiWorld.Create(online, "def");
				global::Game.ExtensionMethods.GetGameDatabase(world).BaseCharacterTemplate = null;
				profile.IsDeveloper = true;
				await profile.DebugAddHeroRequest(System.Threading.CancellationToken.None, "mercenary_fire", 0);
				await profile.DebugUnlockArenaRequest();
				RootMeta root = await global::Tests.UserInterface.Guild.GuildScreensTests.Hub(world);
				await global::Tests.UserInterface.Social.SocialScreensTests.Leave(world, profile, root);
				string def = (string)profile.FedId;

				// The last season's key, as the maker publishes it once its rewards are out (no maintenance).
				online.Data["/" + profile.CreateLeaderboardId(profile.GetLastEventId(PlayerProfileComponent.EventType.Arena))] = new[] { (byte)'1' };
				(world, profile) = await UiWorld.Create(online, "ari");
				global::Game.ExtensionMethods.GetGameDatabase(world).BaseCharacterTemplate = null;
				profile.IsDeveloper = true;
				await profile.DebugAddHeroRequest(System.Threading.CancellationToken.None, "mercenary_fire", 0);
				await profile.DebugUnlockArenaRequest();
				root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_moba", "btn_arena");
				var arena = Assert.IsType<global::UserInterface.Menus.Arena.Arena>(root.MenuStack.Top);
				var score = Field<TextBase>(arena, "tf_score");
				var opponents = Field<ScrollableListBase>(arena, "list_opponents");
				await UiWorld.Pump(world, () => opponents.GetItemByDataIndex(0) != null && !string.IsNullOrEmpty(score.Text), 400);
				Assert.Equal("1000", score.Text);
				Assert.Equal(1, opponents.ItemCount);
				Assert.Equal(def, profile.ArenaOpponentList[0].FedId);

				await Finger.Tap(world, Field<InteractiveObject>(opponents.GetItemByDataIndex(0), "btn_battle"));
				var team = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				Assert.Equal(def, root.GetBridge<AsyncPVPBridge>().PreSelectedOpponent.UniqueID);
				await Finger.Tap(world, Field<ScrollableListBase>(team, "list_champions").GetItemByDataIndex(0));
				await Finger.Tap(world, Field<InteractiveObject>(team, "btn_battle"));
				await Finger.Tap(world, root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>().ButtonConfirm);    // a team of one of three
				await UiWorld.Pump(world, () => profile.PreMissionState != null, 200, true);
				Assert.Equal((LevelType.Arena, "1", "1", def), (profile.PreMissionState.LevelType, profile.PreMissionState.Scenario, profile.PreMissionState.Mission, profile.PreMissionState.SelectedArenaOpponent));
				Assert.Equal("Levels/arena.level", world.CurrentLevelPath);

				// The arena's level: the in-game root on its HUD, and its fight.
				UiWorld.TakeOff(root);
				action = await UiWorld.Root<RootAction>(world);
				var (hero, _) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
				var ui = world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>();
				async Task Seconds(System.Func<bool> until)
				{
					for (int i = 0; i < 20 && !until(); i++)
					{
						await UiWorld.Pump(world, until, 20, true);
						ui.Update(System.TimeSpan.FromSeconds(1));
					}
				}
				global::Tests.UserInterface.HUD.FightLevel.Kill(hero);
				await Seconds(() => global::UserInterface.Managers.RootManager.IsShowClickAnywhere);
				var defeat = (DisplayObjectContainer)action.MenuStack.Top;
				Assert.Equal("Defeat", defeat.GetType().Name);
				using (world.Context.Scope())
					defeat.Stage.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));    // anywhere
				var scores = (global::UserInterface.Menus.ActionResult.Controls.ArenaScore)defeat.GetChildByName("mc_arenaScore");
				await Seconds(() => scores.PlayerArenaScoreItem.AsyncPvpVo != null);
				Assert.Equal("968 <font color='#F63535'>(-32)</font>", Field<TextBase>(scores.PlayerArenaScoreItem, "tf_trophies").Text);
				Assert.EndsWith("(+32)</font>", Field<TextBase>(scores.OpponentArenaScoreItem, "tf_trophies").Text);
			}
			finally
			{
				UiWorld.TakeOff(action);
				new Ixtarex.Engine.Database("Design/Champions.xlsx");
				new Ixtarex.Engine.Database("Design/Missions.xlsx");
				new Ixtarex.Engine.Database("Design/Arena.xlsx");
			}
		}
	}
}
