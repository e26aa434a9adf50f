using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class UpdatePopupTests
	{
		// When the platform asks for a mandatory update, the client link's connection ends in
		// UpgradeRequired, which the game's client shows as the HUD's error popup that the UI set.
		[Fact]
		public async Task AMandatoryUpdateShowsTheHudsErrorPopup()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			var client = world.GetGlobalComponent<GameClientComponent>();
			var popups = new List<string>();
			world.GetGlobalComponent<HudComponent>().OnShowErrorPopup = (title, message, allowClose, actions, icon, dismiss) => popups.Add(title);
			world.Update();
			online.EveStatus = "MandatoryUpdate";

			var link = new ClientLink { Id = "TS", Owner = client };
			await client.Connect(link, CancellationToken.None);
			Assert.Equal("tech.upgrade_required_title", Assert.Single(popups));
		}
	}
}
