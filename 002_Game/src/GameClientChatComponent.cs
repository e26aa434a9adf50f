/*
 * Game-side chat component that adds three things to the base chat component: a start that runs
 * once per activation, a display-name lookup for chat sessions, and room and channel subscriptions
 * made through the player's profile. The started flag ties the lifecycle methods together. OnStart
 * runs the base start only while the flag is false, and only OnDeactivate stops the base and
 * clears the flag. The lookup and subscription methods swallow their exceptions, so failures come
 * back as null results or a Guest name rather than as exceptions.
 */
using System;
using Ixtarex.Engine;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class GameClientChatComponent : ClientChatComponent
    {
        /// <summary>
        /// Signature for ChatWarningReceived handlers: the sending component and the warning text.
        /// </summary>
        public delegate void ChatWarningHandler(ClientChatComponent sender, String message);
        /// <summary>
        /// Repeated calls while started are ignored, so the base start runs once until OnDeactivate
        /// clears the flag.
        /// </summary>
        public override void OnStart()
        {
            if (!started)
            {
                base.OnStart();
                started = true;
            }
        }

        /// <summary>
        /// Left empty so a stop request does not stop the base; the base stop runs only from
        /// OnDeactivate.
        /// </summary>
        public override void OnStop()
        {
        }

        /// <summary>
        /// Stops the base before deactivating it, and clears started so the next OnStart runs the
        /// base start again.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnStop();
            started = false;
            base.OnDeactivate();
        }

        /// <summary>
        /// Raises ChatWarningReceived with this component as sender; with no subscribers the
        /// warning is dropped.
        /// </summary>
        public void SendWarning(string message)
        {
            if (ChatWarningReceived != null)
            {
                ChatWarningReceived(this, message);
            }
        }
		/// <summary>
		/// Prefers the player's own name when the session's FedId matches this component's.
		/// Otherwise, or when that name is null or its lookup throws, it asks the social profile
		/// component. Only an exception in that second lookup, cancellation included, produces the
		/// Guest name. A missing social component leaves the earlier result, which can be null.
		/// </summary>
		protected async override Task<SocialProfile> GetSocialProfile(CancellationToken ct, Session session)
        {

            SocialProfile socialProfile = null;
            if (session.FedId == FedId)
            {
                try
                {
                    // Any exception here, including cancellation, is swallowed, so control falls
                    // through to the social lookup.
                    var playerProfileComponent = await World.Profile?.GetUserComponentAsync<PlayerProfileComponent>(session.FedId, ct);
                    ct.ThrowIfCancellationRequested();
                    if (playerProfileComponent != null)
                    {
                        socialProfile = new SocialProfile()
                        {
                            Name = playerProfileComponent.PlayerName
                        };
                    }
                    else
                        socialProfile = null;
                }
                catch (Exception e)
                {
                }
            }

            if (socialProfile?.Name != null)
                return socialProfile;

            try
            {
                var socialComponent = await World.Social.GetUserComponentAsync<SocialProfileComponent>(ct);
                ct.ThrowIfCancellationRequested();
                if (socialComponent != null)
                {
                    socialProfile = await socialComponent.GetSocialProfile(ct, true);
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (Exception e)
            {
                if (socialProfile?.Name == null)
                    socialProfile = new SocialProfile()
                    {
                        Name = "Guest"
                    };
            }

            return socialProfile;
		}
		/// <summary>
		/// Subscribes through the player's profile and attaches the session to the returned room.
		/// It returns null when no profile is found or the subscription throws, because all
		/// exceptions are caught.
		/// </summary>
		protected async override Task<ChatRoom> SubscribeToRoom(Session session, string chatRoomName, string roomLanguage, string reconnectKey, CancellationToken ct)
        {
            ChatRoom room = null;

            try
            {
                var playerProfile = await PlayerProfileSceneExtension.GetAsyncProfile(World, ct);
                ct.ThrowIfCancellationRequested();
                if (playerProfile != null)
                    room = await playerProfile.SubscribeToChatRoom(ct, chatRoomName, roomLanguage, reconnectKey);
                else
                    room = null;

                ct.ThrowIfCancellationRequested();
                if (room != null)
                    room.Session = session;
            }
            catch (Exception e)
            {
            }
            return room;
        }
		/// <summary>
		/// Same flow as SubscribeToRoom, but it subscribes to a chat channel through the profile
		/// instead of a room.
		/// </summary>
		protected async override Task<ChatRoom> SubscribeToChannel(Session session, string chatRoomName, string roomLanguage, string reconnectKey, CancellationToken ct)
        {
            ChatRoom room = null;

            try
            {
                var playerProfile = await PlayerProfileSceneExtension.GetAsyncProfile(World, ct);
                ct.ThrowIfCancellationRequested();
                if (playerProfile != null)
                    room = await playerProfile.SubscribeToChatChannel(ct, chatRoomName, roomLanguage, reconnectKey);
                else
                    room = null;

                ct.ThrowIfCancellationRequested();
                if (room != null)
                    room.Session = session;
            }
            catch (Exception e)
            {
            }

            return room;
        }
		/// <summary>
		/// Raised by SendWarning.
		/// </summary>
		public event ChatWarningHandler ChatWarningReceived;

        /// <summary>
        /// Set by the first OnStart and cleared by OnDeactivate.
        /// </summary>
        private bool started = false;
    }
}
