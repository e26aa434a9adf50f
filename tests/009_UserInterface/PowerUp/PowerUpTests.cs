using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using Xunit;
using Guilds = Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface.PowerUp
{
	public class PowerUpTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// A gear's rerolled sub stats, pending in the profile, previewed as the hub shows them after a restart: kept, they
		// become the gear's and the preview closes.
		[Fact]
		public async Task TheHubsRerollPreviewKeepsTheRolledSubStats()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var gear = new GearInstance { Instance = 7 };
			gear.SubStats.Add(new SubStats(GearStatsType.Attack_Flat, 10, true));
			profile.Gear.Add(gear);
			profile.RerollGearSubStats = new GearSubStats { Instance = 7, SubStats = new List<SubStats> { new SubStats(GearStatsType.Defense_Flat, 25, true) } };
			var root = await Guilds.Hub(world);

			var preview = Assert.IsType<GearSubStatsRerollPreview>(root.MenuStack.Top);
			Assert.Same(root.LayerPopUps, preview.Parent);
			Assert.Equal(1, Field<ScrollableListBase>(preview, "list_newStats").ItemCount);
			await Press(world, Field<InteractiveObject>(preview, "btn_keepNew"));
			await UiWorld.Pump(world, () => !(root.MenuStack.Top is GearSubStatsRerollPreview));
			Assert.Equal(GearStatsType.Defense_Flat, Assert.Single(gear.SubStats).Type);
			Assert.Null(profile.RerollGearSubStats);
			UiWorld.TakeOff(root);
		}

		static T Find<T>(DisplayObject parent, string name) where T : DisplayObject
		{
			foreach (DisplayObject child in (parent as DisplayObjectContainer)?.Children ?? Enumerable.Empty<DisplayObject>())
				if ((child.Name == name ? child : Find<T>(child, name)) is T found)
					return found;
			return null;
		}

		// A tap once the buttons' freeze after the last press is over, as a player taps.
		static async Task Press(World world, DisplayObject button)
		{
			await UiWorld.Pump(world, () => ((InteractiveObject)button).CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
			using (world.Context.Scope())
				((InteractiveObject)button).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// A champion at its first star's last level and another of that star, evolved from the inventory's evolve button
		// with the design's price for the first star: unpaid, the evolution is refused and says what is missing; paid, the
		// champion takes its second star, the other one goes, the price is spent and the result shows the evolved champion;
		// its continue goes back to the inventory, which lists the evolved champion alone.
		[Fact]
		public async Task TheInventorysEvolutionEvolvesTheSelectedChampionOnceItIsPaidFor()
		{
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "CanBeUsedInCombat", "Strength[0].tag", "Strength[0].quality", "MaxStar" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Mercenary", "Fire", false, "MustHave", 2, 6 } })
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			(Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx")).AddTable("EvolutionCosts", new[] { "Star", "CurrencyId", "CurrencyQty", "NumChampionsStar1" },
				new[] { new object[] { 1, "Soft", 100, 1 } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, profile) = await UiWorld.Create(online);
				// The engine's prefabs are not in this build; the hub's player faction and party spawner, as its level has them.
				world.GetGameDatabase().BaseCharacterTemplate = null;
				profile.IsDeveloper = true;
				world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
				world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				await UiWorld.Pump(world, () => false, 1);
				var root = await Guilds.Hub(world);
				await profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
				await profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
				HeroDef champion = profile.Heroes[0];
				champion.Level = champion.MaxLevel;
				// The hub's champions button, then the champion's row in the inventory.
				await Press(world, root.MenuStack.Top.GetChildByName("btn_champions"));
				var inventory = Assert.IsType<ChampionInventory>(root.MenuStack.Top);
				var champions = Find<ScrollableListBase>(inventory, "list_champions");
				await Finger.Tap(world, Enumerable.Range(0, champions.ItemCount).Select(champions.GetItemByDataIndex).Single(x => ((ChampionPortraitItem)x).UniqueID == champion.Instance));

				await Press(world, Find<DisplayObject>(inventory, "btn_evolve"));
				var screen = Assert.IsType<global::UserInterface.Menus.PowerUp.PowerUp>(root.MenuStack.Top);
				Assert.Same(root.LayerMenus, screen.Parent);
				Assert.Equal("champions.name_mercenary_fire", Find<TextBase>(screen, "tf_championName").StringID);
				Assert.Equal("1/1", Find<TextBase>(screen, "tf_materials").Text);
				await Press(world, Find<DisplayObject>(screen, "btn_evolve"));
				await UiWorld.Pump(world, () => Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp") != null);
				Assert.NotNull(Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp"));
				Assert.Equal((0, 2), (champion.Star, profile.Heroes.Count));

				profile.AddCurrency("Soft", 150, IncomeSource.ACHIEVEMENT);
				await Press(world, Find<DisplayObject>(screen, "btn_evolve"));
				await UiWorld.Pump(world, () => root.MenuStack.Top?.Name == "menu_powerUpResult");
				Assert.Equal("menu_powerUpResult", root.MenuStack.Top.Name);
				Assert.Equal(2, Find<ListBase>(root.MenuStack.Top, "list_tier").ItemCount);
				Assert.Equal((1, 1, 50), (champion.Star, profile.Heroes.Count, profile.GetCurrencyAmount("Soft")));
				await Press(world, Find<DisplayObject>(root.MenuStack.Top, "btn_continue"));
				Assert.Same(inventory, root.MenuStack.Top);
				Assert.Equal(1, champions.ItemCount);
				Assert.Equal(1, ((ChampionPortraitItem)champions.GetItemByDataIndex(0)).ChampionVO.Star);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/Meta.xlsx");
			}
		}

		// A champion powered up from the inventory's power-up button with a material picked from the screen's list, at the
		// price and for the experience of the material's power-up table: unpaid, it is refused and says what is missing;
		// paid, the material goes, the price is spent, the champion takes its level from the experience and the result
		// shows it. A locked champion is no material: not listed, and refused when sent.
		[Fact]
		public async Task ThePowerUpFeedsThePickedMaterialToTheChampionOnceItIsPaidFor()
		{
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "CanBeUsedInCombat", "Strength[0].tag", "Strength[0].quality", "PowerUpXPTable" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Mercenary", "Fire", false, "MustHave", 2, "PowerUpXP" } })
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			var meta = Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx");
			meta.AddTable("HeroLevels", new[] { "Star", "Level", "XP", "Saga" },
				new[] { new object[] { 0, 0, 0, false }, new object[] { 0, 1, 100, false }, new object[] { 0, 2, 300, false } });
			meta.AddTable("PowerUpXP", new[] { "Star", "Level", "XP", "Cost" }, new[] { new object[] { 0, 0, 150, 100 } });
			try
			{
				using var online = new OnlineServer.Server().Start();
				var (world, profile) = await UiWorld.Create(online);
				world.GetGameDatabase().BaseCharacterTemplate = null;
				profile.IsDeveloper = true;
				world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
				world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				await UiWorld.Pump(world, () => false, 1);
				var root = await Guilds.Hub(world);
				for (int i = 0; i < 3; i++)
					await profile.DebugAddHeroRequest(CancellationToken.None, "mercenary_fire", 0);
				var (champion, material, locked) = (profile.Heroes[0], profile.Heroes[1], profile.Heroes[2]);
				await profile.SetHeroPropertiesRequest(CancellationToken.None, locked.Instance, true, false, false);
				PowerUpUserInterfaceRequestResponse refused = null;
				await profile.PowerUpHeroTask(CancellationToken.None, champion.Instance, new List<int> { locked.Instance }, x => refused = x);
				Assert.Equal((PowerUpStatus.MaterialLocked, 3, 0), (refused.SubStatus, profile.Heroes.Count, champion.XP));
				int fed = 0;
				profile.OnPowerUpHero += (p, hero, skillUps, materials) => fed += materials;

				await Press(world, root.MenuStack.Top.GetChildByName("btn_champions"));
				var inventory = Assert.IsType<ChampionInventory>(root.MenuStack.Top);
				var champions = Find<ScrollableListBase>(inventory, "list_champions");
				await Finger.Tap(world, Enumerable.Range(0, champions.ItemCount).Select(champions.GetItemByDataIndex).Single(x => ((ChampionPortraitItem)x).UniqueID == champion.Instance));
				await Press(world, Find<DisplayObject>(Find<DisplayObject>(inventory, "mc_statsTab"), "btn_powerUp"));
				var screen = Assert.IsType<global::UserInterface.Menus.PowerUp.PowerUp>(root.MenuStack.Top);
				var materials = Find<ScrollableListBase>(screen, "list_materials");
				Assert.Equal(1, materials.ItemCount);
				await Finger.Tap(world, materials.GetItemByDataIndex(0));
				var button = Find<global::UserInterface.Controls.CommonButtons.PurchaseButton>(screen, "btn_powerUp");
				Assert.Equal(100, button.Cost);
				await Press(world, button);
				await UiWorld.Pump(world, () => Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp") != null);
				Assert.NotNull(Find<NotEnoughCurrencyPopUp>(root.LayerPopUps, "mc_popUp"));
				Assert.Equal((0, 3), (champion.Level, profile.Heroes.Count));

				profile.AddCurrency("Soft", 150, IncomeSource.ACHIEVEMENT);
				await Press(world, button);
				await UiWorld.Pump(world, () => root.MenuStack.Top?.Name == "menu_powerUpResult");
				Assert.Equal("menu_powerUpResult", root.MenuStack.Top.Name);
				Assert.Equal((1, 150, 50, 1), (champion.Level, champion.XP, profile.GetCurrencyAmount("Soft"), fed));
				Assert.DoesNotContain(material, profile.Heroes);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/Meta.xlsx");
			}
		}
	}
}
