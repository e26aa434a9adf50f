using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using Xunit;
using ChatMenu = global::UserInterface.Menus.Chat.Chat;

namespace Tests.UserInterface.HUD
{
	public class HudTests
	{
		static TouchEventArgs Touch(TouchEventArgs.TouchType type = TouchEventArgs.TouchType.End) => new TouchEventArgs(type, true, true);

		// Where a player touches a control of the in-game HUD: the zone of the HUD's touch map laid over it
		// (the root takes no touches itself while the map is shown).
		static HUDTouchZone Zone(global::UserInterface.Menus.HUD.HUD hud, InteractiveObject target) =>
			Enumerable.Range(0, hud.TouchMap.NumChildren).Select(hud.TouchMap.GetChildAt).OfType<HUDTouchZone>().Single(z => z.Target == target);

		// A player whose chat is open: the first scenario's arena mission cleared (as the server records a
		// clear) at level 4 of the design's player levels.
		static async Task<(World world, PlayerProfileComponent profile)> ChatPlayer(OnlineServer.Server online)
		{
			new Database("Design/Meta.xlsx").AddTable("PlayerLevels", new[] { "Level", "Exp" }, Enumerable.Range(1, 4).Select(l => new object[] { l, 10 * (l - 1) }).ToArray());
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				Assert.False(profile.IsChatUnlocked());
				profile.XP = 30;
				Task clear = profile.SetMissionFinished(LevelType.Mission, "1", "14", Difficulty.Normal, System.Threading.CancellationToken.None);
				await UiWorld.Pump(world, () => clear.IsCompleted, 500, true);
				await clear;
				return (world, profile);
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		}

