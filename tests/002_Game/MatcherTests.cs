/*
 * Runs the matcher's searches against a local online server. Three anonymous sessions each store a
 * profile card under the same profile field. The second session then searches and must get only
 * the other two players' ids. A paged search must return a card that parses back to the stored
 * level. Each test instance starts its own server and disposes it afterward, and a 30-second token
 * bounds every call.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	/// <summary>
	/// The arena and social hub searches: the storage's matcher finds the other players' stored
	/// profile cards, against the online servers' stand-in.
	/// </summary>
	public class MatcherTests : IDisposable
	{
		private readonly OnlineServer.Server server = new OnlineServer.Server().Start();
		private readonly CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;

		public void Dispose()
		{
			server.Dispose();
		}

		private Task<Session> Open(string name)
		{
			// Each session uses its own anonymous credential and device name, so the three
			// sessions act as distinct players.
			var fed = new Federation("test-client", server.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			return fed.OpenSession(new Credential(CredentialType.anonymous, name), "secret", "device-" + name, null, null, ct);
		}

		[Fact]
		public async Task ASearchFindsTheOtherPlayersCardsAndPassesOverTheIgnoredOnes()
		{
			Session alice = await Open("alice"), bob = await Open("bob"), carol = await Open("carol");
			foreach (var session in new[] { alice, bob, carol })
			{
				// The card is JSON holding the session's federation id and a level of 7, and the
				// doubled braces in the interpolated string produce literal braces.
				string stored = $"{{\"FedId\":\"{session.FedId}\",\"Level\":7}}";
				await session.GetService<StorageService>().SetProfileField("_dhc.matchers", stored, "storage", Credential.Me, ct);
			}
			var matcher = new MatcherComponent();
			var config = new MatcherComponent.MatcherConfig { Limit = 5, Selector = "_dhc.matchers" };

			var ids = await matcher.GetMatchesForMacher(ct, bob, config);
			Assert.Equal(new[] { (string)alice.FedId, (string)carol.FedId }.OrderBy(x => x), ids.OrderBy(x => x));

			// With the extra argument 1, the result holds a single page with a single card, and
			// that card's id must be one of those the first search found.
			var pages = await matcher.GetMatchesForMatcherWithLimit(ct, bob, config, 1);
			var card = new MatcherComponent.MatcherPlayerProfileItem(Assert.Single(Assert.Single(pages)));
			Assert.Equal(7, card.Level);
			Assert.Contains(card.FedId, ids);
		}
	}
}
