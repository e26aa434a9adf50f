using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Game.Tracking;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using Xunit;

namespace Tests.UserInterface.Inventory
{
	public class InventoryTests
	{
		// The first child of that name, depth first.
		static T Find<T>(DisplayObject parent, string name) where T : DisplayObject
		{
			if (!(parent is DisplayObjectContainer container))
				return null;
			foreach (DisplayObject child in container.Children)
			{
				if (child.Name == name && child is T found)
					return found;
				T inner = Find<T>(child, name);
				if (inner != null)
					return inner;
			}
			return null;
		}

		static void Tap(DisplayObject button) => ((InteractiveObject)button).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A tap once the buttons' freeze after the last press is over, as a player taps.
		static async Task Press(World world, DisplayObject button)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			Tap(button);
		}

		[Fact]
		public async Task TheCollectionBookOpensOnItsParamsTabAndItsTabButtonShowsTheGamesChampions()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			int champions = world.GetGameDatabase().Heroes.Count(x => !x.DebugHero);

			root.MenuStack.Push(typeof(CollectionBook), new CollectionBookParam { CollectionBookTab = CollectionBookTab.Outfits });
			await UiWorld.Pump(world, () => root.MenuStack.Top is CollectionBook);
			var book = (CollectionBook)root.MenuStack.Top;
			Assert.Equal(CollectionBookTab.Outfits, book.CurrentTab);

