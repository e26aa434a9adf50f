using System;

namespace Game.Cache
{
	/// <summary>
	/// A value kept in the JSON storage, as JSON, until it expires.
	/// </summary>
	public class CacheEntry
	{
		public string Json { get; set; }

		public DateTime Expiration { get; set; }

		public bool IsOutdated => DateTime.UtcNow >= Expiration;

		public bool IsValid => Json != null && !IsOutdated;
	}
}
