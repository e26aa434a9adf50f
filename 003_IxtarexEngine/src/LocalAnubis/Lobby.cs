/*
 * Runs a local lobby server that keeps rooms in memory and answers JSON requests from connected
 * clients to create, join, update, reserve, launch and delete them. ProcessRequest dispatches on
 * the request's "action" string to one handler per action, and most handlers look the room up by
 * "room_id" and answer with an error response when it is missing. Starting the lobby also starts a
 * Controller, whose address is written into rooms at launch and whose connections decide whether
 * launched members are still present. A periodic Update pass removes rooms that went idle, passed
 * their launch timeout or emptied after launch, while the disconnection and exception hooks drop
 * users from rooms. Automatch and QuickLaunch let other code place a user in a room without a
 * socket request.
 */
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Rooms is read and changed by every handler and by Update without a lock here, while the
    /// inherited connectionContexts collection is always read under a lock and copied to an array
    /// first.
    /// </summary>
    public class Lobby : BaseServer
    {
        /// <summary>
        /// Created in Start and set back to null in Stop, so CheckRoomStopped and LaunchRoom, which
        /// read Controller, assume the lobby has been started.
        /// </summary>
        public Controller Controller { get; set; }

        public List<Room> Rooms { get; set; } = new List<Room>();

        /// <summary>
        /// Room ids are this prefix plus a new GUID, so ordinary rooms and team rooms can be told
        /// apart by the start of their id.
        /// </summary>
        protected readonly string RoomIdPrefix = "LocalAnubis-Room-";
        protected readonly string DefaultRoomName = "LocalAnubis Room";

        protected readonly string TeamRoomIdPrefix = "LocalAnubis-TeamRoom-";
        protected readonly string DefaultTeamRoomName = "LocalAnubis TeamRoom";

        protected override string ServerName { get; set; } = "LocalAnubisLobby";
        /// <summary>
        /// Polling delay used by Automatch while a team member waits for the team leader's room to
        /// appear.
        /// </summary>
        protected TimeSpan WaitForTeamLeaderInterval = TimeSpan.FromSeconds(1);
        /// <summary>
        /// After a launch, or after joining a room whose game has started, each member gets this
        /// long to connect to the Controller; CheckRoomStopped removes members who did not connect
        /// in time.
        /// </summary>
        protected TimeSpan PostLauchUserTimeout = TimeSpan.FromSeconds(60);

        public Lobby(Session session, IPAddress host, int lobbyPort, int backlog)
            : base(session, host, lobbyPort, backlog) { }

        public override void Start()
        {
            // The lobby's own server starts before the Controller, which listens on the manager's
            // controller port with a backlog of 20.
            base.Start();

            Controller = new Controller(Session, this, Host, LocalAnubisManager.ControllerPort, 20);
            Controller.Start();
        }

        public override void Stop()
        {
            // Only acts while Started is true; the Controller is stopped and cleared before the
            // base server stops.
            if (Started)
            {
                Controller?.Stop();
                Controller = null;

                base.Stop();
            }
        }

        protected override async Task<JObject> ProcessRequest(ConnectionContext connectionContext, JObject request, CancellationToken ct)
        {
            // A request without an "action" key makes this line throw, since the indexer returns
            // null.
            var action = request["action"].ToString();
            // The response is prepared with the action name so each handler only fills in fields
            // and wraps it with MakeSuccessResponse or MakeErrorResponse.
            var response = MakeResponse(action);

            switch (action)
            {
                case "create room":
                    response = await CreateRoom(connectionContext, request, response, ct);
                    break;
                case "create team room":
                    response = await CreateTeamRoom(connectionContext, request, response, ct);
                    break;
                case "join room":
                    response = await JoinRoom(connectionContext, request, response, ct);
                    break;
                case "get room info":
                    response = GetRoomInfo(connectionContext, request, response);
                    break;
                case "update room":
                    response = UpdateRoom(connectionContext, request, response);
                    break;
                case "update user":
                    response = UpdateUser(connectionContext, request, response);
                    break;
                case "launch game":
                    response = await LaunchGame(connectionContext, request, response, ct);
                    break;
                case "get game controller":
                    response = GetGameController(connectionContext, request, response);
                    break;
                case "leave room":
                    response = LeaveRoom(connectionContext, request, response);
                    break;
                case "delete room":
                    response = DeleteRoom(connectionContext, request, response);
                    break;
                case "reserve":
                    response = Reserve(connectionContext, request, response);
                    break;
                case "remove reservation":
                    response = RemoveReservation(connectionContext, request, response);
                    break;
                default:
                    // Any action not listed here is handed to the base server unchanged.
                    response = await base.ProcessRequest(connectionContext, request, ct);
                    break;
            }
            
            // Checked after the handler has run, so a cancelled request returns no response even
            // though its room changes have already been made.
            ct.ThrowIfCancellationRequested();
            return response;
        }

        /// <summary>
        /// After the base handling, a failed connection's user is taken out of its room;
        /// DeleteRoomUser itself still keeps users who have another live connection with the same
        /// FedId.
        /// </summary>
        protected async override Task ProcessException(ConnectionContext connectionContext, Exception e, CancellationToken ct)
        {
            await base.ProcessException(connectionContext, e, ct);
            ct.ThrowIfCancellationRequested();
            if (connectionContext.RoomUser != null && connectionContext.Room != null)
            {
                DeleteRoomUser(connectionContext);
            }
        }

        /// <summary>
        /// A disconnect only schedules removal when the room exists, has not started, and no other
        /// connection with the same FedId remains.
        /// </summary>
        protected async override Task ProcessDisconnection(ConnectionContext connectionContext, CancellationToken ct)
        {
            await base.ProcessDisconnection(connectionContext, ct);
            ct.ThrowIfCancellationRequested();
            if (connectionContext.Room != null && !connectionContext.Room.GameStarted && !IsUserConnected(connectionContext.FedId))
            {
                await ScheduleDeleteRoomUser(connectionContext, ct);
            }
        }

        /// <summary>
        /// Waits the game's ReconnectGracePeriod in seconds, for example 30 gives a 30 second
        /// window, then checks the same conditions again so a user who reconnected or whose game
        /// started in the meantime stays in the room. Cancelling the token ends the wait with an
        /// exception.
        /// </summary>
        protected async Task ScheduleDeleteRoomUser(ConnectionContext connectionContext, CancellationToken ct)
        {
            await Task.Delay(TimeSpan.FromSeconds(connectionContext.GameConfig.ReconnectGracePeriod), ct);
            ct.ThrowIfCancellationRequested();
            if (connectionContext.Room != null && !connectionContext.Room.GameStarted && !IsUserConnected(connectionContext.FedId))
            {
                DeleteRoomUser(connectionContext);
            }
        }

        /// <summary>
        /// Expired rooms are collected first and deleted after the loop, because DeleteRoom removes
        /// from Rooms and changing a List&lt;T&gt; while enumerating it throws. The non-thread-safe
        /// Lazy list is only allocated when some room actually expires.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            var dirtyRooms = new Lazy<List<Room>>(false);
            foreach (Room room in Rooms)
            {
                // Launched rooms are judged only by CheckRoomStopped; the idle and launch timeouts
                // below apply only to rooms still waiting to launch.
                if (room.GameStarted)
                {
                    if (CheckRoomStopped(room))
                    {
                        dirtyRooms.Value.Add(room);
                    }
                }
                else if (DateTime.UtcNow - room.LastActivityTime > TimeSpan.FromSeconds(room.Timeout))
                {
                    // Idle expiry: with Timeout 300 and no activity for 301 seconds the room is
                    // deleted; joins, leaves and room updates refresh LastActivityTime.
                    dirtyRooms.Value.Add(room);
                }
                else if (room.HasLaunchTimeout)
                {
                    // The launch deadline counts from the room's "created" time rather than from
                    // activity, so with LaunchTimeout 600 a room created at 10:00:00 expires after
                    // 10:10:00 even if it stayed busy.
                    var expired = DateTime.Parse(room.Created) + TimeSpan.FromSeconds(room.LaunchTimeout);
                    if (DateTime.UtcNow > expired)
                    {
                        dirtyRooms.Value.Add(room);
                    }
                }
            }

            // IsValueCreated avoids forcing the list into existence when nothing expired.
            if (dirtyRooms.IsValueCreated)
            {
                foreach (Room dirtyRoom in dirtyRooms.Value)
                {
                    // Rooms deleted before launch also reset their members' sockets; launched
                    // rooms only lose the room link on each connection inside DeleteRoom.
                    if (!dirtyRoom.GameStarted)
                    {
                        ClearUserSockets(dirtyRoom);
                    }
                    DeleteRoom(dirtyRoom);
                }
            }
        }

        /// <summary>
        /// For a launched room, removes members whose controller-connect deadline has passed and
        /// who have no Controller connection, and returns true once the room has no members so
        /// Update deletes it. Members without a deadline are never removed here, so they keep the
        /// room alive until they leave.
        /// </summary>
        private bool CheckRoomStopped(Room room)
        {
            if (room.GameStarted)
            {
                // Members to remove are gathered first and removed after the loop because Leave
                // changes Members, which is being enumerated.
                var dirtyRoomUsers = new Lazy<List<RoomUser>>(false);
                foreach (RoomUser roomUser in room.Members)
                {
                    if (roomUser.ControllerConnectTimeout != null &&
                        DateTime.UtcNow > roomUser.ControllerConnectTimeout.Value)
                    {
                        if (!Controller.IsUserConnected(roomUser.FedId))
                        {
                            dirtyRoomUsers.Value.Add(roomUser);
                        }
                        // The deadline is cleared whether or not the member connected, so each
                        // deadline is checked only once.
                        roomUser.ControllerConnectTimeout = null;
                        room.UpdateMember(roomUser);
                    }
                }
                
                if (dirtyRoomUsers.IsValueCreated)
                {
                    foreach (RoomUser dirtyRoomUser in dirtyRoomUsers.Value)
                    {
                        room.Leave(dirtyRoomUser);
                    }
                }

                // Also true for a launched room that was already empty before this pass.
                if (room.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        private void ClearUserSockets(Room room)
        {
            ConnectionContext[] contexts;
            // The matching contexts are copied under the lock and Reset is called outside it, so
            // the lock is not held while sockets are reset.
            lock (connectionContexts)
                contexts = connectionContexts.Where(c => c.Room?.Id == room.Id).ToArray();
            foreach (var c in contexts)
            {
                c.Reset();
            }
        }

        /// <summary>
        /// Removes the room from Rooms and unlinks every connection bound to it. Connections with
        /// the requester's FedId are cleared through a callback posted on the requester's context
        /// that runs after its response is sent; all others lose their Room at once.
        /// </summary>
        public void DeleteRoom(Room room, ConnectionContext exceptRequester = null)
        {
            Rooms.Remove(room);
            ConnectionContext[] contexts;
            lock (connectionContexts)
                contexts = connectionContexts.Where(c => c.Room?.Id == room.Id).ToArray();
            foreach (var connection in contexts)
            {
                if (exceptRequester != null && connection.FedId == exceptRequester.FedId)
                {
                    exceptRequester.PostAfterSend(c =>
                    {
                        c.Room = null;
                    });
                }
                else
                {
                    connection.Room = null;
                }
            }
        }

        public void DeleteRoomUser(ConnectionContext connectionContext)
        {
            // Does nothing when the user still has a live connection; otherwise the user leaves,
            // and an emptied room is deleted at once rather than waiting for Update.
            if (connectionContext.Room != null && !IsUserConnected(connectionContext.FedId))
            {
                var room = connectionContext.Room;
                room.Leave(connectionContext.FedId);
                if (room.Empty)
                {
                    DeleteRoom(room);
                }
            }
        }

        public Room GetRoom(string roomId)
        {
            // A null id returns null without scanning; otherwise the first room with an exactly
            // equal Id is returned.
            if (roomId == null)
            {
                return null;
            }
            return Rooms.FirstOrDefault(r => r.Id == roomId);
        }

        public Room GetRoom(JObject request)
        {
            // A request without "room_id" yields null here, which every handler turns into a "not
            // found" error.
            return GetRoom(request["room_id"]?.ToString());
        }

        /// <summary>
        /// Marks the room started and stores the Controller's public host and port as its
        /// controller address, which launch and join responses return. Every current member gets a
        /// controller-connect deadline, after which CheckRoomStopped decides whether they stay.
        /// </summary>
        protected void LaunchRoom(Room room)
        {
            room["controller_public_host"] = null;
            room["controller_private_host"] = Controller.PublicHost;
            room["controller_port"] = Controller.PublicPort;
            room["controller_tcp_port"] = Controller.PublicPort;
            room["game_started"] = true;
            room["launch_date "] = DateTime.UtcNow.ToISO8601();

            foreach (var user in room.Members)
            {
                user.ControllerConnectTimeout = DateTime.UtcNow + PostLauchUserTimeout;
                room.UpdateMember(user);
            }
        }

        protected string GenerateRoomId()
        {
            // A fresh GUID keeps ids unique without checking existing rooms.
            return String.Format("{0}{1}", RoomIdPrefix, Guid.NewGuid().ToString());
        }

        protected string GenerateTeamRoomId()
        {
            return String.Format("{0}{1}", TeamRoomIdPrefix, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Builds a room but does not add it to Rooms; callers must do that. Capacity falls back to
        /// and is capped by the game's RoomCapacity: with a config value of 8, a request for 12
        /// gives 8, a request for 4 gives 4, and no request gives 8. Timeout is the smaller of the
        /// request and the config, so 900 against 600 gives 600.
        /// </summary>
        protected Room MakeRoom(RoomUser owner, int? capacity, int? timeout, string id, GameConfig gameConfig)
        {
            if (capacity == null)
            {
                capacity = gameConfig.RoomCapacity;
            }
            if (capacity > gameConfig.RoomCapacity)
            {
                capacity = gameConfig.RoomCapacity;
            }

            return new Room(id, gameConfig.ServerType, capacity.Value, owner, PublicHost.ToString(), PublicPort, LocalAnubisManager.HttpLobby.PublicPort)
            {
                ["created"] = DateTime.UtcNow.ToISO8601(),
                ["_local"] = true,
                ["timeout"] = (timeout != null) ? System.Math.Min(gameConfig.RoomTimeout, timeout.Value) : gameConfig.RoomTimeout,
                ["launch_timeout"] = gameConfig.RoomLaunchTimeout,
            };
        }

        /// <summary>
        /// Looks the game up by "server_type", makes the connection's LoginInfo the owner, binds
        /// the connection to the new room and copies the remaining request fields onto it. A
        /// request without "server_type" throws on the first line.
        /// </summary>
        protected async Task MakeRoom(ConnectionContext connectionContext, JObject request, string id, CancellationToken cancellationToken)
        {
            var serverType = request["server_type"].ToObject<string>();
            var gameConfig = await GameConfig.FindGame(Session, serverType, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            int? capacity = request.SafeGet<int?>("capacity");
            var room = MakeRoom(connectionContext.LoginInfo, capacity, null, id, gameConfig);

            // The connection must be bound here, because CreateRoom and CreateTeamRoom read the
            // new room back from connectionContext.Room.
            connectionContext.SetContext(room, gameConfig);
            connectionContext.ConfigureCurrentSocket();

            var reservationCodes = request.SafeGetArray<string>("reservation_codes", null);
            if (reservationCodes != null)
            {
                // Reservation codes are removed from the request so the copy loop below does not
                // also store them as a room property.
                request.Remove("reservation_codes");
                room.AddReservations(reservationCodes.ToList());
            }

            foreach (var parameter in request)
            {
                // Every other request key becomes a room property, written after the defaults set
                // by MakeRoom, so a request key with the same name as a default replaces it.
                if (parameter.Key != "action" && parameter.Key != "server_type" && parameter.Key != "capacity")
                {
                    room[parameter.Key] = parameter.Value;
                }
            }
        }

        protected async Task<JObject> LaunchGame(string roomId, JObject response, CancellationToken cancellationToken)
        {
            // Shared by the "launch game" action and QuickLaunch; an unknown id gives an error and
            // leaves all rooms unchanged.
            var room = GetRoom(roomId);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", roomId));
            }

            LaunchRoom(room);

            response["room_id"] = room.Id;
            response["controller_host"] = room.ControllerHost;
            response["controller_port"] = room.ControllerPort;
            response["controller_tcp_port"] = room.ControllerTcpPort;

            return MakeSuccessResponse(response);
        }

        /// <summary>
        /// Creates a room owned by the user, lists it and launches it at once, so the room never
        /// goes through the waiting phase or its idle and launch timeouts.
        /// </summary>
        public async Task<JObject> QuickLaunch(RoomUser roomUser, GameConfig gameConfig, CancellationToken cancellationToken)
        {
            var room = MakeRoom(roomUser, null, null, GenerateRoomId(), gameConfig);
            Rooms.Add(room);

            var response = MakeResponse("launch game");
            return await LaunchGame(room.Id, response, cancellationToken);
        }

        /// <summary>
        /// Follows one of three paths: a team member waits for the leader's room; a team leader or
        /// solo player joins the first matching room; otherwise a new room is created. A leader
        /// reserves the remaining team slots under the team room id and tags the room, so for a
        /// team of 4 the room gets 3 reservations that members later consume.
        /// </summary>
        public async Task<JObject> Automatch(RoomUser roomUser, AutomatchSettings settings, CancellationToken cancellationToken)
        {
            Room teamRoom = null;
            bool teamLeader = false;
            int teamRoomSlots = 0;

            if (settings.TeamRoomId != null)
            {
                teamRoom = GetRoom(settings.TeamRoomId);
                if (teamRoom != null)
                {
                    // With GroupAutomatchByTeamCapacity a team room of capacity 4 with 2 members
                    // asks for 4 slots; without it, 2.
                    teamRoomSlots = settings.GroupAutomatchByTeamCapacity ? teamRoom.Capacity : teamRoom.MemberCount;
                    if (roomUser.FedId == teamRoom.Owner.FedId)
                    {
                        teamLeader = true;
                        // These filters are written into settings.Filters itself, so the caller's
                        // dictionary is changed; an "available_slots" filter the caller already
                        // set is kept.
                        settings.Filters["full"] = false.ToString();
                        settings.Filters["max_tags"] = settings.GameConfig.MaxTags.ToString();
                        if (!settings.Filters.ContainsKey("available_slots"))
                        {
                            settings.Filters["available_slots"] = teamRoomSlots.ToString();
                        }
                    }
                    else
                    {
                        teamLeader = false;
                        // A member's own filters are dropped and replaced by the team room id as
                        // reservation and tag, so it only finds the room its leader reserved.
                        settings.Filters.Clear();
                        settings.Filters["reservation"] = settings.TeamRoomId;
                        settings.Filters["tag"] = settings.TeamRoomId;
                    }
                }
            }

            var candidates = Enumerable.Empty<Room>();

            if (teamRoom != null && !teamLeader)
            {
                // The loop has no limit of its own; it ends only when a matching room appears or
                // the cancellation token makes the delay throw.
                do
                {
                    // The query is lazy, so each pass reads Rooms afresh and can see a room the
                    // leader has just added.
                    candidates = _FindRooms(roomUser.ClientId, settings.Filters, null, settings.ServerType);
                    if (!candidates.Any())
                    {
                        await Task.Delay(WaitForTeamLeaderInterval, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }
                while (!candidates.Any());
                
                var room = candidates.First();
                room.AddMember(roomUser);
                // The member is added first, then one reservation under the team room id is
                // consumed.
                room.RemoveReservations(settings.Filters["reservation"], 1);

                return room.ToJObject();
            }

            candidates = _FindRooms(roomUser.ClientId, settings.Filters, null, settings.ServerType);

            // Keeps rooms whose score is strictly within ScoreMaxRange and orders them nearest
            // first: with score 1000 and range 100, rooms at 950 and 1080 pass with 950 first, and
            // 1100 is excluded. Score must have a value when UseScore is set, or .Value throws.
            if (settings.UseScore)
            {
                roomUser["matchmaking_score"] = settings.Score;
                roomUser["matchmaking_starting_time"] = DateTime.UtcNow.ToEpoch();
                candidates = candidates.Where(r => System.Math.Abs(r.MatchmakeScore - settings.Score.Value) < settings.ScoreMaxRange)
                                       .OrderBy(r => System.Math.Abs(r.MatchmakeScore - settings.Score.Value));
            }

            if (candidates.Any())
            {
                // Without scoring, the first match is the earliest added matching room, since
                // Rooms keeps insertion order.
                var room = candidates.First();

                room.AddMember(roomUser);

                if (teamLeader)
                {
                    room.AddReservations(settings.TeamRoomId, teamRoomSlots - 1);
                    room.Tag(settings.TeamRoomId);
                }

                return room.ToJObject();
            }

            // No match was found, so the user becomes owner of a new room.
            Room newRoom = MakeRoom(roomUser, null, null, GenerateRoomId(), settings.GameConfig);

            newRoom["automatcher"] = settings.Automatcher;
            newRoom["automatched"] = true;

            if (settings.UseScore)
            {
                newRoom["matchmake_score"] = settings.Score;
                newRoom["matchmake_time"] = DateTime.UtcNow.ToEpoch();
            }

            // DefaultRoomArgs, when given, seed the new room's properties; otherwise the search
            // filters themselves are stored as properties.
            if (settings.DefaultRoomArgs != null)
            {
                foreach (var param in settings.DefaultRoomArgs)
                {
                    newRoom[param.Key] = param.Value;
                }
            }
            else
            {
                foreach (var param in settings.Filters)
                {
                    newRoom[param.Key] = param.Value;
                }
            }

            if (teamLeader)
            {
                newRoom.AddReservations(settings.TeamRoomId, teamRoomSlots - 1);
                newRoom.Tag(settings.TeamRoomId);
            }

            // Launching here sets the room as started before it is listed.
            if (settings.AutomatchWaitLaunch)
            {
                LaunchRoom(newRoom);
            }

            // The room is listed only after it is fully set up.
            Rooms.Add(newRoom);

            return newRoom.ToJObject();
        }

        private IEnumerable<Room> _FindRooms(string clientId, Dictionary<string, string> filters, int? limit, string serverType)
        {
            // Returns a lazy query over Rooms, restricted to the given client id and server type,
            // that is re-evaluated each time it is enumerated.
            var candidates = Rooms.Where(r => r.ClientId == clientId && r.ServerType == serverType);
            candidates = candidates.Where(r => MatchFilters(r, filters));
            
            if (limit != null)
            {
                // A null limit returns every match.
                candidates = candidates.Take(limit.Value);
            }

            return candidates;
        }

        public JArray FindRooms(string clientId, Dictionary<string, string> filters, int? limit, string serverType)
        {
            var candidates = _FindRooms(clientId, filters, limit, serverType);
            // Materialises the matches into a JSON array, a snapshot that later room changes do
            // not affect.
            var rooms = candidates.Select(r => r.ToJObject()).ToArray();
            return new JArray(rooms);
        }

        protected bool MatchFilters(Room room, Dictionary<string, string> filters)
        {
            // Every filter must match; an empty dictionary matches every room.
            return filters.All(f => MatchFilter(room, f));
        }

        protected bool MatchFilter(Room room, KeyValuePair<string, string> kvp)
        {
            // The filter is chosen by the key name and given the string value to test against the
            // room.
            return BaseFilter.GetFilter(kvp.Key).Matches(room, kvp.Value);
        }

        protected async Task<JObject> LaunchGame(ConnectionContext connectionContext, JObject request, JObject response, CancellationToken cancellationToken)
        {
            // A missing "room_id" passes null on, which ends in a "Room  not found." error.
            return await LaunchGame(request["room_id"]?.ToString(), response, cancellationToken);
        }

        /// <summary>
        /// Read-only lookup; it returns whatever controller fields the room holds, whether or not
        /// it has launched.
        /// </summary>
        protected JObject GetGameController(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            response["room_id"] = room.Id;
            response["controller_host"] = room.ControllerHost;
            response["controller_port"] = room.ControllerPort;
            response["controller_tcp_port"] = room.ControllerTcpPort;
            
            return MakeSuccessResponse(response);
        }

        protected async Task<JObject> CreateRoom(ConnectionContext connectionContext, JObject request, JObject response, CancellationToken cancellationToken)
        {
            await MakeRoom(connectionContext, request, GenerateRoomId(), cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            // The room enters Rooms only after the cancellation check has passed.
            Rooms.Add(connectionContext.Room);

            // The lobby endpoints sent back let the client reach this lobby over its plain, TCP
            // and HTTP ports.
            response["room_id"] = connectionContext.Room.Id;
            response["lobby_host"] = connectionContext.Room.LobbyHost;
            response["lobby_port"] = connectionContext.Room.LobbyPort;
            response["lobby_tcp_port"] = connectionContext.Room.LobbyTcpPort;
            response["lobby_http_port"] = connectionContext.Room.LobbyHttpPort;

            return MakeSuccessResponse(response);
        }

        protected async Task<JObject> CreateTeamRoom(ConnectionContext connectionContext, JObject request, JObject response, CancellationToken cancellationToken)
        {
            // Same as CreateRoom but with the team room id prefix, and only the id is returned.
            await MakeRoom(connectionContext, request, GenerateTeamRoomId(), cancellationToken);
            Rooms.Add(connectionContext.Room);

            response["room_id"] = connectionContext.Room.Id;

            return MakeSuccessResponse(response);
        }

        protected async Task<JObject> JoinRoom(ConnectionContext connectionContext, JObject request, JObject response, CancellationToken cancellationToken)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            // Refreshing activity postpones the idle timeout that Update applies to unlaunched
            // rooms.
            room.LastActivityTime = DateTime.UtcNow;

            var existingMember = room.GetMember(connectionContext.FedId);
            // A returning member is updated rather than added twice; a new member is added and
            // then read back so the code below has the stored entry.
            if (existingMember != null)
            {
                room.UpdateMember(connectionContext.LoginInfo);
            }
            else
            {
                room.AddMember(connectionContext.LoginInfo);
                existingMember = room.GetMember(connectionContext.FedId);
            }

            var reservationCode = request["reservation_code"]?.ToString();
            if (!string.IsNullOrEmpty(reservationCode))
            {
                // A reservation code consumes one reservation held under that code.
                room.RemoveReservations(reservationCode, 1);
            }
            
            // A late joiner to a launched room gets the same controller-connect deadline the
            // original members got in LaunchRoom.
            if (room.GameStarted)
            {
                existingMember.ControllerConnectTimeout = DateTime.UtcNow + PostLauchUserTimeout;
                room.UpdateMember(existingMember);
            }

            var gameConfig = await GameConfig.FindGame(Session, room.ServerType, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            // The connection is bound to the room only after the game config lookup succeeds.
            connectionContext.SetContext(room, gameConfig);
            connectionContext.ConfigureCurrentSocket();

            response["controller_host"] = room.ControllerHost;
            response["controller_port"] = room.ControllerPort;
            response["controller_tcp_port"] = room.ControllerTcpPort;

            return MakeSuccessResponse(response);
        }

        protected JObject LeaveRoom(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            // Without a "credential" the caller's own FedId is used; with one, the named member is
            // removed instead.
            var credential = request["credential"]?.ToString();
            if (string.IsNullOrEmpty(credential))
            {
                credential = (string)connectionContext.FedId;
            }

            if (room.GetMember(credential) == null)
            {
                return MakeErrorResponse(response, String.Format("User {0} not found in room {1}.", credential, request["room_id"]?.ToString()));
            }

            // An emptied room is not deleted here; Update removes it later through the idle
            // timeout before launch or CheckRoomStopped after launch.
            room.Leave(credential);
            room.LastActivityTime = DateTime.UtcNow;
            return MakeSuccessResponse(response);
        }

        protected JObject DeleteRoom(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            // Passing the requester's context makes its own room link clear only after this
            // response is sent.
            DeleteRoom(room, connectionContext);
            return MakeSuccessResponse(response);
        }

        protected JObject UpdateRoom(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            // Every key except "action" and "room_id" is written onto the room, replacing any
            // existing value of that name.
            foreach (var parameter in request)
            {
                if (parameter.Key != "action" && parameter.Key != "room_id")
                {
                    room[parameter.Key] = parameter.Value;
                }
            }

            room.LastActivityTime = DateTime.UtcNow;
            return MakeSuccessResponse(response);
        }

        protected JObject UpdateUser(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            var credential = request["credential"]?.ToString();
            RoomUser roomUser = null;
            // A "credential" selects that member of the room; without one, the connection's own
            // RoomUser is used.
            if (credential != null)
            {
                roomUser = room.GetMember(credential);
            }
            else
            {
                roomUser = connectionContext.RoomUser;
            }
            

            if (roomUser == null)
            {
                return MakeErrorResponse(response, String.Format("User {0} not found in room {1}.", credential, request["room_id"]?.ToString()));
            }

            foreach (var parameter in request)
            {
                // Every key except "action", "room_id" and "credential" becomes a user property.
                if (parameter.Key != "action" && parameter.Key != "room_id" && parameter.Key != "credential")
                {
                    roomUser[parameter.Key] = parameter.Value;
                }
            }
            // Writes the changed user back into the room's member list.
            room.UpdateMember(roomUser);
            return MakeSuccessResponse(response);
        }

        protected JObject GetRoomInfo(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }
            // Returns the full room as JSON without refreshing its activity time.
            response["room"] = room.ToJObject();
            return MakeSuccessResponse(response);
        }

        protected JObject Reserve(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            // "reservation_codes" must be present; without it the indexer returns null and Select
            // throws.
            var reservationCodes = request["reservation_codes"].Select(x => x.ToObject<string>()).ToList();
            room.AddReservations(reservationCodes);
            return MakeSuccessResponse(response);
        }

        protected JObject RemoveReservation(ConnectionContext connectionContext, JObject request, JObject response)
        {
            var room = GetRoom(request);
            if (room == null)
            {
                return MakeErrorResponse(response, String.Format("Room {0} not found.", request["room_id"]?.ToString()));
            }

            var reservationCodes = request["reservation_codes"].Select(x => x.ToObject<string>()).ToList();
            // Takes the same list shape as Reserve and removes those codes from the room.
            room.RemoveReservations(reservationCodes);
            return MakeSuccessResponse(response);
        }
    }
}
