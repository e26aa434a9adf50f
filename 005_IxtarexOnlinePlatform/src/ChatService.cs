using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform.Api;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
using Channel = System.String;
using Room = System.String;
using Language = System.String;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// ChatService
    /// Handles the communication with the online services while abstracting most of the requests - see ChatApi.
    /// </summary>
    public class ChatService : Service
    {
        /// <summary>
        /// Subscribes to a channel.
        /// </summary>
        /// <param name="channel"> __required__ - Channel
        /// <param name="language"> __required__ - Channel Language
        /// <param name="reconnectKey"> On successful connection, if connected via UGC transport,
        /// a reconnect key is returned.  Use this key to recover a lost connection during that session.
        /// Once the session is destroyed this key will become void.
        /// <param name="ct">Cancel token.
        public async Task<ChatRoom> SubscribeToChannel(Channel channel,
            Language language,
            string reconnectKey = null,
            CancellationToken ct = default(CancellationToken))
        {
            // Stays null until the request succeeds, so a failed subscribe returns null to the
            // caller instead of throwing.
            ChatRoom room = null;
            using (var request = ChatApi.SubscribeToChannel(Session, channel, language, reconnectKey))
            {
                JsonResponse response;
                JObject chatRoomData;
                try
                {
                    // Any failure here, including cancellation through ct, is caught below and
                    // turned into a logged null result.
                    response = await Session.JsonRequest(request, ct);
                    chatRoomData = response.Token as JObject;
                }
                catch (Exception ex)
                {
                    // The reconnect key is written into the error log along with the channel and
                    // language.
                    Log.Error($"{nameof(ChatService)}.{nameof(SubscribeToChannel)}(room:{channel}, language:{language}, reconnectKey:{reconnectKey}", nameof(ChatService), null, ex);
                    return null;
                }

                // Runs only after a successful request; chatRoomData is null if the response token
                // is not a JSON object.
                room = new ChatRoom(Session, response.Date, chatRoomData, ChannelType.Channel, channel,
                    language);
            }
            return room;
        }

        /// <summary>
        /// Subscribes to a room.
        /// <param name="room"> __required__ - Room
        /// <param name="language"> __required__ - Room Language
        /// <param name="reconnectKey">  Reconnect key
        /// <param name="ct">Cancel token.
        public async Task<ChatRoom> SubscribeToRoom(string room, Language language, string reconnectKey = null,
            CancellationToken ct = default(CancellationToken))
        {
            // Same contract as SubscribeToChannel: null on any failure, a ChatRoom of type Room on
            // success.
            ChatRoom chatRoom = null;
            using (var request = ChatApi.SubscribeToRoom(Session, room, language, reconnectKey))
            {
                JsonResponse response;
                JObject chatRoomData;
                try
                {
                    // Cancellation through ct is caught by the handler below, so it reaches the
                    // caller as null rather than as an exception.
                    response = await Session.JsonRequest(request, ct);
                    chatRoomData = response.Token as JObject;
                }
                catch (Exception ex)
                {
                    Log.Error($"{nameof(ChatService)}.{nameof(SubscribeToRoom)}(room:{room}, language:{language}, reconnectKey:{reconnectKey}", nameof(ChatService), null, ex);
                    return null;
                }

                // The request is disposed only after the room has been built from the response.
                chatRoom = new ChatRoom(Session, response.Date, chatRoomData, ChannelType.Room, room,
                    language);
            }
            return chatRoom;
        }
    }
}
