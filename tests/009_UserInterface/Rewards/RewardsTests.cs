using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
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
				root.MenuStack.Push(typeof(SocialHub));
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
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);	// a press freezes the buttons a moment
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

		// The summons' rewards, pushed with the champions drawn as the rewards screens take them,
		// show the best champion first; its button closes it.
		[Fact]
		public async Task TheSummonsRewardsShowTheBestChampionFirstAndClose()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "hero_a", "hero", "Fire" }, new object[] { "hero_b", "hero", "Water" } });
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				var inventory = root.GetBridge<InventoryBridge>();
				var drawn = new List<RewardVO> { new RewardVO(new HeroReward { Id = "hero_a", Star = 1 }, inventory), new RewardVO(new HeroReward { Id = "hero_b", Star = 4 }, inventory) };
				var gachaRewards = typeof(RewardsParams).Assembly.GetType("UserInterface.Controls.Rewards.GachaRewards");
				root.MenuStack.Push(gachaRewards, new RewardsParams(drawn));
				var popUp = root.MenuStack.Top;
				Assert.IsType(gachaRewards, popUp);
				Assert.Same(root.LayerPopUps, popUp.Parent);
				var list = Field<ListBase>(popUp, "list_rewardItems");
				await UiWorld.Pump(world, () => list.ItemCount == 2);
				Assert.Equal("hero_b", ((RewardPortrait)list.GetItemByDataIndex(0)).RewardVO.Id);

				Tap(Field<InteractiveObject>(popUp, "btn_close"));
				Assert.Null(root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
				new Database("Design/Champions.xlsx");
			}
		}
	}
}
