// Stand-in for the maker's online servers: the matchmaker and the lobby's rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	public partial class Server
	{
		private readonly List<JObject> rooms = new List<JObject>();

		/// <summary>
		/// The capacity of new rooms when the request names none.
		/// </summary>
		public int DefaultRoomCapacity { get; set; } = 4;

		private JObject Member(Account account)
		{
			return new JObject { ["credential"] = account.Credentials.FirstOrDefault() ?? "fed_id:" + account.FedId, ["fed_id"] = account.FedId };
		}

		private JObject FindRoom(string id) => rooms.FirstOrDefault(x => (string)x["id"] == id);

		private static JArray Members(JObject room) => (JArray)room["members"];

		private JObject NewRoom(Account owner, string serverType, int capacity)
		{
			var room = new JObject
			{
				["id"] = Guid.NewGuid().ToString("N"),
				["server_type"] = serverType,
				["capacity"] = capacity,
				["owner"] = Member(owner),
				["members"] = new JArray(Member(owner)),
				["reservations"] = new JArray(),
				["lobby_host"] = Url.Host,
				["lobby_port"] = Port,
				["lobby_http_port"] = Port,
				["_local"] = true,
				["game_started"] = false,
				["created"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss'Z'"),
			};
			rooms.Add(room);
			return room;
		}

		/// <summary>
		/// The rooms of a server type whose attributes equal every filter_NAME argument.
		/// </summary>
		private IEnumerable<JObject> Matching(Call call, string serverType)
		{
			var filters = call.Args.Properties().Where(x => x.Name.StartsWith("filter_")).ToList();
			return rooms.Where(room => (string)room["server_type"] == serverType
				&& filters.All(f => room[f.Name.Substring(7)]?.ToString() == f.Value.ToString()));
		}

		/// <summary>
		/// rooms/TYPE: GET lists rooms; POST rooms/TYPE/quick_launch (or automatch) puts the caller
		/// in an open room of that type, made when none is open.
		/// </summary>
		/// <summary>
		/// The games' matchmaking configs by server type.
		/// </summary>
		public Dictionary<string, JObject> GameConfigs { get; } = new Dictionary<string, JObject>();

		private (int, JToken) Matchmaker(Call call, string[] path)
		{
			lock (state)
			{
				if (path.FirstOrDefault() == "sessions")
				{
					return HolosSessions(call, path);
				}
				if (path.Length == 2 && path[0] == "games" && call.Method == "GET")
				{
					// A game's matchmaking config: what a test set, else only its server type.
					return Ok(GameConfigs.TryGetValue(path[1], out var config) ? config : new JObject { ["game"] = new JObject { ["server_type"] = path[1] } });
				}
				if (path.Length == 2 && path[0] == "rooms" && call.Method == "GET")
				{
					int limit = int.Parse(call.Arg("limit") ?? "100");
					return Ok(new JArray(Matching(call, path[1]).Take(limit)));
				}
				if (path.Length == 3 && path[0] == "rooms" && call.Method == "POST")
				{
					var room = Matching(call, path[1]).FirstOrDefault(x => !(bool)x["game_started"] && Members(x).Count < (int)x["capacity"]);
					if (room == null)
					{
						room = NewRoom(call.Account, path[1], DefaultRoomCapacity);
					}
					else if (!Members(room).Any(x => (string)x["fed_id"] == call.Account.FedId))
					{
						Members(room).Add(Member(call.Account));
					}
					return Ok(room);
				}
				return NotFound;
			}
		}

		/// <summary>
		/// The lobby's commands: a JSON "command" with its "action"; answers carry "success".
		/// </summary>
		private (int, JToken) LobbyCommand(Call call)
		{
			var command = JObject.Parse(call.Arg("command") ?? "{}");
			string action = (string)command["action"];
			var response = new JObject { ["action"] = action, ["success"] = true };
			lock (state)
			{
				if (action == "create room")
				{
					var room = NewRoom(call.Account, (string)command["server_type"], (int?)command["capacity"] ?? DefaultRoomCapacity);
					foreach (var property in command.Properties().Where(x => x.Name != "action" && x.Name != "server_type" && x.Name != "capacity" && x.Name != "reservation_codes"))
					{
						room[property.Name] = property.Value;
					}
					((JArray)room["reservations"]).Merge(command["reservation_codes"] ?? new JArray());
					response["room_id"] = room["id"];
					return Ok(response);
				}
				var target = FindRoom((string)command["room_id"]);
				if (target == null)
				{
					return Ok(new JObject { ["action"] = action, ["success"] = false, ["error"] = $"Room {command["room_id"]} not found." });
				}
				string who = ((string)command["credential"])?.Replace("fed_id:", "") ?? call.Account.FedId;
				var member = Members(target).FirstOrDefault(x => (string)x["fed_id"] == who);
				switch (action)
				{
					case "join room":
						if (member == null)
						{
							if (Members(target).Count >= (int)target["capacity"])
							{
								return Ok(new JObject { ["action"] = action, ["success"] = false, ["error"] = "Room is full." });
							}
							Members(target).Add(Member(call.Account));
						}
						var code = target["reservations"].FirstOrDefault(x => x.ToString() == (string)command["reservation_code"]);
						code?.Remove();
						break;
					case "leave room":
						if (member == null)
						{
							return Ok(new JObject { ["action"] = action, ["success"] = false, ["error"] = $"User {who} not found in room." });
						}
						member.Remove();
						break;
					case "get room info":
						response["room"] = target.DeepClone();
						break;
					case "update room":
						foreach (var property in command.Properties().Where(x => x.Name != "action" && x.Name != "room_id"))
						{
							target[property.Name] = property.Value;
						}
						break;
					case "update user":
						if (member == null)
						{
							return Ok(new JObject { ["action"] = action, ["success"] = false, ["error"] = $"User {who} not found in room." });
						}
						foreach (var property in command.Properties().Where(x => x.Name != "action" && x.Name != "room_id" && x.Name != "credential"))
						{
							member[property.Name] = property.Value;
						}
						break;
					case "delete room":
						rooms.Remove(target);
						break;
					case "reserve":
						((JArray)target["reservations"]).Merge(command["reservation_codes"]);
						break;
					case "remove reservation":
						var codes = command["reservation_codes"].Select(x => x.ToString()).ToList();
						foreach (var reservation in target["reservations"].Where(x => codes.Contains(x.ToString())).ToList())
						{
							reservation.Remove();
						}
						break;
					case "launch game":
						target["game_started"] = true;
						break;
					case "get game controller":
						response["controller_host"] = target["controller_host"];
						break;
					default:
						return Ok(new JObject { ["action"] = action, ["success"] = false, ["error"] = "Unknown action." });
				}
				response["room_id"] = target["id"];
				return Ok(response);
			}
		}
	}
}
