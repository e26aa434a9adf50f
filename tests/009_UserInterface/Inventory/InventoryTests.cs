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
		// The first child of that name, depth first.
		static T Find<T>(DisplayObject parent, string name) where T : DisplayObject
		{
			if (!(parent is DisplayObjectContainer container))
				return null;
			foreach (DisplayObject child in container.Children)
			{
				if (child.Name == name && child is T found)
					return found;
				T inner = Find<T>(child, name);
				if (inner != null)
					return inner;
			}
			return null;
		}

		static void Tap(DisplayObject button) => ((InteractiveObject)button).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		[Fact]
		public async Task TheCollectionBookOpensOnItsParamsTabAndItsTabButtonShowsTheGamesChampions()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			int champions = world.GetGameDatabase().Heroes.Count(x => !x.DebugHero);

			root.MenuStack.Push(typeof(CollectionBook), new CollectionBookParam { CollectionBookTab = CollectionBookTab.Outfits });
			await UiWorld.Pump(world, () => root.MenuStack.Top is CollectionBook);
			var book = (CollectionBook)root.MenuStack.Top;
			Assert.Equal(CollectionBookTab.Outfits, book.CurrentTab);

			// The tab column's champions button (named as the side stats button, hence the holder).
			Tap(Find<DisplayObject>(Find<DisplayObject>(book, "mc_tabButtonHolder"), "btn_stats"));
			var tab = Find<DisplayObject>(book, "mc_championsTab");
			Assert.Equal(CollectionBookTab.Champions, book.CurrentTab);
			Assert.True(tab.Visible);
			Assert.Equal(champions, Find<ScrollableListBase>(tab, "list_champions").ItemCount);
			Assert.Equal(champions == 0, Find<TextBase>(tab, "tf_emptyList").Visible);
			Assert.EndsWith("/" + champions, Find<TextBase>(tab, "tf_championsCount").Text);
		}

		[Fact]
		public async Task TheChampionInventoryOfAPlayerWithoutChampionsClosesItselfAndSaysSo()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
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
