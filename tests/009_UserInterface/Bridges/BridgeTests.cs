using System.Threading.Tasks;
using Game;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using Xunit;

namespace Tests.UserInterface.Bridges
{
	public class BridgeTests
	{
		// The profile bridge reads the profile's currencies and tells the screens when the game
		// changes one.
		[Fact]
		public async Task TheProfileBridgeReadsACurrencyAndTellsItsChange()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online, "bridge");
			// The design data's currency table (the tests carry no meta tables).
			world.GetGlobalComponent<MetaComponent>().Currencies["Soft"] = new Currency { Id = "Soft", Category = Currency.Type.Soft };
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var bridge = root.GetBridge<PlayerProfileBridge>();
			int soft = bridge.GetCurrencyAmount("Soft");
			string changed = null;
			bridge.CurrencyChanged += (sender, e) => changed = e.ChangedCurrency;

			profile.AddCurrency("Soft", 25, global::Game.Tracking.IncomeSource.TRACKING_TODO);

			Assert.Equal(soft + 25, bridge.GetCurrencyAmount("Soft"));
			Assert.Equal("Soft", changed);
			root.Stage.RemoveChild(root);
		}

		// A real-money offer goes to the app store, whose stand-in answers unpaid: the purchase
		// fails and gives nothing.
		[Fact]
		public async Task ARealMoneyPurchaseEndsUnpaid()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online, "shopper");
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var shop = root.GetBridge<ShopBridge>();
			int hard = profile.GetCurrencyAmount("Hard");

			var item = new ShopItemVO { ID = "gems_pack", Currency = ShopItemVO.REAL_MONEY };
			BuyItemUserInterfaceRequestResponse response = await shop.PurchaseItemTask(item, item.ID, null);

			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, response.Status);
			Assert.NotEqual(ShopItem.BuyResult.Success, response.Result);
			Assert.Equal(hard, profile.GetCurrencyAmount("Hard"));
			root.Stage.RemoveChild(root);
		}
	}
}
