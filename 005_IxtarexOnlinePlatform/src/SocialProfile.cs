/*
 * Serializable name, credential and group list for a social profile.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
	public class SocialProfile
	{
		[JsonProperty(PropertyName = "credential")]
		public Credential Credential { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		/// <summary>
		/// Starts as an empty list, and a null in the JSON is skipped, so it stays empty.
		/// </summary>
		[JsonProperty(PropertyName = "groups", NullValueHandling = NullValueHandling.Ignore)]
		public List<string> Groups { get; set; } = new List<string>();
	}
}
