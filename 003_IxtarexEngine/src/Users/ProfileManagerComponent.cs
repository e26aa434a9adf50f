namespace Ixtarex.Engine
{
	/// <summary>
	/// Makes the players' profile objects (the world's Profile manager).
	/// </summary>
	[Component("Online Platform/Profile/Profile Manager", false)]
	public class ProfileManagerComponent : ManagerBase
	{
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
