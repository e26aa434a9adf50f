using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Collections;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Class that represents a chat room, a place where users send and receive messages. 
    /// </summary>
    public class ChatRoom
    {
        /// <summary>
        /// Delegate to send notifications when users or other entities send messages through the chat room. 
        /// </summary>
        /// <param name="sender">The chat room instance that received the message.</param>
        /// <param name="message">The message that triggered this notification.</param>
        public delegate void ChatMessageReceivedDelegate(ChatRoom sender, ChatMessage message);

        /// <summary>
        /// Delegate to send notifications when the room's information is updated.
        /// </summary>
        /// <param name="sender">The chat room instance that received the message.</param>
        public delegate void ChangedHandler(ChatRoom sender);

        /// <summary>
        /// Each constructed room takes a new InstanceId, so log categories tell apart rooms that
        /// exist together or follow one another after a reconnect.
        /// </summary>
        public string LogCategory { get { return String.Format("ChatRoom{0}", InstanceId); } }
        /// <summary>
        /// Adds the channel name only when it is set; the parameterless constructor used for JSON
        /// room_info leaves it null.
        /// </summary>
        public string LogChannel
        {
            get
            {
                if (!String.IsNullOrEmpty(ChannelName))
                {
                    return String.Format("{0}_{1}", LogCategory, ChannelName);
                }
                return LogCategory;
            }
        }

        #region Rest API

        /// <summary>
        /// session of the chat
        /// </summary>
        [SerializeIgnore]
        public Session Session { get; set; }

        /// <summary>
        /// The URI for command to the chat room (i.e. sending messages).
        ///
        /// The URI is valid until the session is updated for the user with a different room. For information, on session
        /// update and player registration to a card event/room, refer to the help to class <see cref="P:Ixtarex.OnlinePlatform.Player"/>.
        /// </summary>
        [JsonProperty(PropertyName = "cmd_url")]
        public Uri CommandUri { get; private set; }

        /// <summary>
        /// The URI to monitor stream of new messages that are sent to the chat room.
        /// </summary>
        [JsonProperty(PropertyName = "listen_url")]
        public Uri ListenUri { get; private set; }

        /// <summary>
        /// Status of the chat for the user.
        /// Values can be (empty), "kick", "mute"...more could be added in the future.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; private set; } = "";

        /// <summary>
        /// Status is compared exactly, so a value in any other case or with spaces counts as
        /// neither kicked nor muted.
        /// </summary>
        public bool IsKicked { get { return (Status == "kick"); } }

        public bool IsMuted { get { return (Status == "mute"); } }

        /// <summary>
        /// Max number of messages that one user can send per specified period.
        /// </summary>
        [SerializeIgnore]
        [JsonProperty(PropertyName = "send_quota")]
        public int MaxSendQuotaPerPeriod { get; internal set; }

        /// <summary>
        /// Automatic reset of messages where the period is defined in seconds.
        /// </summary>
        [SerializeIgnore]
        [JsonProperty(PropertyName = "quota_period")]
        public int SendQuotaPeriodInSeconds { get; internal set; }

        // Use it when the chat connection crash to reconnect
        // Received when connecting and listening
        [SerializeIgnore]
        [JsonProperty(PropertyName = "reconnect_key")]
        public string ReconnectKey { get; internal set; }

        // This is set with the channel type the player connected to
        [SerializeIgnore]
        public ChannelType ChannelType { get; internal set; }

        /// <summary>
        /// Total number of users in the chat room (this includes users who aren't currently connected).
        /// </summary>
        [JsonProperty(PropertyName = "num_members")]
        public int CurrentNumberOfMembers { get; protected set; }

        /// <summary>
        /// Message of the day.
        /// </summary>
        [JsonProperty(PropertyName = "motd")]
        public string MessageOfTheDay { get; protected set; }

        /// <summary>
        /// Language identifier.
        /// </summary>
        public string Language { get; protected set; }

        /// <summary>
        /// Name of the chat room.
        /// </summary>
        public string ChannelName { get; protected set; }

        /// <summary>
        /// Messages dated before this moment are marked historical; MergeRoomsFromDisconnection
        /// copies it from the old room so the line does not move forward on reconnect.
        /// </summary>
        public DateTimeOffset ConnectedAt { get; set; }

        #endregion

        /// <summary>
        /// Number of attempts to reconnect to the end of line.
        /// </summary>
        public int EndOfLineMaxFailedAttempts { get; set; } = 10;

        /// <summary>
        /// The counter is static and is incremented without a lock, and rooms built with the
        /// parameterless constructor keep InstanceId 0.
        /// </summary>
        private static int IdCounter;
        private int InstanceId;

        /// <summary>
        /// Max number of characters per message
        /// </summary>
        public const int MaxCharactersInMessage = 256;

        //to support customParams in send message

        //Actual semantics differ in Server and Client. On Client side, there will be an additional parameter to delineate the level of subscription.
        //By default, server and client have this parameter set to "Message"
        //This parameter is an CustomParameter, hence can be given by the client on "send_message" API
        public const string SubType = "_sub_type"; //Varible name
        /// <summary>
        /// SubTypeMessage and SubTypeNotification are the values written under the SubType key.
        /// </summary>
        public const string SubTypeMessage = "Message";        //Values of variblae SubType
        public const string SubTypeNotification = "Notification";    //Values of variblae SubType

        /// <summary>
        /// Max number of messages that can be stored and sent by the server.
        /// </summary>
        public const int MaxMessages = 100;

        /// <summary>
        /// StopListening cancels and replaces this source, so a later StartListening gets a fresh
        /// token that is not already cancelled.
        /// </summary>
        private CancellationTokenSource listeningCancellationSource = new CancellationTokenSource();
        /// <summary>
        /// The set keeps messages ordered by ChatMessage's own comparison, and that same comparison
        /// decides duplicates in ParseMessage, so the first element is the one trimmed.
        /// </summary>
        protected SortedSet<ChatMessage> chatMessages = new SortedSet<ChatMessage>();

        public event ChatMessageReceivedDelegate ChatMessageReceived;
        public event ChangedHandler Changed;

        /// <summary>
        /// Callers can only enumerate; adding and trimming go through ParseMessage and
        /// MergeRoomsFromDisconnection.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ChatMessage> ChatMessages { get { return chatMessages.AsEnumerable(); } }

        [SerializeIgnore]
        public bool Listening { get; private set; }

        /// <summary>
        /// Used when Json.NET deserializes a room_info payload into a temporary room that
        /// MergeRooms then copies from.
        /// </summary>
        internal ChatRoom()
        {
        }

        internal ChatRoom(Session session, DateTimeOffset connectedAt, JObject data, ChannelType channelType, string channelName, string language)
        {
            // Pre-increment, so the first room gets id 1 and 0 is left for rooms built by
            // deserialization.
            InstanceId = ++IdCounter;

            this.Session = session;
            this.ConnectedAt = connectedAt;
            this.ChannelType = channelType;
            this.ChannelName = channelName;
            this.Language = language;
            
            JToken jt;
            if (data.TryGetValue("cmd_url", out jt))
            {
                this.CommandUri = new Uri((string)jt);
            }
            // The https listen URL wins when both keys are present.
            if (data.TryGetValue("https_listen_url", out jt))
            {
                this.ListenUri = new Uri((string)jt);
            }
            else if (data.TryGetValue("listen_url", out jt))
            {
                // Fallback for pre-production Rome server (version 1.0.1) and previous versions
                this.ListenUri = new Uri((string)jt);
            }

            // If status is missing, Status keeps its "" default and the room is neither kicked nor
            // muted.
            if (data.TryGetValue("status", out jt))
            {
                this.Status = (string)jt;
            }
        }

        /// <summary>
        /// Listen for new messages on the chat room.
        ///
        /// There are several scenarios in which the listening mechanism stops:
        /// - Client decided to quit: triggered when the java script calls the <see cref="StopListening"/> function, <see cref="ChatRoomState.Idle"/> is returned;
        /// - Server connection issue or maintenance: triggered when the server connection is broken either after successfully connected or after several reconnection attempts, <see cref="ChatRoomState.DisconnectedReplacedConnection"/>;
        /// - Server idle room or idle conection issue: The server can choose to drop the connection if the client hasn't send a message in a while or it can choose to return the user to the channel selection.
        ///                                             When the server cannot hold an idle connection and it can't send the user back to channel selection the client will instead reconnected automatically, <see cref="ChatRoomState.DisconnectedIdleRoom"/>.
        ///                                             For information on how to request the connection to the chat again, refer to the <see cref="ChatApi.Connect"/> calls with the Session object also automatically updated by the PlayerPrefs mechanism.
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The reason why this task has completed</returns>
        public async Task<ChatRoomState> StartListening(CancellationToken ct)
        {
            Log.Info($"{LogChannel}.StartListening", LogCategory);

            ChatRoomState state = ChatRoomState.Idle;

            // Linking the tokens lets either the caller's token or StopListening end the loop.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(listeningCancellationSource.Token, ct))
            {
                int endStreamStep = 0;

                // Only consecutive end-of-stream failures count, since endStreamStep is reset
                // after every line read. With the default of 10, ten drops in a row end the loop
                // with DisconnectedReplacedConnection.
                while (endStreamStep < EndOfLineMaxFailedAttempts)
                {
                    try
                    {
                        using (var response = await Listen(cts.Token))
                        using (var stream = await response.Content.ReadAsStreamAsync(cts.Token))
                        using (var reader = new StreamReader(stream))
                        {
                            Listening = true;
                            state = ChatRoomState.Listening;

                            while (state == ChatRoomState.Listening)
                            {
                                // A cancellation inside Read comes back as Idle instead of
                                // throwing, so the next line still throws to reach the
                                // cancellation catch.
                                state = await Read(reader, cts.Token);
                                cts.Token.ThrowIfCancellationRequested();
                                // Any line read, even a blank one, proves the stream is alive, so
                                // the failure count starts over.
                                endStreamStep = 0;
                            }
                            // A disconnect sent by the server ends listening and is returned as is.
                            break;
                        }
                    }
                    catch (EndOfStreamException x) //When server side socket is closed, it reads null. Treat this as a disconnection and reconnect
                    {
                        Log.Warning($"{LogChannel}.StartListening", LogCategory, null, x);

                        // Note: This will be reached when the server idles the connection.
                        // A solution in our Go server would be to drop the connection at the same time (within EOLMaxFailedAttempts) when the idle room mechanism is called.
                        // OR to find a way to forward the user to the male/female cards selection when the timeout is reached
                        endStreamStep++;
                        // If the attempts run out, this state is what the method returns.
                        state = ChatRoomState.DisconnectedReplacedConnection;
                    }
                    catch (OperationCanceledException)
                    {
                        // Stop listening on cancellation
                        if (state == ChatRoomState.Listening)
                        {
                            // A state already set by the server, such as DisconnectedIdleRoom, is
                            // kept when cancellation follows it.
                            state = ChatRoomState.Idle;
                        }
                        break;
                    }
                    catch (Exception x)
                    {
                        Log.Error($"{LogChannel}.StartListening", LogCategory, null, x);
                        state = ChatRoomState.DisconnectedReplacedConnection;
                        // Any other error ends listening for good, with no retry.
                        break;
                    }
                    finally
                    {
                        // Runs on every path, so Listening is false between attempts and after the
                        // method returns.
                        Listening = false;
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Stop the listening mechanism if it hasn't stopped already.
        /// </summary>
        public void StopListening()
        {
            Log.Info($"{LogChannel}.StopListening", LogCategory);
            // Cancels the current token and installs a new one in a single step.
            MoreAsync.CancelAndRenew(ref listeningCancellationSource);
        }

        /// <summary>
        /// Clear the current messages store by the game.
        ///
        /// Clearing the messages  does not affect the server side which still stores the <b>Max number of messages</b>. This only erases
        /// the messages that the server sent that weren't yet forwarded to the FE game also identified by <see cref="ChatMessages"/> .
        ///
        /// If possible, this value should be aligned with the visible display latency to accommodate as much messages as possible.
        /// You need to find a good compromise between better latency quality and reading comfort (i.e human can't always read very
        /// quickly or can't read during the very fast actions in the game).
        /// </summary>
        public void ClearMessages()
        {
            // Only the local copy is cleared, and later messages can still be added.
            chatMessages.Clear();
        }

        #region REST API Wrapped in Chat Messages with more control

        /// <summary>
        /// Send a message in the chat room.
        ///
        /// The message is sent in a message structure to the server with the following parameters:
        /// - the sender of the message,
        /// - the message text,
        /// - the userid to where the message should be sent (if specicific),
        /// - the message type as one of <see cref="ChatApi.MessageType.message"/> or <see cref="ChatApi.MessageType.game"/> or types that were defined recently,
        /// </summary>
        /// <param name="sender">User sending the message</param>
        /// <param name="message">Content of the message</param>
        /// <param name="type">Allows specifying message type</param>
        /// <param name="customParams">Define which parameters the user sending this message has.
        ///
        /// For example here are a couple of params we could send and that are useful information to play the message in the user interface.
        /// Information such as:
        /// - "isSender" : to know which emitter of the message
        /// - "isFemale" : knowing the gender and the type of data assigned to this information is important for being able to play the message in the right color code
        /// </param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns true if we tried to send a message to the destination else false</returns>
        public async Task<bool> SendMessage(ChatUser sender, string message, ChatApi.MessageType type, CustomProperties customParams, CancellationToken ct)
        {
            // customParams is changed below, so a caller's object gets the original-message key
            // added to it.
            if (customParams == null) customParams = new CustomProperties();
            // Truncate is called on message, so a null message is not handled here. Messages
            // longer than 256 characters are cut to 256 before they are stored in customParams and
            // sent.
            message = message.Truncate(MaxCharactersInMessage);

            // This will be the new message, but the SanitizedMessage property of it will be @ if it gets moderated
            customParams.AddIfNotExists(ChatMessage.OriginalMessageJsonPropertyName, message);

            using (var request = ChatApi.SendMessage(Session, CommandUri, sender, message, type, customParams))
            {
                await Session.Federation.SendRequest(request, ct);
                // The method returns true whenever the await completes without cancellation; the
                // server's response is not checked.
                if (ct.IsCancellationRequested)
                {
                    return false;
                }
            }
            return true;
        }

        public async Task ReportUser(ChatUser sender, ChatUser reported, ReportType reportType, string reportDescription, CancellationToken ct)
        {
            // The local message history is sent with the report.
            using (var request = ChatApi.ReportUser(Session, sender, reported, Session.Federation.ClientId, Language, ChannelType, ChannelName, reportType, reportDescription, chatMessages))
            {
                await Session.Federation.SendRequest(request, ct);
                if (ct.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Query the server for the users that are connected to the chat.
        /// </summary>
        /// <param name="offset">Offset used for paginating in the query </param>
        /// <param name="limit">Limit of users per offset</param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task ListUsers(int offset = 0, int limit = 100, CancellationToken ct = default(CancellationToken))
        {
            // Only checks in the log that a token was passed, even though default is allowed; the
            // same holds in KickUser and MuteUser. The response is read and then dropped, so this
            // method returns no users.
            Log.Assert(ct != default(CancellationToken));
            using (var request = ChatApi.ListUsers(Session, CommandUri, offset, limit))
            {
                var data = (await Session.JsonRequest(request, ct)).Token;
                if (ct.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Kick the user the from the chat.
        /// </summary>
        /// <param name="userToKick">The credential of the user to kick.</param>
        /// <param name="reason">The reason the user is kicked. This will be send to the user.</param>
        /// <param name="durationInSeconds">Duration in seconds of the kick. The default is one day. May be null.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns></returns>
        public async Task KickUser(Credential userToKick, string reason, int? durationInSeconds = 86400, CancellationToken ct = default(CancellationToken))
        {
            Log.Assert(ct != default(CancellationToken));
            using (var request = ChatApi.KickUser(Session, CommandUri, userToKick, reason, durationInSeconds))
            {
                var data = (await Session.JsonRequest(request, ct)).Token;
                if (ct.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Unkick a user.
        /// </summary>
        /// <param name="userToUnkick">The credential of the user to kick</param>
        /// <param name="ct"></param>
        public async Task UnkickUser(Credential userToUnkick, CancellationToken ct)
        {
            using (var request = ChatApi.UnkickUser(Session, CommandUri, userToUnkick))
            {
                var data = (await Session.JsonRequest(request, ct)).Token;
                if (ct.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Mute a user.
        /// </summary>
        /// <param name="userToMute">The credential of the user to mute</param>
        /// <param name="reason">The reason the user is muted. This will be send to the user.</param>
        /// <param name="durationInSeconds">Duration in seconds of the mute. The default is one day. May be null.</param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task MuteUser(Credential userToMute, string reason, int? durationInSeconds = 86400, CancellationToken ct = default(CancellationToken))
        {
            Log.Assert(ct != default(CancellationToken));
            using (var request = ChatApi.MuteUser(Session, CommandUri, userToMute, reason, durationInSeconds))
            {
                var data = (await Session.JsonRequest(request, ct)).Token;
                if (ct.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Unmute the user.
        /// </summary>
        /// <param name="userToUnmute"></param>
        /// <param name="ct"></param>
        public async Task UnmuteUser(Credential userToUnmute, CancellationToken ct)
        {
            using (var request = ChatApi.UnmuteUser(Session, CommandUri, userToUnmute))
            {
                var data = (await Session.JsonRequest(request, ct)).Token;
                if (ct.IsCancellationRequested) return;
            }
        }

        #endregion

        /// <summary>
        /// Pass on all the data from this chatroom to the new ChatRoom instance.
        /// </summary>
        public void MergeRoomsFromDisconnection(ChatRoom oldRoom)
        {
            if (oldRoom == null) return;

            // Keeps the first connection time, so messages received before the disconnect stay
            // non-historical.
            ConnectedAt = oldRoom.ConnectedAt;

            // Old messages are added through the set without trimming, so the count can go above
            // MaxMessages until the next ParseMessage trims one.
            foreach (ChatMessage message in oldRoom.ChatMessages)
            {
                chatMessages.Add(message);
            }
        }

        //HTTPS version of "listen_url"
        private async Task<HttpResponseMessage> Listen(CancellationToken ct)
        {
            using (var request = ChatApi.Listen(Session, ListenUri))
            {
                // The long poll holds the response open while waiting for messages, so any finite
                // timeout would break it.
                request.Timeout = AsyncTimeout.InfiniteTimeSpan; // Essential for long polling
                // Reading headers only lets lines be streamed as they arrive rather than buffering
                // the whole body.
                var response = await Session.Federation.SendRequest(request, HttpCompletionOption.ResponseHeadersRead, ct);
                // Returning null after cancellation makes the caller's using block receive null,
                // and the following cancellation check then ends the loop.
                if (ct.IsCancellationRequested) return null;
                return response;
            }
        }

        private async Task<ChatRoomState> Read(StreamReader reader, CancellationToken ct)
        {
            //Set it to listening by default for retrying until finally something is recieved
            ChatRoomState state = ChatRoomState.Listening;

            try
            {
                // A null line means the server closed the stream, while an empty line is a
                // keep-alive that leaves the state at Listening.
                string line = await reader.ReadLineAsync(ct);
                ct.ThrowIfCancellationRequested();

                if (!String.IsNullOrWhiteSpace(line))
                {
                    state = ParseLine(line, ct);
                }
                else if (line == null)
                {
                    Log.Warning("Reached the end of stream");
                    // Thrown so StartListening counts a failed attempt and reconnects.
                    throw new EndOfStreamException();
                }
            }
            catch (OperationCanceledException)
            {
                state = ChatRoomState.Idle;
            }

            return state;
        }

        //NOTE: When being kicked, the message_update isnt sent so we parse that in ParseLine
        private ChatRoomState ParseLine(string line, CancellationToken ct)
        {
            Log.Debug($"{LogChannel}.ParseLine(line:{line})", LogCategory);

            ChatRoomState state = ChatRoomState.Listening;
            try
            {
                // Lines that are not valid JSON are logged and skipped without stopping the
                // listener. A missing "type" gives null and falls through to the unknown-type
                // branch.
                JObject data = JObject.Parse(line);
                string type = (string)data["type"];

                if (type == ChatApi.MessageType.message.ToString() ||
                    type == ChatApi.MessageType.game.ToString())
                {
                    ParseMessage(data);
                }
                else if (type == "room_info")
                {
                    ParseRoomInfo(data);
                }                
                else if (type == "disconnect")
                {
                    state = ParseDisconnect(data, ct);
                }
                else
                {
                    Log.Warning($"Unknown message type {type}");
                }
            }
            catch (JsonReaderException x)
            {
                // The doubled braces print literal braces around the line.
                Log.Error($"{LogChannel}.{MoreReflection.GetCaller()}{{line:{line}}}", LogCategory, null, x);
            }
            return state;
        }

        //Parse room info only when entering into a room and resness connnection
        private void ParseRoomInfo(JObject roomInfo)
        {
            // Builds a temporary room from the JSON. Only the fields that MergeRooms copies are
            // used.
            var room = roomInfo.ToObject<ChatRoom>();
            MergeRooms(room);
        }

        private void ParseMessage(JObject message)
        {
            ChatMessage msg = message.ToObject<ChatMessage>();
            // Duplicates are found with the set's comparison, so messages resent after a reconnect
            // do not fire events a second time.
            if (!chatMessages.Contains(msg))
            {
                // The flag is set before the handlers run, so listeners can tell replayed history
                // from live messages.
                msg.IsHistorical = msg.DateSent < ConnectedAt; // dates from messages already received are not to be processed
                chatMessages.Add(msg);
                // Trim old messages
                if (chatMessages.Count > MaxMessages)
                {
                    // Removes the lowest-ordered element, one message per new arrival, which keeps
                    // the count at 100.
                    chatMessages.Remove(chatMessages.First());
                }
                ChatMessageReceived?.Invoke(this, msg);
                Changed?.Invoke(this);
            }
        }

        //Can be used to check if the connection has been cancelled by the server and display a message to the player.
        private ChatRoomState ParseDisconnect(JObject disconnect, CancellationToken ct)
        {
            JToken jt;
            string reason = "";
            if (disconnect.TryGetValue("reason", out jt))
            {
                reason = (string)jt;
            }
            Log.Warning($"{LogChannel}.{nameof(ParseDisconnect)}{{reason:{reason}}}", LogCategory);
            // Only these two exact reason strings mean an idle disconnect. Anything else,
            // including a missing reason, counts as a replaced connection.
            if (reason == "Idle channel" || reason == "Idle room")
            {
                return ChatRoomState.DisconnectedIdleRoom;
            }
            
            return ChatRoomState.DisconnectedReplacedConnection;
        }

        private void MergeRooms(ChatRoom room)
        {
            if (room == null) return;

            // The URIs are kept when the update leaves them out, while the scalar fields are
            // always overwritten, so a missing field resets to 0 or null.
            CommandUri = room.CommandUri ?? CommandUri;
            ListenUri = room.ListenUri ?? ListenUri;
            CurrentNumberOfMembers = room.CurrentNumberOfMembers;
            MaxSendQuotaPerPeriod = room.MaxSendQuotaPerPeriod;
            SendQuotaPeriodInSeconds = room.SendQuotaPeriodInSeconds;
            ReconnectKey = room.ReconnectKey;
            MessageOfTheDay = room.MessageOfTheDay;
            Changed?.Invoke(this);
        }
    }
}
