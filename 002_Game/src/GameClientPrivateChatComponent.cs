/*
 * Manages a client's one-to-one private chats with friends or clan members. Each PrivateChat is
 * keyed by a room name built from both players' ids. A small pool of GameChatComponent listeners
 * is created on first need and lent to chats; when every listener is taken, the chat connected
 * longest ago gives its listener up. Connecting a chat makes it the single active chat, whose
 * incoming messages are forwarded through ChatMessageReceived, and sending re-posts an invitation
 * when the chat has been idle. Invitations that arrive before saved chats are loaded are queued in
 * PendingInviteIds and started later by LoadSavedChats and ProcessPendingChats.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;

namespace Game {
	public class GameClientPrivateChatComponent : UserComponentBase {
        /// <summary>
        /// The one chat whose messages are forwarded to ChatMessageReceived; set by
        /// ConnectToPrivateChat and cleared by RemovePrivateChat and Debug_ClearChats.
        /// </summary>
        public PrivateChat ActiveChat { get; private set; }

        /// <summary>
        /// Filled in by InitComponents when the listener pool is first built; RefreshOnlineStatus
        /// and CheckChatUnlockedForFriendOrGuildmate skip their lookups while these are null.
        /// </summary>
        public GameSocialComponent socialComponent { get; set; }
        public GameClanComponent clanComponent { get; set; }

        #region Chat Component Management
        /// <summary>
        /// Pool of listening rooms, built once by GetNextAvailableRoom and shared among all private
        /// chats; a room is free when its name is empty or no chat in PrivateChats owns it.
        /// </summary>
        private List<GameChatComponent> ChatComponents { get; set; } = new List<GameChatComponent>();
        /// <summary>
        /// Every known chat, at most one per room name, because AddPrivateChat returns an existing
        /// entry instead of adding a duplicate.
        /// </summary>
        private List<PrivateChat> PrivateChats { get; set; } = new List<PrivateChat>();
        #endregion

        #region Pending Chats
        /// <summary>
        /// Stays true until ProcessPendingChats runs once; after that, invitations are queued only
        /// while savedChatsLoaded is still false.
        /// </summary>
        public bool CheckForPending { get; set; } = true;

        public List<string> PendingInviteIds { get; set; } = new List<string>();
        #endregion

        private DateTime LastOnlineStatus = DateTime.MinValue;

        /// <summary>
        /// Gates PrivateChatInvitationReceived: until it is true, incoming invitations are queued
        /// instead of started.
        /// </summary>
        public bool savedChatsLoaded = false;

        public delegate void PrivateChatEventHandler( PrivateChat.ChatEvent chat_event, string room_name );

        public delegate void ChatMessageReceivedHandler( ClientChatComponent sender, ChatMessage message, bool usernameChanged );

        public event PrivateChatEventHandler PrivateChatEvent;
        public event ChatMessageReceivedHandler ChatMessageReceived;

        #region Component Interface
        protected override void OnDestroy() {
            Debug_ClearChats();
            base.OnDestroy();
        }

        public async Task SendMessage( string message, CustomProperties customParams = null ) {
            try {
                if ( ActiveChat == null ) return;
                // The invitation is awaited before the message goes out, so the peer is invited
                // again when the last activity is older than WAIT_TIME_RESEND_INVITE minutes or no
                // invitation has been sent since loading.
                if ( ( DateTime.UtcNow > ActiveChat.LastActivity.AddMinutes( PrivateChat.WAIT_TIME_RESEND_INVITE ) ) || !ActiveChat.SentFirstInvitationAfterLoading ) {
                    await SendInvitation( ActiveChat );
                }

                try {
                    ActiveChat.ChatComp?.OnSendMessage( message, customParams );
                } catch ( System.Exception e ) {
                }
            } catch ( System.Exception e ) { }
        }

        public void MessageReceivedFromRoom( ClientChatComponent sender, ChatMessage message, bool usernameChanged ) {
            ChatMessageReceived?.Invoke( sender, message, usernameChanged );
        }

        public bool HasNewPrivateMessages() {
            foreach ( var chat in PrivateChats ) {
                if ( chat.HasNewMessage ) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the existing chat when one already has the derived room name, so repeated calls
        /// for the same id yield the same object; returns null for an empty id.
        /// </summary>
        public PrivateChat AddPrivateChat( string fed_id, bool alert = false ) {
            string room_name = GetRoomName( fed_id );
            if ( string.IsNullOrEmpty( room_name ) ) {
                return null;
            }

            PrivateChat priv_chat = PrivateChats.Find( x => x.RoomName == room_name );
            if ( priv_chat == null ) {
                priv_chat = new PrivateChat {
                    RoomName = room_name,
                    FedId = fed_id
                };
                // Subscribing here lets the chat's own alerts surface through this component's
                // PrivateChatEvent; RemovePrivateChat undoes it.
                priv_chat.ChatEventAlert += ChatEventAlert;
                PrivateChats.Add( priv_chat );
            }

            return priv_chat;
        }

        public void ChatEventAlert( PrivateChat.ChatEvent chatEvent, string room_name ) {
            PrivateChatEvent?.Invoke( chatEvent, room_name );
        }

        private void StopListeningChat( GameChatComponent chat_comp ) {
            try {
                chat_comp.StopListeningTask();
            } catch ( System.Exception e ) {
            }
        }

        /// <summary>
        /// Stopping the listener and detaching the handler before removal returns the listener to
        /// the pool, since GetNextAvailableRoom treats a room as free once no remaining chat
        /// carries its name.
        /// </summary>
        public void RemovePrivateChat( string room_name, bool alert = false ) {
            if ( room_name == null ) {
                return;
            }

            try {
                // The active reference is cleared first so nothing keeps forwarding messages for a
                // chat that is about to leave the list.
                if ( ActiveChat != null && ActiveChat.RoomName == room_name ) {
                    ActiveChat.IsActiveChat = false;
                    ActiveChat = null;
                }

                PrivateChat priv_chat = PrivateChats.Find( x => x.RoomName == room_name );
                if ( priv_chat == null ) {
                    return;
                }

                if ( priv_chat.ChatComp != null ) {
                    priv_chat.ChatComp.StopListeningTask();
                    priv_chat.ChatComp.ChatMessageReceived -= priv_chat.PrivateChatMessageReceivedHandler;
                    priv_chat.ChatComp = null;
                }

                priv_chat.ChatMessages?.Clear();
                priv_chat.ChatEventAlert -= ChatEventAlert;
                priv_chat.ChatMessageReceived -= MessageReceivedFromRoom;

                PrivateChats.Remove( priv_chat );
            } catch ( System.Exception e ) {
            }
        }

        /// <summary>
        /// Returns null on the server, without a session, for an unknown room, or when no listener
        /// can be obtained; otherwise the chat becomes active and its message list is returned.
        /// </summary>
        public List<ChatMessage> ConnectToPrivateChat( string room_name ) {
            if ( World.IsServer() || Session == null ) {
                return null;
            }

            PrivateChat priv_chat = PrivateChats.Find( x => x.RoomName == room_name );
            if ( priv_chat == null ) {
                return null;
            }
            priv_chat.HasNewMessage = false;

            // An already active chat is returned as is, without rewiring handlers or restarting
            // its listener.
            if ( priv_chat.IsActiveChat ) {
                return priv_chat.ChatMessages;
            }

            priv_chat.ChatMessages?.Clear();

            try {
                // A listener still tuned to this room keeps its buffered messages, so they are
                // copied into the chat and counted as historical messages already loaded.
                priv_chat.ChatComp = FindOldChatComp( room_name );
                if ( priv_chat.ChatComp != null ) {

                    foreach ( ChatMessage msg in priv_chat.ChatComp.ChatRoom.ChatMessages.ToList() ) {
                        priv_chat.ChatMessages.Add( msg );
                    }
                    priv_chat.HistoricalMessagesLoaded = true;

                    priv_chat.ChatComp.ChatMessageReceived += priv_chat.PrivateChatMessageReceivedHandler;
                    priv_chat.ChatComp.StartListeningTask();
                    priv_chat.LastConnected = DateTime.UtcNow;
                } else {
                    priv_chat.HistoricalMessagesLoaded = false;
                    // A recycled or new listener is retargeted to this room and its buffer
                    // cleared, so history has to be loaded again.
                    priv_chat.ChatComp = GetNextAvailableRoom();
                    if ( priv_chat.ChatComp != null ) {
                        priv_chat.ChatComp.SetChatRoomInfo( room_name );
                        priv_chat.ChatComp?.ChatRoom?.ClearMessages();
                        priv_chat.ChatComp.ChatMessageReceived += priv_chat.PrivateChatMessageReceivedHandler;
                        priv_chat.ChatComp.StartListeningTask();
                        priv_chat.LastConnected = DateTime.UtcNow;
                    }
                }

                if ( priv_chat.ChatComp == null ) return null;

                // The previous active chat is unhooked from both its listener and the forwarding
                // handler, so only one chat ever feeds ChatMessageReceived.
                if ( ActiveChat != null ) {
                    ActiveChat.IsActiveChat = false;
                    ActiveChat.ChatMessageReceived -= MessageReceivedFromRoom;
                    if ( ActiveChat.ChatComp != null ) {
                        ActiveChat.ChatComp.ChatMessageReceived -= ActiveChat.PrivateChatMessageReceivedHandler;
                    }
                }

                ActiveChat = priv_chat;
                ActiveChat.ChatMessageReceived += MessageReceivedFromRoom;
                ActiveChat.IsActiveChat = true;
                ActiveChat.LastActivity = DateTime.UtcNow;
            } catch ( System.Exception e ) {
            }

            return priv_chat.ChatMessages;
        }

        /// <summary>
        /// Fetches the social and clan components asynchronously; GetNextAvailableRoom starts it
        /// without waiting, so they may still be null right after the pool is built.
        /// </summary>
        private async Task InitComponents() {
            if ( socialComponent == null )
                socialComponent = await World.Social.GetUserComponentAsync<GameSocialComponent>( World.CancellationToken );

            if ( clanComponent == null )
                clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>( World.CancellationToken );
        }

        /// <summary>
        /// Matches by the listener's current room name; returns null when no pooled listener is
        /// tuned to that room.
        /// </summary>
        private GameChatComponent FindOldChatComp( string room_name ) {
            foreach ( GameChatComponent chat_comp in ChatComponents ) {
                if ( chat_comp.ChatRoomName == room_name ) {
                    return chat_comp;
                }
            }
            return null;
        }

        private GameChatComponent GetNextAvailableRoom() {
            GameChatComponent next_room = null;
            try {
                // The pool is built only once, sized by
                // GameCrmComponent.PrivateChatMaxListeningRooms, with every listener starting on
                // an empty room name and sharing this component's session.
                if ( ChatComponents.Count == 0 ) {
                    MoreAsync.FireAndForgetTask( InitComponents() );

                    int maxrooms = GameCrmComponent.PrivateChatMaxListeningRooms( this );
                    for ( int i = 0; i < maxrooms; ++i ) {
                        GameChatComponent chatroom = GameObject.AddGameObject( null, "PrivateChatRoom" + i ).AddComponent<GameChatComponent>();
                        chatroom.SetChatRoomInfo( "" );
                        chatroom.Session = Session;
                        chatroom.IsBroadcastAllowed = true;
                        ChatComponents.Add( chatroom );
                    }
                }

                foreach ( GameChatComponent chat_room in ChatComponents ) {
                    // The first listener with no room, or whose room no longer belongs to a known
                    // chat, is handed out as it is.
                    if ( chat_room.ChatRoomName == "" || !PrivateChats.Exists( x => x.RoomName == chat_room.ChatRoomName ) ) {
                        return chat_room;
                    }
                }

                // With every listener taken, the chat that holds a listener and has the earliest
                // LastConnected gives it up; for chats connected at 10:00 and 10:05 the 10:00 one
                // loses its listener.
                PrivateChat oldest_chat = null;
                foreach ( PrivateChat chat in PrivateChats ) {
                    if ( chat.ChatComp != null ) {
                        if ( oldest_chat == null ) {
                            oldest_chat = chat;
                        } else if ( oldest_chat.LastConnected > chat.LastConnected ) {
                            oldest_chat = chat;
                        }
                    }
                }

                // The evicted chat loses its messages and its historical-loaded flag, so
                // reconnecting it later goes through the fresh-room path.
                if ( oldest_chat.ChatComp != null ) {
                    oldest_chat.ChatComp.ChatMessageReceived -= oldest_chat.PrivateChatMessageReceivedHandler;
                    next_room = oldest_chat.ChatComp;
                    oldest_chat.ChatMessages?.Clear();
                    oldest_chat.ChatComp = null;

                    next_room.StopListeningTask();
                    oldest_chat.HistoricalMessagesLoaded = false;
                    next_room.ChatRoom?.ClearMessages();
                }
            } catch ( System.Exception e ) {
            }
            return next_room;
        }

        /// <summary>
        /// Both players compute the same name: each id loses its "fed_id:" prefix and dashes and is
        /// cut to five characters, and the smaller part comes first. For parts "3f2a9" and "1b7c4"
        /// the result is "1b7c43f2a9" on either side; an id shorter than five characters after
        /// stripping makes Substring throw.
        /// </summary>
        private string GetRoomName( string fed_id ) {
            if ( string.IsNullOrEmpty( fed_id ) ) {
                return null;
            }
            string localData = FedId.ToString().Replace( "fed_id:", "" ).Replace( "-", "" ).Substring( 0, 5 );
            string otherPlayer = fed_id.Replace( "fed_id:", "" ).Replace( "-", "" ).Substring( 0, 5 );
            if ( string.Compare( localData, otherPlayer ) < 0 ) {
                return localData + otherPlayer;
            } else {
                return otherPlayer + localData;
            }
        }

        /// <summary>
        /// loadOnStart skips the friend or clan check for chats restored from a saved list. Without
        /// do_invite the chat is connected only when none is active yet, so an incoming chat does
        /// not take focus from the current one.
        /// </summary>
        public bool StartPrivateChat( string fed_id, bool do_invite = false, bool loadOnStart = false ) {
            if ( !IsFriendOrSameClanMember( fed_id ) && !loadOnStart ) {
                return false;
            }

            var priv_chat = AddPrivateChat( fed_id );
            if ( priv_chat == null ) {
                return false;
            }

            if ( do_invite ) {
                // When connecting fails, false is returned before any invitation is posted or
                // event raised.
                if ( ( ConnectToPrivateChat( priv_chat.RoomName ) != null ) == false ) {
                    return false;
                }

                MoreAsync.FireAndForgetTask( SendInvitation( priv_chat ) );
            } else if ( ActiveChat == null ) {
                ConnectToPrivateChat( priv_chat.RoomName );
            }

            ChatEventAlert( PrivateChat.ChatEvent.NewChat, priv_chat.RoomName );
            RefreshOnlineStatus();
            return true;
        }

        #endregion

        #region Server/Client
        /// <summary>
        /// Posts an in-game message to the peer carrying the invitation type and the local player's
        /// id; on success it records LastActivity and SentFirstInvitationAfterLoading, which
        /// SendMessage checks before each send.
        /// </summary>
        public async Task SendInvitation( PrivateChat priv_chat ) {
            try {
                if ( priv_chat != null ) {
                    if ( IsFriendOrSameClanMember( priv_chat.FedId ) ) {
                        var messaging = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>( FedId, World.CancellationToken );
                        if ( messaging != null ) {

                            var friendFedIdParam = FedId;
                            // The local id is sent as friend_fedid, so the peer can derive the
                            // same room name from it.
                            if ( string.IsNullOrEmpty( friendFedIdParam.ToString() ) ) {
                                return;
                            }

                            Dictionary<string, string> messageCustomParams = new Dictionary<string, string>() {
                            {"type", InboxMessage.MessageType.PrivateInvitationRequest.ToString()},
                            { "friend_fedid",friendFedIdParam.ToString()}
                    };

                            await messaging.GetTransport( MessagingTransportType.InGame )?.PostMessage(
                                priv_chat.FedId,
                                "",
                                true, // copy message to crm transport?
                                false, // do not store this msg in history; it can contain important infos and should never be reloaded
                                default( TimeSpan ),
                                null,
                                false,
                                false,
                                messageCustomParams,
                                World.CancellationToken );

                            priv_chat.LastActivity = DateTime.UtcNow;
                            priv_chat.SentFirstInvitationAfterLoading = true;
                        }
                    }
                }
            } catch( Exception e ) {

            }

        }

        /// <summary>
        /// A peer counts when the local social component lists them as a friend or the current clan
        /// contains them; an empty id is always rejected.
        /// </summary>
        private bool IsFriendOrSameClanMember( string fed_id ) {
            if ( string.IsNullOrEmpty( fed_id ) )
                return false;

            GameSocialComponent fedSocialComponent = World.Social.GetUserComponent<GameSocialComponent>( FedId );
            Clan clan = World.GetClanComponent().Clan;
            return ( fedSocialComponent != null && fedSocialComponent.IsFriend( fed_id ) )
                || ( clan != null && clan.IsInClan( fed_id ) );
        }

        [Remote( RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client )]
        public void PrivateChatInvitationReceived( CancellationToken ct, string fed_id ) {
            // When ShouldInvoke is true the call is forwarded to the other side and returns; the
            // block below runs on the side that receives it.
            var remoteCall = this.RemoteCall( true, "PrivateChatInvitationReceived" );
            if ( remoteCall.ShouldInvoke ) {
                remoteCall.Invoke( new object[] { ct, fed_id } );
                return;
            }
            {
                try {
                    // Once saved chats are loaded and the chat starts, the peer's chat is marked
                    // unlocked and added to the profile's saved list.
                    if ( savedChatsLoaded && StartPrivateChat( fed_id ) ) {
                        CheckChatUnlockedForFriendOrGuildmate( fed_id );
                        World.GetProfileComponent( Session.FedId ).UpdatePrivateChatsList( fed_id, true );
                    } else {
                        if ( CheckForPending || !savedChatsLoaded ) {
                            // Queued at most once per id, and only while pending invitations are
                            // still being collected or saved chats have not loaded.
                            PendingInviteIds.AddIf( !PendingInviteIds.Contains( fed_id ), fed_id );
                        }
                    }
                } catch ( Exception e ) { }
            }
        }

        /// <summary>
        /// Runs at most once, because CheckForPending is cleared at the end; the queue is emptied
        /// even when some starts fail.
        /// </summary>
        public void ProcessPendingChats( List<string> savedChatsList = null ) {
            if ( !CheckForPending )
                return;

            // Pending ids of saved chats are started with loadOnStart set to true, so the
            // membership check is skipped for them; queued invitations still take it.
            foreach ( string fedId in PendingInviteIds ) {
                StartPrivateChat( fedId, false, savedChatsList != null && savedChatsList.Contains( fedId ) );
            }
            PendingInviteIds.Clear();
            CheckForPending = false;
        }

        public bool InviteToPrivateChatTask( string fed_id ) {
            return StartPrivateChat( fed_id, true );
        }

        #endregion

        #region Public Exposed Functions
        /// <summary>
        /// Converts a player id to the shared room name and connects to that chat; returns null
        /// when no chat exists for it.
        /// </summary>
        public List<ChatMessage> SwitchToChatByID( string fed_id ) {
            return SwitchToChat( GetRoomName( fed_id ) );
        }

        public List<ChatMessage> SwitchToChat( string room_name ) {
            PrivateChat priv_chat = PrivateChats.Find( x => x.RoomName == room_name );
            if ( priv_chat == null ) {
                return null;
            }

            return ConnectToPrivateChat( priv_chat.RoomName );
        }

        public void StopPrivateChat( string fed_id ) {
            RemovePrivateChat( GetRoomName( fed_id ) );
        }

        public List<PrivateChat> GetPrivateChats() {
            return PrivateChats;
        }

        /// <summary>
        /// Chats whose peer is no longer a friend or clan member are removed through
        /// RemovePrivateChat, which also frees their listener, before the list is returned.
        /// </summary>
        private List<PrivateChat> GetValidPrivateChats() {
            foreach ( PrivateChat priv_chat in PrivateChats.ToList() ) {
                if ( !IsFriendOrSameClanMember( priv_chat.FedId ) ) {
                    RemovePrivateChat( priv_chat.RoomName );
                }
            }
            PrivateChats.RemoveAll( x => !IsFriendOrSameClanMember( x.FedId ) );

            return PrivateChats;
        }

        public PrivateChat GetActivePrivateChat() {
            return ActiveChat;
        }

        /// <summary>
        /// A change in availability raises AvailabilityChanged and skips the online update for that
        /// chat until the next call; otherwise online state comes from social data first and then
        /// from the clan roster.
        /// </summary>
        public void RefreshOnlineStatus() {
            foreach ( PrivateChat priv_chat in PrivateChats ) {
                if ( !IsFriendOrSameClanMember( priv_chat.FedId ) ) {
                    if ( priv_chat.IsAvailable ) {
                        priv_chat.IsAvailable = false;
                        PrivateChatEvent?.Invoke( PrivateChat.ChatEvent.AvailabilityChanged, priv_chat.RoomName );
                        continue;
                    }
                } else if ( !priv_chat.IsAvailable ) {
                    priv_chat.IsAvailable = true;
                    PrivateChatEvent?.Invoke( PrivateChat.ChatEvent.AvailabilityChanged, priv_chat.RoomName );
                    continue;
                }

                if ( socialComponent != null ) {
                    var socialObj = socialComponent.SocialData.Find( x => x.FedId == priv_chat.FedId );
                    if ( socialObj != null ) {
                        priv_chat.IsOnline = socialObj.IsOnline;
                        continue;
                    }
                }
                if ( clanComponent != null && clanComponent.Clan != null ) {
                    var clanMember = clanComponent.Clan.Members.Find( x => x.FedId == priv_chat.FedId );
                    if ( clanMember != null ) {
                        priv_chat.IsOnline = clanMember.Online;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the unlock flag on whichever social entry and clan member match the id; neither is
        /// touched when its component is not yet loaded.
        /// </summary>
        public void CheckChatUnlockedForFriendOrGuildmate( string fed_id ) {
            if ( socialComponent != null ) {
                var socialObj = socialComponent.SocialData.Find( x => x.FedId == fed_id );
                if ( socialObj != null && ( socialObj.isPrivateChatUnlocked != true ) ) {
                    socialObj.isPrivateChatUnlocked = true;
                }
            }
            if ( clanComponent != null && clanComponent.Clan != null ) {
                var clanMember = clanComponent.Clan.Members.Find( x => x.FedId == fed_id );
                if ( clanMember != null && ( clanMember.isChatUnlocked != true ) ) {
                    clanMember.isChatUnlocked = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Looks chats up by player id rather than room name; an unknown id counts as not loaded.
        /// </summary>
        public bool MessagesLoadedForChat( string fedID ) {
            PrivateChat item = PrivateChats.Find( x => x.FedId == fedID );
            return item != null && item.HistoricalMessagesLoaded == true;
        }

        public void SetHistoracalMessagesLoadedForChat( string fedId ) {
            PrivateChat item = PrivateChats.Find( x => x.FedId == fedId );
            if ( item != null ) {
                item.HistoricalMessagesLoaded = true;
            }
        }

        #region System Functions
        /// <summary>
        /// Invites only the first plain friend who has no chat yet, then returns, so each call
        /// opens at most one new chat.
        /// </summary>
        public void Debug_StartPChatWFriend() {
            GameSocialComponent socialComp = World.Social.GetUserComponent<GameSocialComponent>( FedId );
            if ( socialComp != null ) {
                List<SocialDataObject> friendsOnly = socialComp.SocialData.Where( x => x.Type == SocialConnectionType.Friend && x.Subtype == SocialConnectionSubtype.None ).ToList();
                if ( friendsOnly.Count > 0 ) {
                    foreach ( var item in friendsOnly ) {
                        string room_name = GetRoomName( item.FedId );
                        if ( !PrivateChats.Exists( x => x.RoomName == room_name ) ) {
                            InviteToPrivateChatTask( item.FedId );
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Also called from OnDestroy. It stops every pooled listener and blanks each chat's room
        /// name and listener, but leaves the chats in the list.
        /// </summary>
        public void Debug_ClearChats() {
            try {
                foreach ( GameChatComponent comp in ChatComponents ) {
                    StopListeningChat( comp );
                }

                foreach ( PrivateChat priv_chat in PrivateChats ) {
                    priv_chat.RoomName = "";
                    priv_chat.LastConnected = DateTime.MinValue;
                    priv_chat.ChatComp = null;
                }

                if ( ActiveChat != null ) {
                    ActiveChat.IsActiveChat = false;
                    ActiveChat = null;
                }
            } catch ( System.Exception e ) { }
        }

        public void Debug_NextChat() {
            // Cycles through chats in list order, wrapping at the end: with three chats and the
            // active one at index 2, (2 + 1) % 3 selects index 0.
            int index = ( this.PrivateChats.FindIndex( x => x.RoomName == ActiveChat.RoomName ) + 1 ) % this.PrivateChats.Count;
            this.SwitchToChat( this.PrivateChats[ index ].RoomName );
        }
        #endregion

        /// <summary>
        /// Saved ids are merged into the queue without duplicates, and passing the list lets
        /// ProcessPendingChats start them without the membership check.
        /// </summary>
        public void LoadSavedChats( List<string> savedChatsList ) {
            foreach ( var fedID in savedChatsList ) {
                if ( !PendingInviteIds.Exists( x => x == fedID ) ) {
                    PendingInviteIds.Add( fedID );
                }
            }
            ProcessPendingChats( savedChatsList );
        }

        #region Nested classes

        /// <summary>
        /// Reports per-player online flags in StatusList; starts as Failure until SubStatus is set.
        /// </summary>
        public class GetOnlineStatusResponse : UserInterfaceRequestResponse {
            public enum GetOnlineStatus {
                Success,
                Failure
            };

            public Dictionary<string, bool> StatusList = new Dictionary<string, bool>();

            public GetOnlineStatusResponse() {
                Status = RequestStatus.Failure;
            }

            private GetOnlineStatus subStatus = GetOnlineStatus.Failure;

            public GetOnlineStatus SubStatus {
                get { return subStatus; }
                set {
                    subStatus = value;
                    // Keeps the inherited Status in step with SubStatus, so callers reading either
                    // one see the same outcome.
                    Status = SubStatus == GetOnlineStatus.Success ? RequestStatus.Success : RequestStatus.Failure;
                }
            }
        }

        #endregion
    }
}
