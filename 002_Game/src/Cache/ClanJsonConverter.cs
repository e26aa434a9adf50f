using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game.Cache
{
	/// <summary>
	/// Reads a list of clans back from its JSON (null when the JSON holds no list of clans).
	/// </summary>
	public static class ClanJsonConverter
	{
		public static List<Clan> Read(CacheEntry entry) => Read(entry?.Json);

		public static List<Clan> Read(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				return JsonConvert.DeserializeObject<List<Clan>>(json);
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}
}
