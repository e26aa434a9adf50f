/*
 * Runs the server side of a world: it owns the ENet socket and the list of client connections,
 * pumps both on each update, and reaches the matchmaking room through HTTP lobby services. Clients
 * enter through AddClient, which reopens a closed connection with the same fed id or replaces an
 * open one. AddConnection then wires the pause, resume, close and automatch handlers and starts
 * the keep-alive ping, and OnConnectionAdded adds the handshake handler. A closed connection is
 * removed at once, or, when it may reconnect, kept until polling the room shows its member is
 * gone. When the list empties, a delayed task deletes the room and disposes the world unless a new
 * connection cancels it first. InitWorld stores the room and loads the level chosen by
 * GetStartLevelArguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	[Component("Network/Server")]
	public class ServerComponent : Component, IEnetSocketOwner, Connection.IControlMessagePostProcessor
	{
		public int NetworkUpdateIntervalDuringLoadingMS { get; set; } = 1000;

		public bool ThreadedNetwork
		{
			get { return threadedNetwork; }
			set { NotifySet(ref threadedNetwork, value); }
		}
		private bool threadedNetwork = false;

		public EnetSocket EnetSocket
		{
			get { return enetSocket; }
			// The SocketDisposing subscription moves from the old socket to the new one only when
			// NotifySet reports a change. A replaced socket can then no longer clear this property
			// when it is disposed.
			set
			{
				var previousValue = enetSocket;
				if (NotifySet(ref enetSocket, value))
				{
					if (previousValue != null)
						previousValue.SocketDisposing -= EnetSocket_SocketDisposing;
					if (enetSocket != null)
						enetSocket.SocketDisposing += EnetSocket_SocketDisposing;
				}
			}
		}
		private EnetSocket enetSocket;

		/// <summary>
		/// Raised by the current socket as it is disposed. Setting null through the property also
		/// unsubscribes this handler.
		/// </summary>
		private void EnetSocket_SocketDisposing()
		{
			EnetSocket = null;
		}

		/// <summary>
		/// Non-null only while DestroyEmptyWorldAfterDelay is waiting or deleting. AddConnection
		/// cancels it so that a new client keeps the world alive.
		/// </summary>
		private CancellationTokenSource destroyEmptyWorldCancellationTokenSource;
		public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
		public event EventHandler<Connection> ConnectionOpened;
		public event EventHandler<Connection> ConnectionClosed;
		public event EventHandler<Connection> ClosingConnection;
		public event EventHandler<Connection> PausingServer;
		public event EventHandler<Connection> ResumingServer;
		public Connections Connections = new Connections();
		protected List<ISocket> pendingSockets = new List<ISocket>();
		private string serverType;
		/// <summary>
		/// While true, UpdateNetwork pumps nothing. It clears itself once
		/// SimulateDisconnectionTimeout milliseconds have passed since
		/// SimulateDisconnectionStartTime.
		/// </summary>
		private bool simulateDisconnectionState = false;
		private DateTime SimulateDisconnectionStartTime;
		private List<Lobby> lobbies = new List<Lobby>();
		public int SimulateDisconnectionTimeout { get; set; } = 10000;
		/// <summary>
		/// Only read through KeepAliveRecurrentDelay: 4000 ms in a normal run and 120000 ms in the
		/// editor by default.
		/// </summary>
		public int KeepAliveRecurrentDelayMilliseconds { get; set; } = 4000;
		public int KeepAliveRecurrentDelayMillisecondsEditor { get; set; } = 120000;
		/// <summary>
		/// Passed to StartPing along with KeepAliveSlowFrameThresholdMilliseconds for each new
		/// connection.
		/// </summary>
		public int KeepAliveMaxRetries = 0;
		public int WarnUponPingRetryCount { get; set; } = 0;
		public bool KeepAliveIgnoreTimeout { get; set; } = true;
		public int KeepAliveSlowFrameThresholdMilliseconds = 4000;
		public int UpdateLobbyDelayMilliseconds { get; set; } = 100;
		public int DisconnectionDetectedTimeout { get; set; } = 50000;
		/// <summary>
		/// Wait between room queries while any tracked connection is closed and waiting to
		/// reconnect.
		/// </summary>
		public TimeSpan RoomPoolingDelay { get; set; } = TimeSpan.FromSeconds(15);
		public bool IsConnected
		{
			// Counts every tracked connection, including closed ones kept for reconnection,
			// whereas ConnectedClientCount counts only opened ones.
			get { return Connections.Count != 0; }
		}
		/// <summary>
		/// Set by the first PauseServer request and cleared by ResumeServer.
		/// </summary>
		public bool IsPaused { get; private set; }

		/// <summary>
		/// Whether this world runs as the game server (the component runs only in a server's world).
		/// </summary>
		public bool IsGS()
		{
			return Enabled;
		}

		protected Geolocalization Geolocalization { get; private set; }

		public event EventHandler<Connection> ConnectionAdded;

		protected SharedTask destroyEmptyWorldAfterDelayTask = new SharedTask();
		private SharedTask pollForDisconnection = new SharedTask();

		public ServerComponent() : base()
		{
			Geolocalization = new Geolocalization();
			Geolocalization.FileOpenRead = n => AssetStream.OpenRead(n);
			Geolocalization.FileExists = TalrolinStream.Exists;
		}

		/// <summary>
		/// Fixed 10 s wait between the list becoming empty and the world being destroyed.
		/// </summary>
		public int EmptyConnectionsGracePeriodInSeconds { get { return 10; } }

		public int ConnectedClientCount
		{
			get { return Connections.OpenedConnectionCount; }
		}

		public String ServerType
		{
			get { return serverType; }
			set { NotifySet(ref serverType, value); }
		}

		public bool SimulateDisconnectionState
		{
			get { return simulateDisconnectionState; }
			set
			{
				simulateDisconnectionState = value;
				// The start time only matters while the flag is true, so it is reset to the
				// default DateTime when the flag is turned off.
				SimulateDisconnectionStartTime = value ? DateTime.UtcNow : new DateTime();
			}
		}

		public Room Room { get; set; }

		public int KeepAliveRecurrentDelay
		{
			get
			{
				return MainLoop.IsEditor ? KeepAliveRecurrentDelayMillisecondsEditor : KeepAliveRecurrentDelayMilliseconds;
			}
		}

		public void CreateEnetSocket()
		{
			// ThreadedNetwork is read only here, so changing it later has no effect on a socket
			// that already exists.
			EnetSocket = new EnetSocket(ThreadedNetwork);
		}

		public void DestroyEnetSocket()
		{
			if (EnetSocket != null)
			{
				EnetSocket.Close();
				EnetSocket.Dispose();
				// Clearing through the property also detaches the SocketDisposing handler from the
				// disposed socket.
				EnetSocket = null;
			}
		}

		public void StartEnetSocket()
		{
		}

		public override void OnActivate()
		{
			// Paired with the removal in OnDeactivate, so the handler is attached only while the
			// component is active.
			World.ExceptionOccured += World_ExceptionOccured;
			base.OnActivate();
		}

		public override void OnDeactivate()
		{
			World.ExceptionOccured -= World_ExceptionOccured;
			base.OnDeactivate();
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			// A world whose IsServer has no value is treated as not being a server.
			Enabled = (World.IsServer.HasValue && World.IsServer.Value);
			UpdateOnLoad = true;

			ServerType = GameApplication.Instance.Args.ServerType;
			if (GameApplication.Instance.Args.AllowP2P)
			{
				// With P2P allowed, the first P2PServerComponent found among the world root's
				// components is enabled as well.
				World.Root.AllComponents.OfType<P2PServerComponent>().FirstOrDefault().Enabled = true;
			}
		}

		private void World_ExceptionOccured(object sender, World.ExceptionOccuredArgs e)
		{
			if (Enabled)
			{
				// Iterates a snapshot, because a handler reacting to a close can remove the
				// connection from Connections during the loop.
				foreach (var connection in Connections.ToArray())
				{
					OnConnectionError(connection, e.Exception);
				}
				// Marks the exception as handled only when this world runs as a server. Otherwise
				// it is left to other handling.
				e.Cancel = true;
			}
		}

		protected Lobby PushLobby()
		{
			// Lobbies pushed here are pumped by UpdateLobbies on every network update until
			// PopLobby removes them.
			var lobby = new Lobby(World.Authentication.Session);
			lobbies.Add(lobby);
			return lobby;
		}

		/// <summary>
		/// Takes the caller's variable by ref so that it is nulled after closing. A null lobby is
		/// ignored.
		/// </summary>
		protected void PopLobby(ref Lobby lobby)
		{
			if (lobby != null)
			{
				lobbies.Remove(lobby);
				lobby.Close();
				lobby = null;
			}
		}

		private void UpdateLobbies()
		{
			if (lobbies.Count > 0)
			{
				// The snapshot lets a lobby update push or pop lobbies. An exception from one
				// lobby is dropped so the rest still update.
				foreach (var lobby in lobbies.ToArray())
				{
					if (lobby != null)
					{
						try
						{
							lobby.Update();
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		protected async Task UpdateLobbiesAsync(int lobbyUpdateDelay, CancellationToken ct)
		{
			while (!ct.IsCancellationRequested)
			{
				UpdateLobbies();

				// Task.Delay throws on cancellation, so cancelling during the wait ends the loop
				// as a cancelled task.
				await Task.Delay(lobbyUpdateDelay, ct);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			UpdateNetwork();
		}

		public void UpdateNetwork()
		{
			if (SimulateDisconnectionState)
			{
				var currentTime = DateTime.UtcNow;
				var diff = currentTime - SimulateDisconnectionStartTime;
				// With the default 10000 ms, the first update more than 10 s after the start
				// clears the flag. That call still returns, so pumping resumes on the next update.
				if (diff.TotalMilliseconds > SimulateDisconnectionTimeout)
				{
					SimulateDisconnectionState = false;
				}
				return;
			}

			foreach (var connection in Connections.ToArray())
			{
				try
				{
					connection.Update();
				}
				catch (Exception e)
				{
					// Only socket and control-request errors close the failing connection. Any
					// other exception leaves UpdateNetwork and skips the remaining connections,
					// the socket and the lobbies for this pass.
					if (e is SocketException || e is IControlRequestException)
					{
						OnConnectionError(connection, e);
					}
					else
					{
						throw;
					}
				}
			}
			EnetSocket?.Update();
			UpdateLobbies();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// RemoveConnection removes the connection from Connections before
			// RemoveConnectionAsync first awaits, so each pass shortens the list and the loop
			// ends.
			while (Connections.Count != 0)
			{
				RemoveConnection(Connections[0]);
			}

			DestroyEnetSocket();
		}

		/// <summary>
		/// Returns 0 and closes the connection when sending throws SocketException. Other
		/// exceptions propagate to the caller.
		/// </summary>
		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol, Connection connection)
		{
			var sent = 0;
			try
			{
				sent = connection.Send(segment, transportProtocol);
			}
			catch (SocketException exception)
			{
				OnConnectionError(connection, exception);
			}
			return sent;
		}

		/// <summary>
		/// Same as the connection overload, except the failing connection is taken from the
		/// channel.
		/// </summary>
		public int Send(ArraySegment<byte> segment, IChannel channel)
		{
			var sent = 0;
			try
			{
				sent = channel.Send(segment);
			}
			catch (SocketException exception)
			{
				OnConnectionError(channel.Connection, exception);
			}
			return sent;
		}

		public virtual void OnConnectionError(Connection connection, Exception e)
		{
			connection.CloseOnError(e);
		}

		protected virtual void OnConnectionAdded(Connection connection)
		{
			ConnectionAdded?.Invoke(this, connection);
			// Unlike the other control handlers, the handshake is unregistered in
			// OnConnectionClosed rather than in RemoveConnection.
			connection.RegisterControlMessageDelegate(Connection.RequestName.Handshake, Handshake);
		}

		/// <summary>
		/// Always accepts the handshake. EnableCrashlytics is copied only when the CRM value is a
		/// boolean, and is left unset for any other type. Any exception, cancellation included,
		/// sets it to false.
		/// </summary>
		private async Task<bool> Handshake(Connection connection, JObject request, JObject reply, CancellationToken ct)
		{
			try
			{
				var enableCrashlytics = await CrmSection.GetCrmConfig(connection.Session, "game.CrashlyticsParams.Enable", ct);
				ct.ThrowIfCancellationRequested();
				if (enableCrashlytics.Type == JTokenType.Boolean)
				{
					reply["EnableCrashlytics"] = (bool)enableCrashlytics;
				}
			}
			catch
			{
				reply["EnableCrashlytics"] = false;
			}
			return true;
		}

		protected virtual void OnReconnection(Connection connection)
		{

		}
		protected virtual bool IsNewClientAccepted(Credential fedId)
		{
			return true;
		}
		/// <summary>
		/// An accepted id with a closed connection reopens that connection on the new socket. An
		/// accepted id whose connection is not closed has that connection removed and gets a new
		/// one. A rejected id gets no connection, and starts the empty-world countdown if no
		/// connection is left.
		/// </summary>
		public void AddClient(Credential fedId, Credential credential, ITcpSocket socket)
		{
			var existingConnection = Connections.ByFedId(fedId);
			if (IsNewClientAccepted(fedId))
			{
				if (existingConnection != null)
				{
					if (existingConnection.State == Connection.ConnectionState.Closed)
					{
						existingConnection.Open(socket);
					}
					else
					{
						RemoveConnection(existingConnection);
						existingConnection = null;
					}
				}
				if (existingConnection == null)
				{
					AddConnection(new Connection(this, socket, World.Authentication, credential, fedId, ServerType, this));
				}
			}
			else
			{
				if (Connections.Empty())
				{
					OnEmptyConnections();
				}
			}
		}

		protected virtual void OnEmptyConnections()
		{
			// Schedules destruction after EmptyConnectionsGracePeriodInSeconds, using the
			// component's CancellationToken.
			using (GameApplication.Instance.Context.Scope())
			{
				MoreAsync.FireAndForgetTask(destroyEmptyWorldAfterDelayTask.RunTask(
					() => DestroyEmptyWorldAfterDelay
					(
						TimeSpan.FromSeconds(EmptyConnectionsGracePeriodInSeconds),
						CancellationToken
					)
				));
			}
		}

		protected async Task DestroyEmptyWorldAfterDelay(TimeSpan delay, CancellationToken ct)
		{
			try
			{
				// The linked source is stored in the field so AddConnection can cancel the wait.
				// Cancellation makes Task.Delay throw, which keeps the world.
				using (destroyEmptyWorldCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
				{
					await Task.Delay(delay, destroyEmptyWorldCancellationTokenSource.Token);
					if (destroyEmptyWorldCancellationTokenSource?.IsCancellationRequested == false)
					{
						// After the delay, the slot is removed and the room is deleted. A deletion
						// failure is ignored, and the finally block still clears Room and removes
						// and disposes the world.
						ServerManager.RemoveSlotInfo(World);
						try
						{
							if (Room != null)
							{
								await DeleteRoom(Room, ct);
							}
						}
						catch (Exception)
						{
						}
						finally
						{
							Room = null;
							GameApplication.Instance.Worlds.Remove(World);
							World.Dispose();
						}
					}
				}
			}
			finally
			{
				// Cleared in every outcome, so a later AddConnection cancels nothing stale.
				destroyEmptyWorldCancellationTokenSource = null;
			}
		}

		protected void AddConnection(Connection connection)
		{
			// Handlers are registered before the connection joins the list and before
			// OnConnectionAdded registers the handshake. The ping then starts with the keep-alive
			// delay for the current mode.
			connection.RegisterControlMessageDelegate(Connection.RequestName.PauseServer, PauseServer);
			connection.RegisterControlMessageDelegate(Connection.RequestName.ResumeServer, ResumeServer);
			connection.RegisterControlMessageDelegate(Connection.RequestName.CloseConnection, CloseConnection);
			connection.RegisterControlMessageDelegate(Connection.RequestName.Automatch, Automatch);
			connection.DataReceived += Connection_DataReceived;
			connection.StateChanged += Connection_StateChanged;
			Connections.Add(connection);
			OnConnectionAdded(connection);
			connection.StartPing(KeepAliveRecurrentDelay, KeepAliveMaxRetries, KeepAliveSlowFrameThresholdMilliseconds);
			destroyEmptyWorldCancellationTokenSource?.Cancel();
		}

		protected void RemoveConnection(Connection connection)
		{
			// Closes first, then detaches events so later state changes of this connection are no
			// longer handled. Removal from the list and the close hooks run in
			// RemoveConnectionAsync with the world's token.
			connection.Close();
			connection.DataReceived -= Connection_DataReceived;
			connection.StateChanged -= Connection_StateChanged;
			connection.UnRegisterControlMessageDelegate(Connection.RequestName.PauseServer, PauseServer);
			connection.UnRegisterControlMessageDelegate(Connection.RequestName.ResumeServer, ResumeServer);
			connection.UnRegisterControlMessageDelegate(Connection.RequestName.CloseConnection, CloseConnection);
			connection.UnRegisterControlMessageDelegate(Connection.RequestName.Automatch, Automatch);
			MoreAsync.FireAndForgetTask(RemoveConnectionAsync(connection, World.CancellationToken));
		}

		/// <summary>
		/// Hook awaited between leaving the list and ConnectionClosed. The default completes at
		/// once.
		/// </summary>
		protected virtual Task CloseConnectionAsync(Connection connection, CancellationToken ct)
		{
			return Task.FromResult<object>(null);
		}

		private async Task RemoveConnectionAsync(Connection connection, CancellationToken ct)
		{
			// Removal runs before the first await. The empty check comes last, so the countdown
			// starts only after the closing hooks have run.
			Connections.Remove(connection);
			await CloseConnectionAsync(connection, ct);
			OnConnectionClosed(connection);
			if (Connections.Empty())
			{
				OnEmptyConnections();
			}
		}

		protected virtual Task<bool> DoPauseServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
		{
			OnPausingConnection(connection);
			return Task.FromResult(true);
		}

		/// <summary>
		/// Only a pause arriving while unpaused runs DoPauseServer. IsPaused is set before it runs,
		/// so a second request during it is only echoed.
		/// </summary>
		private Task<bool> PauseServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
		{
			if (!IsPaused)
			{
				IsPaused = true;
				return DoPauseServer(connection, args, reply, ct);
			}
			return Task.FromResult(true); // echo because the server is still paused
		}

		/// <summary>
		/// Does not check IsPaused. It raises ResumingServer before clearing the flag.
		/// </summary>
		protected virtual Task<bool> ResumeServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
		{
			OnResumingConnection(connection);
			IsPaused = false;
			return Task.FromResult(true);
		}

		protected virtual Task<bool> CloseConnection(Connection connection, JObject args, JObject reply, CancellationToken ct)
		{
			OnClosingConnection(connection);
			return Task.FromResult(true);
		}

		/// <summary>
		/// On success the matched room goes into reply["room"]. Cancellation or any failure returns
		/// false and leaves the reply without a room.
		/// </summary>
		protected virtual async Task<bool> Automatch(Connection connection, JObject args, JObject reply, CancellationToken ct)
		{
			try
			{
				var room = await World.Matchmaking.DoAutomatch(connection.Session, args, ct);
				ct.ThrowIfCancellationRequested();
				reply["room"] = room.ToJObject();
				return true;
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected virtual void OnConnectionOpened(Connection connection)
		{
			ConnectionOpened?.Invoke(this, connection);
		}

		protected virtual void OnConnectionClosed(Connection connection)
		{
			connection.UnRegisterControlMessageDelegate(Connection.RequestName.Handshake, Handshake);
			ConnectionClosed?.Invoke(this, connection);
		}

		protected virtual void OnResumingConnection(Connection connection)
		{
			ResumingServer?.Invoke(this, connection);
		}

		protected virtual void OnClosingConnection(Connection connection)
		{
			ClosingConnection?.Invoke(this, connection);
		}

		protected virtual void OnPausingConnection(Connection connection)
		{
			PausingServer?.Invoke(this, connection);
		}

		private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
		{
			var connection = connectionObj as Connection;
			// A closed connection that is still tracked is kept for reconnection and room polling
			// starts, or it is removed when reconnecting is not allowed.
			if ((newState == Connection.ConnectionState.Closed) && Connections.Contains(connection))
			{
				if (connection.AllowReconnect)
				{
					PollRoomDisconnection();
				}
				else
				{
					RemoveConnection(connection);
				}
			}
			// Also fires when AddClient reopens a closed connection.
			if (newState == Connection.ConnectionState.Opened)
			{
				OnConnectionOpened(connection);
			}
		}

		private void PollRoomDisconnection()
		{
			MoreAsync.FireAndForgetTask(pollForDisconnection.RunTask(() => PollRoomDisconnection(RoomPoolingDelay, CancellationToken)));
		}

		/// <summary>
		/// Repeats until no tracked connection is closed. Cancellation is not caught and ends the
		/// loop.
		/// </summary>
		private async Task PollRoomDisconnection(TimeSpan pollingDelay, CancellationToken ct)
		{
			while (Connections.Any(x => x.State == Connection.ConnectionState.Closed))
			{
				Room room = null;
				try
				{
					// Any other failure leaves room null, including a null Room, since GetRoomInfo
					// reads room.Id. Every closed connection is then removed.
					room = await GetRoomInfo(Room, ct);
				}
				catch (Exception e) when (!(e is OperationCanceledException))
				{
				}
				// Closed connections whose fed id is still a room member stay for reconnection.
				// ToList is needed because RemoveConnection changes Connections.
				foreach (var closedConnection in Connections.Where(c => c.State == Connection.ConnectionState.Closed && room?.GetMember(c.FedId) == null).ToList())
				{
					RemoveConnection(closedConnection);
				}
				await Task.Delay(pollingDelay, ct);
			}
		}

		private void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
		{
			// Re-raises each connection's data with this component as the sender.
			DataReceived?.Invoke(this, e);
		}

		public virtual async Task InitWorld(Room room, CancellationToken ct)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			try
			{
				// Room is stored even when null. A non-null room also overrides ServerType before
				// the level arguments are chosen.
				Room = room; if (room != null)
				{
					ServerType = room.ServerType;
				}
				LevelArguments startLevelArguments = await GetStartLevelArguments(ct);
				ct.ThrowIfCancellationRequested();
				await World.LoadLevel(startLevelArguments, ct);
				// A failure reaches the caller; a cancellation ends the task quietly.
				return;
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// An empty roomId returns null without any request. Otherwise it opens a game-server
		/// session if none exists, asks for at most one room with that id, and returns null on
		/// cancellation, failure, no match or an invalid room.
		/// </summary>
		public virtual async Task<Room> FindRoom(string serverType, string roomId, CancellationToken ct)
		{
			Room room = null;
			if (!string.IsNullOrEmpty(roomId))
			{
				var sw = System.Diagnostics.Stopwatch.StartNew();
				try
				{
					if (World.Authentication.Session == null)
					{
						await World.Authentication.OpenGameServerSession(ct);
						ct.ThrowIfCancellationRequested();
					}
					var findRoomsFilters = new Dictionary<string, Object>
					{
						{ "id", new RoomFilter(roomId) }
					};
					List<Room> rooms = null;
					// A local server queries through the local finder's public host and port.
					if (ServerManager.LocalServer)
					{
						rooms = await World.Authentication.Session.GetService<MatchmakerService>().FindRooms(serverType, findRoomsFilters, 1, ct, LocalAnubisManager.Finder.PublicHost, LocalAnubisManager.Finder.PublicPort);
					}
					else
					{
						rooms = await World.Authentication.Session.GetService<MatchmakerService>().FindRooms(serverType, findRoomsFilters, 1, ct);
					}
					ct.ThrowIfCancellationRequested();
					room = rooms != null ? rooms.FirstOrDefault() : null;
				}
				catch (OperationCanceledException)
				{
					/* Task canceled */
				}
				catch (Exception)
				{
				}
				if (room == null) { return null; }
				if (!room.IsValid) { return null; }
			}
			return room;
		}

		/// <summary>
		/// A null or invalid room is returned unchanged. If the refresh fails, room keeps its old
		/// valid value, so the stale room is returned instead of null.
		/// </summary>
		public virtual async Task<Room> RefreshRoom(Room room, CancellationToken ct)
		{
			if (room != null && room.IsValid)
			{
				try
				{
					if (World.Authentication.Session == null)
					{
						await World.Authentication.OpenGameServerSession(ct);
						ct.ThrowIfCancellationRequested();
					}
					room = await GetRoomInfo(room, ct);
					ct.ThrowIfCancellationRequested();
				}
				catch (OperationCanceledException)
				{
					/* Task canceled */
				}
				catch (Exception)
				{
				}
				if (room == null) { return null; }
				if (!room.IsValid) { return null; }
			}
			return room;
		}

		protected virtual async Task<Room> GetRoomInfo(Room room, CancellationToken ct)
		{
			// Builds a new Room from the "room" field of the lobby reply, using the lobby host and
			// port stored in the given room.
			var result = await World.Authentication.Session.GetService<HttpLobby>().GetRoomInfo(room.Id, ct, room.LobbyHost, room.LobbyHttpPort, room.IsLocal);
			ct.ThrowIfCancellationRequested();
			return new Room(result["room"]);
		}

		protected virtual async Task UpdateRoom(Dictionary<string, object> roomInfo, CancellationToken ct)
		{
			// Each change to the current Room is followed by a fresh GetRoomInfo, so Room mirrors
			// the lobby's state afterwards.
			await World.Authentication.Session.GetService<HttpLobby>().UpdateRoom(Room.Id, roomInfo, ct, Room.LobbyHost, Room.LobbyHttpPort, Room.IsLocal);
			Room = await GetRoomInfo(Room, ct);
		}

		protected virtual async Task Reserve(IEnumerable<string> reservationCodes, CancellationToken ct)
		{
			await World.Authentication.Session.GetService<HttpLobby>().Reserve(Room.Id, reservationCodes, ct, Room.LobbyHost, Room.LobbyHttpPort, Room.IsLocal);
			Room = await GetRoomInfo(Room, ct);
		}

		protected virtual async Task RemoveReservation(IEnumerable<string> reservationCodes, CancellationToken ct)
		{
			await World.Authentication.Session.GetService<HttpLobby>().RemoveReservations(Room.Id, reservationCodes, ct, Room.LobbyHost, Room.LobbyHttpPort, Room.IsLocal);
			Room = await GetRoomInfo(Room, ct);
		}

		public virtual async Task KickUser(Room room, Credential fedId, CancellationToken ct)
		{
			// Uses the lobby address of the room passed in, which can differ from Room.
			await World.Authentication.Session.GetService<HttpLobby>().KickUser(room.Id, fedId, ct, room.LobbyHost, room.LobbyHttpPort, room.IsLocal);
		}

		public virtual async Task DeleteRoom(Room room, CancellationToken ct)
		{
			await World.Authentication.Session.GetService<HttpLobby>().DeleteRoom(room.Id, ct, room.LobbyHost, room.LobbyHttpPort, room.IsLocal);
		}

		protected virtual async Task<LevelArguments> GetStartLevelArguments(CancellationToken ct)
		{
			LevelArguments startLevelArguments = null;
			// A level file given on the command line wins. Next comes a room asking to load from
			// its levelPath attribute, and otherwise level index 0.
			if (!String.IsNullOrEmpty(GameApplication.Instance.Args.Level))
			{
				startLevelArguments = LevelArguments.FromFile(GameApplication.Instance.Args.Level);
			}
			else if (Room != null && Room.GetAttributeOrDefault("loadFromCurrentLevel", false))
			{
				var path = Room.GetAttribute<string>("levelPath");
				if (TemplateManager.Default.Templates.Any(x => x.Name == "CurrentLevel"))
				{
					// When a CurrentLevel template exists, the path is written to World's
					// CurrentLevelPath member through reflection, if that member is found, and the
					// template is loaded instead of the file.
					MoreReflection.GetFieldOrProperty(typeof(World), "CurrentLevelPath", BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)?.SetValue(World, path);
					startLevelArguments = LevelArguments.FromTemplate(TemplateManager.Default.GetTemplate("CurrentLevel"));
				}
				else
				{
					startLevelArguments = LevelArguments.FromFile(path);
				}
			}
			else
			{
				startLevelArguments = LevelArguments.FromIndex(0);
			}
			return await Task.FromResult(startLevelArguments);
		}

		/// <summary>
		/// Default post-processing does nothing and completes with true.
		/// </summary>
		public virtual Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, CancellationToken ct)
		{
			return Task.FromResult(true);
		}
	}
}
