namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Why a chat room's listening ended, or that it goes on.
	/// </summary>
	public enum ChatRoomState
	{
		Idle,
		Listening,
		DisconnectedReplacedConnection,
		DisconnectedIdleRoom
	}
}
