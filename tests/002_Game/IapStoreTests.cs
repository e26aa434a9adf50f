using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json.Linq;
using Tests.UserInterface;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Shop.Controls;
using Xunit;

namespace Tests.Game
{
	public class IapStoreTests
	{
		static async Task Buy(World world, RootMeta root, ShopItemView offer)
		{
			foreach (InteractiveObject button in new[] { offer.AssetPurchaseButton, root.GetControl<GenericAlert>().ButtonConfirm })
			{
				await UiWorld.Pump(world, () => button.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
				button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			}
		}

		// A real-money offer of the shop goes to the player's app store: unpaid (the store stand-in's
		// answer) it gives nothing and is not tracked; paid (the test's own call), its bundle is
		// delivered to the player's inbox and the purchase is tracked with the game's parameters.
		[Fact]
		public async Task ARealMoneyOfferGrantsItsBundleOnlyWhenPaidAndIsTracked()
		{
			using var online = new OnlineServer.Server().Start();
			// the offer in the CRM configuration the server publishes, which the player's CRM reads as the profile loads
			online.Configs["crm"] = JObject.Parse("{\"iap_store\":{\"items\":["
				+ "{\"EntryId\":\"gems_50\",\"Name\":\"gems\",\"BundleItems\":[{\"Item\":\"Hard\",\"Quantity\":50}],\"BillingMethods\":[{\"ContentId\":\"gems_50\",\"ItemPrices\":[{\"Currency\":\"EUR\",\"Price\":4.99}]}]}]}}");
			var (world, profile) = await UiWorld.Create(online, "buyer");
			Assert.IsType<GameTrackingComponent>(world.Tracking);
			var root = await UiWorld.Root<RootMeta>(world);
			InboxMessage delivered = null;
			profile.NewInboxMessage += e => delivered = e.Message;
			int tracked = TrackingManager.TrackedIapGameParameters.Count, hard = profile.GetCurrencyAmount("Hard");
			var shop = await Tests.UserInterface.ShopTests.Shop(world, root);
			var offer = (ShopItemView)((ScrollableListBase)shop.GetChildByName("list_items")).GetItemByDataIndex(0);
			try
			{
				await Buy(world, root, offer);
				await UiWorld.Pump(world, () => false, 20);
				Assert.Null(delivered);
				Assert.Equal(tracked, TrackingManager.TrackedIapGameParameters.Count);

				DeviceStore.Paid = true;
				await Buy(world, root, offer);
				await UiWorld.Pump(world, () => delivered != null, 2000);
			}
			finally
			{
				DeviceStore.Paid = false;
			}
			Assert.Equal(("Hard", 50), (delivered.Rewards.Single().Id, delivered.Rewards.Single().Amount));
			string parameters = TrackingManager.TrackedIapGameParameters.Skip(tracked).Single();
			Assert.Contains("\"hard_currency_balance\": " + (hard + 50) + ",\"hard_currency_earned\": 50", parameters);
			UiWorld.TakeOff(root);
		}
	}
}
