using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory;
using Xunit;

namespace Tests.UserInterface.Inventory
{
	public class InventoryTests
	{
		// The game's tables read their data (the champions' baked skill list) from the game's data folder.
		sealed class GameData : IDisposable
		{
			readonly string _directory = Directory.GetCurrentDirectory();
			public GameData() => Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "data", "002_Game"));
			public void Dispose() => Directory.SetCurrentDirectory(_directory);
		}

		[Fact]
		public async Task TheChampionInventoryOfAPlayerWithoutChampionsClosesItselfAndSaysSo()
		{
			using var data = new GameData();
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.SceneComponents.AddGameObject("UI").AddComponent<HudGamepadComponent>();
			var root = await UiWorld.Root<RootMeta>(world);
			Assert.Empty(profile.Heroes);
			var below = root.MenuStack.Top;

			root.MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Stats) { PlayVo = false });
			await UiWorld.Pump(world, () => !(root.MenuStack.Top is ChampionInventory));
			Assert.Same(below, root.MenuStack.Top);
			Assert.Contains("inventory is empty", root.GetControl<GenericAlert>().TextFieldMessage.Text);
		}
	}
}
