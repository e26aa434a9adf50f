/*
 * Builds the social service's requests for events, connections and pending requests, all through
 * Make under the "social" scope. Each path part supplied by the caller is escaped so it stays one
 * segment, and credentials use their own ToUrlEncodedString. Optional values go through TryAdd, so
 * null ones are left out of the request. Flags such as required_approval and alert_kairos are
 * always sent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the social service's requests: events, connections and pending requests.
	/// </summary>
	public static class SocialApi
	{
		public const string Scope = "social";

		/// <summary>
		/// What is done with a received request; the game names each by the request or by its id.
		/// </summary>
		public enum RequestOperation
		{
			Accept,
			Reject,
			AcceptRequest,
			RejectRequest,
			DeleteRequest,
			AcceptId,
			DeleteId
		}

		/// <summary>
		/// Several enum members share one path word. Accept, AcceptRequest and AcceptId map to
		/// "accept". DeleteRequest and DeleteId map to "delete". Everything else, meaning Reject
		/// and RejectRequest, falls to "reject".
		/// </summary>
		private static string OperationName(RequestOperation op)
		{
			switch (op)
			{
				case RequestOperation.Accept:
				case RequestOperation.AcceptRequest:
				case RequestOperation.AcceptId:
					return "accept";
				case RequestOperation.DeleteRequest:
				case RequestOperation.DeleteId:
					return "delete";
				default:
					return "reject";
			}
		}

		private static FedRequestMessage Make(Session session, string path, HttpMethod method)
		{
			return new FedRequestMessage(OnlineService.Social, path, session, Scope) { Method = method };
		}

		/// <summary>
		/// Builds the path shared by every event request. The id is escaped here, so callers pass
		/// it raw.
		/// </summary>
		private static string Event(string eventId) => $"events/{Uri.EscapeDataString(eventId)}";

		public static FedRequestMessage GetEventRequest(Session session, string eventId, string lang)
		{
			var request = Make(session, Event(eventId), HttpMethod.Get);
			request.Parameters.TryAdd("lang", lang);
			return request;
		}

		public static FedRequestMessage GetEventsRequest(Session session, IEnumerable<string> eventIds, string lang)
		{
			var request = Make(session, "events", HttpMethod.Get);
			// The ids are joined into one comma list, so a, b and c give "a,b,c". An empty
			// sequence still sends ids, as an empty string.
			request.Parameters["ids"] = string.Join(",", eventIds);
			request.Parameters.TryAdd("lang", lang);
			return request;
		}

		public static FedRequestMessage GetAwardParticipantsRequest(Session session, string eventId, string credential)
		{
			return Make(session, $"{Event(eventId)}/participants/{Uri.EscapeDataString(credential)}/awards", HttpMethod.Get);
		}

		public static FedRequestMessage ParticipateEventRequest(Session session, string eventId, string credential)
		{
			return Make(session, $"{Event(eventId)}/participants/{Uri.EscapeDataString(credential)}", HttpMethod.Post);
		}

		public static FedRequestMessage UnparticipateEventRequest(Session session, string eventId, string credential)
		{
			return Make(session, $"{Event(eventId)}/participants/{Uri.EscapeDataString(credential)}", HttpMethod.Delete);
		}

		public static FedRequestMessage GetAddConnectionRequest(Session session, Credential target, string connectionType, Credential? requester, bool requiredApproval, bool alertKairos)
		{
			var request = Make(session, $"connections/{Uri.EscapeDataString(connectionType)}/{target.ToUrlEncodedString()}", HttpMethod.Post);
			// The requester is sent as its string form. A null requester leaves the parameter out.
			request.Parameters.TryAdd("requester", requester?.ToString());
			request.Parameters["required_approval"] = requiredApproval;
			request.Parameters["alert_kairos"] = alertKairos;
			return request;
		}

		public static FedRequestMessage GetConnectionListRequest(Session session, string connectionType, TimeSpan? timeSinceLastLogin, uint? limit, bool? online)
		{
			var request = Make(session, $"connections/{Uri.EscapeDataString(connectionType)}", HttpMethod.Get);
			// The cast cuts toward zero to whole seconds, so 90.7 seconds sends 90. A null span
			// sends nothing.
			request.Parameters.TryAdd("last_login_seconds", (long?)timeSinceLastLogin?.TotalSeconds);
			// A uint? or bool? value goes through the generic TryAdd, so a null value leaves its
			// parameter out.
			request.Parameters.TryAdd("limit", limit);
			request.Parameters.TryAdd("online", online);
			return request;
		}

		public static FedRequestMessage GetDeleteConnectionRequest(Session session, Credential target, string connectionType)
		{
			return Make(session, $"connections/{Uri.EscapeDataString(connectionType)}/{target.ToUrlEncodedString()}", HttpMethod.Delete);
		}

		/// <summary>
		/// Shared by the received and sent listings. type, limit and offset are each sent only when
		/// given.
		/// </summary>
		private static FedRequestMessage Requests(Session session, string path, string requestType, uint? limit, uint? offset)
		{
			var request = Make(session, path, HttpMethod.Get);
			request.Parameters.TryAdd("type", requestType);
			request.Parameters.TryAdd("limit", limit);
			request.Parameters.TryAdd("offset", offset);
			return request;
		}

		public static FedRequestMessage GetPendingRequests(Session session, string requestType, uint? limit, uint? offset, string status)
		{
			var request = Requests(session, "requests/received", requestType, limit, offset);
			// Only the received listing takes a status filter, and only when it isn't null.
			request.Parameters.TryAdd("status", status);
			return request;
		}

		public static FedRequestMessage GetSentPendingRequests(Session session, string requestType, uint? limit, uint? offset)
		{
			return Requests(session, "requests/sent", requestType, limit, offset);
		}

		public static FedRequestMessage CancelSentPendingRequest(Session session, string requestId)
		{
			// Cancelling a sent request is a DELETE on its own path, unlike the choices on
			// received requests, which use POST.
			return Make(session, $"requests/sent/{Uri.EscapeDataString(requestId)}", HttpMethod.Delete);
		}

		public static FedRequestMessage MakeChoiceOnPendingRequest(Session session, RequestOperation op, string requestId)
		{
			// The choice is the last path segment. For example, AcceptId on request 42 posts to
			// requests/received/42/accept.
			return Make(session, $"requests/received/{Uri.EscapeDataString(requestId)}/{OperationName(op)}", HttpMethod.Post);
		}
	}
}
