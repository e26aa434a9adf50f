using System;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A code that opens the same account on another device until it expires.
	/// </summary>
	public class TransferCode
	{
		public TransferCode(JObject json)
		{
			Code = json.SafeGetString("transfer_code");
			Expiration = json.SafeGetDateTime("expiration");
		}

		public string Code { get; private set; }
		public DateTime Expiration { get; private set; }
	}
}
