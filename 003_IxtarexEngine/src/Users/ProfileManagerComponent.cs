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
		/// A player's profile object holds the player's main profile.
		/// </summary>
		public ProfileManagerComponent()
		{
			UserComponentTypes.Add(typeof(MainProfileComponent));
		}

		/// <summary>
		/// The player's profile object for the session (made on the first call), holding the game profile she saved:
		/// it is read before the object is made, which starts at the world's next frame (a new player has none stored).
		/// </summary>
		public async System.Threading.Tasks.Task<GameObject> LoadPlayerProfile(Ixtarex.OnlinePlatform.Session session, System.Threading.CancellationToken ct)
		{
			if (session?.FedId == null)
				throw new InvalidProfileException("A profile is loaded for a signed-in player only");
			Game.GameProfileSection saved = null;
			if (GetUserComponent<MainProfileComponent>(session.FedId) == null)
				await (saved = new Game.GameProfileSection(session.GetService<Ixtarex.OnlinePlatform.StorageService>().GetProfile())).Load(ct);
			GameObject user = await CreateUserObjectAsync(session, ct);
			saved?.ToGameObject(user);
			return user;
		}

		/// <summary>
		/// Copies one player's saved game profile to another's (unless keepExisting and the other
		/// already has one).
		/// </summary>
		public async System.Threading.Tasks.Task ImportProfile(Ixtarex.OnlinePlatform.Session session, Ixtarex.OnlinePlatform.Credential from, Ixtarex.OnlinePlatform.Credential to, bool keepExisting, System.Threading.CancellationToken ct)
		{
			var storage = session.GetService<Ixtarex.OnlinePlatform.StorageService>();
			string field = GameApplication.Instance.GameProfileSelector;
			if (keepExisting && !string.IsNullOrEmpty(await storage.GetProfileField(field, "storage", to, ct)))
				return;
			string profile = await storage.GetProfileField(field, "storage", from, ct);
			if (string.IsNullOrEmpty(profile))
				throw new InvalidProfileException("No profile to import");
			await storage.SetProfileField(field, profile, "storage", to, ct);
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
