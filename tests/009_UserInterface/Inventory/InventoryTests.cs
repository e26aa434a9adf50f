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
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using Xunit;
using Guilds = Tests.UserInterface.Guild.GuildScreensTests;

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

		// A tap once the control shows and the buttons' freeze after the last press is over, as a player taps.
		static async Task Press(World world, DisplayObject button)
		{
			await UiWorld.Pump(world, () => ((InteractiveObject)button).CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
			using (world.Context.Scope())
				Tap(button);
		}

		// The player's way to the champions: the hub's champions button, then the inventory's tab button of that name.
		static async Task<ChampionInventory> Champions(World world, RootMeta root, string tab = null)
		{
			await Press(world, root.MenuStack.Top.GetChildByName("btn_champions"));
			await UiWorld.Pump(world, () => root.MenuStack.Top is ChampionInventory);
			var inventory = Assert.IsType<ChampionInventory>(root.MenuStack.Top);
			if (tab != null)
				await Press(world, Find<DisplayObject>(Find<DisplayObject>(inventory, "mc_tabButtonHolder"), tab));
			return inventory;
		}

		// A player without champions: the hub's champions button opens the inventory, which closes itself and says so.
		[Fact]
		public async Task TheChampionInventoryOfAPlayerWithoutChampionsClosesItselfAndSaysSo()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await Guilds.Hub(world);
			Assert.Empty(profile.Heroes);
			var hub = root.MenuStack.Top;

			await Press(world, hub.GetChildByName("btn_champions"));
			await UiWorld.Pump(world, () => !(root.MenuStack.Top is ChampionInventory));
			Assert.Same(hub, root.MenuStack.Top);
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
			var root = await Guilds.Hub(world);
			await profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 3);
			return (world, root, root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(Assert.Single(profile.Heroes).Instance));
		}

		static async Task WithTheChampionsTable(Func<Task> test)
		{
			// One champion, a fighter (its gear tab opens), that the summons give and one fire essence awakens; its water kin.
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "CanBeUsedInCombat", "Strength[0].tag", "Strength[0].quality",
				"CanBeWonInGacha", "CanBeAwakened", "AwakeningEssenceIDs[0]", "AwakeningEssenceAmounts[0]", "Awakened" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Mercenary", "Fire", true, "MustHave", 2, true, true, "EssenceFire", 1, false },
					new object[] { "mercenary_fire_awk", "mercenary", "Mercenary", "Fire", false, "MustHave", 2, false, false, null, null, true },
					new object[] { "mercenary_water", "mercenary", "Mercenary", "Water", true, "MustHave", 2, false, false, null, null, false } })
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

		// Three champions: the inventory opens on the first row's; a finger on the third row picks its champion, whose
		// row is the one marked.
		[Fact]
		public Task AFingerOnARowPicksItsChampion() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await WithAChampion(online);
			await root.Profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 1);
			await root.Profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
			var inventory = await Champions(world, root);
			var list = Find<ScrollableListBase>(inventory, "list_champions");
			var third = (ChampionPortraitItem)list.GetItemByDataIndex(2);
			Assert.Equal(((ChampionPortraitItem)list.GetItemByDataIndex(0)).UniqueID, inventory.SelectedChampionUniqueID);

			await Finger.Tap(world, third);
			Assert.Equal((third.UniqueID, third.UniqueID, 2), (inventory.SelectedChampionUniqueID, root.GetBridge<InventoryBridge>().SelectedChampionID, list.SelectedIndex));
			Assert.True(third.IsMainSelected);
		});

		// The inventory's grid view button lays the champions' rows out side by side, a line of them.
		[Fact]
		public Task TheGridViewLaysTheRowsOutSideBySide() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await WithAChampion(online);
			await root.Profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
			var inventory = await Champions(world, root);
			var list = Find<ScrollableListBase>(inventory, "list_champions");

			await Press(world, Find<DisplayObject>(inventory, "btn_tabGrid"));
			var (first, second) = (list.GetItemByDataIndex(0), list.GetItemByDataIndex(1));
			Assert.Equal(first.Y, second.Y);
			Assert.True(second.X > first.X);
		});

		// Two fire champions and a water one: the grid view's element filter, touched again and again, shows the fire ones,
		// then the water one, then all of them again.
		[Fact]
		public Task TheGridsElementFilterGoesThroughTheChampionsElementsAndBackToAll() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await WithAChampion(online);
			await root.Profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
			await root.Profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_water", 0);
			var inventory = await Champions(world, root);
			var list = Find<ScrollableListBase>(inventory, "list_champions");
			await Press(world, Find<DisplayObject>(inventory, "btn_tabGrid"));

			var filter = Find<IconTextButton>(inventory, "btn_elementFilter");
			foreach (var (element, count) in new[] { ("fire", 2), ("water", 1), ("all", 3) })
			{
				await Press(world, filter);
				Assert.Equal(("menu.common_element_" + element, count), (filter.Textfield.StringID, list.ItemCount));
			}
		});

		// The awakening, from the champions' awaken tab and confirmed, spends the champion's essence and awakens it; its
		// result shows the champion and its stats, and continue closes it, back to the inventory.
		[Fact]
		public Task TheAwakeningSpendsTheEssenceAndItsResultShowsTheChampion() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, champion) = await WithAChampion(online);
			var profile = root.Profile;
			profile.AddCurrency("EssenceFire", 1, IncomeSource.ACHIEVEMENT);
			var inventory = await Champions(world, root, "btn_awaken");

			await Press(world, Find<DisplayObject>(Find<DisplayObject>(inventory, "mc_awakenTab"), "btn_awaken"));
			await Press(world, root.GetControl<GenericAlert>().ButtonConfirm);
			await UiWorld.Pump(world, () => root.MenuStack.Top?.Name == "menu_powerUpResult");
			var result = root.MenuStack.Top;
			Assert.Equal("menu_powerUpResult", result.Name);
			Assert.Equal(("mercenary_fire_awk", 0), (Assert.Single(profile.Heroes).HeroID, profile.GetCurrencyAmount("EssenceFire")));
			Assert.Equal("champions.name_mercenary_fire_awk", Find<TextBase>(result, "tf_championName").StringID);
			Assert.Equal(3, Find<ScrollableListBase>(result, "list_stats").ItemCount);
			await Press(world, Find<DisplayObject>(result, "btn_continue"));
			Assert.Same(inventory, root.MenuStack.Top);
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
				var inventory = await Champions(world, root, "btn_awaken");

				await Press(world, Find<DisplayObject>(inventory, "btn_elixirLab"));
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
				var inventory = await Champions(world, root, "btn_gear");
				await Press(world, Find<DisplayObject>(inventory, "btn_sellMany"));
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
				var inventory = await Champions(world, root, "btn_gear");

				await Finger.Tap(world, Find<ScrollableListBase>(inventory, "list_gearInventory").GetItemByDataIndex(0));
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

		// A piece picked in the champion's gear tab and equipped there: the champion wears it in the piece's slot.
		[Fact]
		public Task TheInventorysEquipPutsThePieceOnTheChampion() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await WithAChampion(online);
			var profile = root.Profile;
			await profile.DebugAddGearRequest(CancellationToken.None, GearSetData.Type.Energy, 2, 0, Rarity.Type.Common, null, new MainStats(GearStatsType.Attack_Flat, 10), null);
			var (gear, hero) = (Assert.Single(profile.Gear), Assert.Single(profile.Heroes));
			var inventory = await Champions(world, root, "btn_gear");

			await Finger.Tap(world, Find<ScrollableListBase>(inventory, "list_gearInventory").GetItemByDataIndex(0));
			await Press(world, Find<DisplayObject>(Find<DisplayObject>(inventory, "mc_inventoryGear"), "btn_equip"));
			await UiWorld.Pump(world, () => hero.Gear.ElementAtOrDefault(2) != null);
			Assert.Same(gear, hero.Gear.ElementAt(2));
			Assert.Equal((gear.Instance, hero.Instance), (hero.GearUIDs[2], gear.HeroUniqueID));
		});

		// A challenge whose reward is an outfit (the hub's missions button, its card's reward icon) opens the outfit's
		// preview on the reward's element with its design name and the selling points a champion of no MOBA shows; close
		// closes it.
		[Fact]
		public Task AChallengesOutfitRewardPreviewsTheOutfit() => WithTheChampionsTable(async () =>
		{
			var outfits = Database.GetDatabase("Design/Outfits.xlsx") ?? new Database("Design/Outfits.xlsx");
			outfits.AddTable("Outfits", new[] { "OutfitID", "HeroFamily", "NameLocID", "Rarity" }, new[] { new object[] { "mercenary_pirate", "mercenary", "outfits.name_pirate", "Rare" } });
			outfits.AddTable("OutfitUps", new[] { "OutfitID", "OutfitUpLevel", "VisualTemplate" }, new[] { new object[] { "mercenary_pirate", 0, "Characters/mercenary_pirate.template" } });
			outfits.AddTable("SellingPoints", new[] { "OutfitID", "SellingPointLocID", "ShowOnlyIfMoba" },
				new[] { new object[] { "mercenary_pirate", "outfits.point_look", false }, new object[] { "mercenary_pirate", "outfits.point_moba", true } });
			var achievements = new Database("Design/Achievements.xlsx");
			achievements.AddTable("Challenges", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "Rewards" }, new[] { new object[] { "challenge_outfit", "challenge.outfit", 1u, "#Matchers&friend", "#OutfitRewards" } });
			achievements.AddTable("Matchers", new[] { "__id__", "__type__", "String" }, new[] { new object[] { "friend", "GenericAchievement", "ADD_FRIEND" } });
			achievements.AddTable("OutfitRewards", new[] { "__type__", "Id", "Amount", "Element" }, new[] { new object[] { "OutfitReward", "mercenary_pirate", 1, "Fire" } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, root, _) = await WithAChampion(online);
				await Press(world, root.MenuStack.Top.GetChildByName("btn_mission"));
				var challenges = Assert.IsType<global::UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top);
				await Press(world, Find<DisplayObject>(Find<ScrollableListBase>(challenges, "list_challenges").GetItemByDataIndex(0), "mc_rewardIcon"));

				var preview = Assert.IsType<OutfitPreview>(root.MenuStack.Top);
				Assert.Equal("outfits.rarity_rare", Find<TextBase>(preview, "tf_rarityType").StringID);
				Assert.Equal((int)Element.Fire, Find<ListBase>(preview, "list_tabs").SelectedIndex);
				var points = Find<ListBase>(preview, "list_stats");
				Assert.Equal(1, points.ItemCount);
				Assert.Equal("outfits.point_look", Find<TextBase>(points, "tf_stat").StringID);

				await Press(world, Find<DisplayObject>(preview, "btn_close"));
				Assert.Same(challenges, root.MenuStack.Top);
			}
			finally
			{
				new Database("Design/Outfits.xlsx");
				new Database("Design/Achievements.xlsx");
			}
		});

		// The inventory's collection book button opens the book on the inventory's tab (the outfits'); the book's tab column's
		// champions button shows the game's champions, and the location button tells where the selected one is found: a
		// champion the summons give leads to the summons.
		[Fact]
		public Task TheCollectionBookOpensOnTheInventorysTabAndLeadsToWhereAChampionIsFound() => WithTheChampionsTable(async () =>
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await WithAChampion(online);
			int champions = world.GetGameDatabase().Heroes.Count(x => !x.DebugHero);
			var inventory = await Champions(world, root, "btn_outfits");

			await Press(world, Find<DisplayObject>(inventory, "btn_collectionBook"));
			var book = Assert.IsType<CollectionBook>(root.MenuStack.Top);
			Assert.Equal(CollectionBookTab.Outfits, book.CurrentTab);
			// The tab column's champions button (named as the side stats button, hence the holder).
			await Press(world, Find<DisplayObject>(Find<DisplayObject>(book, "mc_tabButtonHolder"), "btn_stats"));
			var tab = Find<DisplayObject>(book, "mc_championsTab");
			Assert.Equal(CollectionBookTab.Champions, book.CurrentTab);
			Assert.True(tab.Visible);
			Assert.Equal(champions, Find<ScrollableListBase>(tab, "list_champions").ItemCount);
			Assert.False(Find<TextBase>(tab, "tf_emptyList").Visible);
			Assert.EndsWith("/" + champions, Find<TextBase>(tab, "tf_championsCount").Text);

			await UiWorld.Pump(world, () => book.SelectedChampion != null);
			await Press(world, Find<DisplayObject>(book, "btn_location"));
			var location = Assert.IsType<ChampionLocation>(root.MenuStack.Top);
			Assert.Equal(book.SelectedChampion.NameStrId, Find<TextBase>(location, "tf_championName").StringID);
			await Press(world, Find<DisplayObject>(location, "btn_gacha"));
			await UiWorld.Pump(world, () => root.MenuStack.Top is global::UserInterface.Menus.Gacha.Gacha);
			Assert.IsType<global::UserInterface.Menus.Gacha.Gacha>(root.MenuStack.Top);
		});
	}
}
