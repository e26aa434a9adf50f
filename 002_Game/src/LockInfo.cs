namespace Game
{
	/// <summary>
	/// Whether the transaction server took the player's profile for itself, and whether the room
	/// that held it before was already this one.
	/// </summary>
	public class LockInfo
	{
		public LockInfo(bool hasLock, bool sameRoom)
		{
			HasLock = hasLock;
			SameRoom = sameRoom;
		}

		public bool HasLock { get; private set; }

		public bool SameRoom { get; private set; }
	}
}
