// Stand-in for the maker's online servers: stored profiles and leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	public partial class Server
	{
		private readonly Dictionary<string, Dictionary<string, JObject>> boards = new Dictionary<string, Dictionary<string, JObject>>();

		/// <summary>
		/// The data files kept for accounts, by "CREDENTIAL/KEY" (e.g. "game:admin/dlc").
		/// </summary>
		public Dictionary<string, byte[]> Data { get; } = new Dictionary<string, byte[]>();

		/// <summary>
		/// A copy of the profile holding only the given dotted paths.
		/// </summary>
		private static JObject Fields(JObject profile, IEnumerable<string> paths)
		{
			var copy = new JObject();
			foreach (var path in paths)
			{
				var value = profile.SelectToken(path);
				if (value == null)
				{
					continue;
				}
				var keys = path.Split('.');
				var node = copy;
				foreach (var key in keys.Take(keys.Length - 1))
				{
					node = node[key] as JObject ?? (JObject)(node[key] = new JObject());
				}
				node[keys.Last()] = value.DeepClone();
			}
			return copy;
		}

		// Another player's stored profile as the storage lists it: its fields, with its credential and fed id.
		private static JObject Listed(Account account)
		{
			var profile = (JObject)account.Profile.DeepClone();
			profile["credential"] = "fed_id:" + account.FedId;
			profile["fed_id"] = account.FedId;
			return profile;
		}

		/// <summary>
		/// profiles/CREDENTIAL/myprofile: GET reads the selected section or field (only the
		/// included fields of a section), POST sets it or merges into it and answers what is
		/// stored; profiles/batch reads fields of several profiles.
		/// </summary>
		private (int, JToken) Storage(Call call, string[] path)
		{
			lock (state)
			{
				if (path.Length == 2 && path[0] == "profiles" && path[1] == "batch")
				{
					var fields = (call.Arg("include_fields") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
					var found = (call.Arg("credentials") ?? "").Split(',').Select(FindAccount).Where(x => x != null);
					return Ok(new JArray(found.Select(x => Fields(Listed(x), fields))));
				}
				if (path.Length == 3 && path[0] == "profiles" && path[1] == "matches")
				{
					// The other players whose profile holds every given value (letter case aside).
					var fields = (call.Arg("include_fields") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
					var wanted = JObject.Parse(call.Arg("profile_override") ?? "{}").Properties();
					int limit = int.TryParse(call.Arg("limit"), out var l) ? l : 10;
					var found = accounts.Where(x => x != call.Account
						&& wanted.All(w => string.Equals((string)x.Profile.SelectToken(w.Name), (string)w.Value, StringComparison.OrdinalIgnoreCase)));
					return Ok(new JArray(found.Take(limit).Select(x => Fields(Listed(x), fields))));
				}
				if (path.Length != 3 || path[0] != "profiles" || path[2] != "myprofile")
				{
					return NotFound;
				}
				var account = Resolve(call, path[1]);
				if (account == null)
				{
					return NotFound;
				}
				string[] selector = (call.Arg("selector") ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries);
				JObject parent = null;
				JToken section = account.Profile;
				foreach (var key in selector)
				{
					parent = section as JObject ?? new JObject();
					section = parent[key] ?? (call.Method == "GET" ? null : parent[key] = new JObject());
				}
				if (call.Method == "GET")
				{
					string fields = call.Arg("include_fields");
					if (section is JObject sectionObject && fields != null)
					{
						return Ok(Fields(sectionObject, fields.Split(',')));
					}
					return Ok(section ?? new JObject());
				}
				string text = call.Arg("data") ?? "{}";
				JToken data;
				try
				{
					data = JToken.Parse(text);
				}
				catch (Newtonsoft.Json.JsonReaderException)
				{
					data = text;
				}
				if (data is JObject dataObject && section is JObject target)
				{
					if (call.Arg("operation") != "merge")
					{
						target.RemoveAll();
					}
					foreach (var property in dataObject.Properties().Where(x => x.Name != "banned_from"))
					{
						target[property.Name] = property.Value;
					}
					return Ok(target);
				}
				if (parent == null)
				{
					return (400, new JObject { ["error"] = "a profile is an object" });
				}
				// A number merged into a number adds to it (a score's change); the answer is then the
				// whole profile, where the caller reads the sum.
				if (call.Arg("operation") == "merge" && data.Type == JTokenType.Integer && section.Type == JTokenType.Integer)
				{
					parent[selector.Last()] = (long)section + (long)data;
					return Ok(account.Profile);
				}
				parent[selector.Last()] = data;
				return Ok(data);
			}
		}

		/// <summary>
		/// SORT/NAME: POST SORT/NAME/me posts the caller's score (SORT/NAME/ENTRY an arbitrary entry's), GET SORT/NAME reads the top,
		/// GET SORT/NAME/CREDENTIAL/around the page around an entry, SORT/NAME/CREDENTIAL one entry.
		/// </summary>
		private (int, JToken) Leaderboard(Call call, string[] path)
		{
			if (path.Length < 2)
			{
				return NotFound;
			}
			lock (state)
			{
				bool descending = path[0] == "desc";
				string key = path[0] + "/" + path[1];
				if (!boards.TryGetValue(key, out var board))
				{
					board = boards[key] = new Dictionary<string, JObject>();
				}
				string me = call.Account.FedId;
				if (path.Length == 3 && call.Method == "POST")
				{
					// The caller's entry (me), or an arbitrary one (a clan's) under its name.
					string name = path[2] == "me" ? me : path[2];
					int score = int.Parse(call.Arg("score"));
					string when = call.Arg("replace_when");
					if (board.TryGetValue(name, out var old) && (when == "higher" && score <= (int)old["score"] || when == "lower" && score >= (int)old["score"]))
					{
						return Ok(new JObject());
					}
					// The entry's custom data ("_name", "_level"...) stands at its top level, beside its own fields.
					var entry = call.Arg("custom") == null ? new JObject() : JObject.Parse(call.Arg("custom"));
					entry["credential"] = path[2] == "me" ? "fed_id:" + me : name;
					entry["_fed_id"] = name;
					entry["display_name"] = call.Arg("display_name") ?? "";
					entry["score"] = score;
					board[name] = entry;
					return Ok(new JObject());
				}
				if (path.Length == 3 && path[2] == "me" && call.Method == "DELETE")
				{
					board.Remove(me);
					return Ok(new JObject());
				}
				var ranked = (descending ? board.Values.OrderByDescending(x => (int)x["score"]) : board.Values.OrderBy(x => (int)x["score"]))
					.Select((x, i) => { var entry = (JObject)x.DeepClone(); entry["rank"] = i + 1; entry["index"] = i; return entry; }).ToList();
				int offset = int.Parse(call.Arg("offset") ?? "0");
				int limit = int.Parse(call.Arg("limit") ?? "100");
				string who = path.Length >= 3 ? Resolve(call, path[2])?.FedId ?? path[2] : me;
				int around = ranked.FindIndex(x => (string)x["_fed_id"] == who);
				if (path.Length == 2 && call.Method == "GET" || path.Length == 4 && path[3] == "around" && call.Method == "GET")
				{
					// Around an entry, the page starts half a page above it.
					int start = path.Length == 4 ? Math.Max(0, around - limit / 2) + offset : offset;
					return Ok(new JObject
					{
						["data"] = new JArray(path.Length == 4 && around < 0 ? Enumerable.Empty<JObject>() : ranked.Skip(start).Take(limit)),
						["total_entries"] = ranked.Count,
						["my_entry"] = ranked.FirstOrDefault(x => (string)x["_fed_id"] == me) ?? new JObject(),
					});
				}
				if (path.Length == 3 && call.Method == "GET")
				{
					return Ok(new JObject { ["data"] = new JArray(ranked.Where(x => (string)x["_fed_id"] == who)), ["total_entries"] = ranked.Count });
				}
				if (path.Length == 3 && call.Method == "DELETE")
				{
					board.Remove(who);
					return Ok(new JObject());
				}
				return NotFound;
			}
		}
	}
}
