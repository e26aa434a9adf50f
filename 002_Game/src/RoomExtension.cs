using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The game's attributes of a lobby room, as the client's search and the game server write
	/// them: the mode, difficulty and lobby type of the match, the co-op preset, the debug level,
	/// whether it can be joined, is over or still valid.
	/// </summary>
	public static class RoomExtension
	{
		public static Game.GameMode GameMode(this Room room)
		{
			return Enum.TryParse(room.GetAttributeOrDefault<string>("_gameMode"), out Game.GameMode mode) ? mode : Game.GameMode.None;
		}

		public static Difficulty GameModeDifficulty(this Room room)
		{
			return Enum.TryParse(room.GetAttributeOrDefault<string>("_difficulty"), out Difficulty difficulty) ? difficulty : Difficulty.Normal;
		}

		public static string GameModeCOOPPreset(this Room room)
		{
			return room.GetAttributeOrDefault<string>("_cooppresetid");
		}

		/// <summary>
		/// The co-op event that the match plays for (none: a plain co-op match).
		/// </summary>
		public static string GameModeCOOPEventId(this Room room)
		{
			return room.GetAttributeOrDefault<string>("_coopeventid");
		}

		public static LobbyType GetLobbyType(this Room room)
		{
			return Enum.TryParse(room.GetAttributeOrDefault<string>("_lobbyType"), out LobbyType type) ? type : LobbyType.Default;
		}

		/// <summary>
		/// The level that a debug search asked for; 0 without a room.
		/// </summary>
		public static int GetDebugLevelIndex(this Room room)
		{
			return room?.GetAttributeOrDefault<int>("_debugLevelIndex") ?? 0;
		}

		/// <summary>
		/// Whether a debug search asked for the remote server's debug flow.
		/// </summary>
		public static bool UseDebugFlow(this Room room)
		{
			return room.GetAttributeOrDefault<bool>("_useDebugFlow");
		}

		public static bool IsJoinable(this Room room)
		{
			return room.GetAttributeOrDefault<int>("_joinable", 1) == 1;
		}

		public static bool IsBeginnerMode(this Room room)
		{
			return room.GetAttributeOrDefault<int>("_beginnerMode") == 1;
		}

		public static bool IsGameOver(this Room room)
		{
			return room.GetAttributeOrDefault<int>("_gameOver") == 1;
		}

		/// <summary>
		/// A room is valid until its game server says otherwise.
		/// </summary>
		public static bool IsRoomValid(this Room room)
		{
			return room.GetAttributeOrDefault<int>("_isValid", 1) == 1;
		}
	}
}
