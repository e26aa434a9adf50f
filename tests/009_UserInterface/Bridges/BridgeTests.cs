using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Bridges.Gacha;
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

		// The summons the hub counts are the design's that the player can pay for (their price read
		// from the payment sheet they name), and those shown even without the currency.
		[Fact]
		public async Task TheGachaBridgeShowsTheSummonsThePlayerCanPayFor()
		{
			var design = new Database("Design/Gacha.xlsx");
			design.AddTable("Gacha", new[] { "Id", "LootTableName", "PaymentName", "DisplayIfNoCurrency", "TabId" }, new[] {
				new object[] { "cheap", "loot", "free", false, "Shards" }, new object[] { "dear", "loot", "dear", false, "SoulDiscs" }, new object[] { "shown", "loot", "dear", true, "SoulDiscs" } });
			design.AddTable("free", new[] { "PrimaryCurrencyId", "PrimaryCurrencyQty" }, new[] { new object[] { "Free", 1 } });
			design.AddTable("dear", new[] { "PrimaryCurrencyId", "PrimaryCurrencyQty" }, new[] { new object[] { "Soft", int.MaxValue } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, _) = await UiWorld.Create(online, "summoner");
				var gachas = (await UiWorld.Root<RootMeta>(world)).GetBridge<GachaBridge>();
				gachas.ResetVisibleGachaList();
				Assert.Equal(new[] { "cheap", "shown" }, gachas.VisibleGachas.Select(x => x.Id).OrderBy(x => x));
				Assert.True(gachas.IsGachaAvailable(GachaTab.Shards));
				Assert.False(gachas.IsGachaAvailable(GachaTab.SoulDiscs));
			}
			finally
			{
				new Database("Design/Gacha.xlsx").AddTable("Gacha", new[] { "Id" }, new object[0][]);
			}
		}

		// A skill whose design describes it by element: the champion as the inventory bridge shows
		// it reads the description of its element (a fire champion's leader skill, the fire one).
		[Fact]
		public async Task ASkillDescribedByElementReadsItsElementsDescription()
		{
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "LeaderTraitStat", "LeaderTraitPercentageBoost" },
				new[] { new object[] { "mercenary_water", "mercenary", "Water", "Mercenary", "Attack", 10 } });
			new Database("Design/Skills_Data.xlsx").AddTable("Skills", new[] { "SkillID", "DescriptionLocId", "DescriptionByElement" },
				new[] { new object[] { "leader_Attack", "leaderskills.leader_attack_desc", true } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, profile) = await UiWorld.Create(online, "leader");
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_water", Instance = 1, Star = 1 });
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				var champion = root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(1);
				Assert.Equal("leaderskills.leader_attack_desc_water", champion.Skills[(int)SkillComponent.SkillHudPositionId.LeaderSkill].DescriptionLocId);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/Skills_Data.xlsx");
			}
		}
	}
}
