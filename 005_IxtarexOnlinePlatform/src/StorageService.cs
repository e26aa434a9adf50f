namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Gives the stored profiles.
	/// </summary>
	public class StorageService : Service
	{
		public Profile GetProfile()
		{
			return GetProfile(Credential.Me);
		}

		public Profile GetProfile(Credential credential)
		{
			return new Profile(Session, credential);
		}
	}
}
