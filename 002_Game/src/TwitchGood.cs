/*
 * Holds one Twitch good read from JSON; missing keys give NOOP or empty strings, and an unparsable
 * instruction leaves NextInstruction at its default.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class TwitchGood
	{
		public TwitchGoodState NextInstruction;
		public string SKU = "";
		public string ReceiptId = "";

		public void ParseFromJson(JToken obj)
		{
			System.Enum.TryParse(obj.SafeGetString("next_instruction", "NOOP"), out NextInstruction);
			SKU = obj.SafeGetString("sku", "");
			ReceiptId = obj.SafeGetString("receipt_id", "");
		}
	}
}
