/*
 * Exercises customer care tickets on a server-side world backed by an online server started per
 * test, with each player's session opened anonymously through a Federation. The first test sends
 * create, reply, close and rate requests through the profile and then parses the stored customer
 * care field. The second loads two players' profiles by pumping the world, writes an answered
 * ticket straight into the storage, has the customer care component read the tickets, and counts
 * the queued notifications.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Game
{
	public class CustomerCareTests
	{
		// A ticket the player opens is stored with its first message, takes the replies, is closed
		// and rated, and reads back so from the customer care's field; a ticket not there fails.
		[Fact]
		public async Task ATicketIsOpenedAnsweredClosedAndRatedInTheStorage()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			world.IsServer = true;
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, "care"), "secret", "device", null, null, CancellationToken.None);
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			profile.Session = session;
			// Shorthand for the status that every request except the last one is expected to
			// return.
			var ok = UserInterfaceRequestResponse.RequestStatus.Success;

			// Create passes ticket id 0 and the ticket's type and title; the calls that follow
			// address the new ticket as id 1.
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Create, 0, "billing", "Lost gems", "first", 0)).Status);
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Reply, 1, null, null, "second", 0)).Status);
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Close, 1, null, null, null, 0)).Status);
			// Rate carries its score in the last argument; the 4 given here is read back below as
			// Rated.
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Rate, 1, null, null, null, 4)).Status);
			// No ticket with id 7 exists, so the reply fails and adds no message.
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Reply, 7, null, null, "lost", 0)).Status);

			// The field is a JSON object with one property per ticket; Single fails unless exactly
			// one ticket was stored, so the failed reply made none.
			var ticket = JObject.Parse(await profile.GetCustomerCareData()).Properties().Single().Value.ToObject<CustomerCareTicket>();
			Assert.Equal(("billing", "Lost gems", 1, 4), (ticket.Type, ticket.Title, ticket.Status, ticket.Rated));
			Assert.Equal(new[] { "first", "second" }, ticket.MessageList.Select(x => x.MessageContent));
		}

		// With two players' profiles loaded on the game's server, the server reading the tickets of
		// the one whose ticket was answered (its server writes it, unread) notifies her once.
		[Fact]
		public async Task AnAnsweredTicketIsNotifiedOnceWithTwoPlayersOnTheServer()
		{
			using var online = new OnlineServer.Server().Start();
			// The Notification table is registered with its header and no rows before the world is
			// made, so the notification component finds a table.
			new Database("Design/Notification.xlsx").AddTable("Notification", new[] { "NotificationName" }, new object[0][]);
			World world = GameWorld.Create(online);
			world.IsServer = true;
			var notifications = world.GetGlobalComponent<GameNotificationComponent>();
			// Reading these two members is only for the messaging and the game's server to exist
			// before the profiles load.
			_ = (world.Messaging, world.GetGlobalComponent<GameServerComponent>());
			foreach (string name in new[] { "first", "second" })
			{
				var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
					.OpenSession(new Credential(CredentialType.anonymous, name), "secret", "device", null, null, CancellationToken.None);
				Task<GameObject> loading;
				using (world.Context.Scope())
					loading = world.Profile.LoadPlayerProfile(session, CancellationToken.None);
				// Loading completes before initialization can, so the wait needs the task's
				// completion and the profile's IsInitialized.
				await Tests.UserInterface.UiWorld.Pump(world, () => loading.IsCompleted && world.GetProfileComponent(session.FedId)?.IsInitialized == true, 2000, true);
			}
			var answered = new CustomerCareTicket { TicketID = 1, TicketMask = "answered", Title = "Lost gems", Type = "billing" };
			// The customer care field holds one property per ticket, keyed by its TicketMask.
			await world.GetProfile().Session.GetService<StorageService>().SetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, new JObject { [answered.TicketMask] = JObject.FromObject(answered) }.ToString(),
				"storage storage_restricted", Credential.Me, null, default(StorageApi.Operation), CancellationToken.None);

			await world.GetGlobalComponent<CustomerCareComponent>().GetCCMessagesTask(CancellationToken.None);

			// Two profiles are loaded, yet the notification queue holds only one entry.
			Assert.Single(notifications.NotificationQueue);
		}
	}
}
