using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// A notice of the board's data: when it shows, its image and redirection, and its title and
	/// body in each language (by language code); whether the player has read it is kept apart.
	/// </summary>
	public class NoticeBoardItem
	{
		public int Id { get; set; }

		public DateTime StartDate { get; set; }

		public DateTime EndDate { get; set; }

		public string Image { get; set; }

		public string Redirection { get; set; }

		public Dictionary<string, string> Title { get; set; } = new Dictionary<string, string>();

		public Dictionary<string, string> Body { get; set; } = new Dictionary<string, string>();

		[JsonIgnore]
		public bool Readed { get; set; }

		public string GetTitle(string languageCode) => Title.TryGetValue(languageCode, out string text) ? text : null;

		public string GetBody(string languageCode) => Body.TryGetValue(languageCode, out string text) ? text : null;
	}
}