		// The hub, which the meta root on the menus' level (with its room) opens, is on the menus'
		// layer with the focus and shows the chat button once the player's chat is open; the
		// button opens the chat screen over it.
		[Fact]
		public async Task TheHubOpensAndItsChatButtonOpensTheChat()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await ChatPlayer(online);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				var hub = Assert.IsType<SocialHub>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(typeof(SocialHub)), hub.Parent);
				Assert.Same(hub, root.GetFocusedMenu());
				var chatButton = (InteractiveObject)hub.GetChildByName("btn_chat");
				Assert.True(chatButton.Visible);
				chatButton.DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The live ops' cards that the CRM's configuration publishes show on the hub, each with its
		// highlight effect; a tap on one goes where it leads.
		[Fact]
		public async Task TheHubShowsTheCrmsLiveOpsCardsAndATapGoesWhereOneLeads()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = Newtonsoft.Json.Linq.JObject.Parse(@"{ ""game"": { ""NewsFeed"": [ { ""Id"": ""news"" } ],
				""PopupColumns"": { ""0"": [ { ""Id"": ""card"", ""Redirection"": ""goto:menu_tower"", ""SmallImage"": ""card.png"" } ] } } }");
			var (world, _) = await UiWorld.Create(online);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				var cards = (ScrollableListBase)typeof(SocialHub).GetField("list_liveOpsFeed_0", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(root.MenuStack.Top);
				Assert.Equal(1, cards.ItemCount);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
				((InteractiveObject)cards.GetItemByDataIndex(0)).DispatchTouchTap(Touch(TouchEventArgs.TouchType.TOUCH_TAP));
				Assert.IsType<global::UserInterface.Menus.Tower.Tower>(root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The in-game root opens on its HUD (no param), on the menus' layer, with the
		// time the game's HUD component tells; the minimized chat's icon there opens the chat on
		// the root's pop-up stack, over the HUD.
		[Fact]
		public async Task TheInGameHudOpensTheChatOnThePopUpStack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await ChatPlayer(online);
			RootAction root = await UiWorld.Root<RootAction>(world);
			try
			{
				var hud = Assert.IsType<global::UserInterface.Menus.HUD.HUD>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(hud.GetType()), hud.Parent);
				world.GetGlobalComponent<HudComponent>().ShowTimer(90);
				var timer = (TimerText)((DisplayObjectContainer)hud.GetChildByName("mc_interfaceHolder")).GetChildByName("tf_timer");
				Assert.Equal("1m 30s", timer.Textfield.Text);
				Zone(hud, root.GetControl<MinimizedChat>().ChatIconAsset).DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.PopUpStack.Top);
				Assert.Same(hud, root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// In a level's fight, the pause button pauses the game with its pop-up; its give-up asks again,
		// and the confirmation's "yes" gives the fight up: the victory rule ends it and the HUD leaves
		// for the defeat with the fight's time.
		[Fact]
		public async Task GivingUpFromThePausePopUpEndsTheFightInADefeat()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = await UiWorld.Root<RootAction>(world);
			try
			{
				var hud = (global::UserInterface.Menus.HUD.HUD)root.MenuStack.Top;
				FightLevel.Create(world);
				var alert = root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>();
				var ui = world.LevelComponents.GetComponent<SWFComponent>();
				ui.Update(System.TimeSpan.FromSeconds(40));    // the fight

				Zone(hud, (InteractiveObject)((DisplayObjectContainer)hud.GetChildByName("mc_interfaceHolder")).GetChildByName("btn_pause")).DispatchTouchEnd(Touch());
				Assert.True(world.Paused);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);    // the paused world's frames: a touch holds the buttons a moment
				alert.ButtonCancel.DispatchTouchEnd(Touch());    // give up
				Assert.Equal("hud.hud_pause_popup_giveup_body", alert.CurrentGenericAlert.MessageStrID);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
				alert.ButtonCancel.DispatchTouchEnd(Touch());    // "yes"
				await UiWorld.Pump(world, () => root.MenuStack.Top.GetType().Name == "Defeat", 1000);

				Assert.False(world.Paused);
				Assert.Equal("UserInterface.Menus.ActionResult.Defeat", root.MenuStack.Top.GetType().FullName);
				var endTime = (TextBase)root.MenuStack.Top.GetType().GetField("tf_endTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(root.MenuStack.Top);
				Assert.Equal("40s", endTime.Text);    // the fight's time (the pause stops the HUD's clock)
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// A MOBA match's level as the game loads it (its gameplay in the MOBA mode, its multiplayer
		// component), with the in-game root, which opens on the MOBA HUD.
		internal static async Task<(World world, RootAction root, MobaHUD hud)> MobaMatch(OnlineServer.Server online)
		{
			var (world, profile) = await UiWorld.Create(online);
			world.GetGlobalComponent<GameplayComponent>().GameMode = GameMode.MOBA;
			world.LevelComponents.AddComponent<MultiplayerComponent>();
			RootAction root = await UiWorld.Root<RootAction>(world);
			return (world, root, root.MenuStack.Top as MobaHUD);
		}

		// The MOBA HUD opens on the menus' layer, shows the match's start countdown as the
		// multiplayer component counts it (the players' wait is over); the talent the player
		// taps in the offer the game asks for is the game's choice; a touch on the team score
		// shows the scoreboard until the next touch (the stand-in's controls start shown).
		[Fact]
		public async Task TheMobaHudShowsTheMatchsCountdownAndHandsTheTappedTalentToTheGame()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, hud) = await MobaMatch(online);
			try
			{
				Assert.NotNull(hud);
				Assert.Same(root.MenuStack.GetLayer(typeof(MobaHUD)), hud.Parent);
				Assert.NotNull(hud.GetChildByName("tf_warning"));
				world.GetGlobalComponent<MultiplayerComponent>().BroadcastCountdownUpdate(3);
				var countdown = (TextBase)((DisplayObjectContainer)hud.GetChildByName("mc_countdownHolder")).GetChildByName("tf_countdown");
				Assert.Equal("3", countdown.Text);
				Assert.Null(hud.GetChildByName("tf_warning"));

				MOBATalent[] talents = { new MOBATalent { TalentName = "left" }, new MOBATalent { TalentName = "right" } };
				Task<MOBATalent> choice = world.GetGlobalComponent<HudComponent>().ChooseMOBATalent(talents, System.Threading.CancellationToken.None);
				var offer = (MobaHUDTalentSelection)hud.GetChildByName("mc_talentSelection");
				Assert.Equal(2, offer.TalentItems.ItemCount);
				var talent = Zone(hud, (InteractiveObject)offer.TalentItems.GetItemByDataIndex(1));
				talent.DispatchTouchEnd(Touch());
				talent.DispatchTouchTap(Touch(TouchEventArgs.TouchType.Tap));    // a finger's touch ends, then taps
				Assert.Same(talents[1], await choice);

				var scoreboard = ((DisplayObjectContainer)hud.GetChildByName("mc_interfaceHolder")).GetChildByName("mc_scoreboard");
				var score = (InteractiveObject)((DisplayObjectContainer)scoreboard.Parent.GetChildByName("mc_score")).GetChildByName("mc_scoreBg");
				Zone(hud, score).DispatchTouchBegin(Touch(TouchEventArgs.TouchType.Begin));
				hud.Stage.DispatchTouchEnd(Touch());
				Assert.False(scoreboard.Visible);
				Zone(hud, score).DispatchTouchBegin(Touch(TouchEventArgs.TouchType.Begin));
				Assert.True(scoreboard.Visible);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The ping button opens the big map; a tap on the map pings that place through the game's
		// ping component (the map shows the ping it tells back). Three pings at most in a row: the
		// button then no longer opens the map.
		[Fact]
		public async Task TheMobaHudsMapPingsTheTappedPlaceThreeTimesAtMost()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root, hud) = await MobaMatch(online);
			try
			{
				var pings = new System.Collections.Generic.List<PingComponent.MOBAPingEventArgs>();
				world.GetGlobalComponent<PingComponent>().MOBAPingEvent += (sender, e) => pings.Add(e);
				var holder = (DisplayObjectContainer)hud.GetChildByName("mc_minimapInterfaceHolder");
				var ping = (InteractiveObject)holder.GetChildByName("btn_ping");
				var map = (MobaHUDMinimap)holder.GetChildByName("mc_miniMap");
				for (int i = 0; i < 4; i++)
				{
					await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled); // a touch holds the buttons a moment
					Zone(hud, ping).DispatchTouchEnd(Touch());
					Assert.Equal(i < 3, map.ScaleX == 2f);
					var center = map.HitZone.LocalToGlobal(new Ixtarex.Engine.Vector2(map.MapWidth / 2, map.MapHeight / 2));
					Zone(hud, map.HitZone).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.End, true, true, stagePos: center));
					Assert.True(ping.Visible);
				}
				Assert.Equal(3, pings.Count);
				Assert.All(pings, p => Assert.Equal(new Ixtarex.Engine.Vector2(0.5f, 0.5f), p.PingPosition));
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The match's end: the player's MOBA reward (as the server applies it to the profile, after an
		// earlier win's 450 PvP of this week), then the fight's end, won: the MOBA HUD leaves for the
		// victory screen, on the victory's layer, which shows that reward, each held to what is left of
		// its weekly cap, as the profile gave (the three currencies in the wallet) and counted it.
		[Fact]
		public async Task TheMobaHudLeavesForTheVictoryWithTheMatchsRewardHeldToItsWeeklyCaps()
		{
			using var online = new OnlineServer.Server().Start();
			var meta = Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx");
			meta.AddTable("Currencies", new[] { "Id", "Category" }, new[] { new object[] { "Pvp", "Pvp" } });
			var (world, root, hud) = await MobaMatch(online);
			try
			{
				var (hero, goblin) = FightLevel.Create(world);
				var profile = root.GetBridge<global::UserInterface.Bridges.Multiplayer.MultiplayerBridge>().Profile;
				foreach (string id in new[] { "Pvp", "LightDarkShard", "OutfitCurrency" })
					world.GetGlobalComponent<MOBADataComponent>().MobaRewardsWeeklyCap[id] = new MOBADataComponent.MobaRewardWeeklyCap { RewardAmount = 500 };
				profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { PvPCurrency = 450 }, true, 15, 1, "room0", false);
				profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { PvPCurrency = 100, CurrencyAmount = 30, CurrencyAmount2 = 600 }, true, 15, 1, "room1", false);
				FightLevel.Kill(goblin);
				world.LevelComponents.GetComponent<SWFComponent>().Update(System.TimeSpan.FromSeconds(2));    // the victory's banner

				var victory = Assert.IsType<global::UserInterface.Menus.ActionResult.MobaVictory>(root.MenuStack.Top);
				await UiWorld.Pump(world, () => victory.BasicRewards != null);
				Assert.Same(root.MenuStack.GetLayer(typeof(global::UserInterface.Menus.ActionResult.MobaVictory)), victory.Parent);
				Assert.Equal(new[] { 50, 30, 500 }, victory.BasicRewards.ConvertAll(x => x.Amount));
				Assert.Equal((500, 30, 500, 500), (profile.GetCurrencyAmount("Pvp"), profile.GetCurrencyAmount("LightDarkShard"), profile.GetCurrencyAmount("OutfitCurrency"), profile.MOBACurrencyLimits["Pvp"].AcquiredAmount));
				var rewards = (ListBase)victory.GetType().GetField("list_rewards", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(victory);
				var keyboard = new Keyboard();    // the device's back key skips the intro
				InputManager.ConnectDevice(keyboard);
				await UiWorld.BackKey(world, keyboard);
				InputManager.DisconnectDevice(keyboard);
				await UiWorld.Pump(world, () => rewards.ItemCount == 3);
				world.LevelComponents.GetComponent<SWFComponent>().Update(System.TimeSpan.FromSeconds(1));    // the amounts count up
				var pvp = (global::UserInterface.Menus.ActionResult.Controls.VictoryRewardItem)rewards.GetItemByDataIndex(0);
				Assert.Equal(50, pvp.CurrencyValue);
				Assert.StartsWith("(500 / 500", ((TextBase)pvp.GetChildByName("tf_weekly")).Text);
				Assert.Null(hud.Parent);
			}
			finally
			{
				UiWorld.TakeOff(root);
				new Database("Design/Meta.xlsx");
			}
		}
	}
}
