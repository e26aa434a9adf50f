// Stand-in for the online platform's standard data service: what a request for an account's tables holds.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.DataApi
{
	public class ServiceSendGetAllParams
	{
		public string AccountId { get; set; }

		public string AccountIdType { get; set; }

		public List<string> TableNames { get; set; }

		public bool UseCache { get; set; }

		/// <summary>
		/// Data given in place of the service's, by table name (null: none).
		/// </summary>
		public Dictionary<string, JToken> DataMocks { get; set; }
	}
}
