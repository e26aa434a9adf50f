using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.ActionResult.Controls;
using Xunit;

namespace Tests.UserInterface.Results
{
	public class ResultsTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		static void Tap(object screen, string name) => Field<InteractiveObject>(screen, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A MOBA match lost (its reward and rating as the server applies them to the profile, then the
		// fight's end): the MOBA HUD leaves for the defeat, which shows the match's rewards, each held
		// to what is left of its weekly cap on its row; its continue shows the MOBA progression first,
		// then the score screen, whose continue takes the player back to the hub's level.
		[Fact]
		public async Task AMobaDefeatShowsItsRewardsAgainstTheirWeeklyCapsAndGoesOnToTheProgressionThenTheScore()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, _) = await global::Tests.UserInterface.HUD.HudTests.MobaMatch(online);
			var (hero, _) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
			var profile = root.GetBridge<global::UserInterface.Bridges.Multiplayer.MultiplayerBridge>().Profile;
			world.GetGlobalComponent<TutorialComponent>().DefaultLevel = "Scenes/socialhub/socialhub_online.level";    // the scene's hub level
			var moba = world.GetGlobalComponent<MOBADataComponent>();
			foreach (string id in new[] { "Pvp", "LightDarkShard", "OutfitCurrency" })
				moba.MobaRewardsWeeklyCap[id] = new MOBADataComponent.MobaRewardWeeklyCap { RewardAmount = 500 };
			profile.MOBACurrencyLimits["Pvp"] = new PlayerProfileComponent.CurrencyLimit { AcquiredAmount = 450, ResetTime = DateTime.UtcNow.AddDays(3) };
			profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { PvPCurrency = 100, CurrencyAmount = 30 }, false, 15, 1, "room1", false);
			global::Tests.UserInterface.HUD.FightLevel.Kill(hero);
			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(TimeSpan.FromSeconds(2));    // the defeat's banner

