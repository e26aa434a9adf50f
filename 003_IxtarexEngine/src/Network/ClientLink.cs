/*
 * Holds what one client needs to reach one game server: settings saying where the lobby and finder
 * are, the room and team room made, found or joined through the lobby's HTTP commands and the
 * matchmaker, and the TCP connection opened once the room is launched. Nearly every room command
 * follows one pattern: send the command to the lobby that IsLocal and the host and port properties
 * pick, then fetch the room again so Room or TeamRoom matches the lobby's state. ConnectToServer
 * needs a valid Room and a Session; it logs in to the room's controller with newline-ended JSON
 * lines and then hands the socket to a Connection whose events the link passes on. Handshake must
 * come after ConnectToServer because it uses Connection, and Stop unhooks and closes everything so
 * the same link can connect again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	/// A client's link to one server: where the server is, the room (and team room) it plays in,
	/// found through the lobby, and the connection to the room's game once it is launched.
	/// </summary>
	public class ClientLink
	{
		/// <summary>
		/// What a link is set to do. SaveSettings keeps a copy, which RestoreSettings brings back.
		/// </summary>
		public class LinkSettings
		{
			public ClientComponent.AnubisCommand AnubisCommand { get; set; } = ClientComponent.AnubisCommand.None;
			/// <summary>
			/// Only Embedded changes where requests go: it sends lobby and finder requests to the
			/// local managers (see IsLocal); every other value uses the settings' lobby and the
			/// matchmaker's own address.
			/// </summary>
			public ClientComponent.ServerLocation ServerLocation { get; set; } = ClientComponent.ServerLocation.Auto;
			/// <summary>
			/// Null means the application's ServerType argument is used (see the ServerType
			/// property below).
			/// </summary>
			public string ServerType { get; set; }
			public string Automatcher { get; set; }
			/// <summary>
			/// When set, JoinRoom joins this room without searching; CreateRoom overwrites it with
			/// the new room's id.
			/// </summary>
			public string RoomId { get; set; }
			/// <summary>
			/// When set, JoinTeamRoom joins this team room without searching; CreateTeamRoom
			/// overwrites it.
			/// </summary>
			public string TeamRoomId { get; set; }
			/// <summary>
			/// Ignored while ServerLocation is Embedded, where the local lobby's host and port are
			/// used instead.
			/// </summary>
			public string LobbyHost { get; set; }
			public int? LobbyPort { get; set; }
			int? localAnubisFinderPort;
			// The port of the local finder the link asks for rooms (by default the running one's).
			public int LocalAnubisFinderPort { get => localAnubisFinderPort ?? LocalAnubisManager.Finder.PublicPort; set => localAnubisFinderPort = value; }
			/// <summary>
			/// Null means the team room lives on the match room's lobby (see TeamLobbyHost below).
			/// </summary>
			public string TeamLobbyHost { get; set; }
			public int? TeamLobbyPort { get; set; }
			/// <summary>
			/// Sent to the matchmaker by Automatch and compared by FedId with the room owner in
			/// IsRoomOwner; the link's RoomUser property reads it from here, so restoring settings
			/// also brings back the user.
			/// </summary>
			public RoomUser RoomUser { get; set; }
			public RoomUser TeamRoomUser { get; set; }
			/// <summary>
			/// The body CreateRoom sends, and what UpdateRoom sends when it is given null.
			/// </summary>
			public Dictionary<string, object> RoomInfo { get; set; } = new Dictionary<string, object>();
			public Dictionary<string, object> TeamRoomInfo { get; set; } = new Dictionary<string, object>();
			/// <summary>
			/// Used by FindRooms and by JoinRoom's search when no room id is known; Automatch
			/// copies it before adding its own entries, so this dictionary is never changed there.
			/// </summary>
			public Dictionary<string, object> FindRoomFilters { get; set; } = new Dictionary<string, object>();
			public Dictionary<string, object> FindTeamRoomFilters { get; set; } = new Dictionary<string, object>();
			public bool PauseCurrentLinkUponConnection { get; set; } = true;
			public bool AutoLaunchGame { get; set; }
			/// <summary>
			/// Copied onto the Connection only when ConnectToServer creates it, so changing it
			/// later does not reach an open connection.
			/// </summary>
			public bool AllowReconnect { get; set; }

			public bool StartSynchronizationUponConnection { get; set; } = true;

			/// <summary>
			/// MemberwiseClone shares every reference, so the four dictionaries are copied one
			/// level deep; later edits to the live dictionaries then leave the copy unchanged, but
			/// RoomUser, TeamRoomUser and any objects held as dictionary values remain shared
			/// between both.
			/// </summary>
			public LinkSettings Clone()
			{
				var clone = (LinkSettings)MemberwiseClone();
				clone.RoomInfo = new Dictionary<string, object>(RoomInfo);
				clone.TeamRoomInfo = new Dictionary<string, object>(TeamRoomInfo);
				clone.FindRoomFilters = new Dictionary<string, object>(FindRoomFilters);
				clone.FindTeamRoomFilters = new Dictionary<string, object>(FindTeamRoomFilters);
				return clone;
			}
		}

		/// <summary>
		/// This nested type hides System.EventArgs inside ClientLink, which is why the plain events
		/// below are raised with System.EventArgs.Empty.
		/// </summary>
		public class EventArgs : RoutedEventArgs
		{
			public EventArgs(ClientLink link)
			{
				Link = link;
			}

			public ClientLink Link { get; private set; }
		}

		public static readonly RoutedEvent<EventArgs> UpgradeRequired = new RoutedEvent<EventArgs>();
		public static readonly RoutedEvent<EventArgs> MaintenanceBlock = new RoutedEvent<EventArgs>();
		public static readonly RoutedEvent<BannedFrom> UserBanned = new RoutedEvent<BannedFrom>();

		/// <summary>
		/// Null until SaveSettings runs; while it is null, RestoreSettings does nothing.
		/// </summary>
		LinkSettings savedSettings;

		/// <summary>
		/// Named in the "not connected" and "no room" errors and returned by ToString.
		/// </summary>
		public string Id { get; set; }

		public ClientComponent Owner { get; set; }

		public LinkSettings Settings { get; set; } = new LinkSettings();

		public Room Room { get; set; }

		public Room TeamRoom { get; set; }

		public Lobby Lobby { get; set; }

		public Lobby TeamLobby { get; set; }

		public Connection Connection { get; private set; }

		/// <summary>
		/// The server's reply to the handshake.
		/// </summary>
		public JObject InitialLifesign { get; private set; }

		/// <summary>
		/// The body UpdateUser sends when it is given null.
		/// </summary>
		public Dictionary<string, object> UserProperties { get; } = new Dictionary<string, object>();

		/// <summary>
		/// Cleared by Stop and when the connection reports Closed.
		/// </summary>
		public bool IsReady { get; set; }

		/// <summary>
		/// A link that was added while connecting and leaves the client's links when it disconnects.
		/// </summary>
		public bool Ephemeral { get; set; }

		/// <summary>
		/// An offline link plays without a server.
		/// </summary>
		public bool Offline { get; set; }

		public bool IsConnected => Connection != null && Connection.IsConnected;

		/// <summary>
		/// Milliseconds the handshake request took to come back, set by Handshake; 0 before that.
		/// </summary>
		public long RTT { get; private set; }

		public int ActionPhaseRTT => (int)RTT;

		public RoomUser RoomUser => Settings.RoomUser;

		public RoomUser TeamRoomUser => Settings.TeamRoomUser;

		/// <summary>
		/// False when there is no room, the room has no owner, or no RoomUser is set; otherwise
		/// true only if both federated ids match.
		/// </summary>
		public bool IsRoomOwner => Room?.Owner != null && Settings.RoomUser != null && Room.Owner.FedId == Settings.RoomUser.FedId;

		public bool IsTeamRoomOwner => TeamRoom?.Owner != null && Settings.TeamRoomUser != null && TeamRoom.Owner.FedId == Settings.TeamRoomUser.FedId;

		public event EventHandler Connected;

		public event EventHandler Disconnected;

		public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;

		public event EventHandler<Exception> ConnectionFailed;

		public static readonly RoutedEvent<EventArgs> SettingsRestored = new RoutedEvent<EventArgs>();

		/// <summary>
		/// Null when there is no owner or no authentication; the lobby and matchmaker calls below
		/// read services from it, so they need an owner with a session.
		/// </summary>
		Session Session => Owner?.Authentication?.Session;

		bool IsLocal => Settings.ServerLocation == ClientComponent.ServerLocation.Embedded;

		/// <summary>
		/// The HTTP lobby that room commands go to: the local one when the server is embedded,
		/// else the one the settings name (or the platform's own when they name none).
		/// </summary>
		string LobbyHost => IsLocal ? LocalAnubisManager.PublicHost : Settings.LobbyHost;

		/// <summary>
		/// When embedded, this is null if no local HTTP lobby exists.
		/// </summary>
		int? LobbyPort => IsLocal ? LocalAnubisManager.HttpLobby?.PublicPort : Settings.LobbyPort;

		// The team room's lobby: the match room's unless the team room was joined on another one.
		string TeamLobbyHost => IsLocal ? LobbyHost : Settings.TeamLobbyHost ?? LobbyHost;

		/// <summary>
		/// Example: embedded, both team values equal the match room's; not embedded with
		/// TeamLobbyPort null and LobbyPort 8080, the team room uses 8080.
		/// </summary>
		int? TeamLobbyPort => IsLocal ? LobbyPort : Settings.TeamLobbyPort ?? LobbyPort;

		string ServerType => Settings.ServerType ?? GameApplication.Instance.Args.ServerType;

		/// <summary>
		/// Stores a copy, so edits made to Settings after this call do not reach the saved
		/// settings.
		/// </summary>
		public void SaveSettings()
		{
			savedSettings = Settings.Clone();
		}

		/// <summary>
		/// Clones the saved copy again, so it stays untouched for a later restore, then raises
		/// SettingsRestored through the owner's world.
		/// </summary>
		public void RestoreSettings()
		{
			if (savedSettings == null)
				return;
			Settings = savedSettings.Clone();
			Owner?.World.RaiseEvent(SettingsRestored, new EventArgs(this));
		}

		/// <summary>
		/// Drives the connection and both lobbies; any of them may be null.
		/// </summary>
		public void Update()
		{
			Connection?.Update();
			Lobby?.Update();
			TeamLobby?.Update();
		}

		/// <summary>
		/// Closes the connection and the lobbies; the link can connect again.
		/// </summary>
		public void Stop()
		{
			// Connection is cleared first and the handlers are removed before Close, so closing
			// here never reaches Connection_StateChanged and Disconnected is not raised for a
			// deliberate stop.
			var connection = Connection;
			Connection = null;
			if (connection != null)
			{
				connection.DataReceived -= Connection_DataReceived;
				connection.StateChanged -= Connection_StateChanged;
				connection.Close();
			}
			CloseLobby();
			IsReady = false;
		}

		/// <summary>
		/// Disconnects the link through its owner, or stops it when it has none.
		/// </summary>
		public void Disconnect()
		{
			// Only a link its owner still lists goes through the owner; a detached link stops
			// itself.
			if (Owner != null && Owner.Links.Contains(this))
				Owner.Disconnect(this);
			else
				Stop();
		}

		public void CloseLobby()
		{
			Lobby?.Close();
			Lobby = null;
			TeamLobby?.Close();
			TeamLobby = null;
		}

		/// <summary>
		/// Throws ConnectionException when there is no connection; otherwise returns what the
		/// connection's Send returns.
		/// </summary>
		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol)
		{
			if (Connection == null)
				throw new ConnectionException($"Link {Id} is not connected");
			return Connection.Send(segment, transportProtocol);
		}

		public int Send(List<ArraySegment<byte>> segments, TransportProtocol transportProtocol)
		{
			if (Connection == null)
				throw new ConnectionException($"Link {Id} is not connected");
			return Connection.Send(segments, transportProtocol);
		}

		HttpLobby HttpLobby => Session.GetService<HttpLobby>();

		/// <summary>
		/// Fetches the room from the match lobby, or from the team lobby when teamRoom is true, and
		/// builds a Room from the reply's "room" field.
		/// </summary>
		async Task<Room> RoomInfo(string roomId, CancellationToken ct, bool teamRoom = false)
		{
			var reply = await HttpLobby.GetRoomInfo(roomId, ct, teamRoom ? TeamLobbyHost : LobbyHost, teamRoom ? TeamLobbyPort : LobbyPort, IsLocal);
			return new Room(reply["room"]);
		}

		/// <summary>
		/// A room of the lobby by its id, as the lobby has it now.
		/// </summary>
		public Task<Room> GetRoomByIdAsync(string roomId, bool refresh, CancellationToken ct)
		{
			return RoomInfo(roomId, ct);
		}

		public async Task CreateRoom(CancellationToken ct)
		{
			await CreateRoom(ct, null, null);
		}

		/// <summary>
		/// After the lobby creates the room from Settings.RoomInfo, the room is fetched by the
		/// returned room_id so Room holds the lobby's full view, and its id is saved in
		/// Settings.RoomId.
		/// </summary>
		public async Task CreateRoom(CancellationToken ct, IEnumerable<string> reservationCodes, TimeSpan? timeout)
		{
			var reply = await HttpLobby.CreateRoom(ServerType, Settings.RoomInfo, reservationCodes, timeout, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(reply.Value<string>("room_id"), ct);
			Settings.RoomId = Room.Id;
		}

		public async Task CreateTeamRoom(CancellationToken ct)
		{
			await CreateTeamRoom(ct, null, null);
		}

		public async Task CreateTeamRoom(CancellationToken ct, IEnumerable<string> reservationCodes, TimeSpan? timeout)
		{
			var reply = await HttpLobby.CreateTeamRoom(ServerType, Settings.TeamRoomInfo, reservationCodes, timeout, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = await RoomInfo(reply.Value<string>("room_id"), ct, true);
			Settings.TeamRoomId = TeamRoom.Id;
		}

		public Task JoinRoom(CancellationToken ct)
		{
			return JoinRoom(ct, null);
		}

		public async Task JoinRoom(CancellationToken ct, string reservationCode)
		{
			// The id comes from the settings first, then from the current Room, and only then from
			// a search with FindRoomFilters; a search that finds nothing throws "No room to join".
			string roomId = Settings.RoomId ?? Room?.Id ?? await FindRoomId(Settings.FindRoomFilters, ct);
			await HttpLobby.JoinRoom(roomId, reservationCode, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(roomId, ct);
		}

		public async Task JoinTeamRoom(CancellationToken ct)
		{
			// Same order as JoinRoom, with the team ids and FindTeamRoomFilters; no reservation
			// code is sent.
			string roomId = Settings.TeamRoomId ?? TeamRoom?.Id ?? await FindRoomId(Settings.FindTeamRoomFilters, ct);
			await HttpLobby.JoinRoom(roomId, null, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = await RoomInfo(roomId, ct, true);
		}

		/// <summary>
		/// Takes the first room the search returns.
		/// </summary>
		async Task<string> FindRoomId(Dictionary<string, object> filters, CancellationToken ct)
		{
			var rooms = await FindRooms(filters, ct);
			var room = rooms.FirstOrDefault();
			if (room == null)
				throw new ConnectionException("No room to join");
			return room.Id;
		}

		/// <summary>
		/// Embedded goes to the local finder's host and port; otherwise the matchmaker uses its own
		/// address.
		/// </summary>
		async Task<List<Room>> FindRooms(Dictionary<string, object> filters, CancellationToken ct)
		{
			var matchmaker = Session.GetService<MatchmakerService>();
			return IsLocal
				? await matchmaker.FindRooms(ServerType, filters, 10, ct, LocalAnubisManager.Finder.PublicHost, LocalAnubisManager.Finder.PublicPort)
				: await matchmaker.FindRooms(ServerType, filters, 10, ct);
		}

		/// <summary>
		/// The rooms that the last search found; the link keeps them for its owner.
		/// </summary>
		public List<Room> AvailableRooms { get; private set; } = new List<Room>();

		public List<Room> AvailableTeamRooms { get; private set; } = new List<Room>();

		public async Task<List<Room>> FindRooms(CancellationToken ct)
		{
			// Stores the result before returning it, so AvailableRooms and the returned list are
			// the same object.
			return AvailableRooms = await FindRooms(Settings.FindRoomFilters, ct);
		}

		public async Task<List<Room>> FindTeamRooms(CancellationToken ct)
		{
			return AvailableTeamRooms = await FindRooms(Settings.FindTeamRoomFilters, ct);
		}

		/// <summary>
		/// The team room with that id among the link's team room and the ones last found.
		/// </summary>
		public Room FindTeamRoomByID(string roomId)
		{
			// The current team room is checked before the rooms last found; null when neither
			// holds the id.
			if (TeamRoom != null && TeamRoom.Id == roomId)
				return TeamRoom;
			return AvailableTeamRooms.FirstOrDefault(x => x.Id == roomId);
		}

		/// <summary>
		/// Room is cleared after the lobby call, so if that call throws, Room keeps its value.
		/// </summary>
		public async Task LeaveRoom(CancellationToken ct)
		{
			if (Room != null)
				await HttpLobby.LeaveRoom(Room.Id, ct, LobbyHost, LobbyPort, IsLocal);
			Room = null;
		}

		public async Task LeaveTeamRoom(CancellationToken ct)
		{
			if (TeamRoom != null)
				await HttpLobby.LeaveRoom(TeamRoom.Id, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = null;
		}

		/// <summary>
		/// Needs a current Room; the room is fetched again afterwards so its user list reflects the
		/// kick.
		/// </summary>
		public async Task KickUser(string credential, CancellationToken ct)
		{
			await HttpLobby.KickUser(Room.Id, credential, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		public async Task KickUserFromTeamRoom(string credential, CancellationToken ct)
		{
			await HttpLobby.KickUser(TeamRoom.Id, credential, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = await RoomInfo(TeamRoom.Id, ct, true);
		}

		public async Task DeleteRoom(CancellationToken ct)
		{
			if (Room != null)
				await HttpLobby.DeleteRoom(Room.Id, ct, LobbyHost, LobbyPort, IsLocal);
			Room = null;
		}

		public async Task DeleteTeamRoom(CancellationToken ct)
		{
			if (TeamRoom != null)
				await HttpLobby.DeleteRoom(TeamRoom.Id, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = null;
		}

		/// <summary>
		/// A null body sends Settings.RoomInfo instead; the room is fetched again afterwards.
		/// </summary>
		public async Task UpdateRoom(Dictionary<string, object> updateRoomInfo, CancellationToken ct)
		{
			await HttpLobby.UpdateRoom(Room.Id, updateRoomInfo ?? Settings.RoomInfo, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		/// <summary>
		/// Converts the JSON object to a dictionary and goes through the overload above.
		/// </summary>
		public Task UpdateRoom(JObject updateRoomInfo, CancellationToken ct)
		{
			return UpdateRoom(updateRoomInfo.ToObject<Dictionary<string, object>>(), ct);
		}

		public async Task UpdateTeamRoom(Dictionary<string, object> updateRoomInfo, CancellationToken ct)
		{
			await HttpLobby.UpdateRoom(TeamRoom.Id, updateRoomInfo ?? Settings.TeamRoomInfo, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = await RoomInfo(TeamRoom.Id, ct, true);
		}

		public Task UpdateTeamRoom(JObject updateRoomInfo, CancellationToken ct)
		{
			return UpdateTeamRoom(updateRoomInfo.ToObject<Dictionary<string, object>>(), ct);
		}

		public async Task Reserve(IEnumerable<string> reservationCodes, CancellationToken ct)
		{
			await HttpLobby.Reserve(Room.Id, reservationCodes, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		public async Task RemoveReservations(IEnumerable<string> reservationCodes, CancellationToken ct)
		{
			await HttpLobby.RemoveReservations(Room.Id, reservationCodes, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		/// <summary>
		/// Uses the user's FedId as the credential and the user's own JSON as the body.
		/// </summary>
		public Task UpdateUser(RoomUser user, CancellationToken ct)
		{
			return UpdateUser(user.FedId, user.ToJObject(), ct);
		}

		public async Task UpdateUser(Credential credential, Dictionary<string, object> updateRoomUserInfo, CancellationToken ct)
		{
			// A null body sends UserProperties instead.
			await HttpLobby.UpdateUser(Room.Id, credential, updateRoomUserInfo ?? UserProperties, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		public Task UpdateUser(Credential credential, JObject updateRoomUserInfo, CancellationToken ct)
		{
			return UpdateUser(credential, updateRoomUserInfo.ToObject<Dictionary<string, object>>(), ct);
		}

		public async Task UpdateTeamRoomUser(Credential credential, Dictionary<string, object> updateRoomUserInfo, CancellationToken ct)
		{
			// Unlike UpdateUser, a null body is passed on as it is, with no fallback.
			await HttpLobby.UpdateUser(TeamRoom.Id, credential, updateRoomUserInfo, ct, TeamLobbyHost, TeamLobbyPort, IsLocal);
			TeamRoom = await RoomInfo(TeamRoom.Id, ct, true);
		}

		public Task UpdateTeamRoomUser(Credential credential, JObject updateRoomUserInfo, CancellationToken ct)
		{
			return UpdateTeamRoomUser(credential, updateRoomUserInfo.ToObject<Dictionary<string, object>>(), ct);
		}

		/// <summary>
		/// Refreshes whichever of the room and team room the link has; neither one is a no-op.
		/// </summary>
		public async Task GetRoomInfo(CancellationToken ct)
		{
			if (Room != null)
				Room = await RoomInfo(Room.Id, ct);
			if (TeamRoom != null)
				TeamRoom = await RoomInfo(TeamRoom.Id, ct, true);
		}

		public async Task GetTeamRoomInfo(CancellationToken ct)
		{
			if (TeamRoom != null)
				TeamRoom = await RoomInfo(TeamRoom.Id, ct, true);
		}

		/// <summary>
		/// The refreshed Room is what ConnectToServer then checks with IsValid and reads the
		/// controller address from.
		/// </summary>
		public async Task LaunchGame(CancellationToken ct)
		{
			await HttpLobby.LaunchGame(Room.Id, ct, LobbyHost, LobbyPort, IsLocal);
			Room = await RoomInfo(Room.Id, ct);
		}

		/// <summary>
		/// Room is taken straight from the matchmaker's reply, with no lobby fetch afterwards.
		/// </summary>
		public async Task QuickLaunch(CancellationToken ct)
		{
			var matchmaker = Session.GetService<MatchmakerService>();
			Room = IsLocal
				? await matchmaker.QuickLaunch(ServerType, ct, LocalAnubisManager.Finder.PublicHost, LocalAnubisManager.Finder.PublicPort)
				: await matchmaker.QuickLaunch(ServerType, ct);
		}

		public Task HolosSession(CancellationToken ct)
		{
			return QuickLaunch(ct);
		}

		public Task Automatch(Connection connection, CancellationToken ct)
		{
			return Automatch(connection, new JObject(), ct);
		}

		/// <summary>
		/// Matches into a room: through the connected server when there is one (it automatches for
		/// the client), else through the matchmaker, where the request's game arguments (named
		/// with "_": mode, difficulty, ...) pick a room of the same and go into a room made for it.
		/// </summary>
		public async Task Automatch(Connection connection, JObject request, CancellationToken ct)
		{
			// With a live connection the server's reply decides Room, and the filters below are
			// not used.
			if (connection != null && connection.IsConnected)
			{
				var reply = await connection.SendControlRequest(Connection.RequestName.Automatch, request, ct);
				Room = new Room(reply["room"]);
				return;
			}
			// A copy, so Settings.FindRoomFilters stays unchanged; each "_" argument overrides a
			// filter of the same name as a string, e.g. {"_mode": 2, "level": 5} adds
			// filters["_mode"] = "2" and leaves out "level".
			var filters = new Dictionary<string, object>(Settings.FindRoomFilters);
			foreach (var arg in request.Properties().Where(x => x.Name.StartsWith("_")))
				filters[arg.Name] = arg.Value.ToString();
			var matchmaker = Session.GetService<MatchmakerService>();
			Room = IsLocal
				? await matchmaker.Automatch(ServerType, Settings.Automatcher, Settings.RoomUser, filters: filters, ct: ct, host: LocalAnubisManager.Finder.PublicHost, port: LocalAnubisManager.Finder.PublicPort)
				: await matchmaker.Automatch(ServerType, Settings.Automatcher, Settings.RoomUser, filters: filters, ct: ct);
		}

		public Task TeamAutomatch(Connection connection, CancellationToken ct)
		{
			return TeamAutomatch(connection, new JObject(), ct);
		}

		public async Task TeamAutomatch(Connection connection, JObject request, CancellationToken ct)
		{
			var matchmaker = Session.GetService<MatchmakerService>();
			// Matches as TeamRoomUser, or RoomUser when that is null, sends the team room's id
			// (null without a team room), and stores the result as the match Room.
			Room = IsLocal
				? await matchmaker.TeamAutomatch(ServerType, Settings.Automatcher, Settings.TeamRoomUser ?? Settings.RoomUser, filters: Settings.FindRoomFilters, team_room_id: TeamRoom?.Id, ct: ct, host: LocalAnubisManager.Finder.PublicHost, port: LocalAnubisManager.Finder.PublicPort)
				: await matchmaker.TeamAutomatch(ServerType, Settings.Automatcher, Settings.TeamRoomUser ?? Settings.RoomUser, filters: Settings.FindRoomFilters, team_room_id: TeamRoom?.Id, ct: ct);
		}

		/// <summary>
		/// Connects to the game controller of the launched room, logs in with an access token
		/// answering its nonce, and asks to join the room's game; the same socket then carries the
		/// connection to the game server.
		/// </summary>
		public async Task ConnectToServer(CancellationToken ct)
		{
			// Throws before opening any socket when there is no room or the room is not valid.
			if (Room == null || !Room.IsValid)
				throw new ConnectionException($"Link {Id} has no room to connect to");
			var client = new TcpClient();
			try
			{
				await client.ConnectAsync(Room.ControllerHost, Room.ControllerTcpPort, ct);
				var socket = client.Client;
				// The controller speaks first; its greeting line carries the nonce that the
				// encrypted access token must answer.
				var greeting = await ReadLine(socket, ct);
				var login = new JObject
				{
					["action"] = "login",
					["access_token"] = await Session.EncryptedAccessToken(greeting.Value<string>("nonce"), Lobby.Scope, ct),
				};
				// Login must succeed before the join request; Exchange throws on a failed reply,
				// and that exception ends up in the catch below.
				await Exchange(socket, login, ct);
				await Exchange(socket, new JObject { ["action"] = "join game", ["room_id"] = Room.Id }, ct);

				// The socket passes to the Connection; since every line was read one byte at a
				// time, no bytes the game server sends afterwards are left unread in a buffer
				// here.
				var connection = new Connection(Owner, new TcpSocket(socket), Session, Owner);
				connection.AllowReconnect = Settings.AllowReconnect;
				connection.DataReceived += Connection_DataReceived;
				connection.StateChanged += Connection_StateChanged;
				// Handlers are hooked before the connection is published and Connected is raised,
				// so no state change or data is missed.
				Connection = connection;
				Connected?.Invoke(this, System.EventArgs.Empty);
			}
			catch
			{
				// On any failure the half-open client is disposed and the original exception is
				// rethrown.
				client.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Sends the request as one compact JSON line and reads one reply line; only a "success" of
		/// exactly true passes, so a missing, false or null value throws with the reply's "reason".
		/// </summary>
		static async Task<JObject> Exchange(Socket socket, JObject request, CancellationToken ct)
		{
			byte[] line = Encoding.UTF8.GetBytes(request.ToCompactString() + "\n");
			await socket.SendAsync(line, SocketFlags.None, ct);
			var reply = await ReadLine(socket, ct);
			if (reply.Value<bool?>("success") != true)
				throw new ConnectionException($"Controller request {request["action"]} failed: {reply.Value<string>("reason")}");
			return reply;
		}

		/// <summary>
		/// Reads one line a byte at a time, so nothing after it is taken from the socket.
		/// </summary>
		static async Task<JObject> ReadLine(Socket socket, CancellationToken ct)
		{
			// Bytes are decoded only after the newline, so a multi-byte UTF-8 character is never
			// split; a receive of 0 bytes means the controller closed the socket, and a line that
			// is not a JSON object makes JObject.Parse throw.
			var bytes = new List<byte>();
			var one = new byte[1];
			while (true)
			{
				if (await socket.ReceiveAsync(one, SocketFlags.None, ct) == 0)
					throw new ConnectionException("The controller closed the connection");
				if (one[0] == (byte)'\n')
					return JObject.Parse(Encoding.UTF8.GetString(bytes.ToArray()));
				bytes.Add(one[0]);
			}
		}

		/// <summary>
		/// Greets the server; its reply is kept as the first lifesign.
		/// </summary>
		public async Task Handshake(CancellationToken ct)
		{
			// RTT covers the whole request and reply round trip of the handshake.
			var stopwatch = System.Diagnostics.Stopwatch.StartNew();
			// With no session, fed_id is the default Credential converted to string.
			InitialLifesign = await Connection.SendControlRequest(Connection.RequestName.Handshake, new JObject
			{
				["fed_id"] = (string)(Session?.FedId ?? default(Credential)),
			}, ct);
			RTT = stopwatch.ElapsedMilliseconds;
			// The connection keeps the id the server assigned to this client.
			Connection.ServerClientId = InitialLifesign.Value<string>("server_client_id");
		}

		/// <summary>
		/// Raised again with the link as the sender, so listeners can tell which link the data came
		/// from.
		/// </summary>
		void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
		{
			DataReceived?.Invoke(this, e);
		}

		void Connection_StateChanged(object sender, Connection.ConnectionState previousState, Connection.ConnectionState newState)
		{
			// Only Closed counts; every other state change is ignored here.
			if (newState == Connection.ConnectionState.Closed)
			{
				IsReady = false;
				Disconnected?.Invoke(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns null when no Id is set.
		/// </summary>
		public override string ToString() => Id;
	}
}
