using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the storage service's profile requests; a selector such as "game.matchers" names a
	/// section inside the profile, and "" the whole profile.
	/// </summary>
	public static class StorageApi
	{
		/// <summary>
		/// Set replaces the section; Merge writes the given keys and keeps the others.
		/// </summary>
		public enum Operation
		{
			Set,
			Merge
		}

		private static string Path(Credential credential) => $"profiles/{credential.ToUrlEncodedString()}/myprofile";

		public static FedRequestMessage GetProfileRequest(Session session, Credential credential, string scope, string selector, IEnumerable<string> includeFields)
		{
			var request = new FedRequestMessage(OnlineService.Storage, Path(credential), session, scope) { Method = HttpMethod.Get };
			request.Parameters.TryAdd("selector", selector);
			if (includeFields != null)
			{
				request.Parameters["include_fields"] = string.Join(",", includeFields);
			}
			return request;
		}

		/// <summary>
		/// The given fields (dotted paths, comma separated) of several accounts' profiles.
		/// </summary>
		public static FedRequestMessage GetBatchProfilesRequest(Session session, string credentials, string includeFields, string scope = "storage")
		{
			var request = new FedRequestMessage(OnlineService.Storage, "profiles/batch", session, scope) { Method = HttpMethod.Get };
			request.Parameters["credentials"] = credentials;
			request.Parameters["include_fields"] = includeFields;
			return request;
		}

		/// <summary>
		/// The profiles a matcher of the storage service finds (e.g. "alias", "searchName"), with the
		/// given fields; profileOverride names the dotted paths and the values to look for.
		/// </summary>
		public static FedRequestMessage GetMatchesRequest(Session session, string matcher, int limit, string includeFields, Dictionary<string, string> profileOverride = null)
		{
			var request = new FedRequestMessage(OnlineService.Storage, $"profiles/matches/{System.Uri.EscapeDataString(matcher)}", session, "storage") { Method = HttpMethod.Get };
			request.Parameters["limit"] = limit.ToString();
			request.Parameters["include_fields"] = includeFields;
			if (profileOverride != null)
			{
				request.Parameters["profile_override"] = Newtonsoft.Json.JsonConvert.SerializeObject(profileOverride);
			}
			return request;
		}

		/// <summary>
		/// The profiles of players within distance (km) of the account's last known place.
		/// </summary>
		public static FedRequestMessage GetNearMeRequest(Session session, Credential credential, int distance, int limit)
		{
			var request = new FedRequestMessage(OnlineService.Storage, $"profiles/{credential.ToUrlEncodedString()}/nearme", session, "storage") { Method = HttpMethod.Get };
			request.Parameters["distance"] = distance.ToString();
			request.Parameters["limit"] = limit.ToString();
			return request;
		}

		/// <summary>
		/// A data file kept for an account (e.g. "game:admin").
		/// </summary>
		public static FedRequestMessage GetDataRequest(Session session, string credential, string scope, string key)
		{
			return new FedRequestMessage(OnlineService.Storage, $"data/{System.Uri.EscapeDataString(credential)}/{System.Uri.EscapeDataString(key)}", session, scope) { Method = HttpMethod.Get };
		}

		public static FedRequestMessage SetProfileRequest(Session session, Credential credential, string scope, string data, string selector, byte[] binaryData = null, Operation operation = Operation.Set, EntityTagHeaderValue etag = null)
		{
			var request = new FedRequestMessage(OnlineService.Storage, Path(credential), session, scope) { Method = HttpMethod.Post };
			request.Parameters.TryAdd("selector", selector);
			request.Parameters["operation"] = operation.ToString().ToLower();
			request.Parameters["data"] = data;
			if (etag != null)
			{
				request.Headers.IfMatch.Add(etag);
			}
			return request;
		}
	}
}
