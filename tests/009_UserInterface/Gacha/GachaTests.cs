using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Menus.Inventory;
using Xunit;

namespace Tests.UserInterface.Gacha
{
	public class GachaTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// The mysterious pool's pop-up (nothing in the game opens it or fills a summon's weeks: pushed
		// bare) lists the summon's champions week by week: the current week
		// first (its countdown hidden when no event of the summon runs), then the next; its close
		// button takes it off.
		[Fact]
		public async Task TheWeeklyChampionsPopUpShowsARowPerWeekAndClosesOnItsButton()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			var vo = new GachaVO { Id = "mysterious" };
			ChampionVO Hero(string id) => new ChampionVO(new HeroData { HeroID = id }, null, root);
			vo.WeeklyChampions.Add(new List<ChampionVO> { Hero("a"), Hero("b") });
			vo.WeeklyChampions.Add(new List<ChampionVO> { Hero("c") });

			root.MenuStack.Push(typeof(WeeklyChampionsPopUp), new WeeklyChampionsPopUpParam { GachaVO = vo });
			var popUp = Assert.IsType<WeeklyChampionsPopUp>(root.MenuStack.Top);
			Assert.Same(root.LayerPopUps, popUp.Parent);
			var list = Field<ScrollableListBase>(popUp, "list_weeklyChampions");
			Assert.Equal(2, list.ItemCount);
			var current = list.GetItemByDataIndex(0);
			Assert.Equal("menu.summon_popup_mysterious_pool_current_week", Field<TextBase>(current, "tf_title").StringID);
			Assert.False(Field<TimerText>(current, "tf_endTime").Visible);
			Assert.Equal(2, Field<ScrollableListBase>(current, "list_champions").ItemCount);
			Assert.Equal("menu.summon_popup_mysterious_pool_next_week", Field<TextBase>(list.GetItemByDataIndex(1), "tf_title").StringID);

