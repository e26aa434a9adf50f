using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class WorldManagersTests
	{
		/// <summary>
		/// A world's managers are the game's own kinds, as its scene names them: the chat's send
		/// casts the world's social manager to the game's, the lobby reads the game's matchmaking,
		/// and a player's CRM object holds the game's CRM component.
		/// </summary>
		[Fact]
		public void AWorldsManagersAreTheGamesOwn()
		{
			var world = new World();
			((GameSocialManager)world.Social).SendMessage<GameGlobalChatComponent>("hello", null);
			Assert.NotNull(world.GameMatchmaking());
			Assert.Contains(typeof(GameCrmComponent), world.CRM.UserComponentTypes);
		}
	}
}
