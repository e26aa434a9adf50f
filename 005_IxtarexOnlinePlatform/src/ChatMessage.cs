using System;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A message received in a chat room; messages order by the time they were sent, then by id.
	/// </summary>
	public class ChatMessage : IComparable<ChatMessage>
	{
		/// <summary>
		/// The custom parameter under which the text is kept as typed, before moderation.
		/// </summary>
		public const string OriginalMessageJsonPropertyName = "original_message";

		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("text")]
		public string Text { get; set; }

		[JsonProperty("sender")]
		public ChatUser Sender { get; set; }

		[JsonProperty("date_sent")]
		public DateTimeOffset DateSent { get; set; }

		[JsonProperty("custom")]
		public CustomProperties CustomProperties { get; set; } = new CustomProperties();

		[JsonIgnore]
		public bool IsHistorical { get; set; }

		public string OriginalMessage => CustomProperties?.Get<string>(OriginalMessageJsonPropertyName) ?? Text;

		public int CompareTo(ChatMessage other)
		{
			if (other == null)
			{
				return 1;
			}
			int order = DateSent.CompareTo(other.DateSent);
			return order != 0 ? order : string.CompareOrdinal(Id, other.Id);
		}
	}
}
