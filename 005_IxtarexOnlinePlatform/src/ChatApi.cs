/*
 * Builds the group chat service's HTTP requests without sending them. Subscribing to a channel or
 * room returns the addresses used afterwards: Listen polls the listen URI with GET, and every
 * other command is a POST to the command URI whose "action" parameter names the command. Reports
 * go to the service's own "reports" path as JSON. All requests use the "chat" scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the group chat's requests: subscribing gives a room's command and listen URLs, and
	/// the commands are posted to the command URL.
	/// </summary>
	public static class ChatApi
	{
		public const string Scope = "chat";

		public enum MessageType
		{
			message,
			game
		}

		private static FedRequestMessage Subscribe(Session session, string kind, string name, string language, string reconnectKey)
		{
			// Name and language are escaped into path segments; e.g. kind "rooms", name "a b",
			// language null gives "rooms/a%20b//subscribe".
			var request = new FedRequestMessage(OnlineService.GroupChat, $"{kind}/{Uri.EscapeDataString(name)}/{Uri.EscapeDataString(language ?? "")}/subscribe", session, Scope) { Method = HttpMethod.Post };
			request.Parameters.TryAdd("reconnect_key", reconnectKey);
			return request;
		}

		public static FedRequestMessage SubscribeToChannel(Session session, string channel, string language, string reconnectKey)
		{
			return Subscribe(session, "channels", channel, language, reconnectKey);
		}

		public static FedRequestMessage SubscribeToRoom(Session session, string room, string language, string reconnectKey)
		{
			return Subscribe(session, "rooms", room, language, reconnectKey);
		}

		public static FedRequestMessage Listen(Session session, Uri listenUri)
		{
			// A GET on the listen URI obtained when subscribing.
			return new FedRequestMessage(listenUri, session, Scope) { Method = HttpMethod.Get };
		}

		private static FedRequestMessage Command(Session session, Uri commandUri, string action)
		{
			var request = new FedRequestMessage(commandUri, session, Scope) { Method = HttpMethod.Post };
			// Every command carries its "action"; the callers then add their own parameters.
			request.Parameters["action"] = action;
			return request;
		}

		public static FedRequestMessage SendMessage(Session session, Uri commandUri, ChatUser sender, string message, MessageType type, CustomProperties customParams)
		{
			var request = Command(session, commandUri, "send_message");
			// The enum name is sent, so "message" or "game".
			request.Parameters["type"] = type.ToString();
			request.Parameters["text"] = message;
			// Sender and custom parameters are serialized to JSON objects; null stays null.
			request.Parameters.TryAdd("sender", sender == null ? null : JObject.FromObject(sender));
			request.Parameters.TryAdd("custom", customParams == null ? null : JObject.FromObject(customParams));
			return request;
		}

		public static FedRequestMessage ReportUser(Session session, ChatUser sender, ChatUser reported, string clientId, string language, ChannelType channelType, string channelName, ReportType reportType, string reportDescription, IEnumerable<ChatMessage> messages)
		{
			var request = new FedRequestMessage(OnlineService.GroupChat, "reports", session, Scope) { Method = HttpMethod.Post };
			// This request sends its parameters as JSON, while the commands keep the default
			// format.
			request.Parameters.FormatType = RequestParametersSerializationFormat.Json;
			request.Parameters["reporter"] = JObject.FromObject(sender);
			request.Parameters["reported"] = JObject.FromObject(reported);
			request.Parameters["client_id"] = clientId;
			request.Parameters.TryAdd("language", language);
			request.Parameters["channel_type"] = channelType.ToString();
			request.Parameters.TryAdd("channel", channelName);
			request.Parameters["report_type"] = reportType.ToString();
			request.Parameters.TryAdd("description", reportDescription);
			// The messages are turned into a list first and sent as one JSON array.
			request.Parameters["messages"] = JArray.FromObject(messages.ToList());
			return request;
		}

		public static FedRequestMessage ListUsers(Session session, Uri commandUri, int offset, int limit)
		{
			var request = Command(session, commandUri, "list_users");
			// Offset and limit select the page of users that is returned.
			request.Parameters["offset"] = offset;
			request.Parameters["limit"] = limit;
			return request;
		}

		private static FedRequestMessage Sanction(Session session, Uri commandUri, string action, Credential user, string reason, int? durationInSeconds)
		{
			var request = Command(session, commandUri, action);
			// The credential is cast to RequestValue before it is stored as a parameter.
			request.Parameters["credential"] = (RequestValue)user;
			request.Parameters.TryAdd("reason", reason);
			request.Parameters.TryAdd("duration", durationInSeconds);
			return request;
		}

		public static FedRequestMessage KickUser(Session session, Uri commandUri, Credential user, string reason, int? durationInSeconds)
		{
			return Sanction(session, commandUri, "kick", user, reason, durationInSeconds);
		}

		/// <summary>
		/// Passes no reason and no duration.
		/// </summary>
		public static FedRequestMessage UnkickUser(Session session, Uri commandUri, Credential user)
		{
			return Sanction(session, commandUri, "unkick", user, null, null);
		}

		public static FedRequestMessage MuteUser(Session session, Uri commandUri, Credential user, string reason, int? durationInSeconds)
		{
			return Sanction(session, commandUri, "mute", user, reason, durationInSeconds);
		}

		public static FedRequestMessage UnmuteUser(Session session, Uri commandUri, Credential user)
		{
			return Sanction(session, commandUri, "unmute", user, null, null);
		}
	}
}
