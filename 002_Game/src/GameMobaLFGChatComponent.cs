/*
 * Sets up the public LFG chat room named "MobaLFG", always accessible, using the base class
 * startup flow.
 */
namespace Game
{
    public class GameMobaLFGChatComponent : GameLFGChatComponent
    {
        public GameMobaLFGChatComponent()
        {
            ChatRoomName = "MobaLFG";
            IsPublicRoom = true;
        }

        protected override bool IsChatAcessible()
        {
            return true;
        }
    }
}
