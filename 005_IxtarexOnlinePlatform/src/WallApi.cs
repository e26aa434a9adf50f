/*
 * Builds the social service's wall requests, addressing each wall by object type and id in the
 * path. Path escapes both parts. A null wall type becomes an empty segment rather than throwing.
 */
using System;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the requests of users' and clans' walls.
	/// </summary>
	public static class WallApi
	{
		private static string Path(WallObjectType wallObjectType, string id) => $"walls/{Uri.EscapeDataString((string)wallObjectType ?? "")}/{Uri.EscapeDataString(id)}";

		public static FedRequestMessage PostOnWall(Session session, WallObjectType wallObjectType, string id, string message, string language, WallActivityType activityType, bool alertKairos)
		{
			var request = new FedRequestMessage(OnlineService.Social, Path(wallObjectType, id), session, SocialApi.Scope) { Method = HttpMethod.Post };
			request.Parameters["text"] = message;
			request.Parameters.TryAdd("language", language);
			// The activity type is cast to string first, so a null type reaches the string TryAdd
			// and is left out.
			request.Parameters.TryAdd("type", (string)activityType);
			request.Parameters["alert_kairos"] = alertKairos;
			return request;
		}

		public static FedRequestMessage ViewWall(Session session, WallObjectType wallObjectType, string id, WallSortType sortType, string language, int limit)
		{
			var request = new FedRequestMessage(OnlineService.Social, Path(wallObjectType, id), session, SocialApi.Scope) { Method = HttpMethod.Get };
			request.Parameters.TryAdd("sort", (string)sortType);
			request.Parameters.TryAdd("language", language);
			// limit is a plain int, so it is always sent, even when it is 0.
			request.Parameters["limit"] = limit;
			return request;
		}
	}
}
