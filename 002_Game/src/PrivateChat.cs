/*
 * Holds the state of one private chat room: its messages, activity and availability flags. It
 * relays incoming messages to listeners. PrivateChatMessageReceivedHandler stores every message,
 * but raises a NewMessages alert only for a live message from someone else while HasNewMessage is
 * still false.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class PrivateChat
    {
        /// <summary> Constants </summary>

        public static int WAIT_TIME_NEW_MESSAGE = 3;
        public static int WAIT_TIME_RESEND_INVITE = 2; /// In seconds. How long to wait before resend chat invite
        public string RoomName { get; set; } = "";
        public string FedId { get; set; } = "";
        public DateTime LastConnected { get; set; } = DateTime.MinValue;

        public List<ChatMessage> ChatMessages { get; set; } = new List<ChatMessage>();

        public bool HistoricalMessagesLoaded = false;

        public bool IsActiveChat { get; set; } = false;       /// Dynamic chat (flagged from the UICB)
        public bool HasNewMessage { get; set; } = false;      /// we received new messages from this chat. We resume the chat for X days

        public bool IsOnline { get; set; } = false;           /// State of chat. If the platform has to fetch new list of buddies, we would notify that they are not online by default
        public bool IsAvailable { get; set; } = true;

        public bool SentFirstInvitationAfterLoading { get; set; } = false;

        public GameChatComponent ChatComp { get; set; }
        /// <summary>
        /// Returns null when no chat component is attached.
        /// </summary>
        public ChatRoom ChatRoom() => ChatComp?.ChatRoom;

        public DateTime LastActivity = DateTime.MinValue;

        // Event handler for incoming chat messages

        public delegate void ChatEventHandler(ChatEvent chatEvent, string roomName);
        public event ChatEventHandler ChatEventAlert;

        public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);
        public event ChatMessageReceivedHandler ChatMessageReceived;

        public enum ChatEvent
        {
            NewChat,            /// A new chat is available to be displayed; update notification bubble count
            NewMessages,        /// We received new messages; update notification bubble count
            AvailabilityChanged,/// Either Back online, Not Available or Offline
            None
        }

        public void PrivateChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
        {
            // The sender is identified by the FedId custom property, with a default when it is
            // absent, and compared with the session's own FedId.
            string fedId = message.CustomProperties.Get("FedId", "");
            bool comingFromMe = (string)ChatComp.Session.FedId == fedId;

            // Stored before any check, so the user's own messages and historical messages are kept
            // too.
            ChatMessages.Add(message);

            /// This message did not come at once
            /// This message was received after user is logged in
            /// If we had already received messages we did not need to mark this as having new messages
            if (!HasNewMessage && !message.IsHistorical && !comingFromMe)
            {
                // Only the first unread live message from another user raises the alert and stamps
                // LastActivity in UTC. Later ones raise nothing until HasNewMessage is reset.
                HasNewMessage = true;
                this.LastActivity = System.DateTime.UtcNow;
                ChatEventAlert?.Invoke(ChatEvent.NewMessages, RoomName);
            }

            // Listeners receive every message, whatever the alert decision was.
            ChatMessageReceived?.Invoke(sender, message, usernameChanged);
        }
    }
}
