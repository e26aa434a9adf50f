namespace Ixtarex.Engine
{
	/// <summary>
	/// Makes the players' profile objects (the world's Profile manager).
	/// </summary>
	[Component("Online Platform/Profile/Profile Manager", false)]
	public class ProfileManagerComponent : ManagerBase
	{
		/// <summary>
		/// The version of the test realm's profiles that this build writes.
		/// </summary>
		public static int CurrentVersionPTRU { get; set; } = 1;

		/// <summary>
		/// The player's profile object for the session (made on the first call).
		/// </summary>
		public System.Threading.Tasks.Task<GameObject> LoadPlayerProfile(Ixtarex.OnlinePlatform.Session session, System.Threading.CancellationToken ct)
		{
			return CreateUserObjectAsync(session, ct);
		}

		/// <summary>
		/// The scopes that a session opened for a player carries: what the profile's requests read
		/// and write in the player's name.
		/// </summary>
		public static System.Collections.Generic.List<string> GetScopeList()
		{
			return new System.Collections.Generic.List<string>
			{
				"storage", "storage_ro", "storage_restricted",
				Ixtarex.OnlinePlatform.LeaderboardApi.Scope, Ixtarex.OnlinePlatform.ClanApi.Scope,
			};
		}
	}
}
