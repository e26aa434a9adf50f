using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Gacha.Controls;
using Xunit;

namespace Tests.UserInterface.Gacha
{
	public class GachaTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// The mysterious pool's pop-up lists the summon's champions week by week: the current week
		// first (its countdown hidden when no event of the summon runs), then the next; its close
		// button takes it off.
		[Fact]
		public async Task TheWeeklyChampionsPopUpShowsARowPerWeekAndClosesOnItsButton()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			var vo = new GachaVO { Id = "mysterious" };
			ChampionVO Hero(string id) => new ChampionVO(new HeroData { HeroID = id }, null, root);
			vo.WeeklyChampions.Add(new List<ChampionVO> { Hero("a"), Hero("b") });
			vo.WeeklyChampions.Add(new List<ChampionVO> { Hero("c") });

			root.MenuStack.Push(typeof(WeeklyChampionsPopUp), new WeeklyChampionsPopUpParam { GachaVO = vo });
			var popUp = Assert.IsType<WeeklyChampionsPopUp>(root.MenuStack.Top);
			Assert.Same(root.LayerPopUps, popUp.Parent);
			var list = Field<ScrollableListBase>(popUp, "list_weeklyChampions");
			Assert.Equal(2, list.ItemCount);
			var current = list.GetItemByDataIndex(0);
			Assert.Equal("menu.summon_popup_mysterious_pool_current_week", Field<TextBase>(current, "tf_title").StringID);
			Assert.False(Field<TimerText>(current, "tf_endTime").Visible);
			Assert.Equal(2, Field<ScrollableListBase>(current, "list_champions").ItemCount);
			Assert.Equal("menu.summon_popup_mysterious_pool_next_week", Field<TextBase>(list.GetItemByDataIndex(1), "tf_title").StringID);

			Field<InteractiveObject>(popUp, "btn_close").DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Null(root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		static MainMenuRoomComponent Room(World world, string name) => world.Root.GetChildByName("Rooms").GetChildByName(name).GetComponent<MainMenuRoomComponent>();

		// The summon's result, pushed with the champion drawn, plays in the summons' room, made
		// current; while its animation runs the back key is refused and the screen stays.
		[Fact]
		public async Task TheSummonsResultPlaysInTheSummonsRoomAndRefusesBackDuringItsAnimation()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);
			var gacha = Room(world, "Gacha");

			root.MenuStack.Push(typeof(global::UserInterface.Menus.Gacha.GachaResult), new HeroReward { Id = "hero", Star = 3 });
			var result = Assert.IsType<global::UserInterface.Menus.Gacha.GachaResult>(root.MenuStack.Top);
			Assert.Same(gacha, root.GetBridge<AnimationBridge>().Room);
			Assert.True(gacha.Active);
			Assert.Equal("Menus/video/gacha/gacha_tier4.ivf", Field<Video>(result, "mc_video").File);
			result.OnBackKeyPress();
			Assert.Same(result, root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// The summons screen's fusion toggle opens the fusion panel in the fusion room, whose camera
		// takes the view, listing the design's recipes that are enabled; a second press closes it.
		[Fact]
		public async Task TheFusionToggleOpensTheFusionInItsRoomAndClosesIt()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/FusionSummon.xlsx").AddTable("FusionCombinations", new[] { "FusionId", "HeroId", "Enabled" }, new[] { new object[] { "fusion_b", "hero_b", false } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var root = await UiWorld.Root<RootMeta>(world);
				var fusionRoom = Room(world, "FusionRoom");
				root.MenuStack.Push(typeof(global::UserInterface.Menus.Gacha.Gacha), null);
				var screen = root.MenuStack.Top;
				var toggle = Field<InteractiveObject>(screen, "btn_fusionToggle");

				toggle.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				var fusion = Field<GachaFusion>(screen, "mc_fusion");
				Assert.Same(screen, fusion.Parent);
				Assert.Same(fusionRoom, root.GetBridge<AnimationBridge>().Room);
				Assert.True(fusionRoom.GameObject.GetChildByName("CameraHolder").GetComponent<CameraComponent>().Main);
				Assert.True(fusionRoom.SpawnPositions[8].Enabled);
				Assert.Equal(0, Field<ScrollableListBase>(fusion, "list_champions").ItemCount);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled); // a press freezes the buttons a moment
				toggle.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Null(fusion.Parent);
				Assert.True(Field<Sprite>(screen, "mc_gachaHolder").Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/FusionSummon.xlsx");
			}
		}
	}
}
