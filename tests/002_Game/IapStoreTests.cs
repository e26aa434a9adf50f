using System;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class IapStoreTests
	{
		[Fact]
		public async Task ARealMoneyPurchaseEndsUnpaidAndGrantsNothing()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[] { "-environmentSwitcherUrl", online.EnvironmentSwitcherUrl });
			World world = new World();
			world.Global.AddComponent<GameMatchmakingComponent>();
			Type type = typeof(ShopItem).Assembly.GetType("Game.GameIapStoreComponent");
			IapStoreComponent store = (IapStoreComponent)world.Global.AddComponent(type);
			bool refreshed = false, completed = false;
			world.GetGlobalComponent<PlayerProfileComponent>().CrmRefreshed += (s, e) => refreshed = true;
			store.PurchaseCompleted += (s, e) => completed = true;
			world.Update();
			Assert.True(refreshed);

			var buy = (Task<ShopItem.BuyResult>)type.GetMethod("BuyIap").Invoke(store, new object[] { "iap:gems_pack", CancellationToken.None });
			Assert.Equal(ShopItem.BuyResult.Canceled, await buy);
			Assert.False(completed);
		}
	}
}
