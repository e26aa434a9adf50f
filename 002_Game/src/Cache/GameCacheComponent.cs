namespace Game.Cache
{
	/// <summary>
	/// The guild searches kept on the device (the JSON storage's "search_clan" entries).
	/// </summary>
	public static class GameCacheComponent
	{
		const string GuildSearchKey = "search_clan";

		/// <summary>
		/// The kept search for the text: "success" and the guilds' JSON, or "none" and no JSON.
		/// </summary>
		public static string[] checkLocalGuild(string keyword)
		{
			CacheEntry entry = JsonStorage.Device.Read(GuildSearchKey, keyword);
			return entry.Json == null ? new[] { "none", null } : new[] { "success", entry.Json };
		}

		public static bool checkOutdateLocalGuild(string keyword)
		{
			return JsonStorage.Device.Read(GuildSearchKey, keyword).IsOutdated;
		}
	}
}
