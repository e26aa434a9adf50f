using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game.Cache
{
	/// <summary>
	/// Values kept on the device as JSON under a key and a sub-key (a search and its text), each
	/// for a number of seconds.
	/// </summary>
	public class JsonStorage
	{
		public static readonly JsonStorage Device = new JsonStorage();

		readonly Dictionary<string, CacheEntry> entries = new Dictionary<string, CacheEntry>();

		static string EntryKey(string key, string subKey) => key + "/" + (subKey ?? string.Empty);

		public void Write<T>(string key, string subKey, T value, int expirationSecs)
		{
			lock (entries)
				entries[EntryKey(key, subKey)] = new CacheEntry { Json = JsonConvert.SerializeObject(value), Expiration = DateTime.UtcNow.AddSeconds(expirationSecs) };
		}

		/// <summary>
		/// The entry under the keys; an empty, invalid one when there is none.
		/// </summary>
		public CacheEntry Read(string key, string subKey)
		{
			lock (entries)
				return entries.TryGetValue(EntryKey(key, subKey), out CacheEntry entry) ? entry : new CacheEntry();
		}
	}

	public static class JsonStorageExtensions
	{
		/// <summary>
		/// The device's JSON storage that the storage service's callers keep their caches in.
		/// </summary>
		public static JsonStorage GetJsonStorage(this StorageService service) => JsonStorage.Device;
	}
}
