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
		// turn them, the one past an end disabled; a page the group lacks leaves it on the first.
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

			prev.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Equal("3/4", page.Text);
			Assert.True(next.MouseEnabled);

			root.MenuStack.Pop();
			help = (Help)root.MenuStack.Push(typeof(Help), new HelpParams(HelpGroups.Evolution, 7));
			content = (DisplayObjectContainer)help.GetChildByName("mc_content");
			Assert.Equal("1/4", ((TextBase)content.GetChildByName("tf_page")).Text);
			Assert.False(((InteractiveObject)content.GetChildByName("btn_prev")).MouseEnabled);
		}
	}
}
