using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A client's connection to a room's lobby: one TCP socket that carries a JSON object a line
	/// each way. The lobby greets with a nonce; the login answers it with an access token that the
	/// lobby verifies. Each request gets one reply line.
	/// </summary>
	public class Lobby
	{
		public const string Scope = "lobby";

		readonly SemaphoreSlim requestLock = new SemaphoreSlim(1, 1);
		TcpClient client;
		StreamReader reader;
		NetworkStream stream;

		public Lobby(Session session)
		{
			Session = session;
		}

		public Session Session { get; private set; }

		public bool IsLoggedIn { get; private set; }

		public string Nonce { get; private set; }

		public async Task Login(string host, int port, RoomUser user, CancellationToken ct)
		{
			Close();
			client = new TcpClient();
			await client.ConnectAsync(host, port, ct);
			stream = client.GetStream();
			reader = new StreamReader(stream, Encoding.UTF8);
			var greeting = await ReadReply(ct);
			Nonce = greeting.Value<string>("nonce");

			var request = user != null ? (JObject)user.ToJObject().DeepClone() : new JObject();
			request["action"] = "login";
			request["access_token"] = await Session.EncryptedAccessToken(Nonce, Scope, ct);
			await Request(request, ct);
			IsLoggedIn = true;
		}

		/// <summary>
		/// Sends a request and returns its reply; a reply without success throws.
		/// </summary>
		public async Task<JObject> Request(JObject request, CancellationToken ct)
		{
			if (stream == null)
				throw new ConnectionException("The lobby is not connected");
			await requestLock.WaitAsync(ct);
			try
			{
				byte[] line = Encoding.UTF8.GetBytes(request.ToCompactString() + "\n");
				await stream.WriteAsync(line, 0, line.Length, ct);
				var reply = await ReadReply(ct);
				if (reply.Value<bool?>("success") != true)
					throw new AnubisRequestFailedException($"Lobby request {request["action"]} failed: {reply.Value<string>("reason")}", reply);
				return reply;
			}
			finally
			{
				requestLock.Release();
			}
		}

		async Task<JObject> ReadReply(CancellationToken ct)
		{
			string line = await reader.ReadLineAsync(ct);
			if (line == null)
			{
				Close();
				throw new ConnectionException("The lobby closed the connection");
			}
			return JObject.Parse(line);
		}

		/// <summary>
		/// Drops the connection once the lobby has closed it (a socket that the login still connects is left to it).
		/// </summary>
		public void Update()
		{
			if (client != null && client.Connected && client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0)
				Close();
		}

		public void Close()
		{
			IsLoggedIn = false;
			reader?.Dispose();
			client?.Dispose();
			reader = null;
			stream = null;
			client = null;
		}
	}
}
