using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.Messaging
{
	/// <summary>
	/// A message that carries gifts: its gift kind and the items with their quantities, from the
	/// "gifts" of its body.
	/// </summary>
	public class GiftData : MessageData
	{
		public class Gift
		{
			public string Item { get; set; }
			public int Quantity { get; set; }
		}

		public GiftData(Api.ReceivedMessage message, JArray gifts) : base(message)
		{
			GiftType = message.AdditionalData.SafeGetString("gift_type") ?? message.Type;
			Gifts = gifts.OfType<JObject>().Select(x => new Gift { Item = x.SafeGetString("name"), Quantity = x["value"]?.ToObject<int>() ?? 0 }).ToList();
		}

		public string GiftType { get; private set; }

		public List<Gift> Gifts { get; private set; }

		/// <summary>
		/// The message as its kind: a gift when its body holds gifts.
		/// </summary>
		public static MessageData From(Api.ReceivedMessage message)
		{
			JObject body = null;
			string text = message.AdditionalData.SafeGetString("body");
			if (text != null && text.TrimStart().StartsWith("{"))
				body = JObject.Parse(text);
			JArray gifts = body?["gifts"] as JArray;
			return gifts != null ? new GiftData(message, gifts) : new MessageData(message);
		}
	}
}
