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
