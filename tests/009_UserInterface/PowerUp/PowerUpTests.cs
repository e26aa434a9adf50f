using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.PowerUp;
using Xunit;

namespace Tests.UserInterface.PowerUp
{
	public class PowerUpTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		static void Tap(object screen, string name) => Field<InteractiveObject>(screen, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A gear's rerolled sub stats, pending in the profile, previewed as the hub shows them after
		// a restart: kept, they become the gear's and the preview closes; the same preview again
		// (nothing pending any more) is refused with the selection's answer.
		[Fact]
		public async Task TheRerollPreviewKeepsTheRolledSubStatsOnceAndRefusesAStaleOne()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var gear = new GearInstance { Instance = 7 };
			gear.SubStats.Add(new SubStats(GearStatsType.Attack_Flat, 10, true));
			profile.Gear.Add(gear);
			var rolled = new List<SubStats> { new SubStats(GearStatsType.Defense_Flat, 25, true) };
			profile.RerollGearSubStats = new GearSubStats { Instance = 7, SubStats = rolled };
			var root = await UiWorld.Root<RootMeta>(world);

			var param = new GearSubStatsRerollPreviewParam(new GearSubStatsRerollResponse { NewSubStats = profile.RerollGearSubStats.SubStats, GearUID = 7, OldSubStats = gear.SubStats });
			root.MenuStack.Push(typeof(GearSubStatsRerollPreview), param);
			var preview = Assert.IsType<GearSubStatsRerollPreview>(root.MenuStack.Top);
			Assert.Same(root.LayerPopUps, preview.Parent);
			Assert.Equal(1, Field<ScrollableListBase>(preview, "list_newStats").ItemCount);
			Tap(preview, "btn_keepNew");
			await UiWorld.Pump(world, () => !(root.MenuStack.Top is GearSubStatsRerollPreview));
			Assert.Equal(GearStatsType.Defense_Flat, Assert.Single(gear.SubStats).Type);
			Assert.Null(profile.RerollGearSubStats);

			root.MenuStack.Push(typeof(GearSubStatsRerollPreview), param);
			world.LevelComponents.GetComponent<global::Ixtarex.Engine.SWFComponent>().Update(System.TimeSpan.FromSeconds(1));
			Tap(root.MenuStack.Top, "btn_keepNew");
			await UiWorld.Pump(world, () => root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>().CurrentGenericAlert != null);
			Assert.Equal(nameof(RerolledGearSubStatsSelectionStatus.RerollNotDone), root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>().CurrentGenericAlert.MessageStrID);
			UiWorld.TakeOff(root);
		}
	}
}
