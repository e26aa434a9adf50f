using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.HUD;
using Xunit;

namespace Tests.UserInterface.RewardScreens
{
	public class RewardsTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// The hub offers the player's pending reward choice (a MOBA progression's) as the game
		// pushes it: the choice's rewards, its confirm closed until as many are chosen as the choice
		// allows; the confirm gives the chosen reward alone and the choice is gone.
		[Fact]
		public async Task TheHubOffersThePendingChoiceAndGivesTheChosenRewardAlone()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			// The player's pending choices as the server's sync hands them to the client.
			profile.PendingRewardChoices = new SynchronizationFriendlyList<PendingRewardChoice> { new PendingRewardChoice
			{
				Category = "moba_progression",
				NumberOfRewardsToChoose = 1,
				RewardsToChoose = new List<LevelRewardData> { new CurrencyReward("Soft", 50, global::Game.Tracking.IncomeSource.BINGO), new CurrencyReward("Hard", 5, global::Game.Tracking.IncomeSource.BINGO) },
			} };
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				await UiWorld.Pump(world, () => root.MenuStack.Top is SelectiveRewards);
				var popUp = Assert.IsType<SelectiveRewards>(root.MenuStack.Top);
				Assert.Same(root.LayerPopUps, popUp.Parent);
				var list = Field<ListBase>(popUp, "list_rewardItems");
				Assert.Equal(2, list.ItemCount);
				Assert.Equal("Hard", ((RewardPortrait)list.GetItemByDataIndex(1)).RewardVO.Id);
				var confirm = Field<InteractiveObject>(popUp, "btn_close");
				Assert.False(confirm.MouseEnabled);

				int soft = profile.GetCurrencyAmount("Soft"), hard = profile.GetCurrencyAmount("Hard");
				Tap((InteractiveObject)list.GetItemByDataIndex(1));
				Assert.True(confirm.MouseEnabled);
				// the buttons slide in before they take a touch, and a press freezes them a moment
				await UiWorld.Pump(world, () => confirm.CanTouchable() && !ButtonBase.IsSpamDisabled);
				Tap(confirm);
				await UiWorld.Pump(world, () => root.MenuStack.Top is SocialHub);
				Assert.Equal((soft, hard + 5), (profile.GetCurrencyAmount("Soft"), profile.GetCurrencyAmount("Hard")));
				Assert.Empty(profile.PendingRewardChoices);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}
	}
}
