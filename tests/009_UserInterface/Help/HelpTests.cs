using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Menus.Help;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface
{
	public class HelpTests
	{
		// The upgrade hint of the guild's stats tab (a guild made from the hub's guild tab) opens the
		// hints pop-up, which lists the guild upgrade's hints from the question marks' sheet under the
		// topic's title and closes on its button, back to the guild.
		[Fact]
		public async Task TheGuildsUpgradeHintListsItsTopicsHintsAndCloses()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/QuestionMarks.xlsx").AddTable("QuestionMarkStrings", new[] { "ID", "TitleID", "DescID" }, new[] { new object[] { "guild_upgrade", "hint.guild_title", "hint.guild_1,hint.guild_2" } });
			ClanDesign();
			try
			{
				var (world, _) = await UiWorld.Create(online);
				RootMeta root = await Hub(world);
				var guild = await CreateGuild(world, root, "Wolves");
				var hints = typeof(HintParams).Assembly.GetType("UserInterface.Menus.Help.Hints");
				T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
				await Finger.Tap(world, Field<ScrollableListBase>(guild, "list_tabs").GetItemByDataIndex(2));
				await Tap(world, Field<GuildInfoTabStats>(guild, "mc_statsTab").UpgradeHintButton);

				var popUp = root.MenuStack.Top;
				Assert.IsType(hints, popUp);
				Assert.Same(root.LayerPopUps, popUp.Parent);
				Assert.Equal("hint.guild_title", Field<TextBase>(popUp, "tf_title").StringID);
				Assert.Equal(2, Field<ScrollableListBase>(popUp, "list_hints").ItemCount);
				await Tap(world, Field<InteractiveObject>(popUp, "btn_close"));
				Assert.Same(guild, root.MenuStack.Top);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/QuestionMarks.xlsx");
				new Database("Design/Clan.xlsx");
			}
		}
	}
}
