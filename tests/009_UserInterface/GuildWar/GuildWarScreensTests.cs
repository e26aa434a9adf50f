using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Menus.MOBA;
using Xunit;
using Guilds = Tests.UserInterface.Guild.GuildScreensTests;
using Socials = Tests.UserInterface.Social.SocialScreensTests;

namespace Tests.UserInterface.GuildWar
{
	public class GuildWarScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		// The guild war's hub opened (the hub's and the modes' buttons) by a player whom the clan
		// component holds in no guild tells them so, and their answer takes them back to the hub (the
		// metagame root's screen).
		[Fact]
		public async Task TheGuildWarHubSendsAPlayerWithoutAGuildBack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			profile.UnlockMode(global::Game.LevelType.GuildWar); // opened while the player was in a guild
			RootMeta root = await Guilds.Hub(world);
			await Guilds.Tap(world, root.MenuStack.Top.GetChildByName("btn_moba"));
			await Guilds.Tap(world, Field<InteractiveObject>(Assert.IsType<MobaModeSelection>(root.MenuStack.Top), "btn_guildWar"));
			Assert.Equal("GuildWarHub", root.MenuStack.Top.GetType().Name);

			GenericAlert alert = root.GetControl<GenericAlert>();
			Assert.Equal("guild.got_kicked_desc", alert.CurrentGenericAlert.MessageStrID);
			await Guilds.Tap(world, alert.ButtonConfirm);
			Assert.IsType<SocialHub>(root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// The hub's MOBA button: whether the modes' screen shows the guild war's button.
		static async Task<bool> GuildWarAmongTheModes(World world, RootMeta root)
		{
			await Guilds.Tap(world, Assert.IsType<SocialHub>(root.MenuStack.Top).GetChildByName("btn_moba"));
			return Field<InteractiveObject>(Assert.IsType<MobaModeSelection>(root.MenuStack.Top), "btn_guildWar").Visible;
		}

		// A player who creates a guild from the hub's guild tab finds the guild war among the MOBA
		// modes (the hub's MOBA button), and again once she opens the game anew.
		[Fact]
		public async Task AGuildsCreatorFindsTheGuildWarAmongTheModesAlsoOnHerNextStart()
		{
			using var online = new OnlineServer.Server().Start();
			Guilds.ClanDesign();
			try
			{
				var (world, profile) = await UiWorld.Create(online, "eve");
				RootMeta root = await Guilds.Hub(world);
				await Guilds.CreateGuild(world, root, "Titans");
				for (int i = 0; i < 2; i++)
					await Guilds.Tap(world, Field<InteractiveObject>(root.GetControl<global::UserInterface.Controls.FreemiumBar.FreemiumBar>(), "btn_back"));    // the bar's back, through the guild tab's screen to the hub
				Assert.True(await GuildWarAmongTheModes(world, root));
				UiWorld.TakeOff(root);

				(world, profile) = await UiWorld.Create(online, "eve");
				root = await Guilds.Hub(world);
				await UiWorld.Pump(world, () => profile.IsLevelTypeUnlocked(global::Game.LevelType.GuildWar), 400);    // the profile's init opens the game modes
				Assert.True(await GuildWarAmongTheModes(world, root));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
			}
		}

		// The hub's MOBA button, then the modes' guild war button: the guild war's hub.
		static async Task<MenuBase> GuildWarHub(World world, RootMeta root)
		{
			await Guilds.Tap(world, root.MenuStack.Top.GetChildByName("btn_moba"));
			await Guilds.Tap(world, Field<InteractiveObject>(Assert.IsType<MobaModeSelection>(root.MenuStack.Top), "btn_guildWar"));
			Assert.Equal("GuildWarHub", root.MenuStack.Top.GetType().Name);
			return (MenuBase)root.MenuStack.Top;
		}

		// A guild's member, back in the game once she has a guild (the guild war opens to her), takes four champions (the
		// debug menu's), sets her two guild war defences from the guild war hub's defence button and leaves.
		static async Task SetDefences(OnlineServer.Server online, string name, string[] heroes)
		{
			var (world, profile) = await UiWorld.Create(online, name);
			await UiWorld.Pump(world, () => profile.IsLevelTypeUnlocked(global::Game.LevelType.GuildWar), 400, true);
			// The debug menu's champions (the engine's prefabs are not in this build).
			global::Game.ExtensionMethods.GetGameDatabase(world).BaseCharacterTemplate = null;
			profile.IsDeveloper = true;
			foreach (string hero in heroes)
				await profile.DebugAddHeroRequest(System.Threading.CancellationToken.None, hero, 0);
			RootMeta root = await Guilds.Hub(world);
			await Guilds.Tap(world, Field<InteractiveObject>(await GuildWarHub(world, root), "btn_defense"));
			var defense = root.MenuStack.Top;
			Assert.Equal("GuildWarDefense", defense.GetType().Name);
			var champions = Field<ScrollableListBase>(defense, "list_champions");
			Assert.Equal(4, champions.ItemCount);
			for (int i = 0; i < 4; i++)
				if (!champions.SelectedIndexes.Contains(i))    // the game's own first defences are picked already
					await Finger.Tap(world, champions.GetItemByDataIndex(i));
			await Guilds.Tap(world, Field<InteractiveObject>(defense, "btn_setDefense"));
			await UiWorld.Pump(world, () => profile.IsGuildwarUnlockAndHaveDefense() && !root.GetControl<global::UserInterface.Controls.Throbber.Throbber>().KeyStack.ContainsKey("SetGuildwarDefense"), 400);
			Assert.True(profile.IsGuildwarUnlockAndHaveDefense());
			// The screen reads back the defences it saved: all four champions stay picked, nothing left to save.
			Assert.Equal(4, champions.SelectedIndexes.Count);
			Assert.False(Field<InteractiveObject>(defense, "btn_setDefense").MouseEnabled);
			await Socials.Leave(world, profile, root);
		}

		// 'wara' creates a guild and 'warb' joins it; each, on her next start, sets her defences and leaves, and each
		// starts again. Back in the game, wara's guild war hub's auto-attack button lists both as the guild's ready
		// warriors, on the bench (two at least, as the CRM says). A day after the next season's registration closed (the
		// host's clock) its confirm answers that the guild cannot register now; an hour into the following season's
		// registration the guild registers: the screen closes and the hub shows the guild waiting for its war.
		[Fact]
		public async Task TwoMembersWhoSetTheirDefencesAreOnTheBenchAndRegisterInTheWindow()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = new Newtonsoft.Json.Linq.JObject { ["game"] = new Newtonsoft.Json.Linq.JObject { ["GuildwarBenchSizeMin"] = 2 } };
			Guilds.ClanDesign();
			string[] heroes = { "mercenary_fire", "mercenary_water", "mercenary_wind", "mercenary_light" };
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "CanBeUsedInCombat" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(heroes, x => new object[] { x, "mercenary", "Fire", true })));
			// The next season's registration opens after its maintenance.
			var season = global::Game.PlayerProfileComponent.EventSeasons[global::Game.PlayerProfileComponent.EventType.Guildwar];
			var opens = season.First + System.TimeSpan.FromTicks(season.Length.Ticks * ((System.DateTime.UtcNow - season.First).Ticks / season.Length.Ticks + 1)) + season.MaintenanceLength;
			try
			{
				var (world, profile) = await UiWorld.Create(online, "wara");
				RootMeta root = await Guilds.Hub(world);
				await Guilds.CreateGuild(world, root, "Lions");
				await Socials.Leave(world, profile, root);
				(world, profile) = await UiWorld.Create(online, "warb");
				root = await Guilds.Hub(world);
				await Guilds.JoinGuild(world, root, "Lions", "Lions");
				await Socials.Leave(world, profile, root);
				await SetDefences(online, "wara", heroes);
				await SetDefences(online, "warb", heroes);
				(world, profile) = await UiWorld.Create(online, "warb");
				await Socials.Leave(world, profile, await Guilds.Hub(world));

				(world, profile) = await UiWorld.Create(online, "wara");
				world.SetServerTime(opens + global::Game.GuildwarInfo.RegistrationLength + System.TimeSpan.FromDays(1));
				root = await Guilds.Hub(world);
				var hub = await GuildWarHub(world, root);
				await Guilds.Tap(world, Field<InteractiveObject>(hub, "btn_autoAttack"));
				var selection = root.MenuStack.Top;
				Assert.Equal("GuildWarWarriorsSelection", selection.GetType().Name);
				var members = Field<ScrollableListBase>(selection, "list_members");
				Assert.Equal(2, members.ItemCount);
				Assert.Equal((1f, 1f), (members.GetItemByDataIndex(0).Alpha, members.GetItemByDataIndex(1).Alpha));
				await Guilds.Tap(world, Field<InteractiveObject>(selection, "btn_confirm"));
				GenericAlert alert = root.GetControl<GenericAlert>();
				await UiWorld.Pump(world, () => alert.CurrentGenericAlert != null, 400);
				Assert.Equal("guildwar.error_cannotregisteratthismoment", alert.CurrentGenericAlert?.MessageStrID);
				await Guilds.Tap(world, alert.ButtonConfirm);

				world.SetServerTime(opens + season.Length + System.TimeSpan.FromHours(1));
				await Guilds.Tap(world, Field<InteractiveObject>(selection, "btn_confirm"));
				await UiWorld.Pump(world, () => root.MenuStack.Top != selection || alert.CurrentGenericAlert != null, 400);
				Assert.Equal((null, hub), (alert.CurrentGenericAlert?.MessageStrID, root.MenuStack.Top));
				var state = Field<TextBase>(hub, "tf_state");
				await UiWorld.Pump(world, () => state.Text == "guildwar.status_message_auto_declare_war", 400);
				Assert.Equal("guildwar.status_message_auto_declare_war", state.Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
				new Database("Design/Champions.xlsx");
			}
		}

		// A guild's leader, back in the game once the guild war is open to her, goes from her
		// guild's home tab to the guild war's hub and its guild button: the guild war screen lists
		// the guild's member (who has no avatar on the clan service). Back on the guild war's hub,
		// its guardians button opens the guardians: the first row's unlock spends the design's price
		// and unlocks the row's skills, and a skill held shows the design's skill with its skill-ups,
		// those above its level dimmed; the close button pops it.
		[Fact]
		public async Task TheGuildWarScreenListsTheGuildsMembersAndTheGuardiansShowTheirSkills()
		{
			using var online = new OnlineServer.Server().Start();
			Guilds.ClanDesign();
			var skills = new Database("Design/Skills_Data.xlsx");
			skills.AddTable("Skills", new[] { "SkillID", "LocId", "DescriptionLocId", "SkillUpTable" }, new[] { new object[] { "guardian_shield", "skills.guardian_shield", "skills.guardian_shield_desc", "GuardianShieldUps" } });
			skills.AddTable("GuardianShieldUps", new[] { "SkillUpLevel", "StringID", "BonusValue_flat" }, new[] { new object[] { 1, "skills.bonus_shield", 10f }, new object[] { 2, "skills.bonus_shield", 20f } });
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "guildwarguardian_neutral", "guildwarguardian", "Neutral" } });
			var war = new Database("Design/pvp_guild_war.xlsx");
			war.AddTable("GuardianSkills", new[] { "HudPosition", "Skill0" }, new[] { new object[] { "Skill1", "guardian_shield" } });
			war.AddTable("GuardianUpgradeCurrency", new[] { "CurrencyId" }, new[] { new object[] { "Soft" } });
			war.AddTable("GuardianUpgradeCost", new[] { "Level", "Row0" }, new[] { new object[] { 0, 100 }, new object[] { 1, 200 } });
			try
			{
				var (world, profile) = await UiWorld.Create(online, "warlord");
				RootMeta root = await Guilds.Hub(world);
				await Guilds.CreateGuild(world, root, "Lions");
				UiWorld.TakeOff(root);

				(world, profile) = await UiWorld.Create(online, "warlord");
				root = await Guilds.Hub(world);
				await UiWorld.Pump(world, () => profile.IsLevelTypeUnlocked(global::Game.LevelType.GuildWar), 400);    // the profile's init opens the game modes
				await Guilds.HubTab(world, root, 4);
				var guild = root.MenuStack.Top;
				Assert.True(Guilds.IsGuildInfo(guild));
				await Guilds.Tap(world, Field<GuildInfoTabMain>(guild, "mc_mainTab").GuildwarButton);
				var hub = root.MenuStack.Top;
				Assert.Equal("GuildWarHub", hub.GetType().Name);
				await Guilds.Tap(world, Field<InteractiveObject>(hub, "btn_guild"));
				var screen = root.MenuStack.Top;
				Assert.Equal("GuildWar", screen.GetType().Name);
				var members = Field<global::UserInterface.Components.ScrollableListBase>(screen, "list_contributions");
				Assert.Equal(1, members.ItemCount);
				Assert.Equal("", ((global::UserInterface.Menus.GuildWar.Controls.ContributionListItem)members.GetItemByDataIndex(0)).PlayerPortrait);

				await Guilds.Tap(world, Field<InteractiveObject>(root.GetControl<global::UserInterface.Controls.FreemiumBar.FreemiumBar>(), "btn_back"));
				Assert.Same(hub, root.MenuStack.Top);
				profile.AddCurrency("Soft", 150, global::Game.Tracking.IncomeSource.TRACKING_TODO);
				int soft = profile.GetCurrencyAmount("Soft");
				await Guilds.Tap(world, Field<InteractiveObject>(hub, "btn_guardian"));
				var guardians = root.MenuStack.Top;
				Assert.Equal("GuildwarGuardians", guardians.GetType().Name);
				var row = (DisplayObjectContainer)Field<ListBase>(guardians, "List_guardians").GetItemByDataIndex(0);
				InteractiveObject Skill() => (InteractiveObject)row.GetChildByName("btn_skill0");
				Assert.False(Skill().CanTouchable());
				await Guilds.Tap(world, row.GetChildByName("btn_upgrade"));
				await UiWorld.Pump(world, () => Skill().CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
				Assert.Equal(soft - 100, profile.GetCurrencyAmount("Soft"));
				using (world.Context.Scope())
					Skill().DispatchTouchHold(new TouchEventArgs(TouchEventArgs.TouchType.Hold, true, true));
				var shown = root.MenuStack.Top;
				Assert.Equal("GuardianSkillDetailsPopup", shown.GetType().Name);
				Assert.Equal("skills.guardian_shield", Field<TextBase>(shown, "tf_skillName").StringID);
				var ups = Field<ListBase>(shown, "list_skillUp");
				Assert.Equal(2, ups.ItemCount);
				Assert.Equal((1f, 0.5f), (ups.GetItemByDataIndex(0).Alpha, ups.GetItemByDataIndex(1).Alpha));
				await Guilds.Tap(world, Field<InteractiveObject>(shown, "btn_close"));
				Assert.Same(guardians, root.MenuStack.Top);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
				new Database("Design/Skills_Data.xlsx");
				new Database("Design/Champions.xlsx");
				new Database("Design/pvp_guild_war.xlsx");
			}
		}
	}
}
