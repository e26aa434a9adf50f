using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Social;
using Xunit;

namespace Tests.UserInterface
{
	public class SettingTests
	{
		static T Find<T>(DisplayObjectContainer parent, string name) where T : DisplayObject
		{
			for (int i = 0; i < parent.NumChildren; i++)
			{
				DisplayObject child = parent.GetChildAt(i);
				if (child.Name == name && child is T found)
					return found;
				if (child is DisplayObjectContainer container && Find<T>(container, name) is T deeper)
					return deeper;
			}
			return null;
		}

		// A touch, once the buttons' freeze after the last one is over (as a player's next touch).
		static async Task Touch(World world, DisplayObjectContainer parent, string name)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			Find<InteractiveObject>(parent, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// The settings' toggles write the game's preferences; the redeem tab opens the code's pop-up,
		// which sends no empty code.
		[Fact]
		public async Task ASettingsToggleChangesTheGamesPreferenceAndAnEmptyCodeIsNotSent()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var preferences = world.GetGlobalComponent<GamePreferencesComponent>();
			bool skip = preferences.AutoSkipTransitions;

			var setting = (Setting)root.MenuStack.Push(typeof(Setting));
			Assert.Same(setting, root.MenuStack.Top);
			await Touch(world, setting, "btn_autoSkip");
			Assert.Equal(!skip, preferences.AutoSkipTransitions);

			Find<ScrollableListBase>(setting, "list_tabs").SelectedIndex = 1;
			await Touch(world, setting, "btn_redeem");
			var redeem = Assert.IsType<RedeemCodePopUp>(root.MenuStack.Top);
			await Touch(world, redeem, "btn_search");
			Assert.False(root.GetControl<Throbber>().KeyStack.ContainsKey("IrisRedeem"));
			Assert.Same(redeem, root.MenuStack.Top);
		}
	}
}
