namespace Game
{
	// The profile's record of the game server room the player plays in, for a reconnection to
	// find it again, its resync in a match, and the switch of its saves while the server holds it.
	public partial class PlayerProfileComponent
	{
		public string CurrentRoomId { get; set; }

		public string CurrentServerType { get; set; }

		public string CurrentRoomUser { get; set; }

		public string CurrentFaction { get; set; }

		public GameMode? CurrentGameMode { get; set; }

		// The transaction server room that holds the profile.
		public string ProfileOwnerRoomId { get; set; }

		public void ResetCurrentRoom()
		{
			CurrentRoomId = null;
			CurrentServerType = null;
			CurrentRoomUser = null;
			CurrentFaction = null;
			CurrentGameMode = null;
		}

		// The server saves the profile on its own again.
		public void EnableProfileSave()
		{
			AutoSave = true;
		}

		// The profile no longer saves itself: another server holds it, or it is not the main one.
		public void DisableSave()
		{
			AutoSave = false;
		}

		// Set for the profile's own user when its client asks for a resync during a match; the
		// next synchronization for that connection sends the profile and clears it.
		bool ForceSynchronizationForProfileUser;
	}
}
