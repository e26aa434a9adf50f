/*
 * Saves a lent champion into one player's champion-lending profile section, then reads it from
 * another player's session by federation id. The read in the other direction finds no template.
 * Each test instance starts its own local online server and disposes of it afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	/// <summary>
	/// A player's lent champion, stored in its profile's lending section, read by a friend as the
	/// profile's inspection reads it, against the online servers' stand-in.
	/// </summary>
	public class ChampionLendingTests : IDisposable
	{
		private readonly OnlineServer.Server server = new OnlineServer.Server().Start();
		/// <summary>
		/// A single 30-second token bounds every session and storage call in the test.
		/// </summary>
		private readonly CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;

		public void Dispose()
		{
			server.Dispose();
		}

		private Task<Session> Open(string name)
		{
			// Every player gets its own Federation aimed at the local server's environment
			// switcher URL and opens an anonymous session under its own name.
			var fed = new Federation("test-client", server.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			return fed.OpenSession(new Credential(CredentialType.anonymous, name), "secret", "device-" + name, null, null, ct);
		}

		[Fact]
		public async Task AFriendReadsTheLentChampionAndNothingWhenNoneIsLent()
		{
			// The GameApplication is built only for what its constructor does with these
			// arguments; the instance is not kept.
			new GameApplication(new[] { "-gameProfileSelector", "_dhc" });
			Session alice = await Open("alice"), bob = await Open("bob");

			var lending = new ChampionLending();
			lending.Champion.Hero = new HeroDef { HeroID = "hero_knight", Level = 12 };
			lending.Champion.GearList.Add(new GearInstance { GearDefID = "sword", SlotIndex = 2, Level = 4 });
			// The section wraps alice's own profile. It is filled from the lending's JSON and then
			// saved, so bob can read it afterwards.
			var section = new ChampionLendingSection(alice.GetService<StorageService>().GetProfile());
			section.SetProfileString(lending.toJson());
			await section.Save(ct);

			var lent = (await bob.GetService<StorageService>().GetProfile(alice.FedId).GetProfileSection<ChampionLendingSection>(ChampionLendingSection.ProfileKey, ct)).GetChampionLending();
			Assert.Equal("hero_knight", lent.Hero.HeroID);
			Assert.Equal(12, lent.Hero.Level);
			Assert.Equal("sword", Assert.Single(lent.GearList).GearDefID);

			// Bob never saved a lending, so alice's read of his section yields no template.
			var none = await alice.GetService<StorageService>().GetProfile(bob.FedId).GetProfileSection<ChampionLendingSection>(ChampionLendingSection.ProfileKey, ct);
			Assert.Null(none.GetTemplate());
		}
	}
}
