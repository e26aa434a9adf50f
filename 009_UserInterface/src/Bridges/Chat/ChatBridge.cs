/*
 * Connects the chat user interface to the game's chat components, one per channel: global,
 * recruitment, guild, guildwar, private, co-op lobby, and co-op and MOBA looking-for-group.
 * AsyncLoadDependencies fetches these components and subscribes to their events, and Destroy
 * removes the same subscriptions. Each incoming ChatMessage is wrapped as a ChatMessageVO,
 * filtered by that channel's rule, appended to the channel's list and raised again through
 * ChatMessageReceived with a ChatTab. The Refresh methods rebuild the lists from each room's
 * stored messages, and list views read them through the indexed getters. Outgoing text gets a
 * bracketed ChatType tag and goes through the social manager, or through the private chat
 * component for private chats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Game;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.MOBA;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Chat
{
    /// <summary>
    /// Each channel has a component field, a room property that reads that component, a
    /// ChatMessageVO list and, for some channels, a ChatUserVO list. Views read the lists by index,
    /// so an index stays meaningful only until the next handler or Refresh call changes the list.
    /// </summary>
    public class ChatBridge : Bridge
    {
        /// <summary>
        /// Read only by GetActiveTab, which uses it to choose a tab when no lobby room exists.
        /// </summary>
        public ChatGameMode ChatGameMode { get; set; }
        /// <summary>
        /// Each component field stays null until AsyncLoadDependencies resolves it. The room
        /// properties and the social-manager Send methods accept a null component, but members that
        /// call PrivateChatComponent directly throw NullReferenceException while it is null.
        /// </summary>
        public GameGlobalChatComponent GlobalChatComponent;
        public GameRecruitmentChatComponent RecruitmentChatComponent;
        public GameClanChatComponent GuildChatComponent;
        public GameGuildwarChatComponent GuildwarChatComponent;
        public GameClientPrivateChatComponent PrivateChatComponent;
        public GameCoopChatComponent CoopChatComponent;
        public GameCoopLFGChatComponent CoopLFGChatComponent;
        public GameMobaLFGChatComponent MobaLFGChatComponent;

        public bool contactsLoaded;

        /// <summary>
        /// GuildUsers and LobbyUsers are filled by RefreshGuildChatUsers and RefreshLobbyChatUsers.
        /// The global and looking-for-group message refreshes clear GlobalChatUsers, CoopLFGUsers
        /// and MobaLFGUsers.
        /// </summary>
        public List<ChatUserVO> GlobalChatUsers = new List<ChatUserVO>();
        public List<ChatUserVO> GuildUsers = new List<ChatUserVO>();
        public List<ChatUserVO> LobbyUsers = new List<ChatUserVO>();
        public List<ChatUserVO> CoopLFGUsers = new List<ChatUserVO>();
        public List<ChatUserVO> MobaLFGUsers = new List<ChatUserVO>();

        /// <summary>
        /// Exposed to callers through the two read-only instance properties below.
        /// </summary>
        private const int MINIMIZED_NAME_CHAT_MAX_CHARS = 16;
        private const int MINIMIZED_MSG_CHAT_MAX_CHARS = 28;
        public int MinimizedMsgChatMaxChars { get { return MINIMIZED_MSG_CHAT_MAX_CHARS; } }
        public int MinimizedNameChatMaxChars { get { return MINIMIZED_NAME_CHAT_MAX_CHARS; } }


        /// <summary>
        /// Each room property returns null when its component is not loaded or has no room, and the
        /// Refresh methods return early on null. PrivateChatRoom reads the room of the private
        /// component's active chat, not a fixed room.
        /// </summary>
        public ChatRoom GlobalChatRoom { get { return GlobalChatComponent?.ChatRoom; } }
        public ChatRoom RecruitmentChatRoom { get { return RecruitmentChatComponent?.ChatRoom; } }
        public ChatRoom GuildChatRoom { get { return GuildChatComponent?.ChatRoom; } }
        public ChatRoom PrivateChatRoom { get { return PrivateChatComponent?.ActiveChat?.ChatRoom(); } }
        public ChatRoom GuildwarEventsRoom { get { return GuildwarChatComponent?.ChatRoom; } }
        public ChatRoom LobbyChatRoom { get { return CoopChatComponent?.ChatRoom; } }
        public ChatRoom CoopLFGChatRoom { get { return CoopLFGChatComponent?.ChatRoom; } }
        public ChatRoom MobaLFGChatRoom { get { return MobaLFGChatComponent?.ChatRoom; } }

        /// <summary>
        /// Forwards to PrivateChatComponent, so reading or writing it before AsyncLoadDependencies
        /// has set that component throws NullReferenceException.
        /// </summary>
        public bool savedChatsLoaded
        {
            get { return PrivateChatComponent.savedChatsLoaded; }
            set { PrivateChatComponent.savedChatsLoaded = value; }
        }

        /// <summary>
        /// Handlers append live messages to these lists and the Refresh methods rebuild them from
        /// room history. PrivateChatMessages is instead rebuilt by SwitchToChatByID and appended to
        /// by the private message handler.
        /// </summary>
        public List<ChatMessageVO> GlobalChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> RecruitmentChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> GuildChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> GuildwarEvents = new List<ChatMessageVO>();
        public List<ChatMessageVO> PrivateChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> LobbyChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> CoopLFGChatMessages = new List<ChatMessageVO>();
        public List<ChatMessageVO> MobaLFGChatMessages = new List<ChatMessageVO>();

        /// <summary>
        /// In ChatMessageHandler, the tab argument names the channel whose handler raised the
        /// message, so one subscriber can route messages from every channel.
        /// </summary>
        public delegate void ChatRoomHandler(ChatBridge sender, ChatRoom chatRoom, ChatOperationResult result);
        public delegate void ChatMessageHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab);
        public delegate void ChatWarningEventHandler(ChatBridge sender, string message);

        /// <summary>
        /// RoomJoined is raised again from the ChatRoomJoined event of every room component except
        /// the private one, with this bridge as sender.
        /// </summary>
        public event ChatRoomHandler RoomJoined;
        public event ChatMessageHandler ChatMessageReceived;
        public delegate void PriviteChatEventHandler(PrivateChat.ChatEvent chatEvent, string room_name, string fed_id);
        /// <summary>
        /// This is a public delegate field, not an event, so any holder can assign it outright,
        /// replacing other subscribers, or invoke it. OnPrivateChatEvent raises it and adds the
        /// chat's FedId.
        /// </summary>
        public PriviteChatEventHandler PrivateChatEventReceived;

        public ChatBridge(RootManager root) : base(root) { }

        /// <summary>
        /// Removes, for each component that is not null, every subscription AsyncLoadDependencies
        /// adds, then runs the base cleanup. The private component has no ChatRoomJoined or warning
        /// subscription, so only its message and chat-event handlers are removed. The component
        /// fields keep their values afterwards.
        /// </summary>
        public override void Destroy()
        {
            if (GlobalChatComponent != null)
            {
                GlobalChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                GlobalChatComponent.ChatMessageReceived -= GlobalChatMessageReceivedHandler;
            }

            if (RecruitmentChatComponent != null)
            {
                RecruitmentChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                RecruitmentChatComponent.ChatMessageReceived -= RecruitmentChatMessageReceivedHandler;
            }

            if (GuildChatComponent != null)
            {
                GuildChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                GuildChatComponent.ChatMessageReceived -= GuildChatMessageReceivedHandler;
                GuildChatComponent.ChatWarningReceived -= OnChatBridgeChatWarningReceived;
            }

            if (GuildwarChatComponent != null)
            {
                GuildwarChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                GuildwarChatComponent.ChatMessageReceived -= GuildwarChatMessageReceivedHandler;
                GuildwarChatComponent.ChatWarningReceived -= OnChatBridgeChatWarningReceived;
            }

            if (PrivateChatComponent != null)
            {
                PrivateChatComponent.ChatMessageReceived -= PrivateChatMessageReceivedHandler;
                PrivateChatComponent.PrivateChatEvent -= OnPrivateChatEvent;
            }

            if (CoopChatComponent != null)
            {
                CoopChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                CoopChatComponent.ChatMessageReceived -= CoopChatMessageReceivedHandler;
                CoopChatComponent.ChatWarningReceived -= OnChatBridgeChatWarningReceived;
            }

            if (CoopLFGChatComponent != null)
            {
                CoopLFGChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                CoopLFGChatComponent.ChatMessageReceived -= CoopLFGChatMessageReceivedHandler;
                CoopLFGChatComponent.ChatWarningReceived -= OnChatBridgeChatWarningReceived;
            }

            if (MobaLFGChatComponent != null)
            {
                MobaLFGChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                MobaLFGChatComponent.ChatMessageReceived -= MobaLFGChatMessageReceivedHandler;
                MobaLFGChatComponent.ChatWarningReceived -= OnChatBridgeChatWarningReceived;
            }
            base.Destroy();
        }

        /// <summary>
        /// Wires each channel in a fixed order. A component is fetched from the social manager only
        /// while its field is still null; cancellation is then checked, and handlers are attached
        /// only if the fetch returned a component. Cancellation stops the method before the next
        /// subscription, so earlier channels stay wired and later ones stay unset.
        /// </summary>
        public override async Task AsyncLoadDependencies(CancellationToken ct)
        {
            if (GlobalChatComponent == null)
            {
                GameGlobalChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameGlobalChatComponent>(ct);
                GlobalChatComponent = tmp;
            }

            // Checked after the await, so a cancellation that arrives during the fetch skips the
            // subscription below; the fetched component is still kept in the field.
            ct.ThrowIfCancellationRequested();

            if (GlobalChatComponent != null)
            {
                GlobalChatComponent.ChatRoomJoined += RoomJoinedHandler;
                GlobalChatComponent.ChatMessageReceived += GlobalChatMessageReceivedHandler;
            }

            if (RecruitmentChatComponent == null)
            {
                GameRecruitmentChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameRecruitmentChatComponent>(ct);
                RecruitmentChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            if (RecruitmentChatComponent != null)
            {
                RecruitmentChatComponent.ChatRoomJoined += RoomJoinedHandler;
                RecruitmentChatComponent.ChatMessageReceived += RecruitmentChatMessageReceivedHandler;
            }


            if (GuildChatComponent == null)
            {
                GameClanChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameClanChatComponent>(ct);
                GuildChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            // Only the guild, guildwar, co-op lobby and the two looking-for-group components get
            // the warning subscription; global and recruitment warnings are not shown.
            if (GuildChatComponent != null)
            {
                GuildChatComponent.ChatRoomJoined += RoomJoinedHandler;
                GuildChatComponent.ChatMessageReceived += GuildChatMessageReceivedHandler;
                GuildChatComponent.ChatWarningReceived += OnChatBridgeChatWarningReceived;
            }

            if (GuildwarChatComponent == null)
            {
                GameGuildwarChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameGuildwarChatComponent>(ct);
                GuildwarChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            if (GuildwarChatComponent != null)
            {
                GuildwarChatComponent.ChatRoomJoined += RoomJoinedHandler;
                GuildwarChatComponent.ChatMessageReceived += GuildwarChatMessageReceivedHandler;
                GuildwarChatComponent.ChatWarningReceived += OnChatBridgeChatWarningReceived;
            }

            // The private component comes synchronously from the world's global components and is
            // reassigned on every call, with no null check on the field first. It raises
            // PrivateChatEvent in place of ChatRoomJoined.
            PrivateChatComponent = Stage.World.GetGlobalComponent<GameClientPrivateChatComponent>();
            if (PrivateChatComponent != null)
            {
                PrivateChatComponent.ChatMessageReceived += PrivateChatMessageReceivedHandler;
                PrivateChatComponent.PrivateChatEvent += OnPrivateChatEvent;
            }

            if (CoopChatComponent == null)
            {
                GameCoopChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameCoopChatComponent>(ct);
                CoopChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            if (CoopChatComponent != null)
            {
                CoopChatComponent.ChatRoomJoined += RoomJoinedHandler;
                CoopChatComponent.ChatMessageReceived += CoopChatMessageReceivedHandler;
                CoopChatComponent.ChatWarningReceived += OnChatBridgeChatWarningReceived;
            }

            if (CoopLFGChatComponent == null)
            {
                GameCoopLFGChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameCoopLFGChatComponent>(ct);
                CoopLFGChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            if (CoopLFGChatComponent != null)
            {
                CoopLFGChatComponent.ChatRoomJoined += RoomJoinedHandler;
                CoopLFGChatComponent.ChatMessageReceived += CoopLFGChatMessageReceivedHandler;
                CoopLFGChatComponent.ChatWarningReceived += OnChatBridgeChatWarningReceived;
            }

            if (MobaLFGChatComponent == null)
            {
                GameMobaLFGChatComponent tmp = await Stage.World.Social.GetUserComponentAsync<GameMobaLFGChatComponent>(ct);
                MobaLFGChatComponent = tmp;
            }

            ct.ThrowIfCancellationRequested();

            if (MobaLFGChatComponent != null)
            {
                MobaLFGChatComponent.ChatRoomJoined += RoomJoinedHandler;
                MobaLFGChatComponent.ChatMessageReceived += MobaLFGChatMessageReceivedHandler;
                MobaLFGChatComponent.ChatWarningReceived += OnChatBridgeChatWarningReceived;
            }
        }

        /// <summary>
        /// Shows a warning text from a subscribed component in the GenericAlert control; if Root is
        /// null, the alert is skipped.
        /// </summary>
        private void OnChatBridgeChatWarningReceived(
            ClientChatComponent sender,
            string message)
        {
            Root?.GetControl<GenericAlert>().Alert(message);
        }

        /// <summary>
        /// Drops the component sender, so listeners receive the bridge and do not need to know
        /// which component joined.
        /// </summary>
        void RoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result)
        {
            RoomJoined?.Invoke(this, chatRoom, result);
        }

        /// <summary>
        /// The recruitment, global, guild and private handlers share one rule: wrap the message,
        /// drop Enter and Leave, append to the channel list, then raise ChatMessageReceived. The
        /// usernameChanged flag is not used.
        /// </summary>
        void RecruitmentChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            // SendHello and SendBye send text tagged with these two types. Messages of either type
            // are neither cached nor raised.
            if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
            {
                RecruitmentChatMessages.Add(item);
                ChatMessageReceived?.Invoke(this, item, ChatTab.Recruitment);
            }
        }

        void GlobalChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
            {
                GlobalChatMessages.Add(item);
                ChatMessageReceived?.Invoke(this, item, ChatTab.General);
            }
        }

        void GuildChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
            {
                GuildChatMessages.Add(item);
                ChatMessageReceived?.Invoke(this, item, ChatTab.Guild);
            }
        }

        /// <summary>
        /// Only Guildwar and GuildwarAvatar messages pass the outer check. Any other ChatType is
        /// neither cached nor raised on the Guildwar tab.
        /// </summary>
        void GuildwarChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO chatMessage = new ChatMessageVO(message, Root);
            if (chatMessage.ChatType == ChatType.Guildwar || chatMessage.ChatType == ChatType.GuildwarAvatar)
            {
               if (chatMessage.ChatType != ChatType.Silent)
                {
                   GuildwarEvents.Add(chatMessage);
                }
               ChatMessageReceived?.Invoke(this, chatMessage, ChatTab.Guildwar);
            }
        }

        /// <summary>
        /// Unread state is tracked by the private component, not by PrivateChatMessages.
        /// </summary>
        public bool HasNewPrivateMessages()
        {
            return PrivateChatComponent.HasNewPrivateMessages();
        }

        /// <summary>
        /// Does not check which private chat the message belongs to; it appends to the single
        /// PrivateChatMessages list with the Private tab.
        /// </summary>
        void PrivateChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
            {
                PrivateChatMessages.Add(item);
                ChatMessageReceived?.Invoke(this, item, ChatTab.Private);
            }
        }

        /// <summary>
        /// Adapts the component's two-argument event to the three-argument public delegate by
        /// finding the private chat whose RoomName matches. fedId is null when the component, its
        /// chat list or a matching chat is missing, and the delegate is still invoked in that case.
        /// </summary>
        void OnPrivateChatEvent(PrivateChat.ChatEvent chatEvent, string roomName)
        {
            string fedId = PrivateChatComponent?.GetPrivateChats()?.Find(x => x.RoomName == roomName)?.FedId;
            PrivateChatEventReceived?.Invoke(chatEvent, roomName, fedId);
        }

        /// <summary>
        /// The rule depends on lobby type. Outside a MOBA lobby, a message is kept only if its
        /// sender's FedId is in PlayersUserTeam; for example, with team FedIds A and B, a message
        /// from C is dropped. In a MOBA lobby every message is kept. Enter and Leave are not
        /// filtered here, while RefreshLobbyChatMessages filters them.
        /// </summary>
        void CoopChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO chatMessage = new ChatMessageVO(message, Root);

            var multiplayerBridge = Root.GetBridge<MultiplayerBridge>();

            if (multiplayerBridge.GameClientComponent.CurrentLobbyType != LobbyType.Moba)
            {
                if (multiplayerBridge.PlayersUserTeam.Select(x => x.FedId).Contains(chatMessage.SenderFedId))
                {
                    LobbyChatMessages.Add(chatMessage);
                    ChatMessageReceived?.Invoke(this, chatMessage, ChatTab.GameRoom);
                }
            }
            else
            {
                LobbyChatMessages.Add(chatMessage);
                ChatMessageReceived?.Invoke(this, chatMessage, ChatTab.GameRoom);
            }
        }

        /// <summary>
        /// The looking-for-group handlers keep every message, presence types included, which
        /// matches their Refresh methods: those also apply no ChatType filter.
        /// </summary>
        void CoopLFGChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            CoopLFGChatMessages.Add(item);
            ChatMessageReceived?.Invoke(this, item, ChatTab.CoopLFG);
        }

        void MobaLFGChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            ChatMessageVO item = new ChatMessageVO(message, Root);

            MobaLFGChatMessages.Add(item);
            ChatMessageReceived?.Invoke(this, item, ChatTab.MobaLFG);
        }

        /// <summary>
        /// Chooses by precedence. An open lobby room wins over ChatGameMode, then the Coop, MOBA,
        /// Guild and Guildwar modes are checked in turn, and any other mode falls back to the tab
        /// stored under the local history key. For example, with a lobby room present and
        /// ChatGameMode Guild, the result is GameRoom, not Guild.
        /// </summary>
        public ChatTab GetActiveTab()
        {
            if (LobbyChatRoom != null)
            {
                return ChatTab.GameRoom;
            }
            if (ChatGameMode == ChatGameMode.Coop)
            {
                return ChatTab.CoopLFG;
            }
            if (ChatGameMode == ChatGameMode.MOBA)
            {
                return ChatTab.MobaLFG;
            }
            if (ChatGameMode == ChatGameMode.Guild)
            {
                return ChatTab.Guild;
            }
            if (ChatGameMode == ChatGameMode.Guildwar)
            {
                return ChatTab.Guildwar;
            }
            
            return LocalStorageManager.GetData<ChatTab>("HISTORY.LATEST_CHAT_TAB");
        }

        /// <summary>
        /// Rebuilds every cached channel list and the guild and lobby user lists from current
        /// state. Private messages are not rebuilt here, because SwitchToChatByID owns that list.
        /// Each step clears its list first, so a repeated call gives the same contents and adds no
        /// duplicates.
        /// </summary>
        public void RefreshChatMessages()
        {
            RefreshGlobalChatMessages();
            RefreshRecruitmentChatMessages();
            RefreshGuildChatMessages();
            RefreshGuildwarEvents();
            RefreshLobbyChatMessages();
            RefreshCoopLFGChatMessages();
            RefreshMobaLFGChatMessages();
            RefreshGuildChatUsers();
            RefreshLobbyChatUsers();
        }

        /// <summary>
        /// Lists only members for whom IsSocialPlayerOnline is true, each tagged with the clan
        /// alias. The list stays empty when the clan manager, the clan component, clan membership
        /// or the member list is missing.
        /// </summary>
        public void RefreshGuildChatUsers()
        {
            // Cleared before the checks, so an early return leaves no members from an earlier
            // clan.
            GuildUsers.Clear();

            var clanComponent = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            if (clanComponent == null || !clanComponent.HasClan || clanComponent.Clan.Members == null)
            {
                return;
            }

            var guildMembers = clanComponent.Clan.Members.Where(x => x.IsSocialPlayerOnline());

            ChatUserVO chatUserVO = null;
            foreach (ClanMember clanMember in guildMembers)
            {
                chatUserVO = new ChatUserVO(clanMember);
                chatUserVO.GuildAlias = clanComponent.Clan.GetClanAlias();
                GuildUsers.Add(chatUserVO);
            }
        }

        /// <summary>
        /// Builds lobby users from the player's team without bots. In a MOBA lobby that has
        /// opponents, and while no MobaChampionSelection menu is on the stack, non-bot opponents
        /// are appended. For example, a team of three humans and two bots against four humans and
        /// one bot gives seven users outside champion selection and three during it.
        /// </summary>
        public void RefreshLobbyChatUsers()
        {
            LobbyUsers.Clear();

            var multiplayerBridge = Root.GetBridge<MultiplayerBridge>();

            // A null PlayersUserTeam leaves this list null. That fails the merge condition (the &&
            // stops before GameClientComponent is read) and the Count test, so LobbyUsers ends
            // empty.
            List<PlayerVO> playersUserTeamWithoutBots = multiplayerBridge.PlayersUserTeam?.Where(x => !x.IsBot).ToList();

            if (playersUserTeamWithoutBots != null
                && multiplayerBridge.GameClientComponent.CurrentLobbyType == LobbyType.Moba
                && multiplayerBridge.PlayersOpponent != null
                && Root.MenuStack.GetMenuByType<MobaChampionSelection>() == null)
            {
                List<PlayerVO> playersOpponentWithoutBots = multiplayerBridge.PlayersOpponent.Where(x => !x.IsBot).ToList();

                playersUserTeamWithoutBots = playersUserTeamWithoutBots.Concat(playersOpponentWithoutBots).ToList();
            }

            if (playersUserTeamWithoutBots?.Count > 0)
            {
                foreach (PlayerVO player in playersUserTeamWithoutBots)
                {
                    LobbyUsers.Add(new ChatUserVO(player));
                }
            }
        }

        /// <summary>
        /// The message refreshes share a pattern: clear the list, return if the room is absent,
        /// then wrap each stored message in order and apply that channel's filter.
        /// </summary>
        void RefreshGlobalChatMessages()
        {
            GlobalChatMessages.Clear();
            GlobalChatUsers.Clear();

            if (GlobalChatRoom == null)
                return;

            ChatMessageVO item;

            foreach (ChatMessage message in GlobalChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
                {
                    GlobalChatMessages.Add(item);
                }
            }
        }

        void RefreshRecruitmentChatMessages()
        {
            RecruitmentChatMessages.Clear();

            if (RecruitmentChatRoom == null)
                return;

            ChatMessageVO item;

            foreach (ChatMessage message in RecruitmentChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
                {
                    RecruitmentChatMessages.Add(item);
                }
            }
        }

        /// <summary>
        /// Uses the same two-type filter as the live guildwar handler, so history and live events
        /// agree.
        /// </summary>
        void RefreshGuildwarEvents()
        {
            GuildwarEvents.Clear();

            if (GuildwarEventsRoom == null)
                return;

            foreach (ChatMessage message in GuildwarEventsRoom.ChatMessages)
            {
                ChatMessageVO item = new ChatMessageVO(message, Root);

                if (item.ChatType == ChatType.Guildwar || item.ChatType == ChatType.GuildwarAvatar)
                {
                    GuildwarEvents.Add(item);
                }
            }
        }

        void RefreshGuildChatMessages()
        {
            GuildChatMessages.Clear();

            if (GuildChatRoom == null)
                return;

            ChatMessageVO item;

            foreach (ChatMessage message in GuildChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
                {
                    GuildChatMessages.Add(item);
                }
            }
        }

        /// <summary>
        /// Applies the lobby-type rule of CoopChatMessageReceivedHandler after the Enter/Leave
        /// filter. The multiplayer bridge is fetched inside the loop for each message that passes
        /// the presence filter.
        /// </summary>
        void RefreshLobbyChatMessages()
        {
            LobbyChatMessages.Clear();

            if (LobbyChatRoom == null)
                return;

            ChatMessageVO item;
            foreach (ChatMessage message in LobbyChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
                {
                    MultiplayerBridge bridge = Root.GetBridge<MultiplayerBridge>();

                    if (bridge.GameClientComponent.CurrentLobbyType != LobbyType.Moba)
                    {
                        if (bridge.PlayersUserTeam.Select(x => x.FedId).Contains(item.SenderFedId))
                        {
                            LobbyChatMessages.Add(item);
                        }
                    }
                    else
                    {
                        LobbyChatMessages.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Also clears CoopLFGUsers. No ChatType filter applies, so presence messages are kept.
        /// </summary>
        void RefreshCoopLFGChatMessages()
        {
            CoopLFGChatMessages.Clear();
            CoopLFGUsers.Clear();

            if (CoopLFGChatRoom == null)
                return;

            ChatMessageVO item;

            foreach (ChatMessage message in CoopLFGChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                CoopLFGChatMessages.Add(item);
            }
        }

        void RefreshMobaLFGChatMessages()
        {
            MobaLFGChatMessages.Clear();
            MobaLFGUsers.Clear();

            if (MobaLFGChatRoom == null)
                return;

            ChatMessageVO item;

            foreach (ChatMessage message in MobaLFGChatRoom.ChatMessages)
            {
                item = new ChatMessageVO(message, Root);
                MobaLFGChatMessages.Add(item);
            }
        }

        /// <summary>
        /// Count sources for list views. Each returns the current size of a cached list, which can
        /// change between calls when a handler or Refresh runs.
        /// </summary>
        public int GetGlobalChatItemCount()
        {
            return GlobalChatMessages.Count();
        }

        public int GetRecruitmentChatItemCount()
        {
            return RecruitmentChatMessages.Count();
        }

        public int GetGuildChatItemCount()
        {
            return GuildChatMessages.Count();
        }

        public int GetGuildwarChatItemCount()
        {
            return GuildwarEvents.Count();
        }

        public int GetPrivateChatItemCount()
        {
            return PrivateChatMessages.Count();
        }

        public int GetLobbyChatItemCount()
        {
            return LobbyChatMessages.Count();
        }

        public int GetCoopLFGChatItemCount()
        {
            return CoopLFGChatMessages.Count();
        }

        public int GetMobaLFGChatItemCount()
        {
            return MobaLFGChatMessages.Count();
        }

        /// <summary>
        /// Returns null when index is at or past the end, so a view that read a count before a
        /// Refresh shrank the list gets null instead of an exception. With 5 messages, index 4
        /// returns the last one and index 5 returns null.
        /// </summary>
        public ChatMessageVO GetGlobalChatItem(int index)
        {
            if (GlobalChatMessages.Count <= index)
                return null;

            return GlobalChatMessages[index];
        }

        public ChatMessageVO GetRecruitmentChatItem(int index)
        {
            if (RecruitmentChatMessages.Count <= index)
                return null;

            return RecruitmentChatMessages[index];
        }

        public ChatMessageVO GetGuildChatItem(int index)
        {
            if (GuildChatMessages.Count <= index)
                return null;

            return GuildChatMessages[index];
        }

        public ChatMessageVO GetGuildwarChatItem(int index)
        {
            if (GuildwarEvents.Count <= index)
                return null;

            return GuildwarEvents[index];
        }

        public ChatMessageVO GetPrivateChatItem(int index)
        {
            if (PrivateChatMessages.Count <= index)
                return null;

            return PrivateChatMessages[index];
        }

        public ChatMessageVO GetLobbyChatItem(int index)
        {
            if (LobbyChatMessages.Count <= index)
                return null;

            return LobbyChatMessages[index];
        }

        public ChatMessageVO GetCoopLFGChatItem(int index)
        {
            if (CoopLFGChatMessages.Count <= index)
                return null;

            return CoopLFGChatMessages[index];
        }

        public ChatMessageVO GetMobaLFGChatItem(int index)
        {
            if (MobaLFGChatMessages.Count <= index)
                return null;

            return MobaLFGChatMessages[index];
        }

        /// <summary>
        /// Sends the text with the bracketed ChatType name in front, so "hi" goes out as
        /// "[RegularChat]hi", with a new empty CustomProperties. The explicit cast throws if Social
        /// is another type; a null Social casts to null and the send is skipped.
        /// </summary>
        public void SendMessageToGlobalChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;

            transaction?.SendMessage<GameGlobalChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        /// <summary>
        /// Same tagging and null handling as the global send, aimed at the recruitment component.
        /// </summary>
        public void SendMessageToRecruitmentChat(string message)
        {
            CustomProperties properties = new CustomProperties();

           var transaction = (GameSocialManager)Stage.World.Social;
           transaction?.SendMessage<GameRecruitmentChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        /// <summary>
        /// Private messages go through the component's own asynchronous SendMessage, started
        /// without awaiting, so this method returns before the send finishes. Nothing is sent while
        /// the component is null.
        /// </summary>
        public void SendMessageToPrivateChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            if (PrivateChatComponent != null)
            {
                Ixtarex.Util.MoreAsync.FireAndForgetTask(PrivateChatComponent.SendMessage($"[{ChatType.RegularChat.ToString()}]{message}", properties));
            }
        }

        /// <summary>
        /// Guild, guildwar, lobby and both looking-for-group sends below differ only in the
        /// component type argument.
        /// </summary>
        public void SendMessageToGuildChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;

            transaction?.SendMessage<GameClanChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        public void SendMessageToGuildwarChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameGuildwarChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        public void SendMessageToLobby(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameCoopChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        public void SendMessageToCoopLFGChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameCoopLFGChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        public void SendMessageToMobaLFGChat(string message)
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameMobaLFGChatComponent>($"[{ChatType.RegularChat.ToString()}]{message}", properties);
        }

        /// <summary>
        /// Sends the bare "[Enter]" text to global and guild chat; SendBye does the same with
        /// Leave. The global and guild handlers drop those types, so the notices never enter the
        /// cached lists.
        /// </summary>
        public void SendHello()
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameGlobalChatComponent>($"[{ChatType.Enter.ToString()}]", properties);
            transaction?.SendMessage<GameClanChatComponent>($"[{ChatType.Enter.ToString()}]", properties);
        }

        public void SendBye()
        {
            CustomProperties properties = new CustomProperties();

            var transaction = (GameSocialManager)Stage.World.Social;
            transaction?.SendMessage<GameGlobalChatComponent>($"[{ChatType.Leave.ToString()}]", properties);
            transaction?.SendMessage<GameClanChatComponent>($"[{ChatType.Leave.ToString()}]", properties);
        }

        /// <summary>
        /// Out-of-range indexes yield a new empty ChatUserVO instead of null, so callers can bind
        /// the result without a null check.
        /// </summary>
        public ChatUserVO GetGlobalChatUser(int index)
        {
            if (GlobalChatUsers.Count <= index)
                return new ChatUserVO();

            return GlobalChatUsers[index];
        }

        public ChatUserVO GetGuildChatUser(int index)
        {
            if (GuildUsers.Count <= index)
                return new ChatUserVO();

            return GuildUsers[index];
        }

        public ChatUserVO GetLobbyChatUser(int index)
        {
            if (LobbyUsers.Count <= index)
                return new ChatUserVO();

            return LobbyUsers[index];
        }

        public ChatUserVO GetCoopLFGChatUser(int index)
        {
            if (CoopLFGUsers.Count <= index)
                return new ChatUserVO();

            return CoopLFGUsers[index];
        }

        public ChatUserVO GetMobaLFGChatUser(int index)
        {
            if (MobaLFGUsers.Count <= index)
                return new ChatUserVO();

            return MobaLFGUsers[index];
        }

        /// <summary>
        /// Resolves the user behind the private chat at index and passes it to callback. It tries
        /// three sources in order and stops at the first hit: a clan member tagged with the clan
        /// alias, then a friend from SocialBridge, then a profile request whose response reaches
        /// callback later. index must be within the private chat list, whose indexer throws
        /// otherwise; a null entry means callback is never called.
        /// </summary>
        public void GetPrivateChannelRequest(int index, System.Action<ChatUserVO> callback)
        {
            ChatUserVO ret = null;

            var priv = PrivateChatComponent.GetPrivateChats()[index];

            if (priv != null)
            {
                var clanComponent = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                if (clanComponent != null)
                {
                    // Clan lookup needs both the clan and its member list; otherwise the friend
                    // source is tried next.
                    if (clanComponent.Clan != null && clanComponent.Clan.Members != null)
                    {
                        var clanMemeber = clanComponent.Clan?.Members.Find(x => x.FedId == priv.FedId);

                        if (clanMemeber != null)
                        {
                            ret = new ChatUserVO(clanMemeber);
                            ret.GuildAlias = clanComponent.Clan.GetClanAlias();
                            callback(ret);
                        }
                    }
                }

                if (ret == null)
                {
                    // The result is cast with as, so a result that is not a FriendVO becomes null.
                    // A friend counts as found only when its FedID is not null.
                    var item = Root.GetBridge<SocialBridge>().GetItem((int)SocialCategory.Friend, priv.FedId) as FriendVO;
                    if (item.FedID != null)
                    {
                        ret = new ChatUserVO(item);
                        callback(ret);
                    }
                }

                if (ret == null)
                {
                    // The callback passed to GetPlayerProfileRequest builds the user from the
                    // matcher profile response, so callback runs whenever that response arrives.
                    System.Action<Game.MatcherComponent.MatcherPlayerProfileItem> actionCB = response =>
                    {
                        ret = new ChatUserVO(response);
                        callback(ret);
                    };

                    Root.GetBridge<PlayerProfileBridge>().GetPlayerProfileRequest(priv.FedId, actionCB);
                }
            }
        }

        /// <summary>
        /// Synchronous counterpart of GetPrivateChannelRequest. It uses the same order of clan
        /// member, then friend, then profile, but returns the user instead of calling back.
        /// </summary>
        public ChatUserVO GetPrivateChannel(int index)
        {
            ChatUserVO ret = null;

            var priv = PrivateChatComponent.GetPrivateChats()[index];

            if (priv != null)
            {
                var clanComponent = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                if (clanComponent != null)
                {
                    if (clanComponent.Clan != null && clanComponent.Clan.Members != null)
                    {
                        var clanMemeber = clanComponent.Clan?.Members.Find(x => x.FedId == priv.FedId);

                        if (clanMemeber != null)
                        {
                            ret = new ChatUserVO(clanMemeber);
                            ret.GuildAlias = clanComponent.Clan.GetClanAlias();
                        }
                    }
                }

                if (ret == null)
                {
                    var item = Root.GetBridge<SocialBridge>().GetItem((int)SocialCategory.Friend, priv.FedId) as FriendVO;
                    if (item.FedID != null)
                    {
                        ret = new ChatUserVO(item);
                    }
                }

                // playerProfile is read right after the request call. The profile source therefore
                // counts only if actionCB has run by the time GetPlayerProfileRequest returns;
                // otherwise ret stays null.
                if (ret == null)
                {
                    ChatUserVO playerProfile = null;

                    System.Action<Game.MatcherComponent.MatcherPlayerProfileItem> actionCB = response =>
                    {
                        playerProfile = new ChatUserVO(response);
                    };

                    Root.GetBridge<PlayerProfileBridge>().GetPlayerProfileRequest(priv.FedId, actionCB);
                    ret = playerProfile != null ? playerProfile : null;
                }
            }

            // Callers always get a ChatUserVO, which is empty when no source matched or the chat
            // entry was null.
            if (ret != null)
                return ret;

            return new ChatUserVO();
        }

        /// <summary>
        /// Records the FedId in the profile's private chat list before asking the component to open
        /// the chat. StopPrivateChat reverses both steps in the same order.
        /// </summary>
        public void InviteToPrivateChat(string fedID)
        {
            Profile.UpdatePrivateChatsList(fedID, true);

            PrivateChatComponent.InviteToPrivateChatTask(fedID);
        }

       /// <summary>
       /// Makes the chat with fedID the displayed one. PrivateChatMessages is cleared first and
       /// then refilled, in order, from the messages the component returns, without Enter and
       /// Leave. A null result leaves the list empty.
       /// </summary>
       public void SwitchToChatByID(string fedID)
        {
            PrivateChatMessages.Clear();

            var messages = PrivateChatComponent.SwitchToChatByID(fedID);
            if (messages != null)
            {
                ChatMessageVO item;
                foreach (ChatMessage message in messages)
                {
                    item = new ChatMessageVO(message, Root);
                    if (item.ChatType != ChatType.Enter && item.ChatType != ChatType.Leave)
                    {
                        PrivateChatMessages.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when no private chat is marked active, as List.FindIndex does when nothing
        /// matches.
        /// </summary>
        public int GetActivePrivateChatIndex()
        {
            return
                PrivateChatComponent.GetPrivateChats().FindIndex(x => x.IsActiveChat);

        }

        public void StopPrivateChat(string fedID)
        {
            Profile.UpdatePrivateChatsList(fedID, false);

            PrivateChatComponent.StopPrivateChat(fedID);
        }

        /// <summary>
        /// The bridge only forwards pending private chat handling; the component keeps that queue.
        /// </summary>
        public void ProcessPendingPrivateChatMessages()
        {
            PrivateChatComponent.ProcessPendingChats();
        }

        /// <summary>
        /// Hands the profile's saved chat list to the component. savedChatsLoaded above reads the
        /// component's flag for the result.
        /// </summary>
        public void LoadSavedChats()
        {
            PrivateChatComponent.LoadSavedChats(Profile.SavedChatSection.SavedChatsList);
        }

        /// <summary>
        /// Reaches SocialBridge through RootManager.RootInstance, not this bridge's Root, and
        /// passes callback on to RefreshFriends.
        /// </summary>
        void RefreshFriendsContacts(System.Action<Game.UserInterfaceRequestResponse> callback)
        {
            var bridge = RootManager.RootInstance.GetBridge<SocialBridge>();
            bridge.RefreshFriends(callback);
        }

        /// <summary>
        /// Resolves the local player's clan component by the profile FedId and passes callback on
        /// to UpdateClanMembersInfo.
        /// </summary>
        void RefreshGuildContacts( System.Action callback)
        {
            var clanItem = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            clanItem.UpdateClanMembersInfo(callback);
        }

        /// <summary>
        /// Both historical-message members are keyed by FedId and only forward to the private
        /// component, which owns the per-chat loaded flag.
        /// </summary>
        public void SetHistoracalMessagesLoadedForChat(string fedId)
        {
            PrivateChatComponent.SetHistoracalMessagesLoadedForChat(fedId);
        }

        public bool GetHistoricalMessagesLoadedForChat(string fedID)
        {
            return PrivateChatComponent.MessagesLoadedForChat(fedID);
        }
    }
}
