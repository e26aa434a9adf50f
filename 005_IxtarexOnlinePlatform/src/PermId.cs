namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The storage permissions a profile field is read under, as the storage names them.
	/// </summary>
	public static class PermId
	{
		// A field the player may read but not write, kept in the restricted storage.
		public const string StorageRoERestrictedAccess = "storage_ro storage_restricted";
	}
}
