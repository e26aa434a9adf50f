using System;
using System.Threading.Tasks;
using Game;
using UserInterface;
using UserInterface.Menus.ActionResult;
using Xunit;

namespace Tests.UserInterface.Results
{
	public class ResultsTests
	{
		[Fact]
		public async Task AMobaVictoryShowsTheMatchsRewardsHeldToWhatIsLeftOfTheirWeeklyCaps()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var moba = world.GetGlobalComponent<MOBADataComponent>() ?? world.Global.AddComponent<MOBADataComponent>();
			foreach (string id in new[] { "Pvp", "LightDarkShard", "OutfitCurrency" })
				moba.MobaRewardsWeeklyCap[id] = new MOBADataComponent.MobaRewardWeeklyCap { RewardAmount = 500 };
			profile.MOBACurrencyLimits["Pvp"] = new PlayerProfileComponent.CurrencyLimit { AcquiredAmount = 450, ResetTime = DateTime.UtcNow.AddDays(3) };
			var won = new MOBADataComponent.MobaRewardData { PvPCurrency = 100, CurrencyAmount = 30, CurrencyAmount2 = 600 };
			var root = await UiWorld.Root<RootMeta>(world);

			root.MenuStack.Push(typeof(MobaVictory), new PlayerProfileComponent.MobaRewardEventArgs { RewardData = won });
			var victory = (MobaVictory)root.MenuStack.Top;
			await UiWorld.Pump(world, () => victory.BasicRewards != null);

			Assert.Same(root.MenuStack.GetLayer(typeof(MobaVictory)), victory.Parent);
			Assert.Equal(new[] { 50, 30, 500 }, victory.BasicRewards.ConvertAll(x => x.Amount));
			Assert.Equal(100, won.PvPCurrency);
		}
	}
}
