/*
 * Turns leaderboard actions into FedRequestMessages for the leaderboard service under the
 * "leaderboard" scope. Every path starts with the sort order and the escaped board name, then a
 * suffix naming the entry or view. Page adds paging, and AddScore adds the fields of a score post,
 * shared by posting for oneself and for a named entry. The messages are only built here, not sent.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the leaderboard service's requests; each names the board and its sort order.
	/// </summary>
	public static class LeaderboardApi
	{
		public const string Scope = "leaderboard";

		private static FedRequestMessage Make(Session session, string name, string sort, string path, HttpMethod method)
		{
			// The sort is inserted unescaped and the name escaped: sort s, name "my board" and
			// suffix /me give s/my%20board/me.
			return new FedRequestMessage(OnlineService.Leaderboard, $"{sort}/{Uri.EscapeDataString(name)}{path}", session, Scope) { Method = method };
		}

		private static FedRequestMessage Page(FedRequestMessage request, int offset, int limit)
		{
			request.Parameters["offset"] = offset;
			request.Parameters["limit"] = limit;
			return request;
		}

		private static void AddScore(FedRequestMessage request, int score, string replaceWhen, string displayName, CustomProperties customArgs, string expirationDate, int? expirationDuration)
		{
			// score is always written; the rest pass through TryAdd, and a null customArgs stays
			// null instead of becoming a JSON object.
			request.Parameters["score"] = score;
			request.Parameters.TryAdd("replace_when", replaceWhen);
			request.Parameters.TryAdd("display_name", displayName);
			request.Parameters.TryAdd("custom", customArgs == null ? null : JObject.FromObject(customArgs));
			request.Parameters.TryAdd("expiration_date", expirationDate);
			request.Parameters.TryAdd("expiration_duration", expirationDuration);
		}

		public static FedRequestMessage GetPostRequest(Session session, string name, string sort, int score, string replaceWhen, string displayName, CustomProperties customArgs, DateTime? expirationDate, int? expirationDuration)
		{
			var request = Make(session, name, sort, "/me", HttpMethod.Post);
			// A given expiration date is converted to UTC and written as year-month-day
			// hours:minutes:seconds followed by a literal Z.
			AddScore(request, score, replaceWhen, displayName, customArgs, expirationDate?.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss'Z'"), expirationDuration);
			return request;
		}

		public static FedRequestMessage GetPostArbitraryRequest(Session session, string entryName, string name, string sort, int score, string replaceWhen, string displayName, string expirationDate, int? expirationDuration, CustomProperties customArgs)
		{
			// Here the expiration date is taken as text and passed on unchanged, so the caller
			// chooses its format; the entry name is escaped into the path.
			var request = Make(session, name, sort, $"/{Uri.EscapeDataString(entryName)}", HttpMethod.Post);
			AddScore(request, score, replaceWhen, displayName, customArgs, expirationDate, expirationDuration);
			return request;
		}

		public static FedRequestMessage GetTopEntries(Session session, string name, string sort, int offset, int limit, string forEntryId = null)
		{
			var request = Page(Make(session, name, sort, "", HttpMethod.Get), offset, limit);
			// for_entry goes through TryAdd, while offset and limit are always written.
			request.Parameters.TryAdd("for_entry", forEntryId);
			return request;
		}

		public static FedRequestMessage GetAroundMe(Session session, string name, string sort, int offset, int limit, string credential)
		{
			// Any credential text can be used; it is escaped into the path before /around.
			return Page(Make(session, name, sort, $"/{Uri.EscapeDataString(credential)}/around", HttpMethod.Get), offset, limit);
		}

		public static FedRequestMessage GetLocationEntries(Session session, string name, string sort, int offset, int limit, bool aroundMe, int distance)
		{
			// aroundMe picks /me/local/around, otherwise /local; distance is always written.
			var request = Page(Make(session, name, sort, aroundMe ? "/me/local/around" : "/local", HttpMethod.Get), offset, limit);
			request.Parameters["distance"] = distance;
			return request;
		}

		public static FedRequestMessage GetFriends(Session session, string name, string sort, int offset, int limit, string connectionType)
		{
			var request = Page(Make(session, name, sort, "/me/connections", HttpMethod.Get), offset, limit);
			// connection_type is written through the indexer even when null, unlike the TryAdd
			// fields elsewhere.
			request.Parameters["connection_type"] = connectionType;
			return request;
		}

		public static FedRequestMessage GetArbitraryEntryRequest(Session session, string name, string sort, string credential, int? limit)
		{
			var request = Make(session, name, sort, $"/{Uri.EscapeDataString(credential)}", HttpMethod.Get);
			// limit goes through TryAdd, unlike the paged requests.
			request.Parameters.TryAdd("limit", limit);
			return request;
		}

		public static FedRequestMessage DeleteArbitraryEntryRequest(Session session, string name, string sort, string credential)
		{
			// Removes a named entry; GetDeleteEntryRequest removes the session's own through /me.
			return Make(session, name, sort, $"/{Uri.EscapeDataString(credential)}", HttpMethod.Delete);
		}

		public static FedRequestMessage GetDeleteEntryRequest(Session session, string name, string sort)
		{
			return Make(session, name, sort, "/me", HttpMethod.Delete);
		}

		public static FedRequestMessage GetCreateLeagueRequest(Session session, string name, string sort, int groupSize, int expiration)
		{
			var request = Make(session, name, sort, "/league", HttpMethod.Post);
			// group_size and expiration are both always written under the board's /league path.
			request.Parameters["group_size"] = groupSize;
			request.Parameters["expiration"] = expiration;
			return request;
		}

		public static FedRequestMessage GetSettingsRequest(Session session, string name, string sort)
		{
			return Make(session, name, sort, "/settings", HttpMethod.Get);
		}
	}
}
