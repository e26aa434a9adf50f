using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Guild;
using Xunit;

namespace Tests.UserInterface.Guild
{
	public class GuildScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A guild without a name is refused with an alert before anything is sent to the clan, and a blank
		// name is not searched for.
		[Fact]
		public async Task AGuildWithoutANameIsNeitherCreatedNorSearched()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(CreateGuild));
			var screen = Assert.IsType<CreateGuild>(root.MenuStack.Top);

			Tap(Field<InteractiveObject>(screen, "btn_create"));
			Assert.Equal("guild.create_guild_empty_name", root.GetControl<GenericAlert>().CurrentGenericAlert.MessageStrID);
			Assert.Same(screen, root.MenuStack.Top);

			// The search of the guilds to join is offered only for a name that is not blank.
			root.MenuStack.Push(typeof(JoinGuild));
			var join = Assert.IsType<JoinGuild>(root.MenuStack.Top);
			var search = Field<InteractiveObject>(join, "btn_search");
			Field<TextBase>(join, "tf_input").Text = "  ";
			Assert.False(search.MouseEnabled);
			Field<TextBase>(join, "tf_input").Text = "Wolves";
			Assert.True(search.MouseEnabled);
			root.Stage.RemoveChild(root);
		}

		// The guild advert shows the hints and the reward of the design's 'AdsGuild' row beside its
		// champion, and its join button opens the guilds to join.
		[Fact]
		public async Task TheGuildAdvertShowsTheDesignsRewardAndOpensTheGuildsToJoin()
		{
			using var online = new OnlineServer.Server().Start();
			var design = Database.GetDatabase("Design/SocialHUB.xlsx") ?? new Database("Design/SocialHUB.xlsx");
			design.AddTable("AdsGuild", new[] { "Description[0]", "Description[1]", "Reward", "Amount" }, new[] { new object[] { "guild.ad_hint_reward", "guild.ad_hint_chat", "Hard", 50 } });
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "cowboy_fire_awk", "cowboy", "Fire" } });
			try
			{
				var (world, _) = await UiWorld.Create(online);
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				root.MenuStack.Push(typeof(GuildAdsPopUp));
				var ad = Assert.IsType<GuildAdsPopUp>(root.MenuStack.Top);
				Assert.Equal(2, Field<ScrollableListBase>(ad, "list_hints").ItemCount);
				Assert.Equal("50", Field<global::UserInterface.Controls.Rewards.RewardPortrait>(ad, "mc_rewardPortrait").AmountTextField.Text);
				Assert.Equal("champions.name_cowboy_fire", Field<global::UserInterface.Controls.Rewards.RewardPortrait>(ad, "mc_championPortrait").AmountTextField.StringID);

				Tap(Field<InteractiveObject>(ad, "btn_joinGuild"));
				Assert.IsType<JoinGuild>(root.MenuStack.Top);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				design.AddTable("AdsGuild", new[] { "Id" }, new object[0][]);
				new Database("Design/Champions.xlsx");
			}
		}
	}
}
