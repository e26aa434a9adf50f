using Game;

namespace UserInterface.Menus.MOBA
{
	public class MultiplayerParams
	{
		/// <summary>
		/// GameMode.GM_MAX stands in for "no mode picked"; code reading MultiplayerGameMode must
		/// check for it before using the mode.
		/// </summary>
		public MultiplayerParams() : this(GameMode.GM_MAX, Difficulty.Normal, LobbyType.ANY)
		{
		}

		public MultiplayerParams(GameMode mode, Difficulty difficulty = Difficulty.Normal, LobbyType lobbyType = LobbyType.ANY)
		{
			MultiplayerGameMode = mode;
			MultiplayerDifficulty = difficulty;
			MultiplayerLobbyType = lobbyType;
		}
		public GameMode MultiplayerGameMode { get; set; }
		public Difficulty MultiplayerDifficulty { get; set; }
		public LobbyType MultiplayerLobbyType { get; set; }
	}
}
