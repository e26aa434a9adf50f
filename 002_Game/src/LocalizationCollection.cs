using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Texts to show in a language, each a localization id with its parameters, serialized for a
	/// message that the receiver localizes.
	/// </summary>
	public class LocalizationCollection
	{
		private readonly JArray strings = new JArray();

		public LocalizationCollection(string language)
		{
			Language = language;
		}

		public string Language { get; private set; }

		// Adds a text: its id and, when there are any, its parameters ([id] or [id, parameters]).
		public void AddStringList(IEnumerable<string> parameters, string locId)
		{
			var text = new JArray(locId);
			if (parameters != null)
				text.Add(new JArray(parameters));
			strings.Add(text);
		}

		public string SerializedCollection => new JObject { ["language"] = Language, ["strings"] = strings }.ToString(Formatting.None);
	}
}
