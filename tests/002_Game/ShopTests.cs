/*
 * Checks an offline store purchase on a server-side world. A CRM made through the game's manager
 * type is given a store catalogue as its JSON. A profile holding 150 hard currency then buys from
 * that catalogue. The result and both balances are compared after each request.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	public class ShopTests
	{
		// A purchase from the game's own store (the CRM's offline store) spends the listed price
		// and gives the bundle; one over the item's daily limit, or that the player cannot pay
		// for, changes nothing.
		[Fact]
		public async Task AnOfflineStorePurchaseSpendsItsPriceAndGivesItsBundle()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			world.IsServer = true;
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, "shop"), "secret", "device", null, null, CancellationToken.None);
			// The game's CRM manager is created from its type name and added as a global
			// component, then it makes a CRM for the opened session.
			var crms = (CrmManager)world.Global.AddComponent(typeof(GameCrmComponent).Assembly.GetType("Game.GameCrmManager"));
			var crm = (await crms.CreateCrm(session, CancellationToken.None)).GetComponent<GameCrmComponent>();
			// The catalogue is written into the CRM's non-public JSON property: e1 costs 50 hard
			// for 500 soft with a limit of one per day, and e2 costs 1000 hard.
			typeof(CRMComponent).GetProperty("CrmJsonString", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crm, "{\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"e1\",\"Name\":\"gold_pack\",\"Keys\":{\"limitation\":\"PerDay\",\"limitation_count\":\"1\"},\"BundleItems\":[{\"Item\":\"Soft\",\"Quantity\":500}],"
				+ "\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]},"
				+ "{\"EntryId\":\"e2\",\"Name\":\"big_pack\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":1000}]}]}]}}");
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			profile.Session = session;
			// OnInit is called directly once the session is set, and the currency is added after
			// it.
			profile.OnInit();
			profile.AddCurrency("Hard", 150, global::Game.Tracking.IncomeSource.TRACKING_TODO);

			Assert.Equal(ShopItem.BuyResult.Success, (await profile.BuyItemRequest("e1")).Result);
			// 150 - 50 leaves 100 hard. A second e1 purchase hits the daily limit, and e2 costs
			// more than the remaining 100, so both fail and the balances stay at 100 and 500.
			Assert.Equal((100, 500), (profile.GetCurrencyAmount("Hard"), profile.GetCurrencyAmount("Soft")));
			Assert.Equal(ShopItem.BuyResult.OverLimit, (await profile.BuyItemRequest("e1")).Result);
			Assert.Equal(ShopItem.BuyResult.NotEnoughCurrency, (await profile.BuyItemRequest("e2")).Result);
			Assert.Equal((100, 500), (profile.GetCurrencyAmount("Hard"), profile.GetCurrencyAmount("Soft")));
		}
	}
}
