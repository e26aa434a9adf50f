/*
 * Messaging session whose lifetime follows the player's profile component. During initialization
 * it subscribes to the profile's uninitialize, save and reset events. For the local player it also
 * subscribes to the game client's Connected event, then runs the base initialization. When the
 * client connects as the link transaction server, each transport's message receiver is started
 * once, guarded by a flag that UnInit clears. Profile saves and resets start ConfirmProcessed
 * without awaiting it. OnStop and profile uninitialization both end in UnInit.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform.Messaging;
using static Ixtarex.Engine.RemoteAttribute;


namespace Game
{
    [Component("Game Specific/MetaGame/Game Messaging Session", false)]
    public class GameMessagingSessionComponent : MessagingSessionComponent
    {
        /// <summary>
        /// Keeps InitServerReceivers from starting the receivers more than once. UnInit clears the
        /// flag so a later call starts them again.
        /// </summary>
        private bool isServerReceiversInitialise = false;

        /// <summary>
        /// Cancellation is swallowed, so a cancelled initialization returns quietly. If the
        /// cancellation hits before the base call, base.InitAsync does not run. A null profile
        /// skips the subscriptions but still runs the base initialization.
        /// </summary>
        protected override async Task InitAsync(CancellationToken ct)
        {
            try
            {
                PlayerProfileComponent playerProfile = await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(FedId, ct);
                if (playerProfile != null)
                {
                    playerProfile.Uninitialized += PlayerProfile_Uninitialized;
                    playerProfile.ProfileSaved += PlayerProfileComponent_ProfileSaved;
                    playerProfile.ProfileResetEvent += PlayerProfile_ProfileResetEvent;
                    
                    // OnStop removes this handler under the same condition, so the attach and the
                    // removal stay paired.
                    if (BelongsToLocalPlayer && World.GetGlobalComponent<GameClientComponent>() != null)
                    {
                        World.GetGlobalComponent<GameClientComponent>().Connected += GameMessagingSessionComponent_Connected;
                    }
                }
                await base.InitAsync(ct);
            }
            catch (OperationCanceledException)
            {
            }
        }

        void GameMessagingSessionComponent_Connected(object sender, EventArgs e)
        {
            // Assumes the sender is the GameClientComponent; receivers start only if it reports
            // being the link transaction server.
            bool isLinkServer = (sender as GameClientComponent).IsCurrentLinkTransactionServer;
            if (isLinkServer)
            {
                InitServerReceivers();
            }
        }
        
        public void ReInitServerReceivers()
        {
            InitServerReceivers();
        }

        [Remote(Permission.Server, Permission.Owner, true, false)]
        protected override void InitServerReceivers()
        {
            // When CheckAndInvoke reports that it handled the call, the body does not run here.
            RpcCallContext rpcCall = this.RemoteCall();
            if (rpcCall.CheckAndInvoke())
                return;

            if (!isServerReceiversInitialise)
            {
                // Each non-null transport's receiver starts without being awaited and uses the
                // component's CancellationToken.
                foreach (var item in handlers)
                {
                    MessagingTransport transport = item.Value;
                    if (transport != null)
                        MoreAsync.FireAndForgetTask(transport.InitMessageReceiver(CancellationToken));
                }
                
                isServerReceiversInitialise = true;
            }     
        }

        public void GetMessages()
        {
            // Unlike InitServerReceivers, this ignores the flag, so every call starts all
            // receivers again.
            foreach (var item in handlers)
            {
                MessagingTransport transport = item.Value;
                MoreAsync.FireAndForgetTask(transport.InitMessageReceiver(CancellationToken));
            }
        }

        private void PlayerProfile_Uninitialized(object sender, EventArgs e)
        {
            UnInit();
        }

        private void UnInit()
        {
            // Handlers are removed only when initialized, but the receiver flag is cleared either
            // way.
            if (IsInitialized)
            {
                var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
                if (profile != null)
                {
                    profile.ProfileResetEvent -= PlayerProfile_ProfileResetEvent;
                    profile.ProfileSaved -= PlayerProfileComponent_ProfileSaved;
                    profile.Uninitialized -= PlayerProfile_Uninitialized;
                }
            }

            isServerReceiversInitialise = false;
        }

        public override void OnStop()
        {
            base.OnStop();
            if (BelongsToLocalPlayer && World.GetGlobalComponent<GameClientComponent>() != null)
            {
                World.GetGlobalComponent<GameClientComponent>().Connected -= GameMessagingSessionComponent_Connected;
            }

            UnInit();
        }

        private void PlayerProfile_ProfileResetEvent(object sender, string e)
        {
            // The reset carries a datacenter name; a null or empty name leaves the datacenter
            // unchanged before processing is confirmed.
            if (!string.IsNullOrEmpty(e))
                World.OnlinePlatform.SetDatacenter(e);
            MoreAsync.FireAndForgetTask(ConfirmProcessed(World.LevelCancellationToken));
        }
        private void PlayerProfileComponent_ProfileSaved(object sender, EventArgs e)
        {
            MoreAsync.FireAndForgetTask(ConfirmProcessed(World.LevelCancellationToken));
        }
    }
}
