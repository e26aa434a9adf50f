/*
 * Chat component that stamps outgoing messages with the sender's profile and clan details and
 * throttles regular chat posts. OnSendMessage checks the sender, applies the post limit when the
 * text carries the regular chat tag, fills in the custom properties and sends without awaiting.
 * Clients start listening in Init when a session exists and self-start is set. The connection
 * check keeps the component off connections in MOBA and COOP modes.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    public class GameChatComponent : GameClientChatComponent, ISynchronizable
    {
        #region Members
        /// <summary>
        /// Posts accepted in the current window; reset once the window since LastPost has passed.
        /// </summary>
        public int PostCount = 0;
        /// <summary>
        /// Time of the last accepted post; rejected posts leave it unchanged, so the window counts
        /// from the latest accepted post.
        /// </summary>
        public DateTime LastPost = DateTime.Now;
        #endregion Members

        #region Events
        public event EventHandler<string> ChatMessageSentEvent;
        /// <summary>
        /// Carries the seconds left until LastPost plus the window period, when posting can resume.
        /// </summary>
        public event EventHandler<double> ChatMessagePostLimitReached;
        #endregion Events

        #region Properties
        public ChatRoom ChatRoom { get { return Room; } }
        public string BaseChatRoomNameServer { get; set; }
        public bool IsBroadcastAllowed { get; set; }
        #endregion Properties

        GameplayComponent gameplayComponent;

        #region Life-Cycle
        public GameChatComponent()
        {
            Manager = World.Social;
        }
        
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        
        public override void OnPostStart()
        {
            base.OnPostStart();
            gameplayComponent = World.GetGlobalComponent<GameplayComponent>();
        }
        
        //###> Inherited from ISynchronizable
        bool ISynchronizable.SynchronizeForConnection(Connection connection)
        {
            // With no gameplay component found in OnPostStart, the component is synchronized to
            // every connection.
            return gameplayComponent == null || (gameplayComponent.GameMode != GameMode.MOBA && gameplayComponent.GameMode != GameMode.COOP);
        }
		//<###
		#endregion Life-Cycle
        #region Methods
        public void OnSendMessage(string message, CustomProperties customParams = null)
        {
            // Messages are dropped silently when the user's id is not valid.
            if (FedId.IsValid == false)
                return;

            if (message.Contains("[RegularChat]"))
            {
                // Without a CRM component for the user, regular chat goes out with no post limit.
                GameCrmComponent crmComponent = World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
                if (crmComponent != null)
                {
                    // Example with a 60 second period and 5 posts max: posts at 0 to 4 s are
                    // accepted, a sixth at 10 s is refused with 64 − 10 = 54 seconds reported, and
                    // a post after 64 s resets the count.
                    if (DateTime.Now > LastPost.AddSeconds(crmComponent.GetChatLimitationsTimePeriod()))
                    {
                        PostCount = 0;
                    }
                    if (PostCount < crmComponent.GetChatLimitationsMaxPosts())
                    {
                        ++PostCount;
                        LastPost = DateTime.Now;
                    }
                    else
                    {
                        ChatMessagePostLimitReached?.Invoke(this, (LastPost.AddSeconds(crmComponent.GetChatLimitationsTimePeriod()) - DateTime.Now).TotalSeconds);
                        return;
                    }
                }

            }

            if (customParams == null)
            {
                customParams = new CustomProperties();
            }

            PlayerProfileComponent profileComponent = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
            if (profileComponent != null)
            {
                GameClanComponent clanComponent = World.Clan?.GetUserComponent<GameClanComponent>(FedId);
                bool bInClan = (clanComponent?.HasClan == true);

                // AddIfNotExists keeps any value the caller already put in customParams, so caller
                // values win over profile data.
                customParams.AddIfNotExists("RepHeroId", profileComponent.RepHeroId);
                customParams.AddIfNotExists("PlayerLevel", profileComponent.GetPlayerLevel());
                customParams.AddIfNotExists("BattleRating", profileComponent.GetPlayerProfileBattleRating());
                customParams.AddIfNotExists("FedId", FedId);
                customParams.AddIfNotExists("SocialPlayerName", profileComponent.SocialPlayerName);
                
                if (bInClan)
                {
                    // An empty alias is sent when the clan object itself is null.
                    customParams.AddIfNotExists("GuildAlias", clanComponent.Clan?.Name ?? "");
                }
            }

            // Newlines become spaces, so each message stays on one line.
            message = message?.Replace('\n', ' ');
            // The send is not awaited, so ChatMessageSentEvent fires before the send completes,
            // whatever its result.
            SendMessage(World.LevelCancellationToken, message, customParams).FireAndForgetTask();
            ChatMessageSentEvent?.Invoke(this, message);
        }

        protected override void Init()
        {
            base.Init();

            // Only clients start listening here, and only with a session and AutomaticSelfStart
            // set.
            if (World.IsServer() == false)
            {
                if (Session != null && AutomaticSelfStart == true)
                {
                    StartListeningTask();
                }
            }
        }

        protected void KillServer()
        {
            KillListeningTask();
        }
        #endregion Methods
    }
}
