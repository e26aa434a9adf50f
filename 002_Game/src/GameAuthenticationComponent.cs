using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Game Specific/Multiplayer/Game Authentication", false)]
    class GameAuthenticationComponent : AuthenticationComponent
    {
        /// <summary>
        /// Path is relative, so the file is resolved against the server's working location; a
        /// missing file simply skips the credential load.
        /// </summary>
        public static string ServerInfosPath = "ServerInfos.json";
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // Runs after the base creation so any credential already set there is kept rather than
            // overwritten by the file.
            ReadSuper();
        }
        
        void ReadSuper()
        {
            // Only a server reads the file; clients never load admin credentials even if the file
            // exists.
            if (World.IsServer == true && GameUtil.FileExists(ServerInfosPath))
            {
                var serverInfos = Json.LoadObject(GameUtil.ReadAllText(ServerInfosPath));
                // Each value is filled from the file only when still unset, so credentials set
                // elsewhere win; a missing key yields an empty string, not null.
                if (SuperCredential == default) // Not updated in game based on tokens
                {
                    SuperCredential = serverInfos.SafeGetString("SuperCredential", ""); // Read in server info file
                }
                if (SuperPassword == null) // Not updated in game based on tokens
                {
                    SuperPassword = serverInfos.SafeGetString("SuperPassword", ""); // Read in server info file
                }
            }
        }

        protected override async Task OnLinkAnonymousSessionTask(CancellationToken ct)
        {
            await Task.FromResult(0);
        }
    }
}