			// The tab column's champions button (named as the side stats button, hence the holder).
			Tap(Find<DisplayObject>(Find<DisplayObject>(book, "mc_tabButtonHolder"), "btn_stats"));
			var tab = Find<DisplayObject>(book, "mc_championsTab");
			Assert.Equal(CollectionBookTab.Champions, book.CurrentTab);
			Assert.True(tab.Visible);
			Assert.Equal(champions, Find<ScrollableListBase>(tab, "list_champions").ItemCount);
			Assert.Equal(champions == 0, Find<TextBase>(tab, "tf_emptyList").Visible);
			Assert.EndsWith("/" + champions, Find<TextBase>(tab, "tf_championsCount").Text);
		}

		[Fact]
		public async Task TheChampionInventoryOfAPlayerWithoutChampionsClosesItselfAndSaysSo()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			Assert.Empty(profile.Heroes);
			var below = root.MenuStack.Top;

			root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Stats) { PlayVo = false });
			await UiWorld.Pump(world, () => !(root.MenuStack.Top is ChampionInventory));
			Assert.Same(below, root.MenuStack.Top);
			Assert.Contains("inventory is empty", root.GetControl<GenericAlert>().TextFieldMessage.Text);
		}

		// A developer's player given a champion through the game's own cheat request, the champion as the inventory bridge shows it.
		static async Task<(World world, RootMeta root, ChampionVO champion)> WithAChampion(OnlineServer.Server online)
		{
			var (world, profile) = await UiWorld.Create(online);
			// The engine's prefabs are not in this build: no stats character (the database then leaves the champions' stats as they are).
			world.GetGameDatabase().BaseCharacterTemplate = null;
			profile.IsDeveloper = true;
			// The hub level's player faction and party spawner, started before the hub's room spawns the player's champion.
			world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
			world.GetGlobalComponent<PlayerPartySpawnerComponent>();
			await UiWorld.Pump(world, () => false, 1);
			var root = await UiWorld.Root<RootMeta>(world);
			await profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 3);
			return (world, root, root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(Assert.Single(profile.Heroes).Instance));
		}

		static async Task WithTheChampionsTable(Func<Task> test)
		{
			// One champion, that the hub spawns no figure of (the characters' prefabs are not in this build).
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "CanBeUsedInCombat", "Strength[0].tag", "Strength[0].quality" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Mercenary", "Fire", false, "MustHave", 2 } })
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			try
			{
				await test();
			}
			finally
			{
				new Database("Design/Champions.xlsx");
			}
		}

		// The awakening's result screen, pushed as the inventory pushes it, shows the champion and its stats; continue closes it.
		[Fact]
		public Task TheAwakeningsResultShowsTheChampionAndContinueClosesIt() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, champion) = await WithAChampion(online);
			var below = root.MenuStack.Top;

			var result = root.MenuStack.Push(typeof(PowerUpResultParams).Assembly.GetType("UserInterface.Menus.PowerUp.PowerUpResult"),
				new PowerUpResultParams(champion, champion, null, PowerUpResultType.Awaken));
			await UiWorld.Pump(world, () => false, 3);
			Assert.Same(result, root.MenuStack.Top);
			Assert.Equal("champions.name_mercenary_fire", Find<TextBase>(result, "tf_championName").StringID);
			Assert.Equal(3, Find<ScrollableListBase>(result, "list_stats").ItemCount);
			Tap(Find<DisplayObject>(result, "btn_continue"));
			Assert.Same(below, root.MenuStack.Top);
		});

		// The champion's preview, pushed with the player's champion, shows its name and stats; close closes it.
		[Fact]
		public Task TheChampionsPreviewShowsTheChampionAndClosesItself() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, champion) = await WithAChampion(online);
			var below = root.MenuStack.Top;

			var preview = root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(champion));
			await UiWorld.Pump(world, () => false, 3);
			Assert.Same(preview, root.MenuStack.Top);
			Assert.StartsWith("champions.name_mercenary_fire", Find<TextBase>(preview, "tf_name").Text, StringComparison.OrdinalIgnoreCase);
			Assert.Equal(8, Find<ScrollableListBase>(preview, "list_stats").ItemCount);
			Tap(Find<DisplayObject>(preview, "btn_close"));
			Assert.Same(below, root.MenuStack.Top);
		});
	
		// The elixir lab, opened from the champion's inventory, shows the design's lab and its group's recipe; a combine the
		// player cannot pay for says so, one it can pay for spends the material and the price and gives the result.
		[Fact]
		public Task TheElixirLabShowsItsLabAndCombinesARecipeThePlayerCanPayFor() => WithTheChampionsTable(async () =>
		{
			var meta = Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx");
			meta.AddTable("ElixirLabs", new[] { "LabId", "NameLocID", "RecipeGroup", "Icon" }, new[] { new object[] { "fire", "menu.elixir_lab_fire", "fire_small", null } });
			meta.AddTable("ElixirRecipes", new[] { "RecipeId", "RecipeGroup", "MaterialCurrencyId", "MaterialQty", "CostCurrencyId", "CostQty", "ResultCurrencyId", "ResultQty" },
				new[] { new object[] { "fire_small_up", "fire_small", "ElixirFireSmall", 3, "Soft", 100, "ElixirFireMedium", 1 } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, root, champion) = await WithAChampion(online);
				var profile = root.Profile;
				profile.AddCurrency("ElixirFireSmall", 4, IncomeSource.ACHIEVEMENT);
				root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Awaken) { PlayVo = false });
				await UiWorld.Pump(world, () => root.MenuStack.Top is ChampionInventory);

				Tap(Find<DisplayObject>(root.MenuStack.Top, "btn_elixirLab"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is ElixirLab);
				var lab = (ElixirLab)root.MenuStack.Top;
				Assert.Equal(1, Find<ScrollableListBase>(lab, "list_labItems").ItemCount);
				Assert.Equal("menu.elixir_lab_fire", Find<TextBase>(lab, "tf_name").StringID);
				Assert.Equal(1, Find<ScrollableListBase>(lab, "list_actionItems").ItemCount);

				await Press(world, Find<DisplayObject>(lab, "btn_action"));
				await UiWorld.Pump(world, () => Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp") != null);
				Assert.NotNull(Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp"));
				Assert.Equal(4, profile.GetCurrencyAmount("ElixirFireSmall"));

				profile.AddCurrency("Soft", 150, IncomeSource.ACHIEVEMENT);
				await Press(world, Find<DisplayObject>(lab, "btn_action"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is Rewards);
				Assert.IsType<Rewards>(root.MenuStack.Top);
				Assert.Equal((1, 50, 1), (profile.GetCurrencyAmount("ElixirFireSmall"), profile.GetCurrencyAmount("Soft"), profile.GetCurrencyAmount("ElixirFireMedium")));
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		});

		// The gear sale, opened from the champion's inventory: a tapped piece is selected with its design price, and the
		// confirmed sale takes it from the player and pays its price.
		[Fact]
		public Task TheGearSaleSellsTheSelectedPieceForItsPrice() => WithTheChampionsTable(async () =>
		{
			var gearDesign = Database.GetDatabase("Design/Gear.xlsx") ?? new Database("Design/Gear.xlsx");
			gearDesign.AddTable("SellPrices", new[] { "Star", "Rarity", "Currency", "Amount" }, new[] { new object[] { 1, "Common", "Soft", 40 } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, root, champion) = await WithAChampion(online);
				var profile = root.Profile;
				await profile.DebugAddGearRequest(CancellationToken.None, GearSetData.Type.Energy, 0, 0, Rarity.Type.Common, null, new MainStats(GearStatsType.Attack_Flat, 10), null);
				int soft = profile.GetCurrencyAmount("Soft");
				root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Gear) { PlayVo = false });
				await UiWorld.Pump(world, () => root.MenuStack.Top is ChampionInventory);

				await Press(world, Find<DisplayObject>(root.MenuStack.Top, "btn_sellMany"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is GearSell);
				var sell = Assert.IsType<GearSell>(root.MenuStack.Top);
				var list = Find<ScrollableListBase>(sell, "list_inventory");
				Assert.Equal(1, list.ItemCount);
				Assert.False(Find<InteractiveObject>(sell, "btn_sell").MouseEnabled); // nothing to sell yet
				((InteractiveObject)list.GetItemByDataIndex(0)).DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Equal("+40", Find<TextBase>(sell, "tf_currencyAmount").Text);

				await Press(world, Find<DisplayObject>(sell, "btn_sell"));
				await Press(world, root.GetControl<GenericAlert>().ButtonConfirm);
				await UiWorld.Pump(world, () => profile.Gear.Count == 0);
				Assert.Empty(profile.Gear);
				Assert.Equal(soft + 40, profile.GetCurrencyAmount("Soft"));
			}
			finally
			{
				new Database("Design/Gear.xlsx");
			}
		});

		// The gear power-up, opened from the inventory's selected piece, shows the piece and its design price; pressed without
		// the price it says so, pressed with it (a sure chance in the design) it spends the price and levels the piece up.
		[Fact]
		public Task TheGearPowerUpLevelsTheInventorysPieceUpForItsPrice() => WithTheChampionsTable(async () =>
		{
			var meta = Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx");
			meta.AddTable("GearPowerUp", new[] { "Star", "Level", "Cost", "Chance" }, new[] { new object[] { 0, 0, 100000, 1f } });
			meta.AddTable("Currencies", new[] { "Id" }, new[] { new object[] { "Soft" } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, root, champion) = await WithAChampion(online);
				var profile = root.Profile;
				await profile.DebugAddGearRequest(CancellationToken.None, GearSetData.Type.Energy, 0, 0, Rarity.Type.Common, null, new MainStats(GearStatsType.Attack_Flat, 10), null);
				var gear = Assert.Single(profile.Gear);
				int soft = profile.GetCurrencyAmount("Soft");
				root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Gear) { PlayVo = false });
				await UiWorld.Pump(world, () => root.MenuStack.Top is ChampionInventory);
				var inventory = root.MenuStack.Top;

				Tap(Find<ScrollableListBase>(inventory, "list_gearInventory").GetItemByDataIndex(0));
				await Press(world, Find<DisplayObject>(Find<DisplayObject>(inventory, "mc_inventoryGear"), "btn_powerUp"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is GearPowerUp);
				var powerUp = Assert.IsType<GearPowerUp>(root.MenuStack.Top);
				Assert.Equal(gear.Instance, powerUp.PowerUpTargetGearVo.UniqueID);
				Assert.Contains("100", Find<TextBase>(powerUp, "tf_cost").Text);

				await Press(world, Find<DisplayObject>(powerUp, "btn_upgrade"));
				Assert.NotNull(Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp"));
				Assert.Equal(0, gear.Level);

				profile.AddCurrency("Soft", 100000, IncomeSource.ACHIEVEMENT);
				await Press(world, Find<DisplayObject>(powerUp, "btn_upgrade"));
				await UiWorld.Pump(world, () => gear.Level == 1);
				Assert.Equal((1, soft), (gear.Level, profile.GetCurrencyAmount("Soft")));
				// The effect's success clip ends the run: the notifications it held back come again.
				var locks = root.GetBridge<NotificationBridge>().NotificationLocks;
				await UiWorld.Pump(world, () => !locks.Contains(nameof(GearPowerUp)));
				Assert.DoesNotContain(nameof(GearPowerUp), locks);
				Assert.Null(root.GetControl<GenericAlert>().CurrentGenericAlert);
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		});

		// An outfit reward's details, as the profile bridge shows a reward, open the outfit's preview on the champion's
		// element with its design name and the selling points a champion of no MOBA shows; close closes it.
		[Fact]
		public Task AnOutfitRewardsDetailsPreviewTheOutfit() => WithTheChampionsTable(async () =>
		{
			var outfits = Database.GetDatabase("Design/Outfits.xlsx") ?? new Database("Design/Outfits.xlsx");
			outfits.AddTable("Outfits", new[] { "OutfitID", "HeroFamily", "NameLocID", "Rarity" }, new[] { new object[] { "mercenary_pirate", "mercenary", "outfits.name_pirate", "Rare" } });
			outfits.AddTable("OutfitUps", new[] { "OutfitID", "OutfitUpLevel", "VisualTemplate" }, new[] { new object[] { "mercenary_pirate", 0, "Characters/mercenary_pirate.template" } });
			outfits.AddTable("SellingPoints", new[] { "OutfitID", "SellingPointLocID", "ShowOnlyIfMoba" },
				new[] { new object[] { "mercenary_pirate", "outfits.point_look", false }, new object[] { "mercenary_pirate", "outfits.point_moba", true } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, root, champion) = await WithAChampion(online);
				var below = root.MenuStack.Top;

				root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(new RewardVO { Type = RewardType.ChampionOutfit, Id = "mercenary_pirate", ChampionVO = champion });
				await UiWorld.Pump(world, () => false, 3);
				var preview = Assert.IsType<OutfitPreview>(root.MenuStack.Top);
				Assert.Equal("outfits.rarity_rare", Find<TextBase>(preview, "tf_rarityType").StringID);
				Assert.Equal((int)Element.Fire, Find<ListBase>(preview, "list_tabs").SelectedIndex);
				var points = Find<ListBase>(preview, "list_stats");
				Assert.Equal(1, points.ItemCount);
				Assert.Equal("outfits.point_look", Find<TextBase>(points, "tf_stat").StringID);

				await Press(world, Find<DisplayObject>(preview, "btn_close"));
				Assert.Same(below, root.MenuStack.Top);
			}
			finally
			{
				new Database("Design/Outfits.xlsx");
			}
		});

		// The collection book's location button tells where its selected champion is found: a champion
		// the gacha can give leads to the summons.
		[Fact]
		public async Task TheCollectionBooksLocationOfAGachaChampionLeadsToTheSummons()
		{
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "CanBeWonInGacha" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", true } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, profile) = await UiWorld.Create(online);
				var root = await UiWorld.Root<RootMeta>(world);
				root.MenuStack.Push(typeof(CollectionBook), new CollectionBookParam());
				await UiWorld.Pump(world, () => (root.MenuStack.Top as CollectionBook)?.SelectedChampion != null);
				var champion = ((CollectionBook)root.MenuStack.Top).SelectedChampion;

				await Press(world, Find<DisplayObject>(root.MenuStack.Top, "btn_location"));
				var location = Assert.IsType<ChampionLocation>(root.MenuStack.Top);
				Assert.Equal(champion.NameStrId, Find<TextBase>(location, "tf_championName").StringID);
				await Press(world, Find<DisplayObject>(location, "btn_gacha"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is global::UserInterface.Menus.Gacha.Gacha);
				Assert.IsType<global::UserInterface.Menus.Gacha.Gacha>(root.MenuStack.Top);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
			}
		}
}
}
