// Stand-in for the online platform's standard data service: a developer's replacement of its data.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.DataApi
{
	public class StandardDataApiSwindleMock
	{
		/// <summary>
		/// The data given in place of the service's, by table name.
		/// </summary>
		public Dictionary<string, JToken> assignments { get; set; } = new Dictionary<string, JToken>();
	}
}
