using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Menus.MOBA;
using Xunit;

namespace Tests.UserInterface.MOBA
{
	public class MobaScreensTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// The match found screen of a 1v1 MOBA match shows both teams' five slots; its ready button
		// marks the player ready in the world's matchmaking; pushed after ready was pressed, the
		// button stays off so the request is not sent twice.
		[Fact]
		public async Task TheMatchFoundScreenShowsBothTeamsAndItsReadyMarksThePlayerReadyOnce()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			// What the game's server and scene give the client: the profile's init and details, the
			// game definition, the scene's UI object (the UI's sounds play at it).
			profile.OnInit();
			profile.MyUserDetails = new UserDetails { IsAgeGatingDone = true };
			_ = GameApplication.Instance.Defs;
			world.SceneComponents.AddGameObject("UI");
			// The editor's short wait for the bridges' data (none of the online services answers here).
			bool editor = MainLoop.IsEditor;
			MainLoop.IsEditor = true;
			var root = new RootMeta();
			bool initialized = false;
			root.RootInitialized += (sender, e) => initialized = true;
			world.LevelComponents.AddComponent<SWFComponent>().SetRoot(root);
			await UiWorld.Pump(world, () => initialized, 2000);
			MainLoop.IsEditor = editor;
			root.GetBridge<MultiplayerBridge>().Mode = MultiplayerModes.MobaMatch;

			root.MenuStack.Push(typeof(MobaMatchmaking), new MobaMatchmakingParams { IsReadyBtnPressed = false });
			var screen = Assert.IsType<MobaMatchmaking>(root.MenuStack.Top);
			Assert.Equal(5, Field<ListView>(screen, "list_team").ItemCount);
			Assert.Equal(5, Field<ListView>(screen, "list_opponent").ItemCount);
			var ready = Field<InteractiveObject>(screen, "btn_ready");
			Assert.True(ready.MouseEnabled);
			ready.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Equal(UserLobbyState.Ready, world.GetGlobalComponent<GameMatchmakingComponent>().MyLobbyState);

			root.MenuStack.Pop();
			root.MenuStack.Push(typeof(MobaMatchmaking), new MobaMatchmakingParams { IsReadyBtnPressed = true });
			Assert.False(Field<InteractiveObject>(root.MenuStack.Top, "btn_ready").MouseEnabled);
		}
	}
}
