/*
 * Builds matchmaker requests for Holos sessions through MatchmakerApi.Make, so a host and port
 * redirect them as for rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the requests of the matchmaker's persistent sessions.
	/// </summary>
	public static class HolosSessionssApi
	{
		public static FedRequestMessage GetHolosSession(Session session, string serverType, string host, int? port)
		{
			return MatchmakerApi.Make(session, $"sessions/{Uri.EscapeDataString(serverType)}", host, port, HttpMethod.Post);
		}

		public static FedRequestMessage FindHolosSessions(Session session, List<Credential> credentialList)
		{
			var request = MatchmakerApi.Make(session, "sessions", null, null, HttpMethod.Get);
			// Credentials are joined with commas in their text form: game_server:a and me give
			// "game_server:a,me".
			request.Parameters["credentials"] = string.Join(",", credentialList.Select(x => x.ToString()));
			return request;
		}
	}
}
