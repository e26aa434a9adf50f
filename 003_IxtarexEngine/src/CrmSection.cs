using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Reads values of the game's CRM configuration by a dotted path, such as
	/// "game.CrashlyticsParams.Enable": the first part names the configuration, the rest the value
	/// in it.
	/// </summary>
	public static class CrmSection
	{
		/// <summary>
		/// The configuration was read but is not what the path expects.
		/// </summary>
		public class InvalidDataException : Exception
		{
			public InvalidDataException(string message) : base(message)
			{
			}
		}

		public static async Task<JToken> GetCrmConfig(Session session, string path, CancellationToken ct)
		{
			var parts = path.Split(new[] { '.' }, 2);
			using (var request = CrmApi.GetConfigRequest(session, parts[0]))
			{
				var response = await session.JsonRequest(request, ct);
				ct.ThrowIfCancellationRequested();
				var value = parts.Length > 1 ? response.Token.SelectToken(parts[1]) : response.Token;
				if (value == null)
					throw new InvalidDataException($"No CRM value at {path}");
				return value;
			}
		}
	}
}
