// Stand-in for the maker's online servers: clans (groups), their fields (with version tags) and their members' custom fields, social profiles, connections (pinned, aliased), the players' social infos, events, walls, messages, the profanity filter and assets.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	public partial class Server
	{
		private readonly List<JObject> groups = new List<JObject>();
		private readonly Dictionary<string, List<JObject>> walls = new Dictionary<string, List<JObject>>();
		private readonly Dictionary<string, JObject> profanity = new Dictionary<string, JObject>();
		private readonly List<JObject> socialRequests = new List<JObject>();
		private readonly Dictionary<string, List<JObject>> inboxes = new Dictionary<string, List<JObject>>();
		private readonly HashSet<(string, string, string)> connections = new HashSet<(string, string, string)>();
		private readonly Dictionary<(string, string, string), JObject> connectionMarks = new Dictionary<(string, string, string), JObject>();
		private readonly Dictionary<string, JObject> socialInfos = new Dictionary<string, JObject>();

		/// <summary>
		/// The events (tournaments) the maker's live operations publish, by id.
		/// </summary>
		public Dictionary<string, JObject> Events { get; } = new Dictionary<string, JObject>();

		/// <summary>
		/// The assets the maker publishes for a client, by client id and name.
		/// </summary>
		public Dictionary<string, byte[]> Assets { get; } = new Dictionary<string, byte[]>();

		private static readonly string[] ClanFields = { "name", "category", "description", "membership", "type", "visibility", "avatar", "recommendation_filter" };
		private static readonly string[] ClanNumbers = { "member_limit", "score", "matchmaking_score", "recommendation_score", "days_offline_before_demotion" };

		private JObject ClanMember(Account account, string role)
		{
			var member = Member(account);
			member["fed_id"] = "fed_id:" + account.FedId;
			member["name"] = account.Profile["name"];
			member["role"] = role;
			return member;
		}

		// A clan field's version tag: its stored value's hash, quoted.
		private static string FieldTag(JToken field) => "\"" + ((uint)(field?.ToString(Newtonsoft.Json.Formatting.None) ?? "").GetHashCode()).ToString("x") + "\"";

		private static JObject PublicClan(JObject clan)
		{
			var copy = (JObject)clan.DeepClone();
			copy.Remove("members");
			copy["member_count"] = ((JArray)clan["members"]).Count;
			return copy;
		}

		private (int, JToken) Social(Call call, string[] path)
		{
			lock (state)
			{
				switch (path.FirstOrDefault())
				{
					case "groups":
						return Groups(call, path);
					case "profiles":
						return SocialProfile(call, path);
					case "walls":
						return Wall(call, path);
					case "connections":
						return Connections(call, path);
					case "requests":
						return Requests(call, path);
					case "events":
						return SocialEvents(call, path);
					case "infos":
						return SocialInfos(call, path);
				}
				return NotFound;
			}
		}

		private (int, JToken) Groups(Call call, string[] path)
		{
			if (path.Length == 1 && call.Method == "POST")
			{
				var clan = new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["custom"] = JObject.Parse(call.Arg("custom") ?? "{}") };
				foreach (var field in ClanFields.Where(x => call.Arg(x) != null))
				{
					clan[field] = call.Arg(field);
				}
				foreach (var field in ClanNumbers.Where(x => call.Arg(x) != null))
				{
					clan[field] = int.Parse(call.Arg(field));
				}
				clan["members"] = new JArray(ClanMember(call.Account, "owner"));
				groups.Add(clan);
				call.Account.Profile["clan"] = clan["id"];
				return Ok(PublicClan(clan));
			}
			if (path.Length == 1 && call.Method == "GET")
			{
				string category = call.Arg("category");
				var keywords = (call.Arg("keywords") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var found = groups.Where(x => (category == null || (string)x["category"] == category)
					&& keywords.All(k => ((string)x["name"] ?? "").Contains(k, StringComparison.OrdinalIgnoreCase) || ((string)x["description"] ?? "").Contains(k, StringComparison.OrdinalIgnoreCase)));
				return Ok(new JArray(found.Skip(int.Parse(call.Arg("offset") ?? "0")).Take(int.Parse(call.Arg("limit") ?? "100")).Select(PublicClan)));
			}
			var group = groups.FirstOrDefault(x => (string)x["id"] == path[1]);
			if (group == null)
			{
				return NotFound;
			}
			var members = (JArray)group["members"];
			string route = string.Join("/", path.Skip(2));
			if (route == "" && call.Method == "GET")
			{
				// A clan shown holds its members too.
				var shown = PublicClan(group);
				shown["members"] = members.DeepClone();
				return Ok(shown);
			}
			if (route == "members" && call.Method == "GET")
			{
				return Ok(members.DeepClone());
			}
			if (route == "increment" && call.Method == "POST")
			{
				string field = call.Arg("field");
				group[field] = (group.Value<int?>(field) ?? 0) + int.Parse(call.Arg("by"));
				return Ok(PublicClan(group));
			}
			if (path.Length == 3 && call.Method == "PUT")
			{
				group[path[2]] = JToken.Parse(call.Arg("data") ?? "null");
				call.Context.Response.Headers["ETag"] = FieldTag(group[path[2]]);
				return Ok(PublicClan(group));
			}
			if (path.Length == 3 && call.Method == "GET" && path[2] != "members")
			{
				if (group[path[2]] == null)
				{
					return NotFound;
				}
				call.Context.Response.Headers["ETag"] = FieldTag(group[path[2]]);
				return Ok(group[path[2]].DeepClone());
			}
			var mine = members.FirstOrDefault(x => (string)x["fed_id"] == "fed_id:" + call.Account.FedId);
			if (path.Length == 4 && path[2] == "invitations" && call.Method == "POST")
			{
				var invited = Resolve(call, path[3]);
				if (mine == null || invited == null)
				{
					return NotFound;
				}
				var invitation = new JObject
				{
					["id"] = Guid.NewGuid().ToString("N"),
					["type"] = "group_invitation",
					["status"] = "pending",
					["requester"] = Person(call.Account),
					["target"] = "fed_id:" + invited.FedId,
					["group"] = PublicClan(group),
					["data"] = new JObject(),
				};
				socialRequests.Add(invitation);
				return Ok(invitation);
			}
			if (route == "members/me" && call.Method == "POST")
			{
				if (mine == null)
				{
					if ((string)group["membership"] == "approval" || members.Count >= (group.Value<int?>("member_limit") ?? int.MaxValue))
					{
						return (403, new JObject { ["error"] = "clan is closed or full" });
					}
					members.Add(ClanMember(call.Account, "member"));
					call.Account.Profile["clan"] = group["id"];
				}
				return Ok(PublicClan(group));
			}
			if (route == "members/me" && call.Method == "DELETE")
			{
				if (mine == null)
				{
					return NotFound;
				}
				mine.Remove();
				call.Account.Profile.Remove("clan");
				return Ok(PublicClan(group));
			}
			if (path.Length == 4 && path[2] == "members" && (call.Method == "GET" || call.Method == "POST"))
			{
				var target = Resolve(call, path[3]);
				var member = members.FirstOrDefault(x => target != null && (string)x["fed_id"] == "fed_id:" + target.FedId);
				// POST: the custom fields sent are added to (or replace) those of the member's record.
				foreach (var field in member != null && call.Method == "POST" ? JObject.Parse(call.Arg("custom") ?? "{}").Properties() : Enumerable.Empty<JProperty>())
				{
					(member["custom"] ??= new JObject())[field.Name] = field.Value;
				}
				return member == null ? NotFound : Ok(member.DeepClone());
			}
			return NotFound;
		}

		private (int, JToken) SocialProfile(Call call, string[] path)
		{
			var account = path.Length == 2 ? Resolve(call, path[1]) : null;
			if (account == null)
			{
				return NotFound;
			}
			if (call.Method == "POST" && account == call.Account)
			{
				foreach (var field in new[] { "name", "language", "country", "status_line" }.Where(x => call.Arg(x) != null))
				{
					account.Profile[field] = call.Arg(field);
				}
				return Ok(new JObject());
			}
			var clans = groups.Where(g => g["members"].Any(m => (string)m["fed_id"] == "fed_id:" + account.FedId)).Select(g => g["id"]);
			return Ok(new JObject { ["credential"] = "fed_id:" + account.FedId, ["name"] = account.Profile["name"], ["groups"] = new JArray(clans) });
		}

		/// <summary>
		/// connections/TYPE[/CREDENTIAL]: GET lists the caller's connections, POST asks for one
		/// (a pending request when it needs approval), DELETE ends one both ways.
		/// </summary>
		private (int, JToken) Connections(Call call, string[] path)
		{
			string type = path.Length > 1 ? path[1] : "friend";
			string me = call.Account.FedId;
			if (path.Length == 2 && call.Method == "GET")
			{
				var friends = connections.Where(x => x.Item1 == type && x.Item2 == me).Select(x => accounts.First(a => a.FedId == x.Item3));
				return Ok(new JArray(friends.Select(x => ConnectionOf(type, me, x))));
			}
			var target = path.Length == 3 || path.Length == 4 ? Resolve(call, path[2]) : null;
			if (target == null)
			{
				return NotFound;
			}
			if (path.Length == 4)
			{
				// .../pin (POST pins, DELETE unpins) and .../alias (POST names the friend): marks
				// of the caller's own on a connection it has.
				var key = (type, me, target.FedId);
				if (!connections.Contains(key) || (path[3] != "pin" && path[3] != "alias"))
				{
					return NotFound;
				}
				if (!connectionMarks.TryGetValue(key, out var marks))
				{
					marks = connectionMarks[key] = new JObject();
				}
				if (path[3] == "pin")
				{
					marks["pinned"] = call.Method != "DELETE";
				}
				else
				{
					marks["alias"] = call.Arg("alias");
				}
				return Ok(ConnectionOf(type, me, target));
			}
			if (call.Method == "DELETE")
			{
				connections.Remove((type, me, target.FedId));
				connections.Remove((type, target.FedId, me));
				return Ok(new JObject());
			}
			if (call.Arg("required_approval") == "false")
			{
				connections.Add((type, me, target.FedId));
				connections.Add((type, target.FedId, me));
				return Ok(new JObject());
			}
			var request = new JObject
			{
				["id"] = Guid.NewGuid().ToString("N"),
				["type"] = "connection_approval",
				["status"] = "pending",
				["requester"] = Person(call.Account),
				["connector"] = Person(target),
				["target"] = "fed_id:" + target.FedId,
				["data"] = new JObject { ["connection_type"] = type },
			};
			socialRequests.Add(request);
			return Ok(request);
		}

		// A connection of the caller's as its list shows it, with the caller's marks on it.
		private JObject ConnectionOf(string type, string me, Account x)
		{
			var connection = new JObject
			{
				["credential"] = "fed_id:" + x.FedId,
				["fed_id"] = x.FedId,
				["name"] = x.Profile["name"],
				["status_line"] = x.Profile["status_line"],
				["credentials"] = new JArray(x.Credentials),
			};
			if (connectionMarks.TryGetValue((type, me, x.FedId), out var marks))
			{
				connection.Merge(marks);
			}
			return connection;
		}

		/// <summary>
		/// infos/me: POST gives the caller its social info (alias, avatar, bio), PUT changes it; an
		/// alias another player has is a conflict. GET infos?alias=TEXT&amp;limit=N: the infos whose
		/// alias starts with the text.
		/// </summary>
		private (int, JToken) SocialInfos(Call call, string[] path)
		{
			if (path.Length == 1 && call.Method == "GET")
			{
				string prefix = call.Arg("alias") ?? "";
				var found = socialInfos.Values.Where(x => ((string)x["Alias"] ?? "").StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
				return Ok(new JArray(found.Take(int.Parse(call.Arg("limit") ?? "10")).Select(x => x.DeepClone())));
			}
			if (path.Length != 2 || path[1] != "me" || (call.Method != "POST" && call.Method != "PUT"))
			{
				return NotFound;
			}
			string me = call.Account.FedId;
			string alias = call.Arg("alias");
			if (alias != null && socialInfos.Any(x => x.Key != me && string.Equals((string)x.Value["Alias"], alias, StringComparison.OrdinalIgnoreCase)))
			{
				return (409, new JObject { ["error"] = "alias taken" });
			}
			if (!socialInfos.TryGetValue(me, out var info))
			{
				info = socialInfos[me] = new JObject { ["FedId"] = "fed_id:" + me, ["Credential"] = "fed_id:" + me };
			}
			info["PlayerName"] = call.Account.Profile["name"];
			foreach (var (field, arg) in new[] { ("Alias", "alias"), ("Avatar", "avatar"), ("Bio", "bio") })
			{
				if (call.Arg(arg) != null)
				{
					info[field] = call.Arg(arg);
				}
			}
			info["SearchName"] = ((string)info["Alias"])?.ToLowerInvariant();
			return Ok(info.DeepClone());
		}

		// A user as a request names them: credential, fed id and name.
		private static JObject Person(Account account)
		{
			return new JObject { ["credential"] = "fed_id:" + account.FedId, ["fed_id"] = account.FedId, ["name"] = account.Profile["name"] };
		}

		/// <summary>
		/// requests/received and requests/sent list the caller's pending requests (of the given type);
		/// requests/received/ID/accept (or reject) answers one, DELETE requests/sent/ID withdraws it.
		/// </summary>
		private (int, JToken) Requests(Call call, string[] path)
		{
			string me = "fed_id:" + call.Account.FedId;
			bool received = path.Length > 1 && path[1] == "received";
			var mine = socialRequests.Where(x => (received ? (string)x["target"] : "fed_id:" + (string)x["requester"]["fed_id"]) == me
				&& (call.Arg("type") == null || (string)x["type"] == call.Arg("type"))).ToList();
			if (path.Length == 2 && call.Method == "GET")
			{
				string status = call.Arg("status") ?? "pending";
				return Ok(new JArray(mine.Where(x => (string)x["status"] == status)));
			}
			var request = path.Length > 2 ? mine.FirstOrDefault(x => (string)x["id"] == path[2]) : null;
			if (request == null)
			{
				return NotFound;
			}
			if (!received && call.Method == "DELETE")
			{
				socialRequests.Remove(request);
				return Ok(new JObject());
			}
			if (received && path.Length == 4 && call.Method == "POST")
			{
				bool accept = path[3] == "accept";
				request["status"] = accept ? "accepted" : "rejected";
				if (accept && (string)request["type"] == "group_invitation")
				{
					var group = groups.FirstOrDefault(x => (string)x["id"] == (string)request["group"]["id"]);
					if (group != null && !group["members"].Any(m => (string)m["fed_id"] == me))
					{
						((JArray)group["members"]).Add(ClanMember(call.Account, "member"));
						call.Account.Profile["clan"] = group["id"];
					}
				}
				else if (accept)
				{
					string type = (string)request["data"]["connection_type"];
					string requester = (string)request["requester"]["fed_id"];
					connections.Add((type, requester, call.Account.FedId));
					connections.Add((type, call.Account.FedId, requester));
				}
				return Ok(request);
			}
			return NotFound;
		}

		/// <summary>
		/// messages/TRANSPORT/CREDENTIAL: POST puts a message in that user's inbox, GET
		/// messages/TRANSPORT/me takes the caller's (a message is read once).
		/// </summary>
		private (int, JToken) Messages(Call call, string[] path)
		{
			lock (state)
			{
				var recipient = path.Length == 3 && path[0] == "messages" ? Resolve(call, path[2]) : null;
				if (recipient == null)
				{
					return NotFound;
				}
				string key = path[1] + "/" + recipient.FedId;
				if (!inboxes.TryGetValue(key, out var inbox))
				{
					inbox = inboxes[key] = new List<JObject>();
				}
				if (call.Method == "GET" && recipient == call.Account)
				{
					var read = new JArray(inbox.Select(x => x.DeepClone()));
					inbox.Clear();
					return Ok(read);
				}
				if (call.Method == "POST")
				{
					var message = new JObject(call.Args.Properties().Where(x => x.Name != "access_token"));
					message["id"] = Guid.NewGuid().ToString("N");
					message["from"] = "fed_id:" + call.Account.FedId;
					inbox.Add(message);
					return Ok(new JObject { ["id"] = message["id"] });
				}
				return NotFound;
			}
		}

		/// <summary>
		/// events/ID reads an event, events?ids=A,B several; events/ID/participants/CREDENTIAL
		/// enters (POST) or leaves (DELETE) it.
		/// </summary>
		private (int, JToken) SocialEvents(Call call, string[] path)
		{
			if (path.Length == 1)
			{
				var ids = (call.Arg("ids") ?? "").Split(',');
				return Ok(new JArray(ids.Where(Events.ContainsKey).Select(x => Events[x].DeepClone())));
			}
			if (!Events.TryGetValue(path[1], out var socialEvent))
			{
				return NotFound;
			}
			if (path.Length == 2)
			{
				return Ok(socialEvent.DeepClone());
			}
			var participant = path.Length == 4 && path[2] == "participants" ? Resolve(call, path[3]) : null;
			if (participant == null)
			{
				return NotFound;
			}
			var participants = socialEvent["participants"] as JArray ?? (JArray)(socialEvent["participants"] = new JArray());
			var entry = participants.FirstOrDefault(x => (string)x == "fed_id:" + participant.FedId);
			if (call.Method == "POST" && entry == null)
			{
				participants.Add("fed_id:" + participant.FedId);
			}
			else if (call.Method == "DELETE")
			{
				entry?.Remove();
			}
			return Ok(new JObject { ["participants"] = participants.Count });
		}

		/// <summary>
		/// walls/TYPE/ID: POST adds a post, GET reads the newest first.
		/// </summary>
		private (int, JToken) Wall(Call call, string[] path)
		{
			if (path.Length != 3)
			{
				return NotFound;
			}
			string key = path[1] + "/" + path[2];
			if (!walls.TryGetValue(key, out var posts))
			{
				posts = walls[key] = new List<JObject>();
			}
			if (call.Method == "POST")
			{
				posts.Add(new JObject
				{
					["id"] = (posts.Count + 1).ToString(),
					["type"] = call.Arg("type"),
					["text"] = call.Arg("text"),
					["language"] = call.Arg("language"),
					["actor"] = new JObject { ["credential"] = "fed_id:" + call.Account.FedId, ["name"] = call.Account.Profile["name"] },
					["creation"] = DateTimeOffset.UtcNow.ToString("o"),
				});
				return Ok(new JObject());
			}
			string language = call.Arg("language");
			var read = posts.AsEnumerable().Reverse().Where(x => language == null || (string)x["language"] == language);
			return Ok(new JArray(read.Take(int.Parse(call.Arg("limit") ?? "50"))));
		}

		/// <summary>
		/// profanity/LANGUAGE: POST adds a word, DELETE removes it, POST .../filter stars the
		/// blacklisted words of a message; GET profanity lists every language's words.
		/// </summary>
		private (int, JToken) Profanity(Call call, string[] path)
		{
			lock (state)
			{
				if (path.Length == 1 && call.Method == "GET")
				{
					return Ok(new JObject(profanity.Select(x => new JProperty(x.Key, x.Value.DeepClone()))));
				}
				string language = path[1];
				if (!profanity.TryGetValue(language, out var words))
				{
					words = profanity[language] = new JObject { ["blacklisted"] = new JArray(), ["whitelisted"] = new JArray() };
				}
				string word = call.Arg("word");
				if (path.Length == 2 && call.Method == "POST")
				{
					((JArray)words[call.Arg("blacklisted") == "true" ? "blacklisted" : "whitelisted"]).Add(word);
					return Ok(new JObject());
				}
				if (path.Length == 2 && call.Method == "DELETE")
				{
					foreach (var list in new[] { "blacklisted", "whitelisted" })
					{
						words[list].Where(x => (string)x == word).ToList().ForEach(x => x.Remove());
					}
					return Ok(new JObject());
				}
				if (path.Length == 3 && path[2] == "filter")
				{
					var black = words["blacklisted"].Select(x => (string)x).ToList();
					var parts = (call.Arg("message") ?? "").Split(' ');
					bool matches = parts.Any(x => black.Contains(x.ToLowerInvariant()));
					var result = string.Join(" ", parts.Select(x => black.Contains(x.ToLowerInvariant()) ? new string('*', x.Length) : x));
					return Ok(new JObject { ["matches"] = matches, ["result"] = result });
				}
				return NotFound;
			}
		}

		/// <summary>
		/// assets/CLIENT/NAME, or storage's data/CREDENTIAL/KEY: the file's bytes.
		/// </summary>
		private void File(Call call, Dictionary<string, byte[]> files, string[] path, string kind)
		{
			byte[] bytes = null;
			lock (state)
			{
				if (path.Length == 3 && path[0] == kind)
				{
					files.TryGetValue(path[1] + "/" + path[2], out bytes);
				}
			}
			if (bytes == null)
			{
				Reply(call, NotFound);
				return;
			}
			call.Context.Response.StatusCode = 200;
			call.Context.Response.ContentLength64 = bytes.Length;
			call.Context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			call.Context.Response.Close();
		}
	}
}
