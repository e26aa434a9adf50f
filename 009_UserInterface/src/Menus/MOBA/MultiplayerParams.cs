using Game;

namespace UserInterface.Menus.MOBA
{
	public class MultiplayerParams
	{
		/// <summary>
		/// GameMode.None stands in for "no mode picked"; code reading MultiplayerGameMode must
		/// check for it before using the mode.
		/// </summary>
		public MultiplayerParams() : this(GameMode.None, Difficulty.Normal, LobbyType.Default)
		{
		}

		public MultiplayerParams(GameMode mode, Difficulty difficulty = Difficulty.Normal, LobbyType lobbyType = LobbyType.Default)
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
