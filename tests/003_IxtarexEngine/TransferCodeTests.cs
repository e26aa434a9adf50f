using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Engine
{
	/// <summary>
	/// The settings' handover: a code made on one device takes another device to the account it
	/// names (its sessions there, also once it signs in again), which tells the screens; an
	/// unknown code is refused and changes nothing.
	/// </summary>
	public class TransferCodeTests
	{
		[Fact]
		public async Task ACodeMadeOnOneDeviceMovesAnotherToItsAccountAndAnUnknownOneIsRefused()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[] { "-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client" });
			CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;
			AuthenticationComponent first = new World().Authentication, second = new World().Authentication;
			await first.OpenAnonymousSession(ct);
			await second.OpenAnonymousSession(ct);
			Credential own = second.FedId;
			TransferCode code = await first.Session.GetTransferCode(ct);
			int told = 0;
			second.TransferCodeAction += (sender, e) => told++;

			Assert.False(await second.LinkAnonymousSession("nope", ct, ""));
			Assert.Equal((0, own), (told, second.FedId));
			Assert.True(await second.LinkAnonymousSession(code.Code, ct, ""));
			Assert.Equal((1, first.FedId), (told, second.FedId));

			AuthenticationComponent again = new World().Authentication;
			again.AnonymousCredential = second.AnonymousCredential;
			again.AnonymousPassword = second.AnonymousPassword;
			await again.OpenAnonymousSession(ct);
			Assert.Equal(first.FedId, again.FedId);
		}
	}
}
