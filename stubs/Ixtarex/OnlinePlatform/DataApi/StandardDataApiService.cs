// Stand-in for the online platform's standard data service (the data tables it keeps for an account): there is no such server here.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.DataApi
{
	public class StandardDataApiService
	{
		/// <summary>
		/// A developer's replacement of the service's data (null: none).
		/// </summary>
		public StandardDataApiSwindleMock SwindleMock { get; set; }

		/// <summary>
		/// The asked tables: taken from the request's mocked data when it holds them all; otherwise
		/// the service is unavailable (503), as no server answers here.
		/// </summary>
		public Task<StandardDataApiResponse> SendGetAll(ServiceSendGetAllParams parameters, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			var response = new StandardDataApiResponse { Code = 503 };
			if (parameters.DataMocks != null && parameters.TableNames != null)
			{
				var data = new JObject();
				foreach (string table in parameters.TableNames)
				{
					if (!parameters.DataMocks.TryGetValue(table, out JToken value))
						return Task.FromResult(response);
					data[table] = value;
				}
				response.Code = 200;
				response.JsonData = data;
			}
			return Task.FromResult(response);
		}
	}
}
