/*
 * Holds the result of a profanity check: the original text, its language, and the flag and
 * censored text read from the service's JSON.
 */
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class FilteredMessage
	{
		public string Language { get; private set; }

		public bool HasBadWords { get; private set; }

		public string UnfilteredMessage { get; private set; }

		public string CensoredMessage { get; private set; }

		public FilteredMessage(JObject json, string langage, string message)
		{
			Language = langage;
			HasBadWords = false;
			UnfilteredMessage = message;
			CensoredMessage = message;
			Parse(json);
		}

		/// <summary>
		/// Absent keys keep the constructor defaults, so a reply without 'matches' or 'result'
		/// means no bad words and a censored text equal to the input.
		/// </summary>
		void Parse(JObject json)
		{
			JToken matches;
			if(json.TryGetValue("matches", out matches))
			{
				HasBadWords = (bool)matches;
			}
			JToken result;
			if(json.TryGetValue("result", out result))
			{
				CensoredMessage = (string)result;
			}
		}
	}
}
