/*
 * Sets the global chat room name before listening: the base server name, then the profile's
 * version group, then a developer suffix. Base listening starts only when the world is not client
 * multiplayer.
 */
namespace Game
{
    using Ixtarex.Engine;

    public class GameGlobalChatComponent : GameChatComponent
    {
        private PlayerProfileComponent playerProfile = null;

        public override void StartListeningTask()
        {
            if (playerProfile == null && Session != null)
            {
                playerProfile = World.GetProfileComponent(Session.FedId);
            }

            ChatRoomName = BaseChatRoomNameServer;

            if (playerProfile != null)
            {
                // Integer division groups versions: 1234 yields "_12", so versions 1200 to 1299
                // share one room.
                var appVersion = (playerProfile.HighestApplicationVersion / 100).ToString();
                ChatRoomName += string.Format("_{0}", appVersion);
            }

            if (Session != null)
            {
                if (playerProfile?.IsDeveloper ?? false)
                {
                    ChatRoomName += "_dev";
                }
            }

            if (!World.IsClientMultiplayer())
            {
                base.StartListeningTask();
            }
        }
    }
}
