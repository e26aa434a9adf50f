/*
 * Drives several players' ClanComponents against a local online server. Every player gets its own
 * session and game object in a shared world, and is ready only after its first reload reports no
 * clan. The tests create, join, leave, invite, accept and edit clans, and check each side's view
 * of the clan.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	/// <summary>
	/// Players' clan components against the online servers' stand-in on a loopback port.
	/// </summary>
	public class ClanTests : IDisposable
	{
		private readonly OnlineServer.Server server = new OnlineServer.Server().Start();
		private readonly CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;
		/// <summary>
		/// One world is shared by all players of a test. Dispose destroys it before it stops the
		/// server.
		/// </summary>
		private readonly World world = new World();

		public void Dispose()
		{
			world.Destroy();
			server.Dispose();
		}

		private async Task<ClanComponent> Player(string name)
		{
			var fed = new Federation("test-client", server.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			var session = await fed.OpenSession(new Credential(CredentialType.anonymous, name), "secret", "device-" + name, null, null, ct);
			var clan = new ClanComponent { Session = session };
			var loaded = new TaskCompletionSource<Clan>();
			// The handler is attached before the component joins the world, so the first reload is
			// not missed. TrySetResult ignores any later reloads.
			clan.ClanReloaded += (sender, c) => loaded.TrySetResult(c);
			world.Root.AddGameObject(name).AddComponent(clan);
			world.Update();
			// A fresh player has no clan, so its first reload carries null.
			Assert.Null(await loaded.Task.WaitAsync(ct));
			return clan;
		}

		[Fact]
		public async Task AClanIsCreatedJoinedAndLeftThroughThePlayersClanComponents()
		{
			ClanComponent alice = await Player("alice"), bob = await Player("bob"), carol = await Player("carol");
			Clan reloaded = null;
			// From here on, reloaded holds the clan from bob's latest reload.
			bob.ClanReloaded += (sender, c) => reloaded = c;

			Assert.Equal(ClanOperationResult.Success, await alice.CreateClan(ct, "Wolves", "Clan", "Night hunters", 10, ClanMembership.Open, null, null));
			Assert.Equal("owner", alice.Clan.Me.Role);
			// A player who already owns a clan cannot create another one.
			Assert.Equal(ClanOperationResult.Error, await alice.CreateClan(ct, "Wolves 2", "Clan", null, 10, ClanMembership.Open, null, null));
			Assert.Equal(ClanOperationResult.Success, await bob.JoinClan(ct, alice.Clan.Id));
			// Joining raises a reload that carries the same Clan object the component exposes.
			Assert.Same(bob.Clan, reloaded);
			Assert.Equal(2, bob.Clan.Members.Count);

			Assert.Equal(ClanOperationResult.Success, await bob.LeaveClan(ct));
			Assert.False(bob.HasClan);
			// Leaving raises one more reload, this time with null.
			Assert.Null(reloaded);

			Assert.Equal(ClanOperationResult.Success, await carol.CreateClan(ct, "Owls", "Clan", null, 10, ClanMembership.OwnerApproved, null, null));
			// An OwnerApproved clan rejects a direct join.
			Assert.Equal(ClanOperationResult.Error, await bob.JoinClan(ct, carol.Clan.Id));
			Assert.False(bob.HasClan);
		}

		[Fact]
		public async Task AnInvitedPlayerJoinsByAcceptingAndReadsTheLeadersEdit()
		{
			ClanComponent alice = await Player("alice"), bob = await Player("bob");
			// An invite fails while the inviter has no clan.
			Assert.Equal(ClanOperationResult.Error, await alice.InviteMember(ct, (string)bob.Session.FedId));
			Assert.Equal(ClanOperationResult.Success, await alice.CreateClan(ct, "Owls", "Clan", null, 10, ClanMembership.OwnerApproved, null, null));
			// Sets the description and the custom properties; bob's copy reads both back after he
			// joins.
			Assert.Equal(ClanOperationResult.Success, await alice.UpdateClan(ct, null, "Night watch", -1, null, null, int.MinValue, int.MinValue, null, new CustomProperties { { "alias", "OWL" } }));

			Assert.Equal(ClanOperationResult.Success, await alice.InviteMember(ct, (string)bob.Session.FedId));
			// Bob's pending group invitations are read with a page size of 100 from offset 0, and
			// there must be exactly one.
			var invitation = Assert.Single(await bob.Session.GetService<SocialService>().GetPendingRequests(RequestObjectType.GroupInvitation, 100, 0, ct));
			Assert.Equal(ClanOperationResult.Success, (await bob.AcceptPendingInvitationRequest(ct, invitation.Id)).Result);
			Assert.Equal(alice.Clan.Id, bob.Clan.Id);
			Assert.Equal(2, bob.Clan.Members.Count);
			Assert.Equal("Night watch", bob.Clan.Description);
			Assert.Equal("OWL", bob.Clan.CustomProperties.Get("alias", ""));
		}
	}
}
