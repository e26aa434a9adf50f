/*
 * Buys real-money shop offers through the menus against a local online server whose CRM
 * configuration lists the offers. Touches are dispatched to buttons, and the world is pumped until
 * a condition holds or the limit passed to UiWorld.Pump runs out. The static DeviceStore.Paid flag
 * decides whether a purchase goes through, and it is always reset in a finally block.
 */
using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json.Linq;
using Tests.UserInterface;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Shop.Controls;
using Xunit;

namespace Tests.Game
{
	public class IapStoreTests
	{
		/// <summary>
		/// Touches the offer's purchase button, then the alert's confirm button. Each touch waits
		/// until the button can be touched and the spam guard is off.
		/// </summary>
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
			// Purchases are tracked only when the world's tracking is the game's tracking
			// component.
			Assert.IsType<GameTrackingComponent>(world.Tracking);
			var root = await UiWorld.Root<RootMeta>(world);
			InboxMessage delivered = null;
			profile.NewInboxMessage += e => delivered = e.Message;
			// The baselines are taken before buying: the number of tracked IAP parameter entries
			// and the hard-currency balance.
			int tracked = TrackingManager.TrackedIapGameParameters.Count, hard = profile.GetCurrencyAmount("Hard");
			var shop = await Tests.UserInterface.ShopTests.Shop(world, root);
			var offer = (ShopItemView)((ScrollableListBase)shop.GetChildByName("list_items")).GetItemByDataIndex(0);
			try
			{
				await Buy(world, root, offer);
				// The condition never holds, so this only pumps up to its limit of 20 and lets the
				// unpaid purchase settle.
				await UiWorld.Pump(world, () => false, 20);
				Assert.Null(delivered);
				Assert.Equal(tracked, TrackingManager.TrackedIapGameParameters.Count);

				// Paid is static and shared, so it is turned back off in the finally block even if
				// an assertion fails.
				DeviceStore.Paid = true;
				await Buy(world, root, offer);
				await UiWorld.Pump(world, () => delivered != null, 2000);
			}
			finally
			{
				DeviceStore.Paid = false;
			}
			Assert.Equal(("Hard", 50), (delivered.Rewards.Single().Id, delivered.Rewards.Single().Amount));
			// Exactly one new tracked entry follows the baseline.
			string parameters = TrackingManager.TrackedIapGameParameters.Skip(tracked).Single();
			// The balance in the tracked parameters already includes the bundle; from a starting
			// balance of 0 it would read 50.
			Assert.Contains("\"hard_currency_balance\": " + (hard + 50) + ",\"hard_currency_earned\": 50", parameters);
			UiWorld.TakeOff(root);
		}

		// Two real-money offers bought one after the other, each followed by a return to the hub:
		// each return claims the bundle just delivered and alerts its name, never the one already claimed.
		[Fact]
		public async Task EachReturnToTheHubClaimsTheBundleNotYetClaimed()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = JObject.Parse("{\"iap_store\":{\"items\":["
				+ "{\"EntryId\":\"gems_pack\",\"Name\":\"gems_pack\",\"BundleItems\":[{\"Item\":\"Hard\",\"Quantity\":500}],\"BillingMethods\":[{\"ContentId\":\"gems_pack\",\"ItemPrices\":[{\"Currency\":\"EUR\",\"Price\":4.99}]}]},"
				+ "{\"EntryId\":\"big_pack\",\"Name\":\"big_pack\",\"BundleItems\":[{\"Item\":\"Hard\",\"Quantity\":300}],\"BillingMethods\":[{\"ContentId\":\"big_pack\",\"ItemPrices\":[{\"Currency\":\"EUR\",\"Price\":2.99}]}]}]}}");
			var (world, profile) = await UiWorld.Create(online, "buyer2");
			var root = await UiWorld.Root<RootMeta>(world);
			var alert = root.GetControl<GenericAlert>();
			int hard = profile.GetCurrencyAmount("Hard");
			DeviceStore.Paid = true;
			try
			{
				// The totals are cumulative: 500 after the first pack, then 500 + 300 = 800.
				foreach (var (index, name, total) in new[] { (0, "gems_pack", 500), (1, "big_pack", 800) })
				{
					var shop = await Tests.UserInterface.ShopTests.Shop(world, root);
					// The inbox count is taken before the purchase, so the wait below sees the new
					// delivery.
					int messages = profile.InboxMessages.Count();
					var offer = (ShopItemView)((ScrollableListBase)shop.GetChildByName("list_items")).GetItemByDataIndex(index);
					await UiWorld.Pump(world, () => offer.AssetPurchaseButton.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
					offer.AssetPurchaseButton.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
					// The confirmation alert is recognised by its title string id.
					await UiWorld.Pump(world, () => alert.CurrentGenericAlert?.TitleStrID == "menu.purchase_confirmation_title", 400);
					await UiWorld.Pump(world, () => alert.ButtonConfirm.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
					alert.ButtonConfirm.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
					await UiWorld.Pump(world, () => profile.InboxMessages.Count() > messages, 2000);
					// The spam guard has to clear before the back button will react.
					await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
					((InteractiveObject)root.GetControl<FreemiumBar>().GetChildByName("btn_back")).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
					await UiWorld.Pump(world, () => alert.CurrentGenericAlert != null, 400);
					// The alert shown on return carries the bundle's name, and the second pass
					// must not show gems_pack again.
					Assert.Equal(name, alert.CurrentGenericAlert?.TitleStrID);
					await UiWorld.Pump(world, () => profile.GetCurrencyAmount("Hard") == hard + total, 400);
					Assert.Equal(hard + total, profile.GetCurrencyAmount("Hard"));
					// the bundle's alert, then the hub's purchase notice
					for (int i = 0; i < 2; i++)
					{
						await UiWorld.Pump(world, () => alert.CurrentGenericAlert != null && alert.ButtonConfirm.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
						alert.ButtonConfirm.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
					}
					// After both alerts are confirmed, a short pump leaves no alert open.
					await UiWorld.Pump(world, () => false, 20);
					Assert.Null(alert.CurrentGenericAlert);
				}
			}
			finally
			{
				DeviceStore.Paid = false;
			}
			// Takes down the menu root built for the test.
			UiWorld.TakeOff(root);
		}
	}
}
