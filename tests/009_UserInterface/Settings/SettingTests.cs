using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.NotificationManager;
using UserInterface.Controls.Throbber;
using Newtonsoft.Json.Linq;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Menus.Settings;
using UserInterface.Menus.Social;
using Xunit;

namespace Tests.UserInterface
{
	public class SettingTests
	{
		static T Find<T>(DisplayObjectContainer parent, string name) where T : DisplayObject
		{
			for (int i = 0; i < parent.NumChildren; i++)
			{
				DisplayObject child = parent.GetChildAt(i);
				if (child.Name == name && child is T found)
					return found;
				if (child is DisplayObjectContainer container && Find<T>(container, name) is T deeper)
					return deeper;
			}
			return null;
		}

		// A touch, once the buttons' freeze after the last one is over (as a player's next touch).
		static async Task Touch(World world, DisplayObjectContainer parent, string name)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			using (world.Context.Scope())
				Find<InteractiveObject>(parent, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		// The player's customer care answered a ticket (its server writes the ticket, unread, in the
		// player's field), and the game's server, reading the player's tickets, tells the player
		// (the notification is the server's: a client's reading tells nothing). On the hub, as the
		// scene pushes it, the notification shows, and a tap on it opens the answer over the settings.
		static async Task<(World world, RootMeta root)> OpenTheCustomerCaresAnswer(OnlineServer.Server online, string name = "ui")
		{
			// The design's row of that notification.
			new Database("Design/Notification.xlsx").AddTable("Notification", new[] { "NotificationName", "Priority", "TextID" },
				new[] { new object[] { "CustomerCareMessagesReceived", 1, "notification.customer_care" } });
			var (world, profile) = await UiWorld.Create(online, name);
			var ticket = new CustomerCareTicket { TicketID = 1, TicketMask = "answered", Title = "Lost gems", Type = "billing" };
			ticket.MessageList.Add(new CustomerCareMessage { MessageContent = "They are back." });
			await profile.Session.GetService<StorageService>().SetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, new JObject { [ticket.TicketMask] = JObject.FromObject(ticket) }.ToString(),
				"storage storage_restricted", Credential.Me, null, default(StorageApi.Operation), CancellationToken.None);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			// The hub reads the tickets as it shows.
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var notification = root.GetControl<NotificationManager>();
			await UiWorld.Pump(world, () => notification.CurrentNotification != null, 400);
			// (on the world's frames, as the engine's main loop gives a touch: the answer's screen reads the tickets there)
			using (world.Context.Scope())
				notification.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			// The answer's screen reads the tickets again as it opens: the player waits for its list.
			await UiWorld.Pump(world, () => root.MenuStack.Top is CustomerCare care && care.ListCustomerCareIssue != null
				&& !root.GetControl<Throbber>().KeyStack.ContainsKey("RefreshTicketList"), 400);
			return (world, root);
		}

		// A tap on the hub's notification of a customer care answer opens the answer over the
		// settings; back from it, the player is in the settings.
		[Fact]
		public async Task TheHubsNotificationOfACustomerCareAnswerOpensItOverTheSettings()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root) = await OpenTheCustomerCaresAnswer(online);
			new Database("Design/Notification.xlsx");
			Assert.IsType<CustomerCare>(root.MenuStack.Top);
			await Touch(world, root.GetControl<FreemiumBar>(), "btn_back");
			Assert.IsType<Setting>(root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// The customer care's FAQ tab: its first category, labelled as the events, lists the events'
		// question, and its fourth, labelled as the general one, lists the general questions.
		[Fact]
		public async Task TheCustomerCaresFaqCategoriesListTheQuestionsOfTheirLabels()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root) = await OpenTheCustomerCaresAnswer(online);
			new Database("Design/Notification.xlsx");
			var care = (CustomerCare)root.MenuStack.Top;
			var categories = Find<ScrollableListBase>(care, "list_faqCategories");
			var questions = Find<ScrollableListBase>(care, "list_faqQuestions");
			await Finger.Tap(world, Find<ScrollableListBase>(care, "list_tabs").GetItemByDataIndex(0));

			await Finger.Tap(world, categories.GetItemByDataIndex(0));
			Assert.Equal("menu.shop_tab_event", Find<TextBase>(care, "tf_faqContentTitle").StringID);
			Assert.Equal(1, questions.ItemCount);
			Assert.Equal("customercare.EventQuestion0", ((CustomerCareFAQItem)questions.GetItemByDataIndex(0)).TitleStrId);

