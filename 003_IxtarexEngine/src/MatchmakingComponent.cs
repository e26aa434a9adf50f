/*
 * Finds a match room through the session's MatchmakerService, using nullable fields that callers
 * set through the public properties. A call enters through one of the Automatch overloads, which
 * raise StarAutomatch before the work and EndAutomatch after it. The overloads without a
 * Connection run DoAutomatch, which first looks up an optional team room by id, then builds an
 * AutomatchSettings snapshot from the fields and the JSON args, then asks the matchmaker until
 * AutomatchPostCondition accepts the result. Subclasses can replace the team lookup, the settings
 * steps and the acceptance test through the virtual methods, and OnUpdate keeps an optional team
 * lobby updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Logger = Ixtarex.Logs.Logger;

namespace Ixtarex.Engine
{
    [Component("Network/Matchmaking", false)]
    [KeepInHeadlessMode]
    public class MatchmakingComponent : Component
    {
        /// <summary>
        /// StarAutomatch is raised at the start of every public Automatch overload, with null event
        /// args.
        /// </summary>
        public event EventHandler StarAutomatch;
        /// <summary>
        /// EndAutomatch is raised from a finally block, so it fires after a found room, a null
        /// result, an exception or a cancellation, even when a StarAutomatch handler threw.
        /// </summary>
        public event EventHandler EndAutomatch;
        /// <summary>
        /// When set, this lobby is updated on each OnUpdate call.
        /// </summary>
        protected Lobby teamLobby;

        #region Properties

        #region Matchmaking

        /// <summary>
        /// Among the matchmaking fields, only this one starts with a value; every other field
        /// starts as null, meaning unset.
        /// </summary>
        protected string automatcher
        {
            get;
            set;
        } = "dev";

        protected String serverType { get; set; } = null;
    
        protected int? timeout { get; set; } = null;
    
        protected int? joins { get; set; } = null;
    
        protected int? scoreMinRange { get; set; } = null;
    
        protected int? scoreMaxRange { get; set; } = null;
    
        protected bool? scoreEnabled { get; set; } = null;
    
        protected int? fill { get; set; } = null;
    
        protected bool? midgameJoin { get; set; } = null;
    
        protected bool? instant { get; set; } = null;
    
        protected string country { get; set; } = null;
    
        protected bool? country_geolocation { get; set; } = null;
    
        protected string teamRoomId { get; set; } = null;
    
        protected int? maxTags { get; set; } = null;
    
        protected string host { get; set; } = null;
    
        protected int? port { get; set; } = null;


        /// <summary>
        /// Holds one request's worth of matchmaking parameters, filled by MakeAutomatchSettings and
        /// passed field by field to the matchmaker; a null member stays unset in that request.
        /// </summary>
        protected class AutomatchSettings
        {
            public string Automatcher { get; set; } = null;

            public string ServerType { get; set; } = null;

            public Ixtarex.OnlinePlatform.RoomUser RoomUser { get; set; } = null;

            public int? Timeout { get; set; } = null;

            public int? Joins { get; set; } = null;

            /// <summary>
            /// Keys are filter names; values are RoomFilter objects, plain strings or booleans,
            /// depending on which settings step added them.
            /// </summary>
            public Dictionary<string, Object> Filters { get; set; } = new Dictionary<string, Object>();

            public int? Score { get; set; } = null;

            public int? ScoreMinRange { get; set; } = null;

            public int? ScoreMaxRange { get; set; } = null;

            public bool? ScoreEnabled { get; set; } = null;

            public int? Fill { get; set; } = null;

            public bool? MidgameJoin { get; set; } = null;

            public bool? Instant { get; set; } = null;

            public string Country { get; set; } = null;

            public bool? CountryGeolocation { get; set; } = null;

            public string TeamRoomId { get; set; } = null;

            public int? MaxTags { get; set; } = null;

            public string Host { get; set; } = null;

            public int? Port { get; set; } = null;

            public JObject DefaultRoomArgs { get; set; } = null;
        }
        
        /// <summary>
        /// Each public property reads its backing field with a fallback, while its setter stores
        /// the value as given. A fresh component reports Joins as 3, but the joins field is still
        /// null. Once a value is set through a property, it can't be cleared back to null that way.
        /// </summary>
        public string Automatcher
        {
            get { return automatcher; }
            set { automatcher = value; }
        }
        
        public string ServerType
        {
            get { return serverType; }
            set { serverType = value; }
        }
        
        public Int32 Timeout
        {
            get { return timeout ?? 0; }
            set { timeout = value; }
        }
        
        public Int32 Joins
        {
            get { return joins ?? 3; }
            set { joins = value; }
        }
        
        public Int32 ScoreMinRange
        {
            get { return scoreMinRange ?? 0; }
            set { scoreMinRange = value; }
        }
        
        public Int32 ScoreMaxRange
        {
            get { return scoreMaxRange ?? 100; }
            set { scoreMaxRange = value; }
        }
        
        public Boolean ScoreEnabled
        {
            get { return scoreEnabled ?? false; }
            set { scoreEnabled = value; }
        }
        
        public Int32 Fill
        {
            get { return fill ?? 1; }
            set { fill = value; }
        }
        
        public Boolean MidgameJoin
        {
            get { return midgameJoin ?? false; }
            set { midgameJoin = value; }
        }
        
        public Boolean Instant
        {
            get { return instant ?? false; }
            set { instant = value; }
        }
        
        public string Country
        {
            get { return country; }
            set { country = value; }
        }
        
        public Boolean CountryGeolocation
        {
            // Geolocation reads as on unless it has been turned off explicitly.
            get { return country_geolocation ?? true; }
            set { country_geolocation = value; }
        }
        
        public string TeamRoomId
        {
            get { return teamRoomId; }
            set { teamRoomId = value; }
        }
        
        public Int32 MaxTags
        {
            get { return maxTags ?? 1; }
            set { maxTags = value; }
        }
        
        public string Host
        {
            get { return host; }
            set { host = value; }
        }
        
        public Int32 Port
        {
            get { return port ?? 0; }
            set { port = value; }
        }

        #endregion

        #endregion

        protected string LogCategory
        {
            get;
            set;
        } = "Matchmaking";

        #region Methods

        /// <summary>
        /// With a null connection, this returns null without a request, but both events still fire.
        /// </summary>
        public async Task<Room> Automatch(Connection connection, CancellationToken ct)
        {
            try
            {
                StarAutomatch?.Invoke(this, null);
                return connection == null ? null : await connection.Automatch(ct);
            }
            finally
            {
                EndAutomatch?.Invoke(this, null);
            }
        }

        public async Task<Room> Automatch(Connection connection, JObject request, CancellationToken ct)
        {
            try
            {
                StarAutomatch?.Invoke(this, null);
                return connection == null ? null : await connection.Automatch(request, ct);
            }
            finally
            {
                EndAutomatch?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The overloads without a Connection use the current authentication session. They send
        /// empty args or the caller's request, so the team room id, host, port and filters can only
        /// come from that request.
        /// </summary>
        public async Task<Room> Automatch(CancellationToken ct)
        {
            try
            {
                StarAutomatch?.Invoke(this, null);
                return await DoAutomatch(World.Authentication.Session, new JObject(), ct);
            }
            finally
            {
                EndAutomatch?.Invoke(this, null);
            }
        }
        public async Task<Room> Automatch(JObject request, CancellationToken ct)
        {
            try
            {
                StarAutomatch?.Invoke(this, null);
                return await DoAutomatch(World.Authentication.Session, request, ct);
            }
            finally
            {
                EndAutomatch?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Returns null without any request when args has no teamRoomId or it is empty. Otherwise
        /// it asks for rooms whose id equals that value, using the component's serverType and any
        /// host and port in args, and returns the first room found or null.
        /// </summary>
        protected virtual async Task<Room> FindTeamRoom(Session session, JObject args, CancellationToken ct)
        {
            // Look for the team room.

            // First, look for the team room id in the args.
            string teamRoomId = args.SafeGetString("teamRoomId");
            if (!string.IsNullOrEmpty(teamRoomId))
            {
                var filters = new Dictionary<string, Object>
                {
                    {"id", new RoomFilter(teamRoomId, RoomFilter.OperatorEnum.Equal)}
                };

                string host = args.SafeGetString("host");
                int? port = args.SafeGet<int?>("port");

                var teamRooms = await session.GetService<MatchmakerService>().FindRooms(serverType, filters, 1, ct, host, port);
                ct.ThrowIfCancellationRequested();
                if (teamRooms != null && teamRooms.Any())
                {
                    return teamRooms.First();
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps a bare team room id into args so that this overload follows the same path as the
        /// JObject one; a null or empty id means no team room is looked up.
        /// </summary>
        public virtual async Task<Room> DoAutomatch(Session session, string teamRoomId, CancellationToken ct)
        {
            var args = new JObject();
            args["teamRoomId"] = teamRoomId;
            return await DoAutomatch(session, args, ct);
        }

        public virtual async Task<Room> DoAutomatch(Session session, JObject args, CancellationToken ct)
        {
            // The team room is looked up before building the settings, because the team settings
            // step reads its members and owner.
            Room teamRoom = await FindTeamRoom(session, args, ct);
            ct.ThrowIfCancellationRequested();

            AutomatchSettings settings = await MakeAutomatchSettings(session, teamRoom, args, ct);
            ct.ThrowIfCancellationRequested();

            Room room = null;
            List<string> badRooms = new List<string>();
            // Each pass excludes every room rejected so far: the rejected room's id joins badRooms
            // and the "id" filter is replaced with a "NotEqual" filter over the whole list. After
            // rejecting rooms A and B, the third request carries id not in [A, B]. The list only
            // grows, and the loop ends only when AutomatchPostCondition accepts a room.
            do
            {
                // A null room is never added to badRooms, so if the post-condition rejects a null
                // result, the next pass repeats the same request.
                if (null != room)
                {
                    badRooms.Add(room.Id);
                    settings.Filters["id"] = RoomFilter.CreateInstance(badRooms, RoomFilter.OperatorEnum.NotEqual);
                }

                // Args without a "_teamAutomatch" value use the plain Automatch call; any value
                // there switches to TeamAutomatch with the identical argument list.
                if (args["_teamAutomatch"].IsNullOrEmpty())
                {
                    room = await session.GetService<MatchmakerService>().Automatch(
                            settings.ServerType,
                            settings.Automatcher,
                            settings.RoomUser,
                            settings.Timeout,
                            settings.Filters,
                            settings.Score,
                            settings.ScoreMinRange,
                            settings.ScoreMaxRange,
                            settings.ScoreEnabled,
                            settings.Fill,
                            settings.MidgameJoin,
                            settings.Joins,
                            settings.Instant,
                            settings.Country,
                            settings.CountryGeolocation,
                            settings.TeamRoomId,
                            settings.MaxTags,
                            ct,
                            settings.Host,
                            settings.Port,
                            settings.DefaultRoomArgs);
                }
                else
                {
                    room = await session.GetService<MatchmakerService>().TeamAutomatch(
                            settings.ServerType,
                            settings.Automatcher,
                            settings.RoomUser,
                            settings.Timeout,
                            settings.Filters,
                            settings.Score,
                            settings.ScoreMinRange,
                            settings.ScoreMaxRange,
                            settings.ScoreEnabled,
                            settings.Fill,
                            settings.MidgameJoin,
                            settings.Joins,
                            settings.Instant,
                            settings.Country,
                            settings.CountryGeolocation,
                            settings.TeamRoomId,
                            settings.MaxTags,
                            ct,
                            settings.Host,
                            settings.Port,
                            settings.DefaultRoomArgs);
                }

                ct.ThrowIfCancellationRequested();
            }
            while (!AutomatchPostCondition(room, teamRoom));
            return room;
        }

        /// <summary>
        /// Returning true accepts the first result, so by default the retry loop in DoAutomatch
        /// runs exactly once. An override that rejects a room makes DoAutomatch ask again with that
        /// room excluded.
        /// </summary>
        protected virtual bool AutomatchPostCondition(Room room, Room teamRoom)
        {
            return true;
        }

        /// <summary>
        /// Only a team room with more than one member makes this a team match; a missing room or a
        /// one-member room leaves the settings solo. The team room id is set on both the settings
        /// and the RoomUser, so it is carried in two places.
        /// </summary>
        protected virtual Task AddAutomatchTeamSettings(AutomatchSettings automatchSettings, Session session, Room teamRoom, JObject args, CancellationToken ct)
        {
            if (null != teamRoom && teamRoom.Members.Count > 1)
            {
                //team match.
                automatchSettings.TeamRoomId = teamRoom.Id;
                automatchSettings.RoomUser["_teamRoomId"] = teamRoom.Id;
                // If we are the team leader.
                if (session.FedId == teamRoom.Owner.FedId)
                {
                    // Only the team owner sends maxTags, and it sends the raw field, which may be
                    // null. Other members leave MaxTags null.
                    automatchSettings.MaxTags = maxTags;
                }
            }
            return Task.FromResult<Boolean>(true);
        }

        protected virtual Task AddAutomatchHostSettings(AutomatchSettings automatchSettings, Session session, JObject args, CancellationToken ct)
        {
            // The host and port in args replace the component's own values only when both come
            // back non-null; a port given without a host, or the reverse, leaves the component's
            // values in place.
            string host = args.SafeGetString("host", "");
            int? port = args.SafeGet<int?>("port");
            if (host != null && port != null)
            {
                automatchSettings.Host = host;
                automatchSettings.Port = port;
            }

            return Task.FromResult<Boolean>(true);
        }

        protected virtual async Task<AutomatchSettings> MakeAutomatchSettings(Session session, Room teamRoom, JObject args, CancellationToken ct)
        {
            // The raw nullable fields are copied, not the public properties, so unset values stay
            // null here. The defaults in the property getters, such as Joins 3 or ScoreMaxRange
            // 100, are not sent. TeamRoomId is not copied here; the team settings step sets it.
            AutomatchSettings settings = new AutomatchSettings
            {
                RoomUser = new RoomUser(session),
                Automatcher = automatcher,
                ServerType = serverType,
                Timeout = timeout,
                Joins = joins,
                ScoreMinRange = scoreMinRange,
                ScoreMaxRange = scoreMaxRange,
                ScoreEnabled = scoreEnabled,
                Fill = fill,
                MidgameJoin = midgameJoin,
                Instant = instant,
                Host = host,
                Port = port,
                Country = country,
                CountryGeolocation = country_geolocation,
            };
            // The order of these steps matters. Host settings come first and team settings second.
            // The editor filters come next, and the caller's filters last. Because Filters.Add
            // throws on a duplicate key, a caller's "filters" entry named loadFromCurrentLevel or
            // levelPath fails when the editor filters were already added.
            await AddAutomatchHostSettings(settings, session, args, ct);

            await AddAutomatchTeamSettings(settings, session, teamRoom, args, ct);
            if (MainLoop.IsEditor && args.SafeGetBool("loadFromCurrentLevel", false))
            {
                // In the editor, use the current level as automatch filter
                settings.Filters.Add("loadFromCurrentLevel", true);
                settings.Filters.Add("levelPath", World.CurrentLevelPath);
            }
            // The "filters" value must be a JSON object, or the cast throws. Each entry is stored
            // as its ToString text, so a JSON number 5 becomes the string "5" rather than a
            // RoomFilter.
            if (args.TryGetValue("filters", out JToken filters))
            {
                foreach (KeyValuePair<string, JToken> item in (JObject)filters)
                {
                    settings.Filters.Add(item.Key, item.Value.ToString());
                }
            }
            if (args.TryGetValue("default_room_kwargs", out JToken kwargs))
            {
                // The "default_room_kwargs" value is also cast to a JSON object and passed on
                // unchanged as the default room arguments.
                settings.DefaultRoomArgs = (JObject)kwargs;
            }

            ct.ThrowIfCancellationRequested();
            return settings;
        }

        /// <summary>
        /// The base update runs first. Any exception from the team lobby's Update is caught and
        /// dropped, so it never propagates out of OnUpdate.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (teamLobby != null)
            {
                try
                {
                    teamLobby.Update();
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
    }
}
