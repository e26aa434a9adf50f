using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class MenuRoomTests
	{
		[Fact]
		public void TheRoomMadeCurrentPutsTheOtherRoomsAwayAndTakesTheMainCamera()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			MainMenuRoomComponent inventory = world.Root.AddGameObject("Inventory").AddComponent<MainMenuRoomComponent>();
			CameraComponent camera = inventory.GameObject.AddComponent<CameraComponent>();
			MainMenuRoomComponent gacha = world.Root.AddGameObject("Gacha").AddComponent<MainMenuRoomComponent>();
			world.Update();

			gacha.SetAsCurrent();
			Assert.False(inventory.Active);
			camera.Main = false;

			inventory.SetAsCurrent();
			Assert.True(inventory.Active);
			Assert.False(gacha.Active);
			Assert.True(camera.Main);
		}
	}
}
