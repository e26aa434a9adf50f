namespace Game.Cache
{
	/// <summary>
	/// How long the storage caches keep what they hold.
	/// </summary>
	public class StorageCacheSpecs
	{
		public static StorageCacheSpecs CacheSpecs { get; } = new StorageCacheSpecs();

		public int CacheExpirationSecs { get; set; } = 300;
	}
}
