/*
 * Builds per-language profanity word lists from JSON keyed by language, then merges the 'all'
 * entry into every language.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
	public class Profanity
	{
		SortedDictionary<string, ProfanityWords> languages = new SortedDictionary<string, ProfanityWords>();

		public Profanity(JObject json)
		{
			Parse(json);
		}

		void Parse(JObject json)
		{
			JProperty universalLanguage = null;
			foreach (JProperty lang in json.Properties())
			{
				if(lang.Name == "all")
				{
					universalLanguage = lang;
				}
				else
				{
					var profanityWords = new ProfanityWords(lang);
					languages.Add(profanityWords.Language, profanityWords);
				}
			}

			// The merge waits until every language exists because 'all' may appear anywhere in the
			// JSON; with 'en' and 'fr' present, an 'all' blacklist word is added to both.
			if(universalLanguage != null )
			{
				foreach (KeyValuePair<string, ProfanityWords> entry in languages)
				{
					entry.Value.ApplyUniversalLanguage(universalLanguage);
				}
			}
		}
	}
}
