/*
 * Builds FedRequestMessage objects for the group chat service's profanity endpoints, all under the
 * "chat" scope. Nothing is sent here; the caller sends each request. The language is escaped into
 * the path, so it always stays a single path segment. The word or message goes into the request's
 * Parameters.
 */
using System;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the profanity filter's requests.
	/// </summary>
	public static class ProfanityApi
	{
		public const string Scope = "chat";

		public static FedRequestMessage AddWord(Session session, string word, string language, bool isBadWord)
		{
			var request = new FedRequestMessage(OnlineService.GroupChat, $"profanity/{Uri.EscapeDataString(language)}", session, Scope) { Method = HttpMethod.Post };
			request.Parameters["word"] = word;
			// The flag is always set as a bool, so false is sent explicitly rather than left out.
			request.Parameters["blacklisted"] = isBadWord;
			return request;
		}

		public static FedRequestMessage RemoveWord(Session session, string word, string language)
		{
			var request = new FedRequestMessage(OnlineService.GroupChat, $"profanity/{Uri.EscapeDataString(language)}", session, Scope) { Method = HttpMethod.Delete };
			request.Parameters["word"] = word;
			return request;
		}

		public static FedRequestMessage ShowWords(Session session)
		{
			// This request has no language segment and no parameters. It is the only builder here
			// that uses GET rather than changing the list.
			return new FedRequestMessage(OnlineService.GroupChat, "profanity", session, Scope) { Method = HttpMethod.Get };
		}

		public static FedRequestMessage FilterMessage(Session session, string language, string message)
		{
			var request = new FedRequestMessage(OnlineService.GroupChat, $"profanity/{Uri.EscapeDataString(language)}/filter", session, Scope) { Method = HttpMethod.Post };
			request.Parameters["message"] = message;
			return request;
		}
	}
}
