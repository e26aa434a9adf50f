using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json.Linq;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Menus.Shop.Data;
using UserInterface.Menus.Wallet;
using Xunit;

namespace Tests.UserInterface
{
	public class ShopTests
	{
		static async Task Touch(World world, InteractiveObject button)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// The player's way to the shop: the hub's shop button.
		internal static async Task<ShopView> Shop(World world, RootMeta root)
		{
			await Touch(world, (InteractiveObject)root.MenuStack.Top.GetChildByName("btn_shop"));
			return Assert.IsType<ShopView>(root.MenuStack.Top);
		}

		// The shop shows the CRM's store offers tab by tab, each tab its own; an offer in a game
		// currency, confirmed, is bought through the shop bridge (its price spent, its bundle given);
		// one the player cannot pay for, on the other tab, opens the not-enough-currency pop-up and
		// changes nothing.
		[Fact]
		public async Task AConfirmedOfferIsBoughtAndOneTooDearAsksForCurrency()
		{
			using var online = new OnlineServer.Server().Start();
			// the offers in the CRM configuration the server publishes, which the player's CRM reads as the profile loads
			online.Configs["crm"] = JObject.Parse("{\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"e1\",\"Name\":\"gold_pack\",\"Tab\":\"menu.shop_tab_special\",\"BundleItems\":[{\"Item\":\"Soft\",\"Quantity\":500}],"
				+ "\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]},"
				+ "{\"EntryId\":\"e2\",\"Name\":\"big_pack\",\"Tab\":\"menu.shop_tab_pvp\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":100000}]}]}]}}");
			var (world, profile) = await UiWorld.Create(online, "shop");
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			profile.AddCurrency("Hard", 100, global::Game.Tracking.IncomeSource.TRACKING_TODO);
			int hard = profile.GetCurrencyAmount("Hard"), soft = profile.GetCurrencyAmount("Soft");

			var shop = await Shop(world, root);
			Assert.Equal(2, shop.ListTabs.ItemCount);
			var items = (ScrollableListBase)shop.GetChildByName("list_items");
			Assert.Equal(1, items.ItemCount);
			Assert.Equal("e1", ((ShopItemView)items.GetItemByDataIndex(0)).ItemVO.ID);
			var alert = root.GetControl<GenericAlert>();

			await Touch(world, ((ShopItemView)items.GetItemByDataIndex(0)).AssetPurchaseButton);
			await Touch(world, alert.ButtonConfirm);
			await UiWorld.Pump(world, () => profile.GetCurrencyAmount("Hard") != hard);
			Assert.Equal((hard - 50, soft + 500), (profile.GetCurrencyAmount("Hard"), profile.GetCurrencyAmount("Soft")));

			await Finger.Tap(world, shop.ListTabs.GetItemByDataIndex(1));
			Assert.Equal(1, items.ItemCount);
			Assert.Equal("e2", ((ShopItemView)items.GetItemByDataIndex(0)).ItemVO.ID);
			await Touch(world, ((ShopItemView)items.GetItemByDataIndex(0)).AssetPurchaseButton);
			await Touch(world, alert.ButtonConfirm);
			await UiWorld.Pump(world, () => Enumerable.Range(0, root.LayerPopUps.NumChildren).Any(i => root.LayerPopUps.GetChildAt(i) is NotEnoughCurrencyPopUp));
			Assert.Contains(Enumerable.Range(0, root.LayerPopUps.NumChildren), i => root.LayerPopUps.GetChildAt(i) is NotEnoughCurrencyPopUp);
			Assert.Equal(hard - 50, profile.GetCurrencyAmount("Hard"));
		}

		// The freemium bar's wallet button opens the wallet, which shows each currency the player
		// holds with its amount; its close pops it.
		[Fact]
		public async Task TheWalletShowsThePlayersCurrenciesAndCloses()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			profile.AddCurrency("Hard", 70, global::Game.Tracking.IncomeSource.TRACKING_TODO);
			var below = root.MenuStack.Top;

			await Touch(world, (InteractiveObject)root.GetControl<FreemiumBar>().GetChildByName("btn_wallet"));
			var wallet = Assert.IsType<Wallet>(root.MenuStack.Top);
			var content = (DisplayObjectContainer)wallet.GetChildByName("mc_content");
			var hard = (WalletCurrencyItem)((DisplayObjectContainer)content.GetChildByName("mc_currencies")).GetChildByName("mc_Hard");
			Assert.Equal(profile.GetCurrencyAmount("Hard"), hard.CurrencyValue);
			await Touch(world, (InteractiveObject)content.GetChildByName("btn_close"));
			Assert.Same(below, root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// The outfit purchase pop-up (nothing pushes it in this build; its param as the type holds
		// it) buys its element's offer and calls back; one the player cannot pay for opens the
		// not-enough-currency pop-up and spends nothing.
		[Fact]
		public async Task TheOutfitPurchaseBuysTheElementsOfferAndOneTooDearAsksForCurrency()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = JObject.Parse("{\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"o1_fire\",\"Name\":\"o1\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]},"
				+ "{\"EntryId\":\"o2_fire\",\"Name\":\"o2\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":100000}]}]}]}}");
			var (world, profile) = await UiWorld.Create(online, "outfit");
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			profile.AddCurrency("Hard", 100, global::Game.Tracking.IncomeSource.TRACKING_TODO);
			int hard = profile.GetCurrencyAmount("Hard");
			bool calledBack = false;
			var throbber = root.GetControl<Throbber>();
			async Task<ShopOutfitPurchasePopUp> Buy(string id, int cost)
			{
				var vo = new global::UserInterface.Bridges.Shop.VO.ShopItemVO { ID = id, Currency = "Hard", Cost = cost };
				var popUp = (ShopOutfitPurchasePopUp)root.MenuStack.Push(typeof(ShopOutfitPurchasePopUp), new OutfitPurchaseParam(new OutfitData { NameLocID = id }, Element.Fire, vo, () => calledBack = true));
				var content = (DisplayObjectContainer)popUp.GetChildByName("mc_content");
				Assert.Equal(cost.ToString(), ((TextBase)content.GetChildByName("tf_price")).PlainText);
				await Touch(world, (InteractiveObject)content.GetChildByName("btn_confirm"));
				await UiWorld.Pump(world, () => !throbber.KeyStack.ContainsKey("ShopPurchase"));
				return popUp;
			}

			var dear = await Buy("o2", 100000);
			await UiWorld.Pump(world, () => Enumerable.Range(0, root.LayerPopUps.NumChildren).Any(i => root.LayerPopUps.GetChildAt(i) is NotEnoughCurrencyPopUp));
			Assert.Same(dear, root.MenuStack.Top);
			Assert.Equal(hard, profile.GetCurrencyAmount("Hard"));
			Assert.False(calledBack);
			root.MenuStack.Pop();

			var popUp = await Buy("o1", 50);
			Assert.Equal(hard - 50, profile.GetCurrencyAmount("Hard"));
			Assert.True(calledBack);
			Assert.NotSame(popUp, root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}
	}
}
