/*
 * Describes one wall post as the wall API returns it; Newtonsoft.Json fills each property,
 * internal setter included, from the JSON field named in its attribute, for example 'game' into
 * ProductId.
 */
using System;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	public class Wall
	{
		[JsonProperty("id")]
		public string Id { get; internal set; }

		[JsonProperty("type")]
		public WallActivityType ActivityType { get; internal set; }

		[JsonProperty("text")]
		public string Message { get; internal set; }

		[JsonProperty("actor")]
		public ChatUser Sender { get; internal set; }

		[JsonProperty("creation")]
		public DateTimeOffset CreationDate { get; internal set; }

		[JsonProperty("target")]
		public ChatUser Target { get; internal set; }

		[JsonProperty("game")]
		public string ProductId { get; internal set; }

		[JsonProperty("language")]
		public string Language { get; internal set; }

		[JsonProperty("votes")]
		public int Votes { get; internal set; }
	}
}
