/*
 * Sets up the public LFG chat room named "CoopLFG", always accessible, using the base class
 * startup flow.
 */
namespace Game
{
    public class GameCoopLFGChatComponent : GameLFGChatComponent
    {
        public GameCoopLFGChatComponent()
        {
            ChatRoomName = "CoopLFG";
            IsPublicRoom = true;
        }

        protected override bool IsChatAcessible()
        {
            return true;
        }
    }
}
