/*
 * Copies a ReceivedMessage into read-only properties and adds a CreationDate taken from the
 * message's "created" field.
 */
using System;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Api;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A message received by a transport: its kind, sender, text and all its fields.
	/// </summary>
	public class MessageData
	{
		public MessageData(ReceivedMessage message)
		{
			AdditionalData = message.AdditionalData;
			Id = message.Id;
			Type = message.Type;
			Sender = message.Sender;
			Text = message.Text;
			DateTime created;
			// A missing or unparsable "created" value falls back to the current UTC time, so
			// CreationDate is always set.
			CreationDate = DateTime.TryParse(AdditionalData.SafeGetString("created"), out created) ? created : DateTime.UtcNow;
		}

		public string Id { get; private set; }

		public string Type { get; private set; }

		public Credential Sender { get; private set; }

		public string Text { get; private set; }

		public DateTime CreationDate { get; private set; }

		public JObject AdditionalData { get; private set; }
	}
}
