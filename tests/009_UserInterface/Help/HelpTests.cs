using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Help;
using Xunit;

namespace Tests.UserInterface
{
	public class HelpTests
	{
		// The help opens on the group and page its parameter names, counts its pages, and its arrows
		// turn them, the one past an end disabled (a tap on it does nothing); a page the group lacks leaves it on the first.
		[Fact]
		public async Task TheHelpOpensOnTheAskedPageAndItsArrowsTurnThem()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);

			var help = (Help)root.MenuStack.Push(typeof(Help), new HelpParams(HelpGroups.PowerUp, 3));
			Assert.Same(help, root.MenuStack.Top);
			var content = (DisplayObjectContainer)help.GetChildByName("mc_content");
			var page = (TextBase)content.GetChildByName("tf_page");
			var next = (InteractiveObject)content.GetChildByName("btn_next");
			var prev = (InteractiveObject)content.GetChildByName("btn_prev");
			Assert.Equal("4/4", page.Text);
			Assert.False(next.MouseEnabled);
			next.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));    // disabled: it takes no touch
			Assert.Equal("4/4", page.Text);

			prev.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Equal("3/4", page.Text);
			Assert.True(next.MouseEnabled);

			root.MenuStack.Pop();
			help = (Help)root.MenuStack.Push(typeof(Help), new HelpParams(HelpGroups.Evolution, 7));
			content = (DisplayObjectContainer)help.GetChildByName("mc_content");
			Assert.Equal("1/4", ((TextBase)content.GetChildByName("tf_page")).Text);
			Assert.False(((InteractiveObject)content.GetChildByName("btn_prev")).MouseEnabled);
		}

		// The hints pop-up, pushed as the guild's upgrade hint pushes it, lists its topic's hints
		// from the question marks' sheet under the topic's title and closes on its button; a topic
		// the sheet lacks pops it at once.
		[Fact]
		public async Task TheHintsListTheirTopicsHintsAndATopicWithoutHintsClosesThem()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/QuestionMarks.xlsx").AddTable("QuestionMarkStrings", new[] { "ID", "TitleID", "DescID" }, new[] { new object[] { "guild_upgrade", "hint.guild_title", "hint.guild_1,hint.guild_2" } });
			try
			{
				var (world, _) = await UiWorld.Create(online);
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				var hints = typeof(HintParams).Assembly.GetType("UserInterface.Menus.Help.Hints");
				T Field<T>(object screen, string name) => (T)hints.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

				root.MenuStack.Push(hints, new HintParams("guild_upgrade"));
				var popUp = root.MenuStack.Top;
				Assert.IsType(hints, popUp);
				Assert.Same(root.LayerPopUps, popUp.Parent);
				Assert.Equal("hint.guild_title", Field<TextBase>(popUp, "tf_title").StringID);
				Assert.Equal(2, Field<ScrollableListBase>(popUp, "list_hints").ItemCount);
				Field<InteractiveObject>(popUp, "btn_close").DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Null(root.MenuStack.GetMenuByType(hints));

				root.MenuStack.Push(hints, new HintParams("fusion"));
				Assert.Null(root.MenuStack.GetMenuByType(hints));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/QuestionMarks.xlsx");
			}
		}
	}
}
