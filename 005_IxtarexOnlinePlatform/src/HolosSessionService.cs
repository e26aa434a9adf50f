/*
 * Wraps two session JSON requests made through the inherited Session and JsonRequest: one returns
 * the reply as a Room, the other pulls owner credentials out of a sessions list.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
	public class HolosSessionService : Service
	{
		public async Task<Room> HolosSession(string serverType, CancellationToken ct, string host = null, int? port = null)
		{
			using (var fedRequest = HolosSessionssApi.GetHolosSession(Session, serverType, host, port))
			{
				var response = await JsonRequest(fedRequest, ct);
				ct.ThrowIfCancellationRequested();
				return new Room(response.Token);
			}
		}

		/// <summary>
		/// Any failure, including cancellation or a reply whose 'sessions' is missing or not an
		/// array, is logged and yields an empty list instead of an exception.
		/// </summary>
		public async Task<List<Credential>> FindHolosSessions(List<Credential> credentialList, CancellationToken ct)
		{
			try
			{
				using (var fedRequest = HolosSessionssApi.FindHolosSessions(Session, credentialList))
				{
					var response = await JsonRequest(fedRequest, ct);
					ct.ThrowIfCancellationRequested();
					Log.Info($"[{Session?.Credential}] FindSessions response: {response.Token}", LogCategory.Online);
					var sessions = response.Token["sessions"] as JArray;
					var foundCredentials = new List<Credential>();
					foreach (var session in sessions)
					{
						// Each entry must carry owner.credential; a single missing field sends the
						// whole call into the catch.
						foundCredentials.Add(new Credential(session["owner"]["credential"].ToString()));
					}
					return foundCredentials;
				}
			}
			catch (Exception ex)
			{
				Log.Error($"[{Session?.Credential}] FindSessions failed", LogCategory.Online, innerException: ex);
			}
			return new List<Credential>();
		}
	}
}
