/*
 * Wraps a lobby room's JSON object and reads and writes it through typed properties. The members,
 * reservations and tags arrays live inside that object and are created on first use. Members go in
 * and out as RoomUser objects converted to and from JSON, and ToJObject hands out a deep copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A lobby room as the lobby and the matchmaker describe it: its JSON object, read and written
	/// through the properties below.
	/// </summary>
	public class Room
	{
		private JObject json;

		public Room(JToken roomObj)
		{
			// Keeps the given object itself, so later changes appear in the caller's token;
			// anything that is not an object gives an empty room.
			json = roomObj as JObject ?? new JObject();
		}

		public Room(string id, string serverType, int capacity, RoomUser owner, string lobbyHost, int lobbyPort, int lobbyHttpPort)
		{
			// lobby_port and lobby_tcp_port both take lobbyPort; a given owner is stored both as
			// owner and, through AddMember, as the first member.
			json = new JObject
			{
				["id"] = id,
				["server_type"] = serverType,
				["capacity"] = capacity,
				["owner"] = owner?.ToJObject(),
				["members"] = new JArray(),
				["reservations"] = new JArray(),
				["lobby_host"] = lobbyHost,
				["lobby_port"] = lobbyPort,
				["lobby_tcp_port"] = lobbyPort,
				["lobby_http_port"] = lobbyHttpPort,
			};
			LastActivityTime = DateTime.UtcNow;
			if (owner != null)
			{
				AddMember(owner);
			}
		}

		public object this[string key]
		{
			get { return json[key]; }
			set { json[key] = value == null ? JValue.CreateNull() : value as JToken ?? JToken.FromObject(value); }
		}

		public string Id => json.SafeGetString("id");
		public string ServerType => json.SafeGetString("server_type");
		public int Capacity => json.SafeGetInt("capacity");
		public RoomUser Owner => json["owner"] is JObject owner ? new RoomUser(owner) : null;
		public string LobbyHost => json.SafeGetString("lobby_host");
		public int LobbyPort => json.SafeGetInt("lobby_port");
		public int LobbyTcpPort => json.SafeGetInt("lobby_tcp_port");
		public int LobbyHttpPort => json.SafeGetInt("lobby_http_port");
		/// <summary>
		/// Falls back from public to private to plain controller host whenever the earlier key
		/// reads as null.
		/// </summary>
		public string ControllerHost => json.SafeGetString("controller_public_host") ?? json.SafeGetString("controller_private_host") ?? json.SafeGetString("controller_host");
		public int ControllerPort => json.SafeGetInt("controller_port");
		public int ControllerTcpPort => json.SafeGetInt("controller_tcp_port");
		public bool GameStarted => json.SafeGetBool("game_started");
		public bool IsLocal => json.SafeGetBool("_local");
		public string Created => json.SafeGetString("created");
		public int Timeout => json.SafeGetInt("timeout");
		public int LaunchTimeout => json.SafeGetInt("launch_timeout");
		public bool HasLaunchTimeout => LaunchTimeout > 0;
		public bool IsValid => !string.IsNullOrEmpty(Id);

		public DateTime LastActivityTime
		{
			get { return json.SafeGetDateTime("last_activity"); }
			set { json["last_activity"] = value.ToISO8601(); }
		}

		/// <summary>
		/// Built anew on every read, so adding to the returned list leaves the room unchanged; use
		/// AddMember or UpdateMember.
		/// </summary>
		public List<RoomUser> Members => MembersArray.Select(x => new RoomUser(x)).ToList();

		public bool Empty => MembersArray.Count == 0;

		public int MemberCount => MembersArray.Count;

		/// <summary>
		/// Negative when over capacity: capacity 4 with 5 members gives -1, and Full is then true.
		/// </summary>
		public int AvailableSlots => Capacity - MemberCount;

		public bool Full => MemberCount >= Capacity;

		public bool HasMember(Credential credential) => GetMember(credential) != null;

		public string ClientId => Owner?.ClientId;

		public int MatchmakeScore => json.SafeGetInt("matchmake_score");

		/// <summary>
		/// A missing or non-array members value is replaced by an empty array, so even reading
		/// MemberCount can change the JSON.
		/// </summary>
		private JArray MembersArray => json["members"] as JArray ?? (JArray)(json["members"] = new JArray());

		private JArray Reservations => json["reservations"] as JArray ?? (JArray)(json["reservations"] = new JArray());

		public RoomUser GetMember(Credential credential)
		{
			return Members.FirstOrDefault(x => x.FedId == credential || x.Credential == credential);
		}

		public RoomUser GetMemberByFedId(string fedId)
		{
			return Members.FirstOrDefault(x => x.Account == fedId || (string)x.FedId == fedId);
		}

		public void AddMember(RoomUser user)
		{
			MembersArray.Add(user.ToJObject());
		}

		/// <summary>
		/// Replaces the member with the same federation id.
		/// </summary>
		public void UpdateMember(RoomUser user)
		{
			var members = MembersArray;
			for (int i = 0; i < members.Count; i++)
			{
				// Only the first match is replaced; a user with no match is not added.
				if (new RoomUser(members[i]).FedId == user.FedId)
				{
					members[i] = user.ToJObject();
					return;
				}
			}
		}

		public void Leave(Credential credential)
		{
			// Removes only the first member matching by federation id or credential; no match does
			// nothing.
			var member = MembersArray.FirstOrDefault(x => { var user = new RoomUser(x); return user.FedId == credential || user.Credential == credential; });
			member?.Remove();
		}

		public void Leave(RoomUser user)
		{
			Leave(user.FedId);
		}

		/// <summary>
		/// Reserves count places under one code.
		/// </summary>
		public void AddReservations(string reservationCode, int count)
		{
			// A negative count adds nothing; ("abc", 3) adds abc three times.
			AddReservations(Enumerable.Repeat(reservationCode, System.Math.Max(count, 0)));
		}

		public void AddReservations(IEnumerable<string> reservationCodes)
		{
			foreach (var code in reservationCodes)
			{
				Reservations.Add(code);
			}
		}

		public void RemoveReservations(IEnumerable<string> reservationCodes)
		{
			foreach (var code in reservationCodes.ToList())
			{
				RemoveReservations(code, int.MaxValue);
			}
		}

		/// <summary>
		/// Removes up to count reservations with this code.
		/// </summary>
		public void RemoveReservations(string reservationCode, int count)
		{
			// Matches are collected before removal so the array is not changed while being
			// filtered; ("abc", 2) with three abc entries leaves one, and int.MaxValue removes
			// them all.
			foreach (var reservation in Reservations.Where(x => x.ToString() == reservationCode).Take(count).ToList())
			{
				reservation.Remove();
			}
		}

		public void Tag(string tag)
		{
			// The tags array is created on first use, and a repeated tag is added again.
			var tags = json["tags"] as JArray ?? (JArray)(json["tags"] = new JArray());
			tags.Add(tag);
		}

		public bool HasAttribute(string key)
		{
			// True also for a key holding JSON null, since only a missing key reads as null.
			return json[key] != null;
		}

		public T GetAttribute<T>(string key)
		{
			// A missing key is not handled here; GetAttributeOrDefault covers that case and JSON
			// null.
			return json[key].ToObject<T>();
		}

		public T GetAttributeOrDefault<T>(string key, T defaultValue = default(T))
		{
			var value = json[key];
			return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
		}

		public JObject ToJObject()
		{
			return (JObject)json.DeepClone();
		}

		public override string ToString()
		{
			return Json.ToCompactString(json);
		}
	}
}
