/*
 * Runs one customer-care ticket through create, reply, close and rate by using the player
 * profile's request method against a local online server. It then parses the stored customer-care
 * data to check the ticket's fields and messages. A reply to an unknown ticket id fails.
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
			// The world is marked as server before the profile component is added and given its
			// session.
			world.IsServer = true;
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, "care"), "secret", "device", null, null, CancellationToken.None);
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			profile.Session = session;
			var ok = UserInterfaceRequestResponse.RequestStatus.Success;

			// The create call passes id 0. Every later call addresses ticket 1, which the created
			// ticket therefore receives.
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Create, 0, "billing", "Lost gems", "first", 0)).Status);
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Reply, 1, null, null, "second", 0)).Status);
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Close, 1, null, null, null, 0)).Status);
			Assert.Equal(ok, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Rate, 1, null, null, null, 4)).Status);
			// No ticket 7 exists, so the reply fails.
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, (await profile.CustomerCareTicketRequest(CancellationToken.None, CustomerCareAction.Reply, 7, null, null, "lost", 0)).Status);

			// The stored data is a JSON object with one property per ticket. Single() also asserts
			// that only one ticket was stored.
			var ticket = JObject.Parse(await profile.GetCustomerCareData()).Properties().Single().Value.ToObject<CustomerCareTicket>();
			// After the close the status reads 1, and the rating keeps the 4 sent with the rate
			// action.
			Assert.Equal(("billing", "Lost gems", 1, 4), (ticket.Type, ticket.Title, ticket.Status, ticket.Rated));
			Assert.Equal(new[] { "first", "second" }, ticket.MessageList.Select(x => x.MessageContent));
		}
	}
}
