using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using Xunit;
using ChatMenu = global::UserInterface.Menus.Chat.Chat;

namespace Tests.UserInterface.HUD
{
	public class HudTests
	{
		static TouchEventArgs Touch() => new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

		// The hub, pushed through the meta root on the menus' level (with its room), opens on the
		// menus' layer with the focus and shows the chat button as the profile unlocks it; the
		// button opens the chat screen over it.
		[Fact]
		public async Task TheHubOpensAndItsChatButtonOpensTheChat()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				root.MenuStack.Push(typeof(SocialHub));

				var hub = Assert.IsType<SocialHub>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(typeof(SocialHub)), hub.Parent);
				Assert.Same(hub, root.GetFocusedMenu());
				var chatButton = (InteractiveObject)hub.GetChildByName("btn_chat");
				Assert.Equal(profile.IsChatUnlocked(), chatButton.Visible);
				chatButton.DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The in-game root shows the HUD the game pushes (no param) on the menus' layer, with the
		// time the game's HUD component tells; the minimized chat's icon there opens the chat on
		// the root's pop-up stack, over the HUD.
		[Fact]
		public async Task TheInGameHudOpensTheChatOnThePopUpStack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = await UiWorld.Root<RootAction>(world);
			try
			{
				root.MenuStack.Push(typeof(global::UserInterface.Menus.HUD.HUD), null);

				var hud = Assert.IsType<global::UserInterface.Menus.HUD.HUD>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(hud.GetType()), hud.Parent);
				world.GetGlobalComponent<HudComponent>().ShowTimer(90);
				var timer = (TimerText)((DisplayObjectContainer)hud.GetChildByName("mc_interfaceHolder")).GetChildByName("tf_timer");
				Assert.Equal("1m 30s", timer.Textfield.Text);
				root.GetControl<MinimizedChat>().ChatIconAsset.DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.PopUpStack.Top);
				Assert.Same(hud, root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// A MOBA match's level (its gameplay in the MOBA mode, its multiplayer component): the
		// MOBA HUD opens on the menus' layer, shows the match's start countdown as the multiplayer
		// component counts it (the players' wait is over), and the talent the player taps in the
		// offer the game asks for is the game's choice.
		[Fact]
		public async Task TheMobaHudShowsTheMatchsCountdownAndHandsTheTappedTalentToTheGame()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.GetGlobalComponent<GameplayComponent>().GameMode = GameMode.MOBA;
			var multiplayer = world.LevelComponents.AddComponent<MultiplayerComponent>();
			RootAction root = await UiWorld.Root<RootAction>(world);
			try
			{
				root.MenuStack.Push(typeof(MobaHUD), null);

				var hud = Assert.IsType<MobaHUD>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(typeof(MobaHUD)), hud.Parent);
				Assert.NotNull(hud.GetChildByName("tf_warning"));
				multiplayer.BroadcastCountdownUpdate(3);
				var countdown = (TextBase)((DisplayObjectContainer)hud.GetChildByName("mc_countdownHolder")).GetChildByName("tf_countdown");
				Assert.Equal("3", countdown.Text);
				Assert.Null(hud.GetChildByName("tf_warning"));

				MOBATalent[] talents = { new MOBATalent { TalentName = "left" }, new MOBATalent { TalentName = "right" } };
				Task<MOBATalent> choice = world.GetGlobalComponent<HudComponent>().ChooseMOBATalent(talents, System.Threading.CancellationToken.None);
				var offer = (MobaHUDTalentSelection)hud.GetChildByName("mc_talentSelection");
				Assert.Equal(2, offer.TalentItems.ItemCount);
				((InteractiveObject)offer.TalentItems.GetItemByDataIndex(1)).DispatchTouchEnd(Touch());
				Assert.Same(talents[1], await choice);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}
	}
}
