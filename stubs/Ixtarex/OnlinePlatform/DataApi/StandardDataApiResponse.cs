// Stand-in for the online platform's standard data service: its answer (status code and data).
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.DataApi
{
	public class StandardDataApiResponse
	{
		public int Code { get; set; }

		public bool IsSuccess => Code >= 200 && Code < 300;

		/// <summary>
		/// The tables by name.
		/// </summary>
		public JToken JsonData { get; set; }
	}
}
