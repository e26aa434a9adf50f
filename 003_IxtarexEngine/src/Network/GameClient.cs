namespace Ixtarex.Engine
{
	/// <summary>
	/// The client's answers from the lobby.
	/// </summary>
	public static class GameClient
	{
		/// <summary>
		/// Why a join of a room was refused.
		/// </summary>
		public enum RoomJoinErrorType
		{
			None,
			HAS_BANNED_VERSION
		}
	}
}
