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
		/// profiles/CREDENTIAL/myprofile: GET reads the selected section (only the included
		/// fields), POST sets it or merges into it.
		/// </summary>
		private (int, JToken) Storage(Call call, string[] path)
		{
			if (path.Length != 3 || path[0] != "profiles" || path[2] != "myprofile")
			{
				return NotFound;
			}
			lock (state)
			{
				var account = Resolve(call, path[1]);
				if (account == null)
				{
					return NotFound;
				}
				string[] selector = (call.Arg("selector") ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries);
				JObject section = account.Profile;
				foreach (var key in selector)
				{
					section = section[key] as JObject ?? (JObject)(section[key] = new JObject());
				}
				if (call.Method == "GET")
				{
					string fields = call.Arg("include_fields");
					if (fields == null)
					{
						return Ok(section);
					}
					var names = fields.Split(',');
					return Ok(new JObject(section.Properties().Where(x => names.Contains(x.Name)).Select(x => new JProperty(x.Name, x.Value.DeepClone()))));
				}
				var data = JObject.Parse(call.Arg("data") ?? "{}");
				if (call.Arg("operation") != "merge")
				{
					section.RemoveAll();
				}
				foreach (var property in data.Properties().Where(x => x.Name != "banned_from"))
				{
					section[property.Name] = property.Value;
				}
				return Ok(new JObject());
			}
		}

		/// <summary>
		/// SORT/NAME: POST SORT/NAME/me posts the caller's score, GET SORT/NAME reads the top.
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
				if (path.Length == 3 && path[2] == "me" && call.Method == "POST")
				{
					int score = int.Parse(call.Arg("score"));
					string when = call.Arg("replace_when");
					if (board.TryGetValue(me, out var old) && (when == "higher" && score <= (int)old["score"] || when == "lower" && score >= (int)old["score"]))
					{
						return Ok(new JObject());
					}
					board[me] = new JObject
					{
						["credential"] = "fed_id:" + me,
						["_fed_id"] = me,
						["display_name"] = call.Arg("display_name") ?? "",
						["score"] = score,
						["custom"] = call.Arg("custom") == null ? new JObject() : JObject.Parse(call.Arg("custom")),
					};
					return Ok(new JObject());
				}
				if (path.Length == 3 && path[2] == "me" && call.Method == "DELETE")
				{
					board.Remove(me);
					return Ok(new JObject());
				}
				if (path.Length == 2 && call.Method == "GET")
				{
					var ranked = (descending ? board.Values.OrderByDescending(x => (int)x["score"]) : board.Values.OrderBy(x => (int)x["score"]))
						.Select((x, i) => { var entry = (JObject)x.DeepClone(); entry["rank"] = i + 1; entry["index"] = i; return entry; }).ToList();
					int offset = int.Parse(call.Arg("offset") ?? "0");
					int limit = int.Parse(call.Arg("limit") ?? "100");
					return Ok(new JObject
					{
						["data"] = new JArray(ranked.Skip(offset).Take(limit)),
						["total_entries"] = ranked.Count,
						["my_entry"] = ranked.FirstOrDefault(x => (string)x["_fed_id"] == me) ?? new JObject(),
					});
				}
				return NotFound;
			}
		}
	}
}
