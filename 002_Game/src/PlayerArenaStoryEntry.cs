using System;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// One score of a player's arena story: what the score became, when, and what changed it.
	/// </summary>
	public class PlayerArenaStoryEntry
	{
		public int Score { get; set; }
		public DateTime Date { get; set; }
		public string Tag { get; set; }

		// A stored story is the JSON of its entries; a list is kept under "Entries".
		public static JObject ConvertToJObject(string story)
		{
			if (string.IsNullOrEmpty(story))
				return new JObject();
			var token = JToken.Parse(story);
			return token as JObject ?? new JObject { { "Entries", token } };
		}
	}
}
