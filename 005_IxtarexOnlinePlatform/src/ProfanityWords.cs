/*
 * Holds one language's blacklisted and whitelisted words, read from a JSON object and extendable
 * with the words of another such object.
 */
using Ixtarex.Collections;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class ProfanityWords
	{
		public string Language { get; private set; }

		public SortedSet<string> BlackWords { get; private set; }
		public SortedSet<string> WhiteWords { get; private set; }

		public ProfanityWords(JProperty lang)
		{
			BlackWords = new SortedSet<string>();
			WhiteWords = new SortedSet<string>();
			Language = lang.Name;
			Parse((JObject)lang.Value);
		}

		public void ApplyUniversalLanguage(JProperty lang)
		{
			Parse((JObject)lang.Value);
		}

		/// <summary>
		/// Parse only adds, so a second call merges into the existing lists; a missing key leaves
		/// its list as it was, and a non-array value fails the cast.
		/// </summary>
		void Parse(JObject lang)
		{
			JToken blackWords;
			if (lang.TryGetValue("blacklisted", out blackWords))
			{
				ParseArray(BlackWords, (JArray)blackWords);
			}
			JToken whiteWords;
			if (lang.TryGetValue("whitelisted", out whiteWords))
			{
				ParseArray(WhiteWords, (JArray)whiteWords);
			}
		}

		void ParseArray(SortedSet<string> list, JArray words)
		{
			foreach (var word in words)
			{
				list.Add(word.ToString());
			}
		}
	}
}