			await Touch(world, care, "btn_back");
			await Finger.Tap(world, categories.GetItemByDataIndex(3));
			Assert.Equal("china.settings_cc_faqs_general", Find<TextBase>(care, "tf_faqContentTitle").StringID);
			Assert.Equal(2, questions.ItemCount);
			Assert.Equal("customercare.GeneralQuestion0", ((CustomerCareFAQItem)questions.GetItemByDataIndex(0)).TitleStrId);
			UiWorld.TakeOff(root);
		}

		// In the settings (reached from the customer care's answer), the toggles write the game's
		// preferences; the redeem tab opens the code's pop-up, which sends no empty code; the about
		// tab's credits open and the bar's back closes them.
		[Fact]
		public async Task ASettingsToggleChangesTheGamesPreferenceAnEmptyCodeIsNotSentAndTheCreditsOpen()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root) = await OpenTheCustomerCaresAnswer(online);
			new Database("Design/Notification.xlsx");
			await Touch(world, root.GetControl<FreemiumBar>(), "btn_back");
			var setting = (Setting)root.MenuStack.Top;
			var preferences = world.GetGlobalComponent<GamePreferencesComponent>();
			bool skip = preferences.AutoSkipTransitions;
			var tabs = Find<ScrollableListBase>(setting, "list_tabs");

			await Touch(world, setting, "btn_autoSkip");
			Assert.Equal(!skip, preferences.AutoSkipTransitions);

			await Finger.Tap(world, tabs.GetItemByDataIndex(1));
			await Touch(world, setting, "btn_redeem");
			var redeem = Assert.IsType<RedeemCodePopUp>(root.MenuStack.Top);
			await Touch(world, redeem, "btn_search");
			Assert.False(root.GetControl<Throbber>().KeyStack.ContainsKey("IrisRedeem"));
			Assert.Same(redeem, root.MenuStack.Top);

			root.MenuStack.Pop();
			await Finger.Tap(world, tabs.GetItemByDataIndex(3));
			await Touch(world, setting, "btn_credits");
			Assert.IsType<Credits>(root.MenuStack.Top);
			await Touch(world, root.GetControl<FreemiumBar>(), "btn_back");
			Assert.Same(setting, root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// A handover code that one player makes in the settings, typed in another device's settings,
		// takes that device to the player's account.
		[Fact]
		public async Task AHandoverCodeFromOnePlayersSettingsTakesAnotherDeviceToTheirAccount()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root) = await OpenTheCustomerCaresAnswer(online, "first");
			await Touch(world, root.GetControl<FreemiumBar>(), "btn_back");
			await Touch(world, root.MenuStack.Top, "btn_createHandoverCode");
			var made = Assert.IsType<HandoverCodeGenerationPopUp>(root.MenuStack.Top);
			await UiWorld.Pump(world, () => Find<TextBase>(made, "tf_code").Text != "", 400);
			(string code, Credential first) = (Find<TextBase>(made, "tf_code").Text, world.Authentication.FedId);
			UiWorld.TakeOff(root);

			(world, root) = await OpenTheCustomerCaresAnswer(online, "second");
			new Database("Design/Notification.xlsx");
			await Touch(world, root.GetControl<FreemiumBar>(), "btn_back");
			Assert.NotEqual(first, world.Authentication.FedId);
			await Touch(world, root.MenuStack.Top, "btn_useHandoverCode");
			var entry = Assert.IsType<HandoverCodeRetrievingPopUp>(root.MenuStack.Top);
			Find<TextBase>(entry, "tf_input").PlainText = code;
			await Touch(world, entry, "btn_confirm");
			await UiWorld.Pump(world, () => root.MenuStack.Top != entry, 400);
			Assert.IsType<Setting>(root.MenuStack.Top);
			Assert.Equal(first, world.Authentication.FedId);
			UiWorld.TakeOff(root);
		}

		// The real-name registration, pushed as the compliance bridge pushes it (on a real-name restriction, which the
		// compliance library's stand-in, knowing no country's rules, never answers), shows the design's
		// currencies' icons for its rewards; a name that is not a real one is refused with the error
		// alert and nothing is registered, and a valid form is registered and thanked for.
		[Fact]
		public async Task TheRealInfoRegistrationRefusesAnInvalidNameAndRegistersAValidForm()
		{
			using var online = new OnlineServer.Server().Start();
			var meta = Database.GetDatabase("Design/Meta.xlsx") ?? new Database("Design/Meta.xlsx");
			meta.AddTable("Currencies", new[] { "Id" }, new[] { new object[] { "Hard" }, new object[] { "RareStone" }, new object[] { "LegendaryShard" } });
			try
			{
				var (world, _) = await UiWorld.Create(online);
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				T Field<T>(object screen, string name) => (T)typeof(RealInfoRegistration).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
				var compliancy = world.GetGlobalComponent<CompliancyComponent>();
				GenericAlert alert = root.GetControl<GenericAlert>();

				var screen = (RealInfoRegistration)root.MenuStack.Push(typeof(RealInfoRegistration));
				Assert.Same(screen, root.MenuStack.Top);
				Assert.Same(root.LayerPopUps, screen.Parent);
				Assert.Equal("currencies/Hard.png", Field<CurrencyIcon>(screen, "mc_iconHC").IconPath);
				Field<TextBase>(screen, "tf_input_Name").PlainText = "Li Lei";
				Field<TextBase>(screen, "tf_input_NationalID").PlainText = "11010119900307777X";
				Field<TextBase>(screen, "tf_input_Phone").PlainText = "13800138000";
				await Touch(world, screen, "btn_confirm");
				Assert.Equal("menu.realinfo_popuperror_body", alert.CurrentGenericAlert.MessageStrID);
				Assert.False(compliancy.IsRegistrationDone);

				root.CloseAlertPopup();
				Field<TextBase>(screen, "tf_input_Name").PlainText = "\u674e\u96f7";
				await Touch(world, screen, "btn_confirm");
				Assert.True(compliancy.IsRegistrationDone);
				Assert.Equal("menu.realinfo_popupgift_body", alert.CurrentGenericAlert.MessageStrID);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		}

		// The disclaimer, pushed as the compliance bridge pushes it for a country that keeps the
		// game's own flow (a restriction the compliance library's stand-in never answers), closes on its accept once the library has the consent, and the
		// registration goes on to the age gate.
		[Fact]
		public async Task TheDisclaimersAcceptClosesItAndTheRegistrationGoesOn()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var disclaimer = (Disclaimer)root.MenuStack.Push(typeof(Disclaimer));
			await Touch(world, disclaimer, "btn_confirm");
			await UiWorld.Pump(world, () => root.MenuStack.Top != disclaimer);
			Assert.Null(root.MenuStack.GetMenuByType<Disclaimer>());
			Assert.IsType<AgeGating>(root.MenuStack.Top);
			UiWorld.TakeOff(root);
		}

		// A new player (no age gating done, as the server's handshake tells) is asked their age by
		// the compliance bridge's own flow as the pre-loading root starts: a birthday to come is
		// refused; the age and gender entered are registered in the compliance library, the gate
		// closes and the server keeps them as the player's age gating. The parental consent's wait
		// (pushed as the bridge pushes it on a consent restriction, which the stand-in never answers)
		// shows the pin that the bridge hands it.
		[Fact]
		public async Task ANewPlayerIsAskedTheirAgeABirthdayToComeIsRefusedAndTheAnswerIsKept()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			profile.MyUserDetails = new UserDetails();
			RootPreLoading root = await UiWorld.Root<RootPreLoading>(world);
			var compliancy = world.GetGlobalComponent<CompliancyComponent>();
			await UiWorld.Pump(world, () => root.MenuStack.Top is AgeGating);
			var gate = Assert.IsType<AgeGating>(root.MenuStack.Top);
			await Touch(world, gate, "btn_birthday");
			var entry = Assert.IsType<AgeGatingEnterBirthday>(root.MenuStack.Top);
			Find<TextBase>(entry, "tf_input_day").PlainText = "1";
			Find<TextBase>(entry, "tf_input_month").PlainText = "1";
			Find<TextBase>(entry, "tf_input_year").PlainText = (System.DateTime.Today.Year + 1).ToString();
			await Touch(world, entry, "btn_confirm");
			Assert.Equal("menu.realinfo_popuperror_body", root.GetControl<GenericAlert>().CurrentGenericAlert.MessageStrID);
			Assert.Same(entry, root.MenuStack.Top);

			root.CloseAlertPopup();
			Find<TextBase>(entry, "tf_input_year").PlainText = (System.DateTime.Today.Year - 20).ToString();
			await Touch(world, entry, "btn_confirm");
			Assert.Same(gate, root.MenuStack.Top);
			await Touch(world, gate, "mc_female");
			await Touch(world, gate, "btn_confirm");
			await UiWorld.Pump(world, () => profile.IsAgeGatingDone());
			Assert.True(compliancy.IsRegistrationDone);
			Assert.Null(root.MenuStack.GetMenuByType<AgeGating>());
			Assert.Equal((20, "female"), (profile.MyUserDetails.Age, profile.MyUserDetails.Gender));

			root.MenuStack.Push(typeof(CheckParentalConsent), new ParentalConsentData { phone = "10690000", pin = "4821" });
			Assert.Equal("4821", Find<TextBase>((CheckParentalConsent)root.MenuStack.Top, "tf_pin").PlainText);
			UiWorld.TakeOff(root);
		}
	}
}
