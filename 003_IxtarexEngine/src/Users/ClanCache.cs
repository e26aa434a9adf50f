using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The clans a clan component has read, by id, for as long as the cache is fresh: it expires
	/// as a whole, a given time after it was made.
	/// </summary>
	public class ClanCache
	{
		public readonly Dictionary<string, Clan> cache = new Dictionary<string, Clan>();

		private readonly DateTime expires;

		public ClanCache(TimeSpan expiration)
		{
			expires = DateTime.UtcNow + expiration;
		}

		public bool IsExpired => DateTime.UtcNow >= expires;

		public void Add(Clan clan)
		{
			if (clan?.Id != null)
				cache[clan.Id] = clan;
		}

		public void Remove(string clanId)
		{
			cache.Remove(clanId);
		}

		public Clan Get(string clanId)
		{
			Clan clan;
			return !IsExpired && clanId != null && cache.TryGetValue(clanId, out clan) ? clan : null;
		}
	}
}
