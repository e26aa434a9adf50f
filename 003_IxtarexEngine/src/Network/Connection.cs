using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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
	/// One link between a client and a server over a socket. It carries control messages (JSON
	/// requests that the other side answers with a reply) and game data on channels. Each frame on
	/// the socket is one byte of kind (control or the data channel's protocol), four bytes of
	/// length (little endian) and the payload. The connection is serviced by Update, once a frame.
	/// </summary>
	public class Connection
	{
		public const uint DefaultChannelCount = 2;

		public enum ConnectionState
		{
			Disconnected,
			Connected,
			Opened,
			Ready,
			Closed,
		}

		public enum MessageType
		{
			Request,
			Reply,
			Message,
		}

		public enum RequestName
		{
			Handshake,
			SessionLogin,
			Ping,
			PauseServer,
			ResumeServer,
			CloseConnection,
			Automatch,
			ServerError,
			CustomMessage,
			LogRPCSyncError,
		}

		public delegate void StateChangedDelegate(object sender, ConnectionState previousState, ConnectionState newState);

		public delegate Task<bool> ControlMessageDelegate(Connection connection, JObject request, JObject reply, CancellationToken ct);

		public delegate Task<bool> ControlMessagePostProcessDelegate(Connection connection, JObject message, CancellationToken ct);

		public interface IControlMessagePostProcessor
		{
			Task PostProcessControlMessage(Connection connection, ControlMessageData request, CancellationToken ct);
		}

		/// <summary>
		/// A control request as it was handled: its name, what it asked, the reply and whether all
		/// handlers agreed.
		/// </summary>
		public class ControlMessageData
		{
			public string Action { get; set; }
			public JObject Request { get; set; }
			public JObject Reply { get; set; }
			public bool Success { get; set; }
		}

		public class DataReceivedEventArgs : EventArgs
		{
			public DataReceivedEventArgs(IChannel channel, ArraySegment<byte> data)
			{
				Channel = channel;
				Data = data;
			}

			public IChannel Channel { get; private set; }
			public ArraySegment<byte> Data { get; private set; }
		}

		class Channel : IChannel
		{
			public Channel(Connection connection, TransportProtocol protocol)
			{
				Connection = connection;
				Protocol = protocol;
			}

			public Connection Connection { get; private set; }
			public TransportProtocol Protocol { get; private set; }
			public ISocket Socket => Connection.socket;

			public int Send(ArraySegment<byte> segment) => Connection.Send(segment, Protocol);
			public int Send(List<ArraySegment<byte>> segments) => Connection.Send(segments, Protocol);
		}

		const byte ControlKind = 255;
		const int HeaderSize = 5;

		readonly Dictionary<string, List<ControlMessageDelegate>> controlDelegates = new Dictionary<string, List<ControlMessageDelegate>>();
		readonly Dictionary<string, List<ControlMessagePostProcessDelegate>> postProcessDelegates = new Dictionary<string, List<ControlMessagePostProcessDelegate>>();
		readonly Dictionary<long, TaskCompletionSource<JObject>> pendingRequests = new Dictionary<long, TaskCompletionSource<JObject>>();
		readonly Dictionary<TransportProtocol, Channel> channels = new Dictionary<TransportProtocol, Channel>();
		readonly object sendLock = new object();
		readonly IControlMessagePostProcessor postProcessor;
		byte[] receiveBuffer = new byte[64 * 1024];
		int received;
		long nextRequestId;
		ITcpSocket socket;
		ConnectionState state = ConnectionState.Disconnected;
		CancellationTokenSource cancellation = new CancellationTokenSource();
		int pingDelayMilliseconds;
		int pingMaxRetries;
		int pingRetries;
		DateTime nextPing;
		Task<ResultWithException> pendingPing;

		/// <summary>
		/// The server's side of a client that has joined: its session acts for the client's fed id
		/// through the server's own session.
		/// </summary>
		public Connection(IEnetSocketOwner owner, ITcpSocket socket, AuthenticationComponent authentication, Credential credential, Credential fedId, string serverType, IControlMessagePostProcessor postProcessor)
		{
			Owner = owner;
			Credential = credential;
			FedId = fedId;
			ServerType = serverType;
			this.postProcessor = postProcessor;
			if (authentication?.Session != null)
				Session = SessionForUser.GetReadOnlySessionForUser(authentication.Session, fedId);
			Open(socket);
		}

		/// <summary>
		/// The client's side: a connection to a server over a socket already connected.
		/// </summary>
		public Connection(IEnetSocketOwner owner, ITcpSocket socket, Session session, IControlMessagePostProcessor postProcessor)
		{
			Owner = owner;
			Session = session;
			Credential = session?.Credential ?? default(Credential);
			FedId = session?.FedId ?? default(Credential);
			this.postProcessor = postProcessor;
			Open(socket);
		}

		public IEnetSocketOwner Owner { get; private set; }

		public Session Session { get; set; }

		public Credential Credential { get; private set; }

		public Credential FedId { get; private set; }

		public string ServerType { get; private set; }

		/// <summary>
		/// A client that drops may come back to this connection while its room still lists it.
		/// </summary>
		public bool AllowReconnect { get; set; }

		public bool Paused { get; private set; }

		/// <summary>
		/// The peer missed WarnUponPingRetryCount pings in a row (told once per run of misses).
		/// </summary>
		public event EventHandler RetryPingReachedWarningLimit;

		public int WarnUponPingRetryCount { get; set; }

		public ConnectionState State => state;

		public bool IsConnected => state != ConnectionState.Closed && state != ConnectionState.Disconnected && socket != null && socket.IsConnected;

		public EndPoint RemoteEndPoint => socket?.Socket?.RemoteEndPoint;

		TimeSpan serverTimeOffset;

		/// <summary>
		/// The server's clock, as its last answer to a ping told it.
		/// </summary>
		public DateTime ServerTime => DateTime.UtcNow + serverTimeOffset;

		/// <summary>
		/// The id of the server instance, as its answer to the handshake told it.
		/// </summary>
		public string ServerClientId { get; set; }

		public CancellationToken CancellationToken => cancellation.Token;

		public IChannel ControlChannel => GetChannel(TransportProtocol.Tcp);

		public event StateChangedDelegate StateChanged;

		public event EventHandler<DataReceivedEventArgs> DataReceived;

		public event EventHandler<JObject> ControlMessageReceived;

		public event EventHandler Disconnected;

		public IChannel GetChannel(TransportProtocol protocol = TransportProtocol.Any, bool create = true)
		{
			if (!channels.TryGetValue(protocol, out Channel channel) && create)
				channels[protocol] = channel = new Channel(this, protocol);
			return channel;
		}

		void SetState(ConnectionState newState)
		{
			ConnectionState previous = state;
			if (previous == newState)
				return;
			state = newState;
			StateChanged?.Invoke(this, previous, newState);
		}

		/// <summary>
		/// Binds the connection to a socket, the first time or when its client comes back.
		/// </summary>
		public void Open(ITcpSocket socket)
		{
			if (this.socket != null && this.socket != socket)
				this.socket.Disconnected -= Socket_Disconnected;
			this.socket = socket;
			received = 0;
			if (cancellation.IsCancellationRequested)
				cancellation = new CancellationTokenSource();
			socket.Disconnected += Socket_Disconnected;
			SetState(ConnectionState.Connected);
			SetState(ConnectionState.Opened);
		}

		void Socket_Disconnected(object sender, EventArgs e)
		{
			if (sender != socket)
				return;
			Disconnected?.Invoke(this, EventArgs.Empty);
			Close();
		}

		public void RegisterControlMessageDelegate(RequestName name, ControlMessageDelegate handler)
		{
			Add(controlDelegates, name.ToString(), handler);
		}

		public void UnRegisterControlMessageDelegate(RequestName name, ControlMessageDelegate handler)
		{
			Remove(controlDelegates, name.ToString(), handler);
		}

		public void RegisterControlMessagePostProcessorDelegate(RequestName name, ControlMessagePostProcessDelegate handler)
		{
			Add(postProcessDelegates, name.ToString(), handler);
		}

		public void UnRegisterControlMessagePostProcessorDelegate(RequestName name, ControlMessagePostProcessDelegate handler)
		{
			Remove(postProcessDelegates, name.ToString(), handler);
		}

		static void Add<T>(Dictionary<string, List<T>> map, string name, T handler) where T : Delegate
		{
			if (!map.TryGetValue(name, out List<T> list))
				map[name] = list = new List<T>();
			list.Add(handler);
		}

		static void Remove<T>(Dictionary<string, List<T>> map, string name, T handler) where T : Delegate
		{
			if (map.TryGetValue(name, out List<T> list))
			{
				int index = list.FindIndex(x => x.Equals(handler));
				if (index >= 0)
					list.RemoveAt(index);
			}
		}

		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol)
		{
			return Send(new List<ArraySegment<byte>> { segment }, transportProtocol);
		}

		/// <summary>
		/// Sends the segments as one message on the channel of the protocol; returns the bytes of
		/// data sent. A closed connection throws a SocketException.
		/// </summary>
		public int Send(List<ArraySegment<byte>> segments, TransportProtocol transportProtocol)
		{
			int length = segments.Sum(x => x.Count);
			byte[] frame = new byte[HeaderSize + length];
			frame[0] = (byte)transportProtocol;
			BitConverter.TryWriteBytes(new Span<byte>(frame, 1, 4), length);
			int offset = HeaderSize;
			foreach (var segment in segments)
			{
				Buffer.BlockCopy(segment.Array, segment.Offset, frame, offset, segment.Count);
				offset += segment.Count;
			}
			SendFrame(frame);
			return length;
		}

		void SendControl(JObject message)
		{
			byte[] payload = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
			byte[] frame = new byte[HeaderSize + payload.Length];
			frame[0] = ControlKind;
			BitConverter.TryWriteBytes(new Span<byte>(frame, 1, 4), payload.Length);
			Buffer.BlockCopy(payload, 0, frame, HeaderSize, payload.Length);
			SendFrame(frame);
		}

		void SendFrame(byte[] frame)
		{
			ITcpSocket target = socket;
			if (target == null || !target.IsConnected || state == ConnectionState.Closed)
				throw new SocketException((int)SocketError.NotConnected);
			lock (sendLock)
			{
				int sent = 0;
				while (sent < frame.Length)
					sent += target.Send(frame, sent, frame.Length - sent);
			}
		}

		/// <summary>
		/// Sends a request and waits for the reply, which handleReply reads; false from it, or a
		/// reply that is not a success, fails the request. A zero timeout waits as long as ct lets.
		/// </summary>
		public async Task<JObject> SendControlRequest(string action, JObject args, Func<JObject, CancellationToken, Task<bool>> handleReply, CancellationToken ct, TimeSpan timeout = default(TimeSpan))
		{
			long id = Interlocked.Increment(ref nextRequestId);
			var tcs = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
			lock (pendingRequests)
				pendingRequests[id] = tcs;
			try
			{
				JObject request = args != null ? (JObject)args.DeepClone() : new JObject();
				request["messageType"] = MessageType.Request.ToString();
				request["action"] = action;
				request["id"] = id;
				SendControl(request);

				using (var timeoutSource = timeout > TimeSpan.Zero ? new CancellationTokenSource(timeout) : new CancellationTokenSource())
				using (var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutSource.Token, CancellationToken))
				using (linked.Token.Register(() => tcs.TrySetCanceled()))
				{
					JObject reply;
					try
					{
						reply = await tcs.Task;
					}
					catch (OperationCanceledException)
					{
						ct.ThrowIfCancellationRequested();
						if (timeoutSource.IsCancellationRequested)
							throw new ControlRequestTimeoutException($"Control request {action} timed out");
						throw new ControlRequestException($"Connection closed during control request {action}");
					}
					if (reply.Value<bool?>("success") != true)
						throw new ControlRequestFailedException($"Control request {action} failed: {reply.Value<string>("reason")}", request, reply);
					if (handleReply != null && !await handleReply(reply, ct))
						throw new ControlRequestException($"Reply to control request {action} was refused");
					return reply;
				}
			}
			finally
			{
				lock (pendingRequests)
					pendingRequests.Remove(id);
			}
		}

		public Task<JObject> SendControlRequest(RequestName name, JObject args, CancellationToken ct, TimeSpan timeout = default(TimeSpan))
		{
			return SendControlRequest(name.ToString(), args, null, ct, timeout);
		}

		/// <summary>
		/// Sends a message that expects no reply.
		/// </summary>
		public void SendControlMessage(string action, JObject args)
		{
			JObject message = args != null ? (JObject)args.DeepClone() : new JObject();
			message["messageType"] = MessageType.Message.ToString();
			message["action"] = action;
			SendControl(message);
		}

		public void SendControlMessage(RequestName name, JObject args)
		{
			SendControlMessage(name.ToString(), args);
		}

		/// <summary>
		/// Sends a control message of the given type that names its own action.
		/// </summary>
		public Task SendControlMessage(MessageType type, JObject message, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			JObject copy = (JObject)message.DeepClone();
			copy["messageType"] = type.ToString();
			SendControl(copy);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Reads what arrived and hands on each whole frame; pings the peer when it is due.
		/// </summary>
		public void Update()
		{
			if (socket == null || state == ConnectionState.Closed)
				return;
			while (true)
			{
				if (received == receiveBuffer.Length)
					Array.Resize(ref receiveBuffer, receiveBuffer.Length * 2);
				int count = socket.Receive(receiveBuffer, received, receiveBuffer.Length - received);
				if (count <= 0)
					break;
				received += count;
			}
			int offset = 0;
			while (received - offset >= HeaderSize)
			{
				int length = BitConverter.ToInt32(receiveBuffer, offset + 1);
				if (received - offset - HeaderSize < length)
					break;
				byte kind = receiveBuffer[offset];
				var payload = new ArraySegment<byte>(receiveBuffer.AsSpan(offset + HeaderSize, length).ToArray());
				offset += HeaderSize + length;
				if (kind == ControlKind)
					OnControl(JObject.Parse(Encoding.UTF8.GetString(payload.Array)));
				else
					DataReceived?.Invoke(this, new DataReceivedEventArgs(GetChannel((TransportProtocol)kind), payload));
			}
			if (offset > 0)
			{
				Buffer.BlockCopy(receiveBuffer, offset, receiveBuffer, 0, received - offset);
				received -= offset;
			}
			UpdatePing();
		}

		void OnControl(JObject message)
		{
			ControlMessageReceived?.Invoke(this, message);
			var type = (MessageType)Enum.Parse(typeof(MessageType), message.Value<string>("messageType"), true);
			if (type == MessageType.Reply)
			{
				TaskCompletionSource<JObject> tcs;
				lock (pendingRequests)
					pendingRequests.TryGetValue(message.Value<long>("id"), out tcs);
				tcs?.TrySetResult(message);
			}
			else
			{
				HandleRequest(message, type).FireAndForgetTask();
			}
		}

		async Task HandleRequest(JObject message, MessageType type)
		{
			string action = message.Value<string>("action");
			var reply = new JObject();
			bool success = true;
			if (action == RequestName.Ping.ToString())
			{
				reply["serverTime"] = DateTime.UtcNow;
			}
			else if (action == RequestName.CloseConnection.ToString() || controlDelegates.ContainsKey(action))
			{
				if (controlDelegates.TryGetValue(action, out List<ControlMessageDelegate> handlers))
				{
					foreach (var handler in handlers.ToArray())
						success &= await handler(this, message, reply, CancellationToken);
				}
			}
			else
			{
				success = type != MessageType.Request;
				reply["reason"] = $"No handler for {action}";
			}
			if (action == RequestName.PauseServer.ToString() && success)
				Paused = true;
			else if (action == RequestName.ResumeServer.ToString() && success)
				Paused = false;

			if (type == MessageType.Request && IsConnected)
			{
				reply["messageType"] = MessageType.Reply.ToString();
				reply["action"] = action;
				reply["id"] = message["id"];
				reply["success"] = success;
				SendControl(reply);
			}

			var data = new ControlMessageData { Action = action, Request = message, Reply = reply, Success = success };
			await PostProcess(action, message);
			if (postProcessor != null)
				await postProcessor.PostProcessControlMessage(this, data, CancellationToken);

			if (action == RequestName.CloseConnection.ToString())
				Close();
		}

		async Task PostProcess(string action, JObject message)
		{
			if (postProcessDelegates.TryGetValue(action, out List<ControlMessagePostProcessDelegate> handlers))
			{
				foreach (var handler in handlers.ToArray())
					await handler(this, message, CancellationToken);
			}
		}

		/// <summary>
		/// Pings the peer every delay; after more than maxRetries pings without reply (when
		/// maxRetries is above 0) the connection is closed as broken.
		/// </summary>
		public void StartPing(int delayMilliseconds, int maxRetries, int slowFrameThresholdMilliseconds)
		{
			pingDelayMilliseconds = delayMilliseconds;
			pingMaxRetries = maxRetries;
			pingRetries = 0;
			nextPing = DateTime.UtcNow.AddMilliseconds(delayMilliseconds);
		}

		void UpdatePing()
		{
			if (pingDelayMilliseconds <= 0 || DateTime.UtcNow < nextPing)
				return;
			nextPing = DateTime.UtcNow.AddMilliseconds(pingDelayMilliseconds);
			if (pendingPing != null && !pendingPing.IsCompleted)
			{
				pingRetries++;
				if (WarnUponPingRetryCount > 0 && pingRetries == WarnUponPingRetryCount)
					RetryPingReachedWarningLimit?.Invoke(this, EventArgs.Empty);
				if (pingMaxRetries > 0 && pingRetries > pingMaxRetries)
					CloseOnError(new ConnectionException("The peer stopped answering pings"));
				return;
			}
			pingRetries = 0;
			pendingPing = PingOnce(CancellationToken);
		}

		public async Task<ResultWithException> PingOnce(CancellationToken ct)
		{
			try
			{
				var reply = await SendControlRequest(RequestName.Ping, new JObject(), ct, TimeSpan.FromMilliseconds(System.Math.Max(pingDelayMilliseconds, 1000) * 2));
				if (reply["serverTime"] != null)
					serverTimeOffset = reply.Value<DateTime>("serverTime").ToUniversalTime() - DateTime.UtcNow;
				return true;
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				return e;
			}
		}

		/// <summary>
		/// True when the peer answers a ping.
		/// </summary>
		public Task<ResultWithException> CheckLifesign(CancellationToken ct = default(CancellationToken))
		{
			return PingOnce(ct);
		}

		public Task<Room> Automatch(CancellationToken ct)
		{
			return Automatch(new JObject(), ct);
		}

		/// <summary>
		/// Asks the server to match the client into a room; the reply carries the room.
		/// </summary>
		public async Task<Room> Automatch(JObject request, CancellationToken ct)
		{
			var reply = await SendControlRequest(RequestName.Automatch, request, ct);
			return new Room(reply["room"]);
		}

		public async Task Pause(JObject request, CancellationToken ct)
		{
			await SendControlRequest(RequestName.PauseServer, request, ct);
			Paused = true;
		}

		public async Task Resume(JObject request, CancellationToken ct)
		{
			await SendControlRequest(RequestName.ResumeServer, request, ct);
			Paused = false;
		}

		/// <summary>
		/// Asks the peer to close, then closes this side.
		/// </summary>
		public async Task CloseAsync(JObject request, CancellationToken ct)
		{
			try
			{
				if (IsConnected)
					await SendControlRequest(RequestName.CloseConnection, request, ct);
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// Tells the peer of the error (its type, message and trace) and keeps the connection; the
		/// ServerError post-processors word it first.
		/// </summary>
		public async Task SendException(Exception e, CancellationToken ct, bool shouldLog = false, bool shouldReEstablishChannel = false)
		{
			if (shouldLog)
				Ixtarex.Log.Error("Exception sent to the peer", e);
			var type = e.GetType();
			var message = new JObject
			{
				["exceptionType"] = $"{type.FullName},{type.Assembly.GetName().Name}",
				["title"] = type.Name,
				["message"] = e.Message,
				["stackTrace"] = e.StackTrace ?? "",
			};
			await PostProcess(RequestName.ServerError.ToString(), message);
			ct.ThrowIfCancellationRequested();
			if (IsConnected)
				SendControlMessage(RequestName.ServerError, message);
		}

		/// <summary>
		/// Tells the peer of the error, runs the ServerError post-processors, and closes.
		/// </summary>
		public void CloseOnError(Exception e)
		{
			var message = new JObject { ["reason"] = e?.Message };
			try
			{
				if (IsConnected)
					SendControlMessage(RequestName.ServerError, message);
			}
			catch (SocketException)
			{
			}
			message["messageType"] = MessageType.Message.ToString();
			message["action"] = RequestName.ServerError.ToString();
			PostProcess(RequestName.ServerError.ToString(), message).FireAndForgetTask();
			Close();
		}

		public void Close()
		{
			if (state == ConnectionState.Closed)
				return;
			ITcpSocket closing = socket;
			cancellation.Cancel();
			SetState(ConnectionState.Closed);
			closing?.Close();
		}
	}
}
