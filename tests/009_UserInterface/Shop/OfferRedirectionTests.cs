using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Challenge.Controls;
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
			await UiWorld.Pump(world, () => button.CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
			button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		static int Offers(DisplayObjectContainer popUp) => ((ScrollableListBase)((DisplayObjectContainer)popUp.GetChildByName("mc_content")).GetChildByName("list_shop")).ItemCount;

		// A daily and a challenge whose design redirection names an offer (the redirection's type,
		// then the CRM cascade): their go buttons open the offer's pop-up on that cascade's offers.
		[Fact]
		public async Task ADailysAndAChallengesGoButtonsOpenTheOfferTheyName()
		{
			using var online = new OnlineServer.Server().Start();
			var design = new Database("Design/Achievements.xlsx");
			design.AddTable("Dailies", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "MenuRedirection" },
				new[] { new object[] { "daily_offer", "quest.daily_offer", 1u, "#Matchers&friend", "MultipleOffer:c1" } });
			design.AddTable("Challenges", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "MenuRedirection" },
				new[] { new object[] { "challenge_offer", "challenge.offer", 1u, "#Matchers&friend", "CascadeOffer:c1" } });
			design.AddTable("Matchers", new[] { "__id__", "__type__", "String" }, new[] { new object[] { "friend", "GenericAchievement", "ADD_FRIEND" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online, "offers");
				var crm = world.CRM.GetUserComponent<CRMComponent>(profile.FedId);
				typeof(CRMComponent).GetProperty("CrmJsonString", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crm, "{\"offline_store\":{\"items\":["
					+ "{\"EntryId\":\"c_a\",\"Name\":\"first\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"0\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":50}]}]},"
					+ "{\"EntryId\":\"c_b\",\"Name\":\"second\",\"Keys\":{\"cascade_id\":\"c1\",\"cascade_index\":\"1\"},\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":10}]}]}]}}");
				var root = await UiWorld.Root<RootMeta>(world);

				var dailies = root.MenuStack.Push(typeof(DailyQuests), null);
				var daily = (QuestItem)Field<ScrollableListBase>(dailies, "list_quests").GetItemByDataIndex(0);
				await Touch(world, Field<InteractiveObject>(daily, "btn_go"));
				var multiple = Assert.IsType<ShopMultipleOfferPopUp>(root.MenuStack.Top);
				Assert.Equal(2, Offers(multiple));
				root.MenuStack.Pop();

				var challenges = root.MenuStack.Push(typeof(global::UserInterface.Menus.Challenge.Challenge), null);
				var challenge = (ChallengeItem)Field<ScrollableListBase>(challenges, "list_challenges").GetItemByDataIndex(0);
				await Touch(world, challenge.ButtonStart);
				var cascade = Assert.IsType<ShopCascadingOfferPopUp>(root.MenuStack.Top);
				Assert.Equal(2, Offers(cascade));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Achievements.xlsx");
			}
		}
	}
}
