using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class GameClientComponent
	{
		/// <summary>
		/// Starts a multiplayer match from the level (the debug MOBA start): the player goes to
		/// the game server.
		/// </summary>
		public void StartMultiplayer()
		{
			MoreAsync.FireAndForgetTask(StartMultiplayerMatch(CancellationToken));
		}
	}
}
