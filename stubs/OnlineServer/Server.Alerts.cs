// Stand-in for the maker's online servers: alert streams and the matchmaker's persistent (holos) sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Channels;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	public partial class Server
	{
		private readonly List<(HashSet<string> Targets, HashSet<string> Types, Channel<string> Lines)> alertListeners = new List<(HashSet<string>, HashSet<string>, Channel<string>)>();
		private readonly Dictionary<string, JObject> holosSessions = new Dictionary<string, JObject>();

		/// <summary>
		/// How many alert streams are open.
		/// </summary>
		public int AlertStreams
		{
			get
			{
				lock (state)
				{
					return alertListeners.Count;
				}
			}
		}

		/// <summary>
		/// Sends the alert to every stream that listens to its type about that user.
		/// </summary>
		private void Alert(string aboutFedId, JObject alert)
		{
			string line = "data:" + alert.ToString(Formatting.None);
			foreach (var listener in alertListeners.Where(x => x.Targets.Contains("fed_id:" + aboutFedId) && x.Types.Contains((string)alert["type"])))
			{
				listener.Lines.Writer.TryWrite(line);
			}
		}

		/// <summary>
		/// alerts/me: an event stream ("data:" lines) of the alerts about the given targets.
		/// </summary>
		private async Task Alerts(Call call, string[] path)
		{
			if (path.Length != 2 || path[0] != "alerts" || call.Method != "GET")
			{
				await Reply(call, NotFound);
				return;
			}
			var listener = (new HashSet<string>((call.Arg("targets") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)),
				new HashSet<string>((call.Arg("alert_types") ?? "").Split(',')), Channel.CreateUnbounded<string>());
			lock (state)
			{
				alertListeners.Add(listener);
			}
			var response = call.Context.Response;
			response.SendChunked = true;
			response.ContentType = "text/event-stream";
			try
			{
				await response.OutputStream.FlushAsync(stopping.Token);
				var opening = Encoding.UTF8.GetBytes(":\n");
				await response.OutputStream.WriteAsync(opening, 0, opening.Length, stopping.Token);
				while (true)
				{
					var bytes = Encoding.UTF8.GetBytes(await listener.Item3.Reader.ReadAsync(stopping.Token) + "\n\n");
					await response.OutputStream.WriteAsync(bytes, 0, bytes.Length, stopping.Token);
					await response.OutputStream.FlushAsync(stopping.Token);
				}
			}
			catch (Exception)
			{
				// The client went away, or the server stops.
			}
			finally
			{
				lock (state)
				{
					alertListeners.Remove(listener);
				}
				try
				{
					response.Abort();
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// sessions/TYPE: the caller's persistent session room, made on the first call (which
		/// alerts the listeners about them); sessions?credentials=... lists those that have one.
		/// </summary>
		private (int, JToken) HolosSessions(Call call, string[] path)
		{
			if (path.Length == 2 && call.Method == "POST")
			{
				if (!holosSessions.TryGetValue(call.Account.FedId, out var room))
				{
					room = holosSessions[call.Account.FedId] = NewRoom(call.Account, path[1], DefaultRoomCapacity);
					Alert(call.Account.FedId, new JObject { ["type"] = "session", ["action"] = "created", ["fed_id"] = call.Account.FedId });
				}
				return Ok(room);
			}
			if (path.Length == 1 && call.Method == "GET")
			{
				var wanted = (call.Arg("credentials") ?? "").Split(',').Select(x => x.Replace("fed_id:", ""));
				var found = wanted.Where(holosSessions.ContainsKey).Select(x => new JObject { ["owner"] = new JObject { ["credential"] = "fed_id:" + x }, ["room_id"] = holosSessions[x]["id"] });
				return Ok(new JObject { ["sessions"] = new JArray(found) });
			}
			return NotFound;
		}
	}
}
