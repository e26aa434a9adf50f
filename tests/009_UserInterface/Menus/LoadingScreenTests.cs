using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Components;
using UserInterface.Loading;
using UserInterface.Menus.Loading.Controls;
using Xunit;

namespace Tests.UserInterface.Menus
{
	public class LoadingScreenTests
	{
		// The loading root the engine puts on the stage shows the first loading screen on the game's
		// first load (no profile needed), which marks the first load done, so the next load shows
		// the plain loading screen, on the menus' layer, with a design hint in the view of its kind.
		[Fact]
		public async Task TheFirstLoadShowsTheFirstLoadingScreenAndTheNextOneThePlainOne()
		{
			using var online = new OnlineServer.Server().Start();
			var design = Database.GetDatabase("Design/LoadingHints.xlsx") ?? new Database("Design/LoadingHints.xlsx");
			design.AddTable("LoadingHints", new[] { "Id", "Type", "TitleStrId", "Texts[0]" }, new[] { new object[] { "tip_1", "Tips", "hints.title_1", "hints.text_1" } });
			try
			{
				World world = Tests.Game.GameWorld.Create(online);
				world.TemporaryCache.RemoveData("UI_IsFirstLoading"); // the app's cache, kept across the tests' loads
				RootLoading first = await UiWorld.Root<RootLoading>(world);
				Assert.IsType<FirstLoading>(first.MenuStack.Top);
				Assert.True(FirstLoading.IsLoading);
				world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(first);

				RootLoading next = await UiWorld.Root<RootLoading>(world);
				Assert.IsType<LoadingScreen>(next.MenuStack.Top);
				Assert.Same(next.MenuStack.GetLayer(typeof(LoadingScreen)), next.MenuStack.Top.Parent);
				var hint = Assert.IsType<LoadingHint>(next.MenuStack.Top.GetChildByName("mc_loadingHint"));
				var item = ((ListBase)hint.GetType().GetField("list_hints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hint)).GetItemByDataIndex(0);
				Assert.Equal("hints.text_1", Assert.IsType<LoadingHintItem>(item).TextStrId);
				UiWorld.TakeOff(next);
			}
			finally
			{
				design.AddTable("LoadingHints", new[] { "Id" }, new object[0][]);
			}
		}
	}
}
