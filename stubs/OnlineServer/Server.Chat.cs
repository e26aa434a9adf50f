// Stand-in for the maker's online servers: the group chat's rooms, their messages and listeners.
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
		/// <summary>
		/// A chat room: its messages, the statuses (kick, mute) of its users, and the streams
		/// listening to it.
		/// </summary>
		private class ChatRoom
		{
			public string Id;
			public List<JObject> Messages = new List<JObject>();
			public Dictionary<string, string> Status = new Dictionary<string, string>();
			public HashSet<string> Members = new HashSet<string>();
			public List<Channel<string>> Listeners = new List<Channel<string>>();
		}

		private readonly Dictionary<string, ChatRoom> chatRooms = new Dictionary<string, ChatRoom>();

		private Task GroupChat(Call call, string[] path)
		{
			ChatRoom room;
			lock (state)
			{
				// KIND/NAME/LANGUAGE/subscribe
				if (path.Length == 4 && path[3] == "subscribe" && call.Method == "POST")
				{
					string key = $"{path[0]}/{path[1]}/{path[2]}";
					if (!chatRooms.TryGetValue(key, out room))
					{
						room = chatRooms[key] = new ChatRoom { Id = (chatRooms.Count + 1).ToString() };
					}
					room.Members.Add(call.Account.FedId);
					string baseUrl = $"{Url.AbsoluteUri}groupchat/room/{room.Id}/";
					room.Status.TryGetValue(call.Account.FedId, out string status);
					return Reply(call, Ok(new JObject { ["cmd_url"] = baseUrl + "cmd", ["listen_url"] = baseUrl + "listen", ["status"] = status ?? "" }));
				}
				room = path.Length == 3 && path[0] == "room" ? chatRooms.Values.FirstOrDefault(x => x.Id == path[1]) : null;
				if (room == null)
				{
					return Reply(call, NotFound);
				}
				if (path[2] == "cmd" && call.Method == "POST")
				{
					return Reply(call, ChatCommand(call, room));
				}
			}
			if (path[2] == "listen" && call.Method == "GET")
			{
				return Listen(call, room);
			}
			return Reply(call, NotFound);
		}

		private (int, JToken) ChatCommand(Call call, ChatRoom room)
		{
			string me = call.Account.FedId;
			room.Status.TryGetValue(me, out string myStatus);
			string target = call.Arg("credential")?.Replace("fed_id:", "");
			switch (call.Arg("action"))
			{
				case "send_message":
					if (myStatus == "kick" || myStatus == "mute" || !room.Members.Contains(me))
					{
						return (403, new JObject { ["error"] = $"user is {myStatus ?? "not subscribed"}" });
					}
					var message = new JObject
					{
						["type"] = call.Arg("type") ?? "message",
						["id"] = (room.Messages.Count + 1).ToString("D8"),
						["text"] = call.Arg("text"),
						["sender"] = call.Arg("sender") == null ? new JObject { ["credential"] = "fed_id:" + me } : JObject.Parse(call.Arg("sender")),
						["date_sent"] = DateTimeOffset.UtcNow.ToString("o"),
						["custom"] = call.Arg("custom") == null ? new JObject() : JObject.Parse(call.Arg("custom")),
					};
					room.Messages.Add(message);
					string line = message.ToString(Formatting.None);
					foreach (var listener in room.Listeners)
					{
						listener.Writer.TryWrite(line);
					}
					return Ok(new JObject { ["id"] = message["id"] });
				case "kick":
				case "mute":
					room.Status[target] = call.Arg("action");
					return Ok(new JObject());
				case "unkick":
				case "unmute":
					room.Status.Remove(target);
					return Ok(new JObject());
				case "list_users":
					return Ok(new JArray(room.Members.Select(x => new JObject { ["credential"] = "fed_id:" + x })));
			}
			return NotFound;
		}

		/// <summary>
		/// Streams the room: its info, the messages so far, then each new message, one JSON object
		/// a line, until the client goes or the server stops.
		/// </summary>
		private async Task Listen(Call call, ChatRoom room)
		{
			var lines = Channel.CreateUnbounded<string>();
			lock (state)
			{
				lines.Writer.TryWrite(new JObject { ["type"] = "room_info", ["num_members"] = room.Members.Count }.ToString(Formatting.None));
				foreach (var message in room.Messages)
				{
					lines.Writer.TryWrite(message.ToString(Formatting.None));
				}
				room.Listeners.Add(lines);
			}
			var response = call.Context.Response;
			response.SendChunked = true;
			response.ContentType = "application/json";
			try
			{
				while (true)
				{
					string line = await lines.Reader.ReadAsync(stopping.Token);
					var bytes = Encoding.UTF8.GetBytes(line + "\n");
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
					room.Listeners.Remove(lines);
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
	}
}
