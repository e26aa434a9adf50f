using System;
using System.Linq;
using System.Threading.Tasks;
using Game;
using Game.Tracking;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Tests.UserInterface;
using UserInterface;
using UserInterface.Menus.MOBA;
using Xunit;

namespace Tests.Game
{
	public class TrackingTests
	{
		// A client world with its scene's tracking, as the program's main loop makes it, and the
		// menus' root up; the client side's profile start reaches the tracking (one world stands for
		// both sides here: the server side told it at the login).
		static async Task<(World, PlayerProfileComponent, RootMeta)> Client(OnlineServer.Server online)
		{
			var (world, profile) = await UiWorld.Create(online);
			// The screen and menu are the app's (static), as they are at its start.
			(GameTrackingComponent.CurrentScreen, GameTrackingComponent.CurrentMenu, GameTrackingComponent.CurrentTab) = (Screen.Void, "menu_main", -1);
			Assert.IsType<GameTrackingComponent>(world.Tracking);
			world.Update();
			world.RaiseEvent(ProfileComponent.ProfileLoaded, new ProfileComponent.ProfileEventArgs(profile));
			await world.LoadLevelFromFile("Scenes/socialhub/socialhub_online.level");
			return (world, profile, await UiWorld.Root<RootMeta>(world));
		}

		// The program's start: the device's world is a client's, and its scene's tracking, there from
		// the start, is the game's.
		[Fact]
		public void TheProgramsStartMakesTheGamesTrackingOnTheClientsWorld()
		{
			System.IO.TextReader stdin = Console.In;
			Console.SetIn(new System.IO.StringReader(""));
			try
			{
				Android.App.Device.Main(new string[0]);
			}
			finally
			{
				Console.SetIn(stdin);
			}
			Assert.False(GameApplication.Instance.World.IsServer);
			Assert.IsType<GameTrackingComponent>(GameApplication.Instance.World.Global.GetComponent<TrackingComponent>());
		}

		// A redeemed code the profile tells reaches the tracking service as the redeem event, with
		// the code and its result; a menu taking the focus is the screen an in-app purchase is
		// then reported on.
		[Fact]
		public async Task AProfileEventAndAMenuFocusReachTheTracking()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile, root) = await Client(online);
			int before = TrackingManager.TrackedEvents.Count;

			IrisRedeemRequestResponse answer = null;
			profile.UseRedeemCoupon("NOSUCHCODE", r => answer = r);
			await UiWorld.Pump(world, () => answer != null);
			var redeem = TrackingManager.TrackedEvents.Skip(before).Single(e => e.Key == (uint)TrackingEvents.IRIS_REDEEM_CODE_REWARD).Value;
			var payload = Assert.IsType<IrisRedeemCodePayload<string, int, RedeemResult, int>>(redeem);
			Assert.Equal("NOSUCHCODE", payload.code_redeemed);
			Assert.Equal(RedeemResult.AlreadyRedeemed, payload.redeem_result);

			root.MenuStack.Push(typeof(MobaMatchmaking), new MobaMatchmakingParams { IsReadyBtnPressed = false });
			Assert.Equal(Screen.MOBA_MATCHMAKING, GameTrackingComponent.CurrentScreen);
			UiWorld.TakeOff(root);
		}

		// The store's purchase, as the engine's store tracking asks the game for its parameters: the
		// answer carries the screen it was bought on and the gems after it; the analytics get the
		// transaction with the store's receipt fields (Android: Google's certificate and signature)
		// and the payment country; a purchase whose country the code cannot read sends no transaction.
		[Fact]
		public async Task AnInAppPurchaseIsATransactionWithTheStoresFields()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile, root) = await Client(online);
			root.MenuStack.Push(typeof(MobaMatchmaking), new MobaMatchmakingParams { IsReadyBtnPressed = false });
			var analytics = world.GetGlobalComponent<GameDeltaDNA>();
			string Buy(string country)
			{
				// the engine's store tracking, with the store's receipt: the game's tracking (started) was handed the function it asks
				TrackingManager.TrackIapPurchase(false, "{\"item\":\"Hard\",\"quantity\":50,\"content_currency_code\":\"EUR\",\"price\":4.99,\"content_id\":\"gems_50\","
					+ "\"store_certificate\":\"CERT\",\"store_signature\":\"SIG\",\"country_code\":\"" + country + "\"}");
				return TrackingManager.TrackedIapGameParameters.Last();
			}
			int gems = profile.GetCurrencyAmount("Hard");

			Assert.Equal("{\"purchase_location\": " + (int)Screen.MOBA_MATCHMAKING + ",\"hard_currency_balance\": " + (gems + 50)
				+ ",\"hard_currency_earned\": 50,\"progress_index\": " + profile.GetPlayerLevel() + "}", Buy("fr_FR@store"));
			var transaction = Assert.IsType<Transaction>(Assert.Single(analytics.RecordedEvents));
			Assert.Equal("gems_50", transaction.Parameters["productID"]);
			Assert.Equal("MOBA_MATCHMAKING", transaction.Parameters["purchase_location"]);
			Assert.Equal("CERT", transaction.Parameters["transactionReceipt"]);
			Assert.Equal("SIG", transaction.Parameters["transactionReceiptSignature"]);
			Assert.Equal("GOOGLE", transaction.Parameters["transactionServer"]);
			Assert.Equal("FR", transaction.Parameters["paymentCountry"]);
			Assert.Equal(499L, ((Product)transaction.Parameters["productsSpent"]).RealCurrency["realCurrencyAmount"]);

			Assert.StartsWith("{\"purchase_location\"", Buy("FR"));
			Assert.Single(analytics.RecordedEvents);
			UiWorld.TakeOff(root);
		}

		// The analytics' start, as the SDK starts them once the player is in (her profile and CRM
		// there): they wait for the device's push token, then start with it, for her.
		[Fact]
		public async Task TheAnalyticsStartOnceTheDevicesPushTokenIsThere()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var analytics = world.GetGlobalComponent<GameDeltaDNA>();
			analytics.Init();
			await UiWorld.Pump(world, () => analytics.HasStarted, 5);
			Assert.False(analytics.HasStarted);
			NativeNotificationSystem.Instance.OnDeviceTokenReceived("device-token");
			await UiWorld.Pump(world, () => analytics.HasStarted);
			Assert.Equal((true, "device-token", (string)profile.FedId), (analytics.HasStarted, analytics.AndroidRegistrationID, analytics.UserID));
		}
	}
}