			Field<InteractiveObject>(popUp, "btn_close").DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<global::UserInterface.Menus.HUD.SocialHub>(root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		static async Task Touch(World world, InteractiveObject button)
		{
			// as a player's finger: once the control is shown and takes touches, and a press has let the buttons go
			await UiWorld.Pump(world, () => button.CanTouchable() && !ButtonBase.IsSpamDisabled, 2000);
			button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// The player's way to the summons screen: the hub's summons button.
		static async Task<MenuBase> Summons(World world, RootMeta root)
		{
			await Touch(world, (InteractiveObject)root.MenuStack.Top.GetChildByName("btn_summons"));
			return Assert.IsType<global::UserInterface.Menus.Gacha.Gacha>(root.MenuStack.Top);
		}

		// The summons screen shows a button per payment of each design summon. The two-draw one
		// spends its price and gives both champions drawn (the summon's loot table, then its next
		// one), shown best first in the summons' rewards, whose close comes back to the screen; a
		// summon the player cannot pay for opens the not-enough-currency pop-up and spends nothing;
		// a single draw plays its champion in the summon's result, whose reveal's button closes it.
		[Fact]
		public async Task TheSummonsScreenDrawsChampionsAndRefusesOneTooDear()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "Strength[0].tag", "Strength[0].quality" },
				new[] { new object[] { "hero_a", "hero", "Hero", "Fire", "MustHave", 2 }, new object[] { "hero_b", "hero", "Hero", "Water", "MustHave", 2 } })
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			var design = new Database("Design/Gacha.xlsx");
			design.AddTable("Gacha", new[] { "Id", "LootTableName", "PaymentName", "DisplayIfNoCurrency", "DisplayOrder" }, new[] {
				new object[] { "common", "loot", "common_pay", true, 0 }, new object[] { "dear", "loot", "dear_pay", true, 1 } });
			design.AddTable("common_pay", new[] { "PrimaryCurrencyId", "PrimaryCurrencyQty", "Quantity" }, new[] { new object[] { "Soft", 100, 1 }, new object[] { "Soft", 150, 2 } });
			design.AddTable("dear_pay", new[] { "PrimaryCurrencyId", "PrimaryCurrencyQty" }, new[] { new object[] { "Hard", 100000 } });
			design.AddTable("loot", new[] { "Id", "Rate", "MinAmount" }, new[] { new object[] { "hero_a", 1f, 1 } });
			design.AddTable("loot1", new[] { "__type__", "Id", "Rate", "MinAmount", "Tier" }, new[] { new object[] { "ChampionLootTableData", "hero_b", 1f, 1, 5 } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				// The engine's prefabs are not in this build (no stats character); the hub's player faction and party spawner, as its level has them.
				world.GetGameDatabase().BaseCharacterTemplate = null;
				world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
				world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				profile.AddCurrency("Soft", 300, global::Game.Tracking.IncomeSource.TRACKING_TODO);
				var root = await UiWorld.Root<RootMeta>(world);
				var screen = await Summons(world, root);
				var holder = Field<Sprite>(screen, "mc_gachaHolder");
				int soft = profile.GetCurrencyAmount("Soft"), hard = profile.GetCurrencyAmount("Hard");

				await Touch(world, ((GachaPaymentItem)holder.GetChildByName("item_common_1")).ButtonGacha);
				await UiWorld.Pump(world, () => root.MenuStack.Top != screen);
				var rewards = root.MenuStack.Top;
				Assert.Equal("GachaRewards", rewards.GetType().Name);
				Assert.Equal(soft - 150, profile.GetCurrencyAmount("Soft"));
				Assert.Equal(new[] { "hero_a", "hero_b" }, profile.Heroes.Select(x => x.HeroID).OrderBy(x => x));
				var list = Field<ListBase>(rewards, "list_rewardItems");
				await UiWorld.Pump(world, () => list.ItemCount == 2);
				Assert.Equal(("hero_b", "hero_a"), (((RewardPortrait)list.GetItemByDataIndex(0)).RewardVO.Id, ((RewardPortrait)list.GetItemByDataIndex(1)).RewardVO.Id));
				await Touch(world, Field<InteractiveObject>(rewards, "btn_close"));
				Assert.Same(screen, root.MenuStack.Top);

				await Touch(world, ((GachaItem)holder.GetChildByName("item_dear_0")).ButtonGacha);
				await UiWorld.Pump(world, () => Enumerable.Range(0, root.LayerPopUps.NumChildren).Any(i => root.LayerPopUps.GetChildAt(i) is NotEnoughCurrencyPopUp));
				Assert.Contains(Enumerable.Range(0, root.LayerPopUps.NumChildren), i => root.LayerPopUps.GetChildAt(i) is NotEnoughCurrencyPopUp);
				Assert.Equal((soft - 150, hard, 2), (profile.GetCurrencyAmount("Soft"), profile.GetCurrencyAmount("Hard"), profile.Heroes.Count));
				// its close takes it off the screen (its blocker takes the touches meant for the screen below)
				await Touch(world, Field<InteractiveObject>((NotEnoughCurrencyPopUp)root.LayerPopUps.GetChildAt(root.LayerPopUps.NumChildren - 1), "btn_close"));

				await Touch(world, ((GachaItem)holder.GetChildByName("item_common_0")).ButtonGacha);
				await UiWorld.Pump(world, () => root.MenuStack.Top is global::UserInterface.Menus.Gacha.GachaResult);
				var result = Assert.IsType<global::UserInterface.Menus.Gacha.GachaResult>(root.MenuStack.Top);
				Assert.Equal((soft - 250, 3), (profile.GetCurrencyAmount("Soft"), profile.Heroes.Count));
				// It plays in the summons' room, made current, and refuses the back key while its animation runs. The disc
				// turns behind the champion's spot; a skip then spawns the champion at once (no second disc), whose reveal
				// names it, its hint shows the champion's preview (the reveal's button closes that), and the reveal closes on its
				// button, back to the summons screen.
				var gachaRoom = Room(world, "Gacha");
				Assert.Same(gachaRoom, root.GetBridge<AnimationBridge>().Room);
				Assert.True(gachaRoom.Active);
				var keyboard = new Keyboard();
				InputManager.ConnectDevice(keyboard);
				try
				{
					await UiWorld.BackKey(world, keyboard);
				}
				finally
				{
					InputManager.DisconnectDevice(keyboard);
				}
				Assert.Same(result, root.MenuStack.Top);
				var discSpot = gachaRoom.SpawnPositions[1];
				await UiWorld.Pump(world, () => discSpot.GetChildByName("vfx_gacha_summon_common") != null, 2000);
				await Touch(world, Field<InteractiveObject>(result, "btn_skipTransition"));
				var reveal = Field<GachaResultAnimation>(result, "_gachaAnimation");
				Assert.Equal("champions.name_hero_a", Field<TextBase>(reveal, "tf_championName").StringID);
				Assert.Single(discSpot.Children, x => x.Name == "vfx_gacha_summon_common");
				await Touch(world, Field<InteractiveObject>(reveal, "btn_hint"));
				var preview = Assert.IsType<ChampionPreview>(root.MenuStack.Top);
				Assert.StartsWith("champions.name_hero_a", Field<TextBase>(preview, "tf_name").Text, System.StringComparison.OrdinalIgnoreCase);
				Assert.Equal(8, Field<ScrollableListBase>(preview, "list_stats").ItemCount);
				await Touch(world, Field<InteractiveObject>(preview, "btn_close"));
				Assert.Same(result, root.MenuStack.Top);
				await Touch(world, (InteractiveObject)reveal.GetChildByName("btn_close"));
				Assert.Same(screen, root.MenuStack.Top);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/Gacha.xlsx").AddTable("Gacha", new[] { "Id" }, new object[0][]);
			}
		}

