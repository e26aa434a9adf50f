/*
 * Turns each clan action into a FedRequestMessage for the social service under the "social" scope:
 * a path under groups, an HTTP method and parameters. All requests go through Make, and Group
 * escapes the clan id. Nothing is sent here; the caller passes the message on, as
 * Clan.GetAllMembers does with Session.JsonRequest. Several actions share a path and differ only
 * by method.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the social service's clan (group) requests.
	/// </summary>
	public static class ClanApi
	{
		public const string Scope = "social";

		private static FedRequestMessage Make(Session session, string path, HttpMethod method)
		{
			// The method is set after construction; every request in this class carries the same
			// service and scope.
			return new FedRequestMessage(OnlineService.Social, path, session, Scope) { Method = method };
		}

		/// <summary>
		/// Escapes the id so it stays one path segment: "a/b" becomes groups/a%2Fb.
		/// </summary>
		private static string Group(string clanId) => $"groups/{Uri.EscapeDataString(clanId)}";

		public static FedRequestMessage CreateClan(Session session, string name, string category, string description, int? maxSize, ClanMembership membership, ClanType type, ClanVisibility visibility, string avatarUrl, int? score, int? matchmakingScore, int? recommendationScore, string recommendationFilter, int? daysOfflineBeforeDemotion, CustomProperties customParams)
		{
			// name is always written through the indexer; every other argument goes through
			// TryAdd, and the membership, type and visibility kinds are cast to their text first.
			var request = Make(session, "groups", HttpMethod.Post);
			var parameters = request.Parameters;
			parameters["name"] = name;
			parameters.TryAdd("category", category);
			parameters.TryAdd("description", description);
			parameters.TryAdd("member_limit", maxSize);
			parameters.TryAdd("membership", (string)membership);
			parameters.TryAdd("type", (string)type);
			parameters.TryAdd("visibility", (string)visibility);
			parameters.TryAdd("avatar", avatarUrl);
			parameters.TryAdd("score", score);
			parameters.TryAdd("matchmaking_score", matchmakingScore);
			parameters.TryAdd("recommendation_score", recommendationScore);
			parameters.TryAdd("recommendation_filter", recommendationFilter);
			parameters.TryAdd("days_offline_before_demotion", daysOfflineBeforeDemotion);
			// A null customParams is passed on as null; otherwise the properties are converted to
			// a JSON object.
			parameters.TryAdd("custom", customParams == null ? null : JObject.FromObject(customParams));
			return request;
		}

		public static FedRequestMessage ShowClan(Session session, string clanId) => Make(session, Group(clanId), HttpMethod.Get);

		/// <summary>
		/// One of the clan's stored fields.
		/// </summary>
		public static FedRequestMessage GetClanField(Session session, string clanId, string field) => Make(session, Group(clanId) + "/" + Uri.EscapeDataString(field), HttpMethod.Get);

		/// <summary>
		/// Replaces one of the clan's stored fields with the JSON data.
		/// </summary>
		public static FedRequestMessage SetClanField(Session session, string clanId, string field, string data)
		{
			// The field is escaped as its own segment, so "x y" gives groups/{id}/x%20y.
			var request = Make(session, Group(clanId) + "/" + Uri.EscapeDataString(field), HttpMethod.Put);
			request.Parameters["data"] = data;
			return request;
		}

		public static FedRequestMessage ListMembers(Session session, string clanId) => Make(session, Group(clanId) + "/members", HttpMethod.Get);

		public static FedRequestMessage JoinClan(Session session, string clanId, bool alertKairos)
		{
			// Same path as LeaveClan; only the method, POST here and DELETE there, tells join from
			// leave.
			var request = Make(session, Group(clanId) + "/members/me", HttpMethod.Post);
			request.Parameters["alert_kairos"] = alertKairos;
			return request;
		}

		public static FedRequestMessage LeaveClan(Session session, string clanId) => Make(session, Group(clanId) + "/members/me", HttpMethod.Delete);

		/// <summary>
		/// Adds the custom fields to (or replaces them in) a member's record on the clan.
		/// </summary>
		public static FedRequestMessage UpdateMemberCustomFields(Session session, string clanId, Credential credential, CustomProperties custom)
		{
			// The whole "type:username" text is escaped, colon included, and custom is converted
			// without a null check, unlike CreateClan.
			var request = Make(session, Group(clanId) + "/members/" + credential.ToUrlEncodedString(), HttpMethod.Post);
			request.Parameters["custom"] = JObject.FromObject(custom);
			return request;
		}

		/// <summary>
		/// Shares its path with UpdateMemberCustomFields and CheckMembership; DELETE selects the
		/// kick.
		/// </summary>
		public static FedRequestMessage KickMember(Session session, string clanId, Credential credential) => Make(session, Group(clanId) + "/members/" + credential.ToUrlEncodedString(), HttpMethod.Delete);

		/// <summary>
		/// Invites a player to the clan (the player gets a group invitation request).
		/// </summary>
		public static FedRequestMessage InviteMember(Session session, string clanId, Credential credential) => Make(session, Group(clanId) + "/invitations/" + credential.ToUrlEncodedString(), HttpMethod.Post);

		public static FedRequestMessage CheckMembership(Session session, string clanId, Credential credential)
		{
			return Make(session, Group(clanId) + "/members/" + credential.ToUrlEncodedString(), HttpMethod.Get);
		}

		public static FedRequestMessage IncrementClanField(Session session, string clanId, string field, int incrementBy)
		{
			// Unlike GetClanField, the field goes in the parameters, not the path, beside the
			// amount in by.
			var request = Make(session, Group(clanId) + "/increment", HttpMethod.Post);
			request.Parameters["field"] = field;
			request.Parameters["by"] = incrementBy;
			return request;
		}

		private static FedRequestMessage Search(Session session, string category, int limit)
		{
			// Common base of the searches: GET on groups with limit always set and category only
			// through TryAdd.
			var request = Make(session, "groups", HttpMethod.Get);
			request.Parameters.TryAdd("category", category);
			request.Parameters["limit"] = limit;
			return request;
		}

		public static FedRequestMessage SearchClans(Session session, string category, int limit, int offset, bool random)
		{
			// Adds paging and the random flag; offset and random are always written.
			var request = Search(session, category, limit);
			request.Parameters["offset"] = offset;
			request.Parameters["random"] = random;
			return request;
		}

		public static FedRequestMessage SearchClansByKeywords(Session session, string category, string keywords, int limit, int offset)
		{
			var request = Search(session, category, limit);
			request.Parameters["offset"] = offset;
			request.Parameters["keywords"] = keywords;
			return request;
		}

		/// <summary>
		/// Takes no offset; the score goes through TryAdd like category.
		/// </summary>
		public static FedRequestMessage SearchClansByMatchmakingScore(Session session, string category, int limit, int? score)
		{
			var request = Search(session, category, limit);
			request.Parameters.TryAdd("matchmaking_score", score);
			return request;
		}

		public static FedRequestMessage SearchClansByRecommendationScore(Session session, string category, string filter, int limit, int? score)
		{
			// Both the filter and the score go through TryAdd, as category does.
			var request = Search(session, category, limit);
			request.Parameters.TryAdd("recommendation_filter", filter);
			request.Parameters.TryAdd("recommendation_score", score);
			return request;
		}
	}
}
