/*
 * Builds the social service's profile requests under SocialApi's scope. One request reads any
 * credential's profile. The other two post changes to the caller's own profile at "profiles/me".
 */
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the social profile's requests.
	/// </summary>
	public static class SocialProfileApi
	{
		public static FedRequestMessage GetSocialProfile(Session session, Credential credential)
		{
			return new FedRequestMessage(OnlineService.Social, $"profiles/{credential.ToUrlEncodedString()}", session, SocialApi.Scope) { Method = HttpMethod.Get };
		}

		public static FedRequestMessage UpdateSocialProfile(Session session, string name, string language, string country)
		{
			var request = new FedRequestMessage(OnlineService.Social, "profiles/me", session, SocialApi.Scope) { Method = HttpMethod.Post };
			// Only the values given are sent, so a null name, language or country is left out of
			// the request.
			request.Parameters.TryAdd("name", name);
			request.Parameters.TryAdd("language", language);
			request.Parameters.TryAdd("country", country);
			return request;
		}

		public static FedRequestMessage UpdateStatusLine(Session session, string statusLine)
		{
			var request = new FedRequestMessage(OnlineService.Social, "profiles/me", session, SocialApi.Scope) { Method = HttpMethod.Post };
			// Always sent. A null status line becomes an empty string, unlike the TryAdd values
			// used for the profile update.
			request.Parameters["status_line"] = statusLine ?? "";
			return request;
		}
	}
}
