/*
 * Builds lobby commands as JSON objects rather than HTTP requests: each carries an action, usually
 * a room_id, and any arguments. Command lays out that shape, and WithReservations adds reservation
 * codes and a timeout, so the room-creating and reservation commands share one layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.Lobby
{
	/// <summary>
	/// Builds the lobby's commands: a JSON object with the "action" and its arguments.
	/// </summary>
	public static class LobbyApi
	{
		private static JObject Command(string action, string roomId = null, IDictionary<string, object> arguments = null)
		{
			var command = new JObject { ["action"] = action };
			if (roomId != null)
			{
				command["room_id"] = roomId;
			}
			if (arguments != null)
			{
				// Arguments are written after action and room_id, so an argument with either name
				// replaces it; null values become JSON null.
				foreach (var argument in arguments)
				{
					command[argument.Key] = argument.Value == null ? JValue.CreateNull() : JToken.FromObject(argument.Value);
				}
			}
			return command;
		}

		private static JObject WithReservations(JObject command, IEnumerable<string> reservationCodes, TimeSpan? timeout)
		{
			if (reservationCodes != null)
			{
				// Codes are copied into a new array; an empty list still writes an empty array,
				// and null writes nothing.
				command["reservation_codes"] = new JArray(reservationCodes.ToArray());
			}
			if (timeout.HasValue)
			{
				// Only whole seconds are sent: 2.9 seconds becomes 2.
				command["timeout"] = (int)timeout.Value.TotalSeconds;
			}
			return command;
		}

		public static JObject GetRoomInfo(string roomId) => Command("get room info", roomId);

		public static JObject CreateRoom(string serverType, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes, TimeSpan? timeout)
		{
			var command = Command("create room", null, roomInfo);
			// Written after roomInfo, so it overrides any server_type key there.
			command["server_type"] = serverType;
			return WithReservations(command, reservationCodes, timeout);
		}

		public static JObject CreateTeamRoom(string roomId, Dictionary<string, object> roomInfo, IEnumerable<string> reservationCodes, TimeSpan? timeout)
		{
			return WithReservations(Command("create team room", roomId, roomInfo), reservationCodes, timeout);
		}

		public static JObject UpdateRoom(string roomId, Dictionary<string, object> roomInfo) => Command("update room", roomId, roomInfo);

		public static JObject Reserve(string roomId, IEnumerable<string> reservationCodes) => WithReservations(Command("reserve", roomId), reservationCodes, null);

		/// <summary>
		/// Same shape as Reserve, differing only in the action.
		/// </summary>
		public static JObject RemoveReservations(string roomId, IEnumerable<string> reservationCodes) => WithReservations(Command("remove reservation", roomId), reservationCodes, null);

		/// <summary>
		/// Without a credential the sender leaves.
		/// </summary>
		public static JObject LeaveRoom(string roomId, string credential)
		{
			var command = Command("leave room", roomId);
			if (credential != null)
			{
				command["credential"] = credential;
			}
			return command;
		}

		public static JObject DeleteRoom(string roomId) => Command("delete room", roomId);

		public static JObject GetGameController(string roomId) => Command("get game controller", roomId);

		public static JObject JoinRoom(string roomId, string reservationCode)
		{
			var command = Command("join room", roomId);
			if (reservationCode != null)
			{
				// Omitted when null, so a join without a code has no reservation_code key.
				command["reservation_code"] = reservationCode;
			}
			return command;
		}

		public static JObject UpdateUser(string roomId, Credential fedId, Dictionary<string, object> roomUserInfo)
		{
			var command = Command("update user", roomId, roomUserInfo);
			// Written after roomUserInfo, so it overrides any credential key there; the federation
			// id goes as its text.
			command["credential"] = fedId.ToString();
			return command;
		}

		public static JObject LaunchGame(string roomId) => Command("launch game", roomId);
	}
}
