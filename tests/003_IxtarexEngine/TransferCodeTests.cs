using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Engine
{
	/// <summary>
	/// The settings' handover: a code made on one device links another device's session, which
	/// tells the screens; an unknown code is refused.
	/// </summary>
	public class TransferCodeTests
	{
		[Fact]
		public async Task ACodeMadeOnOneDeviceLinksAnotherAndAnUnknownOneIsRefused()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[] { "-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client" });
			CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;
			AuthenticationComponent first = new World().Authentication, second = new World().Authentication;
			await first.OpenAnonymousSession(ct);
			await second.OpenAnonymousSession(ct);
			TransferCode code = await first.Session.GetTransferCode(ct);
			int told = 0;
			second.TransferCodeAction += (sender, e) => told++;

			Assert.False(await second.LinkAnonymousSession("nope", ct, ""));
			Assert.Equal(0, told);
			Assert.True(await second.LinkAnonymousSession(code.Code, ct, ""));
			Assert.Equal(1, told);
		}
	}
}