			var defeat = Assert.IsType<MobaDefeat>(root.MenuStack.Top);
			var keyboard = new Keyboard();    // the device's back key skips the intro
			InputManager.ConnectDevice(keyboard);
			await UiWorld.BackKey(world, keyboard);
			InputManager.DisconnectDevice(keyboard);
			var rewards = Field<ListBase>(defeat, "list_rewards");
			await UiWorld.Pump(world, () => rewards.ItemCount == 3);
			var pvp = (VictoryRewardItem)rewards.GetItemByDataIndex(0);
			Assert.Equal(50, pvp.CurrencyValue);
			Assert.StartsWith("(500 / 500", ((TextBase)pvp.GetChildByName("tf_weekly")).Text);
			Assert.Equal(-15, Field<ArenaScoreItem>(defeat, "mc_mobaScore").ScoreDifference);

			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(TimeSpan.FromSeconds(2));    // the buttons come in after the rewards
			Tap(defeat, "btn_continue");
			Assert.True(Field<DisplayObject>(defeat, "mc_mobaProgression").Visible);
			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(TimeSpan.FromSeconds(1));    // a second later (the buttons' guard against repeated taps)
			Tap(defeat, "btn_continue");
			var score = Assert.IsType<MobaScore>(root.MenuStack.Top);
			Assert.Equal("menu.endscenario_defeat", Field<TextBase>(score, "tf_title").StringID);
			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(TimeSpan.FromSeconds(1));
			Tap(score, "btn_continue");
			await UiWorld.Pump(world, () => profile.LevelToLoad != null, 200, true);
			Assert.Equal("Scenes/socialhub/socialhub_online.level", profile.LevelToLoad);
			UiWorld.TakeOff(root);
		}

		static string RoundLabel(object screen, string round)
		{
			object item = Field<object>(screen, round);
			return ((TextBase)item.GetType().GetProperty("ResultLabel").GetValue(item)).StringID;
		}

		// A guild war's result, pushed with its rounds: one won and one lost is a draw, each round
		// showing its own; a war that ended meanwhile says so once the buttons show, and the next
		// button goes back to the hub.
		[Fact]
		public async Task AGuildWarResultShowsEachRoundAndTellsAWarThatEndedBeforeGoingBackToTheHub()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			var result = typeof(MobaDefeat).Assembly.GetType("UserInterface.Menus.ActionResult.GuildWarResult");

			root.MenuStack.Push(result, new HudComponent.ResultScreenEventArgs { GameResult = HudComponent.ResultScreenEventArgs.Result.VICTORY, MissionStatus = MissionResult.Status.Expired, GuildWarRoundResults = new List<bool> { true, false } });
			var screen = root.MenuStack.Top;
			Assert.IsType(result, screen);
			Assert.Equal("guildwar.log_draw", Field<TextBase>(screen, "tf_victory").StringID);
			Assert.Equal("guildwar.log_win", RoundLabel(screen, "mc_round1"));
			Assert.Equal("guildwar.log_loss", RoundLabel(screen, "mc_round2"));

			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(TimeSpan.FromSeconds(5));
			Assert.True(Field<DisplayObject>(screen, "btn_next").Visible);
			Assert.Equal("guildwar.error_war_ended_body", root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>().CurrentGenericAlert.MessageStrID);
			Tap(screen, "btn_next");
			Assert.IsType(root.RootClass, root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// A guild war's fight won in both rounds (the opponents of each out of lives, the second
		// round started as the level's sequence starts it at the first's end): the HUD leaves for the
		// guild war's result, which shows the victory and each round won.
		[Fact]
		public async Task AGuildWarFightWonInBothRoundsShowsEachRoundWon()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "TemplatePath" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Templates/characters/champion.tx" } });
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = null;
			global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = LevelType.GuildWar;
			try
			{
				// The guild war's level, as its start loads it: its mode, its mission and the opponent's team of each round.
				world.GetGlobalComponent<GameplayComponent>().GameMode = GameMode.GuildWar;
				world.GetGlobalComponent<MissionComponent>().CurrentLevelDescriptor = new LevelDescriptor { LevelType = LevelType.GuildWar, Scenario = "1", Mission = "1" };
				profile.GuildWarOpponentSpawnInfoList = new List<LoadoutHeroCollection>();
				for (int i = 0; i < 2; i++)
					profile.GuildWarOpponentSpawnInfoList.Add(new LoadoutHeroCollection { Champions = { new LoadoutHero { Hero = new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 10 + i, Star = 1 } } } });
				root = await UiWorld.Root<RootAction>(world);    // the level's root, on its HUD
				var (hero, goblin, rounds) = global::Tests.UserInterface.HUD.FightLevel.GuildWar(world, 2);
				// A round: its opponents beaten (each of them out of lives).
				void Round()
				{
					foreach (CharacterComponent opponent in System.Linq.Enumerable.ToList(goblin.Faction.AliveCharactersInTheFaction))
						if (opponent != goblin)
							global::Tests.UserInterface.HUD.FightLevel.Kill(opponent);
					world.Update();
				}
				Round();
				rounds[1].GetType().GetMethod("StartRound").Invoke(rounds[1], null);
				Round();
				var ui = world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>();
				ui.Update(TimeSpan.FromSeconds(5));
				ui.Update(TimeSpan.FromSeconds(5));

				var screen = root.MenuStack.Top;
				Assert.Equal("UserInterface.Menus.ActionResult.GuildWarResult", screen.GetType().FullName);
				Assert.Equal("menu.endscenario_victory", Field<TextBase>(screen, "tf_victory").StringID);
				Assert.Equal(("guildwar.log_win", "guildwar.log_win"), (RoundLabel(screen, "mc_round1"), RoundLabel(screen, "mc_round2")));
			}
			finally
			{
				global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = default(LevelType);
				UiWorld.TakeOff(root);
				new Database("Design/Champions.xlsx");
			}
		}

		// A lost dungeon fight's battle report, from the defeat's report button: the knight that the
		// level's party spawner brought counts the health its hits took, not their whole amounts (two
		// hits of 25 on an orc of 40 health: 40).
		[Fact]
		public async Task ADefeatsBattleReportCountsTheHealthAChampionsHitsTook()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "TemplatePath" }, new[] { new object[] { "knight_fire", "knight", "Fire", "Templates/characters/champion.tx" } });
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = null;
			global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = LevelType.Dungeon;
			try
			{
				root = await UiWorld.Root<RootAction>(world);    // the level's root, on its HUD
				global::Tests.UserInterface.HUD.FightLevel.ChampionPrefab(world);
				var (hero, orc) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
				orc.Health.Max = 40;
				orc.Health.RestoreToFullHealth();
				var goblin = Tests.Game.GameWorld.Character(world, "Goblin");    // an enemy that outlives the orc: the fight goes on
				goblin.GameObject.AddComponent<HealthComponent>().Max = 10;
				goblin.Health.RestoreToFullHealth();
				goblin.SetFaction(orc.Faction);
				// The level's action phase, its battle report and its party spawner of the level's knight, as its scene holds them.
				world.GetGlobalComponent<GameplayComponent>().IsActionPhase = true;
				world.GetGlobalComponent<BattleReportComponent>();
				var party = world.GetGlobalComponent<PlayerPartySpawnerComponent>();
				(party.PlayerCameraTemplate, party.PlayerVisualTemplate) = (null, null);
				party.PlayerAIPaths.Clear();
				party.DefaultCharacterID.Add("knight_fire");
				world.Update();
				CharacterComponent knight = System.Linq.Enumerable.Single(hero.Faction.AliveCharactersInTheFaction, x => x != hero);
				for (int i = 0; i < 2; i++)
					orc.Health.ApplyDamage(new Damage(knight.GameObject, null, null, 25, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false));
				global::Tests.UserInterface.HUD.FightLevel.Kill(knight);
				global::Tests.UserInterface.HUD.FightLevel.Kill(hero);
				var ui = world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>();
				ui.Update(TimeSpan.FromSeconds(5));    // the fight's end, then the defeat's animation
				ui.Update(TimeSpan.FromSeconds(5));

				var defeat = root.MenuStack.Top;
				Assert.Equal("Defeat", defeat.GetType().Name);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				Tap(defeat, "btn_report");
				var report = root.MenuStack.Top;
				Assert.Equal("StatReport", report.GetType().Name);
				var item = Field<ScrollableListBase>(report, "list_report").GetItemByDataIndex(0);
				Assert.Equal("40", Field<global::UserInterface.Components.ProgressBar>(item, "cmp_damage").Label);
			}
			finally
			{
				global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = default(LevelType);
				UiWorld.TakeOff(root);
				new Database("Design/Champions.xlsx");
			}
		}

		// A won dungeon's HUD leaves for the victory with the level's time; its main menu takes the
		// player back to the hub's level.
		[Fact]
		public async Task AWonLevelsHudLeavesForTheVictoryWithTheLevelsTimeAndItsMainMenuGoesBackToTheHub()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.GetGlobalComponent<TutorialComponent>().DefaultLevel = "Scenes/socialhub/socialhub_online.level";    // the scene's hub level
			RootAction root = null;
			global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = LevelType.Dungeon;
			try
			{
				root = await UiWorld.Root<RootAction>(world);    // the level's root, on its HUD
				var (hero, goblin) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
				var ui = world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>();
				ui.Update(TimeSpan.FromSeconds(75));    // the level's fight
				global::Tests.UserInterface.HUD.FightLevel.Kill(goblin);
				ui.Update(TimeSpan.FromSeconds(5));    // the fight's end, then the victory's animation
				ui.Update(TimeSpan.FromSeconds(5));
				var victory = Assert.IsType<Victory>(root.MenuStack.Top);
				Assert.Equal("1m 20s", Field<TextBase>(victory, "tf_endTime").Text);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				Tap(victory, "btn_mainMenu");
				await UiWorld.Pump(world, () => profile.LevelToLoad != null, 200, true);
				Assert.Equal("Scenes/socialhub/socialhub_online.level", profile.LevelToLoad);
			}
			finally
			{
				global::UserInterface.Bridges.Gameplay.GameplayBridge.LevelType = default(LevelType);
				UiWorld.TakeOff(root);
			}
		}
	}
}
