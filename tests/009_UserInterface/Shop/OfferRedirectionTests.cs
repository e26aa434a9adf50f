/*
 * Checks that offer redirections from dailies, challenges and the hub's live-ops cards open the
 * right shop pop-up on a cascade of offers. Design tables are added to the achievements database
 * and a CRM configuration is set on the test server before the world is built. Touch waits until a
 * button is touchable and the shared tap guard is down, then sends a touch end. Child and Offers
 * walk named children down to a pop-up's offer list.
 */
using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json.Linq;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Challenge.Controls;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Menus.Shop.Controls;
using Xunit;

namespace Tests.UserInterface
{
	public class OfferRedirectionTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		static async Task Touch(World world, InteractiveObject button)
		{
			// 400 is Pump's limit; a button that is not yet touchable, or a guard left by the
			// previous tap, would otherwise drop the touch.
			await UiWorld.Pump(world, () => button.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
			button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		/// <summary>
		/// Casting through object lets the named child be read as any control type, not only types
		/// related to DisplayObject.
		/// </summary>
		static T Child<T>(DisplayObject parent, string name) => (T)(object)((DisplayObjectContainer)parent).GetChildByName(name);

		static ScrollableListBase Offers(DisplayObject popUp) => Child<ScrollableListBase>(Child<DisplayObject>(popUp, "mc_content"), "list_shop");

		// A daily and a challenge whose design redirection names an offer (the redirection's type,
		// then the CRM cascade), reached from the hub (the roadmap's journal, its dailies tab; the
		// missions button): their go buttons open the offer's pop-up on that cascade's offers, an
		// arrow on each but the last. In the cascade, an offer after the current one is locked and
		// nothing is spent; the current one confirmed is bought.
		[Fact]
		public async Task ADailysAndAChallengesGoButtonsOpenTheOfferTheyName()
		{
			using var online = new OnlineServer.Server().Start();
			var design = new Database("Design/Achievements.xlsx");
			// The daily's redirection names a multiple offer on cascade c1, and the challenge's
			// redirection names a cascading offer on the same cascade.
			design.AddTable("Dailies", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "MenuRedirection" },
				new[] { new object[] { "daily_offer", "quest.daily_offer", 1u, "#Matchers&friend", "MultipleOffer:c1" } });
			design.AddTable("Challenges", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "MenuRedirection", "Rewards" },
				new[] { new object[] { "challenge_offer", "challenge.offer", 1u, "#Matchers&friend", "CascadeOffer:c1", "#ChallengeRewards" } });
			design.AddTable("ChallengeRewards", new[] { "Id", "Amount" }, new[] { new object[] { "Soft", 50 } });
			design.AddTable("Matchers", new[] { "__id__", "__type__", "String" }, new[] { new object[] { "friend", "GenericAchievement", "ADD_FRIEND" } });
			// the cascade's offers, in the CRM configuration the server publishes (the player's CRM reads it as the profile loads)
			online.Configs["crm"] = JObject.Parse("{\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"c_b\",\"Name\":\"second\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"1\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":10}]}]},"
				+ "{\"EntryId\":\"c_a\",\"Name\":\"first\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"0\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]}]}}");
			// The finally runs even when an assertion fails.
			try
			{
				var (world, profile) = await UiWorld.Create(online, "offers");
				profile.AddCurrency("Hard", 100, global::Game.Tracking.IncomeSource.TRACKING_TODO);
				// Reads the balance after the top-up, since the test profile may already hold
				// Hard; the purchase checks compare with this value.
				int hard = profile.GetCurrencyAmount("Hard");
				var (root, shown) = await Tests.UserInterface.Journal.JournalTests.Journal(world, JournalTab.Dailies);
				var hub = root.MenuStack.GetMenuByType(typeof(SocialHub));
				var dailies = Assert.IsType<DailyQuests>(shown);
				var daily = (QuestItem)Field<ScrollableListBase>(dailies, "list_quests").GetItemByDataIndex(0);
				await Touch(world, Field<InteractiveObject>(daily, "btn_go"));
				var multiple = Assert.IsType<ShopMultipleOfferPopUp>(root.MenuStack.Top);
				Assert.Equal(2, Offers(multiple).ItemCount);
				await Touch(world, Child<InteractiveObject>(Child<DisplayObject>(multiple, "mc_content"), "btn_close"));
				// Closing the pop-up and then pressing the freemium bar's back button must bring
				// the stack back to the hub.
				await Touch(world, Child<InteractiveObject>(root.GetControl<FreemiumBar>(), "btn_back"));
				Assert.Same(hub, root.MenuStack.Top);

				await Touch(world, Child<InteractiveObject>(hub, "btn_mission"));
				var challenges = Assert.IsType<global::UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top);
				var challenge = (ChallengeItem)Field<ScrollableListBase>(challenges, "list_challenges").GetItemByDataIndex(0);
				await Touch(world, challenge.ButtonStart);
				var cascade = Assert.IsType<ShopCascadingOfferPopUp>(root.MenuStack.Top);
				ShopCascadingItemView Card(int i) => (ShopCascadingItemView)Offers(cascade).GetItemByDataIndex(i);
				// The config lists c_b first, but the cards follow cascade_index, so c_a (index 0)
				// comes first and c_b (index 1) second.
				Assert.Equal(("c_a", "c_b"), (Card(0).ItemVO.ID, Card(1).ItemVO.ID));
				Assert.Equal((true, false), (Card(0).GetChildByName("mc_arrow").Visible, Card(1).GetChildByName("mc_arrow").Visible));
				var throbber = root.GetControl<Throbber>();
				// Buy taps a card's purchase button, confirms in the pop-up layer's confirm
				// dialog, then pumps until the throbber drops its ShopPurchase key, so the
				// purchase has finished before the balance is read.
				async Task Buy(int i)
				{
					await Touch(world, Card(i).AssetPurchaseButton);
					await Touch(world, Child<InteractiveObject>(root.LayerPopUps.GetChildByName("mc_confirmPopup"), "btn_confirm"));
					await UiWorld.Pump(world, () => !throbber.KeyStack.ContainsKey("ShopPurchase"));
				}
				// Card 1 (c_b, 10 Hard) comes after the current offer, so it is locked and the
				// balance stays at hard.
				await Buy(1);
				Assert.Equal(hard, profile.GetCurrencyAmount("Hard"));
				// Card 0 (c_a) is the current offer; confirming it spends its 50 Hard.
				await Buy(0);
				Assert.Equal(hard - 50, profile.GetCurrencyAmount("Hard"));
				UiWorld.TakeOff(root);
			}
			finally
			{
				// Constructs the achievements design database anew from the same file, as the test
				// did before adding its tables.
				new Database("Design/Achievements.xlsx");
			}
		}

		// The hub's live-ops cards (shown beside its news) that lead to an offer's pop-up (the CRM's pop-up columns name the
		// cascade after the target) open it on that cascade's offers.
		[Fact]
		public async Task TheHubsOfferCardsOpenTheirPopUpsOnTheCascadeTheyName()
		{
			using var online = new OnlineServer.Server().Start();
			// Popup column 0 holds two cards whose redirections name the cascade-offer and
			// multiple-offer menus on c1; the store items form the same two-offer cascade as in
			// the test above.
			online.Configs["crm"] = JObject.Parse("{\"game\":{\"NewsFeed\":[{\"Id\":\"news\"}],\"PopupColumns\":{\"0\":[{\"Id\":\"cascade\",\"Redirection\":\"goto:menu_cascade_offer:c1\"},"
				+ "{\"Id\":\"multiple\",\"Redirection\":\"goto:menu_multiple_offer:c1\"}]}},\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"c_b\",\"Name\":\"second\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"1\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":10}]}]},"
				+ "{\"EntryId\":\"c_a\",\"Name\":\"first\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"0\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]}]}}");
			var (world, _) = await UiWorld.Create(online, "cards");
			var root = await UiWorld.Root<RootMeta>(world);
			var hub = root.MenuStack.Top;
			// Column 0's cards fill list_liveOpsFeed_0; the news feed entry is not among them.
			var cards = Field<ScrollableListBase>(hub, "list_liveOpsFeed_0");
			Assert.Equal(2, cards.ItemCount);
			foreach (var (card, popUp) in new[] { (0, typeof(ShopCascadingOfferPopUp)), (1, typeof(ShopMultipleOfferPopUp)) })
			{
				var item = (InteractiveObject)cards.GetItemByDataIndex(card);
				await UiWorld.Pump(world, () => item.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
				// Cards answer a tap rather than a touch end, so Touch is not used here, and the
				// tap is sent inside the world's context scope.
				using (world.Context.Scope())
					item.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));
				Assert.IsType(popUp, root.MenuStack.Top);
				// Each pop-up lists both offers of c1, and its close returns to the hub for the
				// next card.
				Assert.Equal(2, Offers(root.MenuStack.Top).ItemCount);
				await Touch(world, Child<InteractiveObject>(Child<DisplayObject>(root.MenuStack.Top, "mc_content"), "btn_close"));
				Assert.Same(hub, root.MenuStack.Top);
			}
			UiWorld.TakeOff(root);
		}
	}
}
