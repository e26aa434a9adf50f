using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The game portal's answer to a request: whether it went through and what it holds.
	/// </summary>
	public class ApiResponse
	{
		public bool Success { get; set; }
		public JToken Data { get; set; }
	}
}
