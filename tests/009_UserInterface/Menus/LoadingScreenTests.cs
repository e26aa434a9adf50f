using System.Threading.Tasks;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Loading;
using Xunit;

namespace Tests.UserInterface.Menus
{
	public class LoadingScreenTests
	{
		// The loading root the engine puts on the stage shows the first loading screen on the game's
		// first load (no profile needed), which marks the first load done, so the next load shows
		// the plain loading screen, on the menus' layer.
		[Fact]
		public async Task TheFirstLoadShowsTheFirstLoadingScreenAndTheNextOneThePlainOne()
		{
			using var online = new OnlineServer.Server().Start();
			World world = Tests.Game.GameWorld.Create(online);
			world.TemporaryCache.RemoveData("UI_IsFirstLoading"); // the app's cache, kept across the tests' loads
			RootLoading first = await UiWorld.Root<RootLoading>(world);
			Assert.IsType<FirstLoading>(first.MenuStack.Top);
			Assert.True(FirstLoading.IsLoading);
			world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(first);

			RootLoading next = await UiWorld.Root<RootLoading>(world);
			Assert.IsType<LoadingScreen>(next.MenuStack.Top);
			Assert.Same(next.MenuStack.GetLayer(typeof(LoadingScreen)), next.MenuStack.Top.Parent);
			UiWorld.TakeOff(next);
		}
	}
}