		// The fusion's material slot offers the player's heroes of the slot's hero only (not another
		// hero of its star and level, nor a locked one); the hero picked, the fusion confirmed takes it
		// and its price and gives the recipe's champion.
		[Fact]
		public async Task TheFusionOffersTheSlotsHeroAndFusesIt()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Group", "Element", "Strength[0].tag", "Strength[0].quality", "CanBeUsedInCombat" },
				new[] { "hero_a", "hero_b", "hero_c" }.Select(id => new object[] { id, id, "Hero", "Fire", "MustHave", 2, id != "hero_a" }).ToArray())    // hero_a: a material, no fighter
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			var fusionDesign = new Database("Design/FusionSummon.xlsx");
			fusionDesign.AddTable("FusionCombinations", new[] { "FusionId", "HeroId", "Enabled", "CurrencyId", "CostAmount", "Materials", "HeroRewards" },
				new[] { new object[] { "fusion_c", "hero_c", true, "Soft", 10, "#FusionCMaterials", "#FusionCRewards" } });
			fusionDesign.AddTable("FusionCMaterials", new[] { "HeroId", "DisplayStar", "DisplayLevel" }, new[] { new object[] { "hero_a", 1, 1 } });
			fusionDesign.AddTable("FusionCRewards", new[] { "Id", "Amount" }, new[] { new object[] { "hero_c", 1 } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				world.GetGameDatabase().BaseCharacterTemplate = null;    // the engine's prefabs are not in this build (no stats character)
				world.Root.AddGameObject("PlayerFaction").AddComponent<FactionComponent>().IsPlayerFaction = true;
				world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				profile.AddCurrency("Soft", 100, global::Game.Tracking.IncomeSource.TRACKING_TODO);
				HeroDef material = profile.AddHero("hero_a", 0), other = profile.AddHero("hero_b", 0), locked = profile.AddHero("hero_a", 3);
				Assert.True(locked.IsLocked);
				int soft = profile.GetCurrencyAmount("Soft");
				var root = await UiWorld.Root<RootMeta>(world);
				var screen = await Summons(world, root);
				await Touch(world, Field<InteractiveObject>(screen, "btn_fusionToggle"));
				var fusion = Field<GachaFusion>(screen, "mc_fusion");

				var slot = (InteractiveObject)Field<ScrollableListBase>(fusion, "list_materials").GetItemByDataIndex(0);
				await Touch(world, slot);    // a tap: the touch's end, then the tap
				slot.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));
				var popUp = Assert.IsType<FusionMaterialPopUp>(root.MenuStack.Top);
				var candidates = Field<ScrollableListBase>(popUp, "list_champions");
				var offered = Assert.Single(Enumerable.Range(0, candidates.ItemCount).Select(i => (ChampionPortraitItem)candidates.GetItemByDataIndex(i)));
				Assert.Equal(material.UniqueID, offered.ChampionVO.UniqueID);
				offered.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));
				Assert.Same(screen, root.MenuStack.Top);

				await Touch(world, Field<InteractiveObject>(fusion, "btn_action"));
				await Touch(world, root.GetControl<GenericAlert>().ButtonConfirm);
				await UiWorld.Pump(world, () => profile.GetHero(material.UniqueID) == null);
				Assert.Equal(new[] { "hero_a", "hero_b", "hero_c" }, profile.Heroes.Select(x => x.HeroID).OrderBy(x => x));
				Assert.NotNull(profile.GetHero(other.UniqueID));
				Assert.Equal(soft - 10, profile.GetCurrencyAmount("Soft"));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/FusionSummon.xlsx");
			}
		}

		static MainMenuRoomComponent Room(World world, string name) => world.Root.GetChildByName("Rooms").GetChildByName(name).GetComponent<MainMenuRoomComponent>();

		// The summons screen's fusion toggle opens the fusion panel in the fusion room, whose camera
		// takes the view, listing the design's recipes that are enabled; a second press closes it.
		[Fact]
		public async Task TheFusionToggleOpensTheFusionInItsRoomAndClosesIt()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/FusionSummon.xlsx").AddTable("FusionCombinations", new[] { "FusionId", "HeroId", "Enabled" }, new[] { new object[] { "fusion_b", "hero_b", false } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var root = await UiWorld.Root<RootMeta>(world);
				var fusionRoom = Room(world, "FusionRoom");
				var screen = await Summons(world, root);
				var toggle = Field<InteractiveObject>(screen, "btn_fusionToggle");

				await Touch(world, toggle);
				var fusion = Field<GachaFusion>(screen, "mc_fusion");
				Assert.Same(screen, fusion.Parent);
				Assert.Same(fusionRoom, root.GetBridge<AnimationBridge>().Room);
				Assert.True(fusionRoom.GameObject.GetChildByName("CameraHolder").GetComponent<CameraComponent>().Main);
				Assert.True(fusionRoom.SpawnPositions[8].Enabled);
				Assert.Equal(0, Field<ScrollableListBase>(fusion, "list_champions").ItemCount);
				await Touch(world, toggle);
				Assert.Null(fusion.Parent);
				Assert.True(Field<Sprite>(screen, "mc_gachaHolder").Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/FusionSummon.xlsx");
			}
		}
	}
}
