// Stand-in for the maker's online servers (environment switcher, auth, storage, leaderboard, matchmaker, lobby, group chat, ban tool, configuration): an HTTP server on loopback that keeps what it is sent and answers from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	/// <summary>
	/// Start it on a free loopback port; EnvironmentSwitcherUrl is where a Federation starts from.
	/// Its catalogue points every service back at this server.
	/// </summary>
	public partial class Server : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly CancellationTokenSource stopping = new CancellationTokenSource();
		private readonly object state = new object();
		private Task loop;

		public Server()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = new Uri($"http://127.0.0.1:{Port}/");
			listener.Prefixes.Add(Url.AbsoluteUri);
		}

		public int Port { get; private set; }
		public Uri Url { get; private set; }
		public string EnvironmentSwitcherUrl => Url.AbsoluteUri + "eve/";
		public string Datacenter { get; set; } = "local";

		/// <summary>
		/// The game's configurations the maker publishes, by name ("crm": the CRM's, with its
		/// "game" parameters and "pointcut_actions"); one not published reads as empty.
		/// </summary>
		public Dictionary<string, JObject> Configs { get; } = new Dictionary<string, JObject>();

		/// <summary>
		/// What the environment switcher tells clients: "ok", "maintenance", "mandatoryupdate"...;
		/// while an update is mandatory it refuses them the catalogue.
		/// </summary>
		public string EveStatus { get; set; } = "ok";

		public Server Start()
		{
			listener.Start();
			loop = Task.Run(Accept);
			return this;
		}

		public void Dispose()
		{
			stopping.Cancel();
			listener.Close();
			try
			{
				loop?.Wait(TimeSpan.FromSeconds(5));
			}
			catch (AggregateException)
			{
			}
		}

		private async Task Accept()
		{
			while (!stopping.IsCancellationRequested)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (stopping.IsCancellationRequested)
				{
					return;
				}
				catch (HttpListenerException)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		/// <summary>
		/// One call: its path split in segments, its arguments from the query and the body.
		/// </summary>
		private class Call
		{
			public HttpListenerContext Context;
			public string Method;
			public string[] Path;
			public JObject Args;
			public Account Account;
			public string Token;

			public string Arg(string key) => Args[key]?.Type == JTokenType.Null ? null : Args[key]?.ToString();
		}

		private async Task Serve(HttpListenerContext context)
		{
			try
			{
				var call = new Call
				{
					Context = context,
					Method = context.Request.HttpMethod,
					Path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
					Args = new JObject(),
				};
				AddForm(call.Args, context.Request.Url.Query.TrimStart('?'));
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = await reader.ReadToEndAsync();
				}
				if ((context.Request.ContentType ?? "").StartsWith("application/json") && body.Length > 0)
				{
					call.Args.Merge(JObject.Parse(body));
				}
				else
				{
					AddForm(call.Args, body);
				}
				string authorization = context.Request.Headers["Authorization"];
				call.Token = call.Arg("access_token") ?? (authorization != null && authorization.StartsWith("GLFedToken ") ? authorization.Substring(11) : null);
				lock (state)
				{
					if (call.Token != null && tokens.TryGetValue(call.Token, out var granted))
					{
						call.Account = granted.Account;
					}
				}
				await Route(call);
			}
			catch (Exception e)
			{
				try
				{
					Reply(context, 500, new JObject { ["error"] = e.Message });
				}
				catch (Exception)
				{
				}
			}
		}

		private static void AddForm(JObject args, string form)
		{
			if (string.IsNullOrEmpty(form))
			{
				return;
			}
			var values = HttpUtility.ParseQueryString(form);
			foreach (string key in values.AllKeys.Where(x => x != null))
			{
				args[key] = values[key];
			}
		}

		private Task Route(Call call)
		{
			string service = call.Path.FirstOrDefault() ?? "";
			var rest = call.Path.Skip(1).ToArray();
			switch (service)
			{
				case "eve" when call.Path.Last() == "status":
					return Reply(call, Ok(new JObject { ["status"] = EveStatus }));
				case "eve":
					return Reply(call, Catalogue(call));
				case "auth":
					return Reply(call, Auth(call, rest));
				case "bantool":
					return Reply(call, BanTool(call, rest));
				case "asset":
					File(call, Assets, rest, "assets");
					return Task.CompletedTask;
				case "alert":
					return Alerts(call, rest);
			}
			if (call.Account == null)
			{
				return Reply(call, (401, new JObject { ["error"] = "invalid access token" }));
			}
			switch (service)
			{
				case "storage" when rest.FirstOrDefault() == "data":
					File(call, Data, rest, "data");
					return Task.CompletedTask;
				case "storage":
					return Reply(call, Storage(call, rest));
				case "leaderboard":
					return Reply(call, Leaderboard(call, rest));
				case "matchmaker":
					return Reply(call, Matchmaker(call, rest));
				case "lobby":
				case "commands":
					return Reply(call, LobbyCommand(call));
				case "groupchat":
					return rest.FirstOrDefault() == "profanity" ? Reply(call, Profanity(call, rest)) : GroupChat(call, rest);
				case "social":
					return Reply(call, Social(call, rest));
				case "message":
					return Reply(call, Messages(call, rest));
				case "config" when rest.Length == 2 && rest[0] == "configs":
					lock (state)
					{
						return Reply(call, Ok(Configs.TryGetValue(rest[1], out var config) ? config.DeepClone() : new JObject()));
					}
			}
			return Reply(call, NotFound);
		}

		private static readonly (int, JToken) NotFound = (404, new JObject { ["error"] = "not found" });

		private static (int, JToken) Ok(JToken body) => (200, body);

		private (int, JToken) Catalogue(Call call)
		{
			if (EveStatus.EndsWith("mandatoryupdate", StringComparison.OrdinalIgnoreCase))
			{
				return (403, new JObject { ["error"] = "upgrade required", ["status"] = EveStatus });
			}
			string datacenter = call.Arg("datacenter");
			var services = new JObject();
			foreach (var name in new[] { "auth", "storage", "leaderboard", "matchmaker", "groupchat", "social", "asset", "alert", "message", "config" })
			{
				services[name] = Url.AbsoluteUri + name;
			}
			services["https_lobby"] = Url.AbsoluteUri + "lobby";
			return Ok(new JObject { ["datacenter"] = string.IsNullOrEmpty(datacenter) ? Datacenter : datacenter, ["services"] = services });
		}

		private static Task Reply(Call call, (int status, JToken body) reply)
		{
			Reply(call.Context, reply.status, reply.body);
			return Task.CompletedTask;
		}

		private static void Reply(HttpListenerContext context, int status, JToken body)
		{
			// A bare string (a token) goes out as plain text.
			var text = body is JValue value && value.Type == JTokenType.String ? (string)value : body?.ToString(Formatting.None) ?? "";
			var bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
