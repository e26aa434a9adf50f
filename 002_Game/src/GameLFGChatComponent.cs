/*
 * A chat component that neither starts nor stops itself automatically; after base initialisation,
 * on a non-server world with a session, it joins its room. StartChat needs a preset ChatRoomName,
 * which subclasses supply, and an accessible chat. It asks CRM whether that room is enabled, then
 * appends a version suffix and a "_dev" suffix before listening.
 */
namespace Game
{
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Engine;

    public class GameLFGChatComponent : GameChatComponent
    {
        public GameLFGChatComponent()
        {
            AutomaticSelfStart = false;
            AutomaticSelfStop = false;
        }

        protected override async Task InitAsync(CancellationToken ct)
        {
            await base.InitAsync(ct);

            if (!World.IsServer() && Session != null)
            {
                await StartChat(ct);
            }
        }

        private async Task StartChat(CancellationToken ct)
        {
            if (!string.IsNullOrEmpty(ChatRoomName) && IsChatAcessible())
            {
                var crmComp = await World?.CRM?.GetUserComponentAsync<GameCrmComponent>(FedId, ct);

                // A missing CRM component means chat is allowed; CRM is checked against the name
                // before any suffix is added.
                if (crmComp == null || crmComp.IsChatEnabled(ChatRoomName))
                {
                    var profileComp = World?.GetProfileComponent(this.FedId);
                    var isDev = profileComp?.IsDeveloper ?? false;

                    if (profileComp != null)
                    {
                        var appVersion = (profileComp.HighestApplicationVersion / 100).ToString();
                        ChatRoomName = ChatRoomName + string.Format("_{0}", appVersion);
                    }

                    if(isDev)
                    {
                        ChatRoomName = ChatRoomName + "_dev";
                    }

                    await StartListeningServerAsync(ct);
                }
            }
        }

        protected virtual bool IsChatAcessible()
        {
            return true;
        }
    }
}
