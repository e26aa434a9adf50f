/*
 * Drives the hub's menus with simulated taps on a test world: the main menu's wallet and solo
 * button, the same taps while the game is paused, and the one-time gamepad tutorial. Private
 * buttons and fields are fetched by reflection through Field, and Press waits for the shared tap
 * guard to lift before sending a touch end, so each press follows the screen change caused by the
 * one before.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Menus.SOLO;
using Xunit;

namespace Tests.UserInterface.Menus
{
	public class MainMenuTests
	{
		/// <summary>
		/// Reads a private instance field by name; if the field is renamed, GetField returns null
		/// and the read throws.
		/// </summary>
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static async Task Press(World world, DisplayObject button)
		{
			// Pumps the world, with 400 as Pump's limit, until the global spam guard left by the
			// last tap clears; otherwise the guard would swallow this tap.
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			((InteractiveObject)button).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// The hub's main menu shows the player's wallet as the profile holds it; its solo button opens the solo modes.
		[Fact]
		public async Task TheMainMenuShowsThePlayersWalletAndItsSoloButtonOpensTheSoloModes()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			// The profile may already hold Soft, so the checks below compare with its total rather
			// than with 25 alone.
			profile.AddCurrency("Soft", 25, global::Game.Tracking.IncomeSource.TRACKING_TODO);

			root.MenuStack.Push(typeof(global::UserInterface.Menus.Main.Main), null);
			var main = Assert.IsType<global::UserInterface.Menus.Main.Main>(root.MenuStack.Top);
			// Each wallet entry is a child of mc_wallet named item_ followed by its currency id.
			var soft = Assert.IsType<WalletCurrencyItem>(Field<Sprite>(main, "mc_wallet").Children.First(x => x.Name == "item_Soft"));
			Assert.Equal(profile.GetCurrencyAmount("Soft"), soft.CurrencyValue);
			Assert.True(soft.CurrencyValue >= 25);

			await Press(world, Field<DisplayObject>(main, "btn_solo"));
			Assert.IsType<SoloModes>(root.MenuStack.Top);
		}

		// The menus run while the game is paused: after a tap, the buttons' guard against repeated taps
		// lifts on the menus' frames, and the next screen's button answers.
		[Fact]
		public async Task APausedGamesMenusStillAnswerTouches()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(global::UserInterface.Menus.Main.Main), null);
			var main = root.MenuStack.Top;
			// Pausing must not stop the frames Press pumps, or the spam guard would stay up and
			// the next screen's button would not answer.
			world.PauseGame();
			try
			{
				await Press(world, Field<DisplayObject>(main, "btn_solo"));
				var modes = Assert.IsType<SoloModes>(root.MenuStack.Top);
				await Press(world, Field<DisplayObject>(modes, "btn_adventure"));
				Assert.IsType<global::UserInterface.Menus.SOLO.Adventure.Adventure>(root.MenuStack.Top);
			}
			finally
			{
				// Resuming and taking the root down in finally means a failed assertion leaves no
				// paused world behind.
				world.ResumeGame();
				UiWorld.TakeOff(root);
			}
		}

		// Confirming the gamepad the first time shows the gamepad tutorial once: its pages go on, its close pops it.
		[Fact]
		public async Task TheFirstGamepadConfirmShowsTheGamepadTutorialOnce()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			// Clears the shown flag so that this popup's confirm counts as the first one.
			LocalStorageManager.Remove(LocalStorageManager.KEY_USE_GAMEPAD_TUTORIAL_SHOWED);
			try
			{
				root.MenuStack.Push(typeof(GamepadDetectPopUp), null);
				await Press(world, Field<DisplayObject>(root.MenuStack.Top, "btn_confirm"));
				var tutorial = Assert.IsType<TutorialGamepad>(root.MenuStack.Top);
				Assert.True(LocalStorageManager.GetData(LocalStorageManager.KEY_USE_GAMEPAD_TUTORIAL_SHOWED, false));
				var page = Field<BitmapBase>(tutorial, "mc_page");
				Assert.Equal(global::UserInterface.Assets.menuTutorial.gamepad_general, page.Img);
				await Press(world, Field<DisplayObject>(tutorial, "btn_next"));
				Assert.Equal(global::UserInterface.Assets.menuTutorial.gamepad_layout, page.Img);
				await Press(world, Field<DisplayObject>(tutorial, "btn_close"));
				Assert.False(root.MenuStack.Top is TutorialGamepad);

				// A second confirm, with the flag now set, must not open the tutorial again.
				root.MenuStack.Push(typeof(GamepadDetectPopUp), null);
				await Press(world, Field<DisplayObject>(root.MenuStack.Top, "btn_confirm"));
				Assert.False(root.MenuStack.Top is TutorialGamepad);
			}
			finally
			{
				// Removes the flag and two gamepad history keys from local storage so they do not
				// carry over into other runs.
				LocalStorageManager.Remove(LocalStorageManager.KEY_USE_GAMEPAD_TUTORIAL_SHOWED);
				LocalStorageManager.Remove("HISTORY.KEY_USE_GAMEPAD_DEFAULT");
				LocalStorageManager.Remove("HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN");
			}
		}
	}
}
