using System.Threading;
using System.Threading.Tasks;
using Game;
using Tests.UserInterface;
using Xunit;

namespace Tests.Game
{
	public class ProfileSaveTests
	{
		// A save that reaches the storage is told as done (ProfileSaved, on which the messaging
		// confirms the messages whose gifts it holds); one that the storage never gets (its server
		// gone) is not.
		[Fact]
		public async Task ASaveTheStorageDoesNotGetIsNotToldAsDone()
		{
			using var online = new OnlineServer.Server().Start();
			var (_, profile) = await UiWorld.Create(online, "saver");
			int saved = 0;
			profile.ProfileSaved += (sender, e) => saved++;
			profile.PlayerName = "first";
			await profile.ForceSaveProfile(CancellationToken.None);
			Assert.Equal(1, saved);

			online.Dispose();    // the storage gone
			profile.PlayerName = "second";
			await profile.ForceSaveProfile(CancellationToken.None);
			Assert.Equal(1, saved);
		}
	}
}
