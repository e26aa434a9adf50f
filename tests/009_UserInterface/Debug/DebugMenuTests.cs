using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Animation;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Debug.Cheat;
using UserInterface.Managers;
using Xunit;
using Guilds = Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface
{
	public class DebugMenuTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
		static void Tap(object screen, string name) => Field<InteractiveObject>(screen, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// The debug and cheat screens are there only for a developer's profile: a player's root
		// does not know them, and the hub hides its cheat button even where the device asks for
		// the cheats; a developer's hub shows it, and it opens the cheat screen on the debug layer.
		// The cheat screen shows its first tab (QA), whose font test button opens the font test;
		// its close closes.
		[Fact]
		public async Task TheCheatScreenIsRegisteredOnlyForADeveloper()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			// The device's saved preference that asks for the cheat menus.
			profile.CheatModeRequested = true;
			RootMeta root = await Guilds.Hub(world);
			Assert.False(root.MenuStack.IsRegistered(typeof(Cheat)));
			Assert.False(((InteractiveObject)root.MenuStack.Top.GetChildByName("btn_cheat")).CanTouchable());

			// What the engine's profile holds for a developer's account.
			profile.IsDeveloper = true;
			root = await Guilds.Hub(world);
			// Its root shows the QA strip: the debug preferences' friend code and silo, and the server's date.
			var qaInfos = (DisplayObjectContainer)((DisplayObjectContainer)root.GetChildByName("layer_system")).GetChildByName("mc_qaInfos");
			Assert.NotNull(qaInfos.GetChildByName("tf_userInfos"));
			await Guilds.Tap(world, root.MenuStack.Top.GetChildByName("btn_cheat"));
			var cheat = Assert.IsType<Cheat>(root.MenuStack.Top);
			Assert.Equal("layer_debug", cheat.Parent.Name);
			var qa = (QualityAssuranceTab)cheat.GetChildByName("mc_qaTab");
			Assert.True(qa.Visible && !cheat.GetChildByName("mc_gearAddTab").Visible);
			await Guilds.Tap(world, Field<InteractiveObject>(qa, "btn_fontTest"));
			var fonts = Assert.IsType<FontTest>(root.MenuStack.Top);
			Assert.Equal("BebasNeue", ((TextBase)fonts.GetChildByName("tf_font0")).FontName);
			await Guilds.Tap(world, Field<InteractiveObject>(fonts, "btn_close"));
			Assert.Same(cheat, root.MenuStack.Top);
			// The touch test (nothing in the game opens it: pushed bare) names the object a touch lands on: the screen it
			// shows over the hidden cheats.
			var touches = root.MenuStack.Push(typeof(MouseEnabledTest));
			Assert.False(cheat.Visible);
			touches.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Equal("menu_mouseEnabledTest", Field<TextBase>(touches, "tf_target").Text);
			root.Stage.RemoveChild(root);
		}

		// The debug screens that no game screen pushes (registered for a developer, pushed bare) open on
		// the debug layer over the menus' level as the game has it (its player faction, the design's
		// champions and loading hints): the animation sandbox turns to the gacha room (the characters'
		// prefabs are not in this build), the dance party lists the design's champions, the hints' test
		// shows the first hint and its back pops.
		// A developer's hub (the cheats asked for) shows its debug button, which opens the debug menu; its
		// "Friend" tab lists the members tagged [Debug] there: a switch flips its value; it tells the root
		// when it closes.
		[Fact]
		public async Task TheDebugScreensOpenOnADevelopersRoot()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "crowhag_fire_awk", "crowhag", "Fire" } });
			new Database("Design/LoadingHints.xlsx").AddTable("LoadingHints", new[] { "Id", "Type" }, new[] { new object[] { "hint_tips", "Tips" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				profile.IsDeveloper = true;
				profile.CheatModeRequested = true;
				world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
				world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				await UiWorld.Pump(world, () => false, 1);
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				System.Exception error = null;
				world.ExceptionOccured += (s, e) => error = error ?? e.Exception;

				root.MenuStack.Push(typeof(AnimationSandbox));
				await UiWorld.Pump(world, () => false, 5);
				Assert.Equal("layer_debug", root.MenuStack.Top.Parent.Name);
				var animation = root.GetBridge<AnimationBridge>();
				Assert.True(animation.GetIsActiveRoom(RoomTypes.Gacha));
				Assert.Null(error);
				root.MenuStack.Pop();

				var dance = (DanceParty)root.MenuStack.Push(typeof(DanceParty));
				await UiWorld.Pump(world, () => false, 5);
				Assert.Equal("crowhag_fire_awk", dance.SelectedChampion.HeroID);
				root.MenuStack.Pop();

				var hints = root.MenuStack.Push(typeof(LoadingHintsTests));
				Assert.Equal("hint_tips (1/1)", Field<TextBase>(hints, "tf_hintId").Text);
				Tap(hints, "btn_back");
				Assert.IsType<global::UserInterface.Menus.HUD.SocialHub>(root.MenuStack.Top);
				Assert.Null(error);

				bool changed = false;
				root.GlobalEventDispatcher.DebugChanged += (s, e) => changed = true;
				await Guilds.Tap(world, root.MenuStack.Top.GetChildByName("btn_debug"));
				var debug = Assert.IsType<DHDebugMenu>(root.MenuStack.Top);
				var tabs = (ScrollableListBase)debug.GetChildByName("list_categories");
				var friend = Enumerable.Range(0, tabs.ItemCount).Select(tabs.GetItemByDataIndex).Single(tab => ((CommonTabButton)tab).Label == "FRIEND");    // the tabs show their categories in capitals
				await UiWorld.Pump(world, () => ((InteractiveObject)friend).CanTouchable());
				await Finger.Tap(world, friend);
				var entries = (DisplayObjectContainer)debug.GetChildByName("mc_entries");
				Assert.NotNull(entries.GetChildByName("btn_ResetFriendRefreshTimer"));
				var alias = (SimpleButton)entries.GetChildByName("btn_ShowFriendAlias");
				var ui = world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>();
				ui.Update(TimeSpan.FromSeconds(1));    // a second after the tab's touch (the buttons' guard against repeated taps)
				alias.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.True(DebugTweakers.ShowFriendAlias);
				Assert.Equal("ShowFriendAlias: True", alias.Textfield.Text);
				ui.Update(TimeSpan.FromSeconds(1));
				((InteractiveObject)debug.GetChildByName("btn_close")).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.True(changed);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/LoadingHints.xlsx");
				DebugTweakers.ShowFriendAlias = false;
			}
		}
	}
}
