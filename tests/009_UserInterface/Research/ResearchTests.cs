/*
 * Checks the research screen against a hand-made design of three buildings, two player ones and
 * one hero one, and a profile with a single level set. The default tab lists the player buildings
 * with their levels or their locking building, and picking the second type tab switches the same
 * list to the hero building.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Research.Controls;
using Xunit;

namespace Tests.UserInterface.Research
{
	public class ResearchTests
	{
		/// <summary>
		/// Reflection reader for the screen's private controls.
		/// </summary>
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// The research screen opens on the player's buildings, a row each with the player's level
		// (one not built yet names the building that unlocks it); its hero tab shows the heroes' ones.
		[Fact]
		public async Task TheResearchScreenShowsEachTabsBuildingsWithThePlayersLevels()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			// The research design's buildings, each with its levels' costs.
			List<BuildingLevel> Levels(int count, string unlocks = null) => System.Linq.Enumerable.Range(0, count)
				.Select(i => new BuildingLevel { Level = i, Currency = "Soft", Cost = 10 * i, BuildingsToUnlock = unlocks == null ? new List<string>() : new List<string> { unlocks } }).ToList();
			// Replaces the research component's buildings outright. Levels gives level i a Soft
			// cost of 10·i, so Levels(2) costs 0 and 10, and every hall level lists forge among
			// the buildings it unlocks.
			world.GetGlobalComponent<ResearchComponent>().Buildings = new Dictionary<string, Building>
			{
				{ "hall", new PlayerBuilding { Id = "hall", Name = "a", Type = BuildingType.Player, Levels = Levels(5, "forge") } },
				{ "forge", new PlayerBuilding { Id = "forge", Name = "b", Type = BuildingType.Player, Levels = Levels(2) } },
				{ "shrine", new HeroBuilding { Id = "shrine", Name = "c", Type = BuildingType.Hero, Levels = Levels(2) } },
			};
			profile.BuildingLevels["hall"] = 3;

			root.MenuStack.Push(typeof(global::UserInterface.Menus.Research.Research), null);
			var screen = root.MenuStack.Top;
			var buildings = Field<ScrollableListBase>(screen, "list_buildings");
			Assert.Equal(2, buildings.ItemCount);
			Assert.Equal(3, ((ResearchBuildingItem)buildings.GetItemByDataIndex(0)).BuildingVO.CurrentLevel);
			// Forge has no profile level and hall's levels unlock it, so its row names hall as the
			// locking building.
			Assert.Equal("hall", ((ResearchBuildingItem)buildings.GetItemByDataIndex(1)).BuildingVO.LockingBuildingId);

			((InteractiveObject)Field<ListBase>(screen, "list_types").GetItemByDataIndex(1)).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			// The second type tab shows only shrine, the one hero building.
			Assert.Equal(1, buildings.ItemCount);
			UiWorld.TakeOff(root);
		}
	}
}
