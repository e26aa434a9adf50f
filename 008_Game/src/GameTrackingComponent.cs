/*
 * Gathers gameplay and menu usage tracking for a world by hooking handlers onto other components'
 * events and routed world events, and it keeps counters, flags and timestamps in its fields.
 * OnCreate hooks client-side loading, DLC, tutorial and inbox events. OnStart then does one of two
 * things: it switches tracking off when the debug skip-tutorial setting is on, or it registers
 * client or server handlers and starts the asynchronous profile, CRM and clan lookups without
 * awaiting them. ProfileLoaded runs once and subscribes either client-side or server-side profile
 * events. OnStop, DisableTracking and OnDestroy remove those subscriptions, while click counters
 * are read, incremented and saved back to key-value storage on each click.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Game
{
    public partial class GameTrackingComponent : Ixtarex.Engine.TrackingComponent
    {
        private bool isRediectionFromWS;
        private bool isRediectionFromWSShop;
        /// <summary>
        /// Static, so the current and previous screen are shared by every instance of this
        /// component, not held per world.
        /// </summary>
        public static Game.Tracking.Screen CurrentScreen { get; set; }
        public static Game.Tracking.Screen PreviousScreen { get; set; }

        /// <summary>
        /// Cleared once the client profile has been fetched in InitProfileAsync.
        /// </summary>
        bool waitingForFreshInstall;
        bool waitingForLoadingFinished;
        /// <summary>
        /// Holds the client profile set by InitProfileAsync, or the server profile set by
        /// ProfileLoaded on a metagame world; OnDestroy uses it to detach every profile handler
        /// either path may have added.
        /// </summary>
        PlayerProfileComponent profile;

        /// <summary>
        /// Set after the first launch inventory status is sent, so a later InitProfileAsync run on
        /// the same instance does not send the not-fresh-install status a second time.
        /// </summary>
        bool isLaunchTracked = false;
        bool isInTutoTutorial = false;
        bool isTutoChampionGift = false;
        bool removeSavedMission = false;

        int isSwitching = 0;
        int isAutoMode = 0;
        bool isAutoModeActivated = false;
        int isSlowMotion = 0;

        int nbTacticalMode;
        /// <summary>
        /// Counts kills and destroyed breakables only when the killer is in the player faction; see
        /// OnEnnemyMurder and OnBreakableDestroyed.
        /// </summary>
        int nbEnnemyKilled;
        int nbBreakables;

        int targetFocus;
        /// <summary>
        /// Reset to false by OnResume, so a friend list change can be reported again after the app
        /// comes back to the foreground.
        /// </summary>
        bool isFriendListChangeSent;

        /// <summary>
        /// Set only for clicks whose menu id contains "summoning_room" or "shop_tab" but is not one
        /// of the exact table ids.
        /// </summary>
        bool isPiedestalClicked;
        bool isEnteringSH;
        bool isFirstEntry;
        bool isRestart;
        Ixtarex.Engine.TrackingComponent.BaseBanAction ban;

        Game.Tracking.TutorialProgress currentTutorialStep;
        DateTime SHStartTime;
        DateTime LobbyStart;
        DateTime LobbyEnd;
        DateTime LoadingStart;
        DateTime LoadingEnd;

        int timerDisplay;

        /// <summary>
        /// Held so that DisableTracking and OnDestroy can detach the same handlers OnCreate
        /// attached.
        /// </summary>
        private TutorialComponent tutorialComp;
        private AgeGatingComponent ageComp;
        private GameGlobalChatComponent globalChatComponent;
        private GameRecruitmentChatComponent recruitmentChatComponent;
        private GameClanChatComponent clanChatComponent;
        private GameGuildwarChatComponent guildwarChatComponent;
        private GameCoopChatComponent coopChatComponent;
        private InboxComponent inboxComp;
        private GameSocialComponent socialCmp;
        private GameClientComponent gcCmp;
        private GameAdsComponent gAdsCmp;
        private GameClanComponent clanCmp;
        private MultiplayerComponent multiplayerCmp;
        private HudGamepadComponent hudGamePadCmp;
        private HudComponent hudCmp;
        private GameSpeedComponent gameSpeedCmp;
        private TacticalModeComponent tacticalModeCmp;
        private GameMatchmakingComponent gameMatchMakingCmp;
        private GameClientComponent clientMatchMakingCmp;
        private int lastOutfitLevel;
        private bool isLastHubEnter;
        private bool invitedFriend;
        private bool coopPlayed;
        private Game.Tracking.MobaAction lastAction;
        private string serverClientId;
        private MultiplayerComponent multiCmp;

        private DateTime LastMercSwitchTime { get; set; }

        protected override void OnCreate()
        {
            // Base creation runs first so that World and its services are ready before handlers
            // are attached.
            base.OnCreate();

            if (World.Synchronization.IsClient)
            {
                // If local storage is missing or has no "firstLaunch" key, the value counts as
                // false and the first loading-time id is used; InitProfileAsync sets the key to
                // true once the first launch has been tracked.
                if (!(World.LocalStorage?.Get<bool>("firstLaunch", false) ?? false))
                {
                    TrackLoadingTimeStarted(108490u, false);
                }
                else
                {
                    TrackLoadingTimeStarted(108491u, false);
                }

                // These handlers are lambdas, so no shown code detaches them.
                World.Dlc.DlcDownloadStarted += (sender, e) => { TrackDLCStatus("DownloadStarted"); };
                World.Dlc.DlcDownloadComplete += (sender, e) => { TrackDLCStatus("DownloadFinished"); };
            }

            tutorialComp = World.GetGlobalComponent<TutorialComponent>();
            // Tutorial handlers are attached only on the client; the inbox handler below is
            // attached on both client and server.
            if (World.Synchronization.IsClient && tutorialComp != null)
            {
                tutorialComp.TutorialBeginEvent += OnTutoStarted;
                tutorialComp.TutorialRepeatEvent += OnTutoStarted;
                tutorialComp.TutorialFailureEvent += OnTutoFinished;
                tutorialComp.TutorialEndedEvent += OnTutoFinished;
                tutorialComp.TutorialRunSideStepEvent += OnTutoWithoutEnd;
                tutorialComp.TutoDirectlyLoadEvent += OnTutoDirectlyLoad;
            }

			inboxComp = World.GetGlobalComponent<InboxComponent>();
            if (inboxComp != null)
            {
                inboxComp.HermesMessageReceived += OnHermesMessageReceived;
            }
        }

        public override void OnStart()
        {

            var DebugComponent = Ixtarex.Engine.GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();


            // With the debug skip-tutorial preference on, tracking is switched off before
            // base.OnStart runs and none of the handlers below are registered.
            if (DebugComponent?.SkipTutorial ?? false)
            {
                DisableTracking();
                return;
            }

            base.OnStart();

            // Enabled is read after base.OnStart, so it reflects whatever the base start decided.
            if (Enabled)
            {
                Ixtarex.Engine.TrackingManager.SetIapGameParametersFunction(GetIapGameParametersDelegate);

                if (World.Synchronization.IsClient)
                {
                    multiplayerCmp = World.GetGlobalComponent<MultiplayerComponent>();
                    if (multiplayerCmp != null)
                    {
                        multiplayerCmp.ClientMobaInteractionEvent += OnMobaMatchInteraction;
                    }

                    // Both lookups run in the background under the level cancellation token;
                    // OnStart returns before the profile or CRM data has arrived.
                    InitProfileAsync(World.LevelCancellationToken).FireAndForgetTask();
                    InitCRMAsync(World.LevelCancellationToken).FireAndForgetTask();
                    World.LoadingScene += World_LoadingScene;
                    World.LoadedScene += World_LoadedScene;
                    // Routed handlers for deaths and hub clicks feed the kill, breakable and click
                    // counters, and OnStop removes each one.
                    World.AddHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnEnnemyMurder);
                    World.AddHandler<DestructibleComponent.DestructibleDeathEventArgs>(DestructibleComponent.DestructibleDeathEvent, OnBreakableDestroyed);
                    World.AddHandler<SocialHUBMenuTriggerComponent.ClickPiedestalEventArgs>(SocialHUBMenuTriggerComponent.OnClickPiedestal, OnClickPiedestal);
                    World.AddHandler<SocialHUBCharacterComponent.ClickCharacterEventArgs>(SocialHUBCharacterComponent.OnClickCharacter, OnClickCharacter);
                    World.AppResumed += OnResume;
                }
                else
                {
                    var metaGO = World.GetMetaGame();
                    // On the server, server-side start handling replaces the client subscriptions
                    // above.
                    OnStartServer();
                }

                // Registered on both client and server; ProfileLoaded removes this handler itself
                // on its first call.
                World.AddHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
        }

        void DisableTracking()
        {
            // Because OnStop checks Enabled, it skips its removal step after this; that matches
            // OnStart, which returned before adding anything.
            Enabled = false;

            if (World.Synchronization.IsClient && tutorialComp != null)
            {
                tutorialComp.TutorialBeginEvent -= OnTutoStarted;
                tutorialComp.TutorialRepeatEvent -= OnTutoStarted;
                tutorialComp.TutorialFailureEvent -= OnTutoFinished;
                tutorialComp.TutorialEndedEvent -= OnTutoFinished;
                tutorialComp.TutorialRunSideStepEvent -= OnTutoWithoutEnd;
                tutorialComp.TutoDirectlyLoadEvent -= OnTutoDirectlyLoad;
            }

            if (inboxComp != null)
            {
                inboxComp.HermesMessageReceived -= OnHermesMessageReceived;
            }
        }

        void OnResume()
        {
            isFriendListChangeSent = false;
        }

        void OnClickPiedestal(Ixtarex.Util.IRoutedEventNode sender, SocialHUBMenuTriggerComponent.ClickPiedestalEventArgs e)
        {
            // The exact ids are tested before the Contains checks. An id equal to "summoning_room"
            // therefore raises the invocation table count, and only ids such as "summoning_room_2"
            // reach the PiedSummon branch. Reordering these branches would change which counter
            // moves.
            PiesdestalMenu = e.MenuID;
            // Every counter is loaded, even though at most one changes; with no storage each reads
            // as 0 and nothing is saved.
            var PiedShopValue = storage?.Get<int>("PiedShop", 0) ?? 0;
            var PiedSummonValue = storage?.Get<int>("PiedSummon", 0) ?? 0;
            var AdventureTableClick = storage?.Get<int>("adventureTableClick", 0) ?? 0;
            var FriendTableClick = storage?.Get<int>("friendTableClick", 0) ?? 0;
            var RankingTableClick = storage?.Get<int>("rankingTableClick", 0) ?? 0;
            var InvocationTableClick = storage?.Get<int>("invocationTableClick", 0) ?? 0;
            var MobaTableClick = storage?.Get<int>("mobaTableClick", 0) ?? 0;

            if (PiesdestalMenu == "pvp_table")
            {
                MobaTableClick++;
            }
            else if(PiesdestalMenu == "adventure_table")
            {
                AdventureTableClick++;
            }
            else if(PiesdestalMenu == "esport_podium")
            {
                RankingTableClick++;
            }
            else if (PiesdestalMenu == "summoning_room")
            {
                InvocationTableClick++;
            }
            else if (PiesdestalMenu == "bar")
            {
                FriendTableClick++;
            }
            else if (PiesdestalMenu.Contains("summoning_room"))
            {
                PiedSummonValue++;
                isPiedestalClicked = true;
            }
            else if (PiesdestalMenu.Contains("shop_tab"))
            {
                PiedShopValue++;
                isPiedestalClicked = true;
            }

            // All counters are written back, including unchanged ones, and then saved once. For
            // example, a "bar" click with stored friendTableClick 4 saves 5.
            storage?.Set("adventureTableClick", AdventureTableClick);
            storage?.Set("friendTableClick", FriendTableClick);
            storage?.Set("rankingTableClick", RankingTableClick);
            storage?.Set("invocationTableClick", InvocationTableClick);
            storage?.Set("mobaTableClick", MobaTableClick);


            storage?.Set("PiedShop", PiedShopValue);
            storage?.Set("PiedSummon", PiedSummonValue);
            storage?.Save();
        }
        void OnClickCharacter(Ixtarex.Util.IRoutedEventNode sender, SocialHUBCharacterComponent.ClickCharacterEventArgs e)
        {
            var Championnum = e.FedId;
            // The count is read, incremented and saved on every click, whichever character was
            // clicked.
            var championsValue = storage?.Get<int>("championsClick", 0) ?? 0;
            championsValue++;

            storage?.Set("championsClick", championsValue);
            storage?.Save();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Only the first active main character is hooked, and only if one exists when
            // post-start runs; a character that appears later is not subscribed here.
            var MainCharacter = World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();
            if (MainCharacter != null)
            {
                MainCharacter.FocusFireEvent += FocusFireTargetChanged ;
            }
        }

        public override void OnStop()
        {
            // All removals below are skipped when tracking was disabled or never enabled, and
            // base.OnStop is only called inside this block.
            if (Enabled)
            {
                if (World.Synchronization.IsClient)
                {
                    UnregisterAgeGateEvent();

                    World.LoadingScene -= World_LoadingScene;
                    World.LoadedScene -= World_LoadedScene;
                    World.RemoveHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnEnnemyMurder);
                    World.RemoveHandler<DestructibleComponent.DestructibleDeathEventArgs>(DestructibleComponent.DestructibleDeathEvent, OnBreakableDestroyed);
                    World.RemoveHandler<SocialHUBMenuTriggerComponent.ClickPiedestalEventArgs>(SocialHUBMenuTriggerComponent.OnClickPiedestal, OnClickPiedestal);
                    World.RemoveHandler<SocialHUBCharacterComponent.ClickCharacterEventArgs>(SocialHUBCharacterComponent.OnClickCharacter, OnClickCharacter);
                    World.AppResumed -= OnResume;

                    // The same first-active lookup as in OnPostStart, so the handler is removed
                    // from the same character if it is still active.
                    var MainCharacter = World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();
                    if (MainCharacter != null)
                    {
                        MainCharacter.FocusFireEvent -= FocusFireTargetChanged ;
                    }

                    var popupsComponent = World.CRM.GetUserComponent<Ixtarex.Engine.PopUpsComponent>();
                    if (popupsComponent != null)
                    {
                        popupsComponent.PopupShown -= Popups_PopupShown;
                        popupsComponent.PopupClosed -= Popups_PopupClosed;
                        popupsComponent.PopupRedirection -= Popups_PopupRedirection;
                    }
                }
                else
                {
                    var metagameGO = World.GetMetaGame();
                    OnStopServer();

                    // Achievement handlers were only added when a metagame existed, so removal is
                    // guarded the same way.
                    if (metagameGO != null)
                    {
                        World.GetGlobalComponent<AchievementComponent>().AchievementsClaimedEvent -= OnAchievementsTracking_ServerClaim ; 
                        World.RemoveHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionStarted, OnAchievementsTracking_ServerStart);
                        World.RemoveHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, OnAchievementsTracking_ServerCompleted);
                        World.RemoveHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionEvent, OnAchievementsTracking_ServerProgress);
                    }
                }

                // Subscriptions from the client and from both roles are removed here, each guarded
                // against the component never having been found.
                if(World.Synchronization.IsClient && multiplayerCmp != null)
                {
                    multiplayerCmp.ClientMobaInteractionEvent -= OnMobaMatchInteraction;
                }
                if (clanCmp != null)
                {
                    clanCmp.GuildInteractionEvent -= OnGuildInteraction;
                }
                if (gameMatchMakingCmp != null)
                {
                    gameMatchMakingCmp.LobbyStateChanged -= mk_lobbyUpdated;
                    if (multiplayerCmp != null) multiplayerCmp.ClientMobaInteractionEvent -= mk_clientMobaInteraction;
                }
                if (clientMatchMakingCmp != null)
                {
                    clientMatchMakingCmp.ClientMobaInteractionEvent -= clientMk_clientMobaInteraction;
                }
                if (globalChatComponent != null)
                {
                    globalChatComponent.ChatMessageSentEvent -= OnChatMessage;
                    // Each chat field is cleared after its handler is removed, so a second OnStop
                    // does not try to remove it again.
                    globalChatComponent = null;
                }
                if (clanChatComponent != null)
                {
                    clanChatComponent.ChatMessageSentEvent -= OnChatMessage;
                    clanChatComponent = null;
                }
                if (guildwarChatComponent != null) 
                { 
                    guildwarChatComponent.ChatMessageSentEvent -= OnChatMessage;
                    guildwarChatComponent = null; 
                }
                if (coopChatComponent != null)
                {
                    coopChatComponent.ChatMessageSentEvent -= OnChatMessage;
                    coopChatComponent = null;
                }

                if (socialCmp != null)
                {
                    socialCmp.FriendInteraction -= FriendInteractionEvent;
                    socialCmp = null;
                }
                if (gcCmp != null)
                {
                    gcCmp.FriendInteraction -= FriendInteractionEvent;
                    gcCmp = null;
                }

                if (gAdsCmp != null)
                {
                    gAdsCmp.OnAdsRewardReceived -= OnAdsRewardReceived;
                    gAdsCmp = null;
                }

                World.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);

                base.OnStop();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Tutorial and profile handlers are removed again here even if OnStop or
            // DisableTracking already ran. Removing a delegate that is not subscribed is a no-op
            // in C#, so this repeat does no harm.
            if (tutorialComp != null)
            {
                tutorialComp.TutorialBeginEvent -= OnTutoStarted;
                tutorialComp.TutorialRepeatEvent -= OnTutoStarted;
                tutorialComp.TutorialFailureEvent -= OnTutoFinished;
                tutorialComp.TutorialEndedEvent -= OnTutoFinished;
                tutorialComp.TutorialRunSideStepEvent -= OnTutoWithoutEnd;
                tutorialComp.TutoDirectlyLoadEvent -= OnTutoDirectlyLoad;
            }

            // This list covers both the client-only and the server-only profile subscriptions,
            // because profile may have been set on either path.
            if (profile != null)
            {
                profile.InteractionItemEvent -= OnInteractionItems_Server;
                profile.InteractionGearEvent -= OnInteractionGear_Server;
                profile.OnPlayerLevelUp -= OnProgressionEvent_Server;
                profile.OnStartMission -= OnStartMission_Server;
                profile.OnEndMission -= OnEndtMission_Server;
                profile.EquipGearEvent -= OnEquipGear;
                profile.SetAsyncTeamEvent -= OnSetAsyncTeam;
                profile.AsyncPlayedEvent -= OnAsyncPlayed;
                profile.TwitchRedeemTracking -= TwitchRedeemTracking;
                profile.GuildwarPlayedEvent -= OnGuildwarPlayed;
                profile.OnEnergyChanged -= OnEnergyChanged_Server;
                profile.CharacterOptionsEvent -= OnCharacterOptions_Server;
                profile.IrisRedeemTracking -= OnIrisRedeemTracking;
                profile.ClientTrackingReRollStatcAccepted -= OnRerollAccepted;
                profile.ClearCooldownTracking -= OnAdsReplacementRivalRefreshTracking;
                profile.DoubleRewardsTracking -= OnAdsReplacementDoubleRewardsTracking;
                profile.RenewBlackmarketTracking -= OnAdsReplacementRenewBlackmarketTracking;
                profile.ShopFreeDailyTracking -= OnAdsReplacementShopFreeDailyTracking;
            }

            if (inboxComp != null)
            {
                inboxComp.HermesMessageReceived -= OnHermesMessageReceived;
            }
        }
         
        void ProfileLoaded(System.Object sender, EventArgs e)
        {
            // The handler removes itself first, so only the first profile load of this component's
            // lifetime wires up profile events.
            World.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);

            // Assumes the loaded profile is a PlayerProfileComponent; any other type makes this
            // cast throw.
            var profileCmp = (PlayerProfileComponent)((Ixtarex.Engine.ProfileComponent.ProfileEventArgs)e).Profile;

            if (World.Synchronization.IsClient)
            {
                profileCmp.EquipGearEvent += OnEquipGear;
                profileCmp.SetAsyncTeamEvent += OnSetAsyncTeam;

                profileCmp.IrisRedeemTracking += OnIrisRedeemTracking;

                // Age gating and crash checks start only after a profile exists, since they follow
                // the client profile load.
                RegisterAgeGateEvent();

                InitCrashCheck();

                socialCmp = World.GetGlobalComponent<GameSocialComponent>();
                if (socialCmp != null)
                {
                    socialCmp.FriendInteraction += FriendInteractionEvent;
                }

                gcCmp = World.GetGlobalComponent<GameClientComponent>();
                if (gcCmp != null)
                {
                    gcCmp.FriendInteraction += FriendInteractionEvent;
                }

                // Clan lookup is asynchronous; the guild interaction handler is attached later,
                // once the clan component arrives.
                InitGameClanComponent(World.LevelCancellationToken).FireAndForgetTask();

                gAdsCmp = World.GetGlobalComponent<GameAdsComponent>();
                if (gAdsCmp != null)
                {
                    gAdsCmp.OnAdsRewardReceived += OnAdsRewardReceived;
                }

                profileCmp.AsyncPlayedEvent += OnAsyncPlayed;
                profileCmp.GuildwarPlayedEvent += OnGuildwarPlayed;

                profileCmp.TwitchRedeemTracking += TwitchRedeemTracking;
            }
            else if (ExtensionMethods.GetMetaGame(World) != null)
            {
                profile = profileCmp;
                profileCmp.InteractionItemEvent += OnInteractionItems_Server;
                profileCmp.InteractionGearEvent += OnInteractionGear_Server;
                profileCmp.OnPlayerLevelUp += OnProgressionEvent_Server;
                profileCmp.OnStartMission += OnStartMission_Server;
                profileCmp.OnEndMission += OnEndtMission_Server;
                profileCmp.AsyncPlayedEvent += OnAsyncPlayed;
                profileCmp.GuildwarPlayedEvent += OnGuildwarPlayed;

                profileCmp.OnEnergyChanged += OnEnergyChanged_Server;
                profileCmp.CharacterOptionsEvent += OnCharacterOptions_Server;

                profileCmp.ClientTrackingReRollStatcAccepted += OnRerollAccepted;

                World.GetGlobalComponent<AchievementComponent>().AchievementsClaimedEvent += OnAchievementsTracking_ServerClaim;
                World.AddHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionStarted, OnAchievementsTracking_ServerStart);
                World.AddHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, OnAchievementsTracking_ServerCompleted);
                World.AddHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionEvent, OnAchievementsTracking_ServerProgress);
            }
        }

        void TwitchRedeemTracking(string coupon, TwitchRedeemRequestResponse response)
        {
            // Only a successful redemption is tracked, tagged with the name of the current
            // platform.
            if (response.SubStatus.Equals(TwitchRedeemStatus.SUCCESS))
            {
                TrackCodeRedemption(coupon, Ixtarex.Engine.PlatformInfo.CurrentPlatform.ToString());
            }
        }

        private void OnBreakableDestroyed(Ixtarex.Util.IRoutedEventNode sender, DestructibleComponent.DestructibleDeathEventArgs e)
        {
            var killerTeamComponent = e.Killer.GetComponent<CharacterComponent>();

            // A killer without a CharacterComponent gives null, which falls back to false, so the
            // event is not counted.
            if (killerTeamComponent?.Faction.IsPlayerFaction ?? false)
            {
                nbBreakables++;
            }
        }

        private void OnEnnemyMurder(object sender, CharacterDeathEventArgs e)
        {
            var killerTeamComponent = e.Killer.GetComponent<CharacterComponent>();

            // Same player-faction test as for breakables: each enemy death caused by a
            // player-faction character adds one.
            if (killerTeamComponent?.Faction.IsPlayerFaction ?? false)
            {
                nbEnnemyKilled++;
            }
        }

        void InitCrashCheck()
        {
            // Three crash checks run one after another: an interrupted match, the async-played
            // crash state, and the moba match crash state.
            CheckForMatchInterupted();
            trackAsyncPlayedCrash();
            OnMobaMatchInteractionCrash();
        }

        void RegisterAgeGateEvent()
        {
            ageComp = World.GetGlobalComponent<AgeGatingComponent>();
            if (World.Synchronization.IsClient && ageComp != null)
            {
                ageComp.AgeGatingDoneEvent += OnTrackAgeGateDone;
            }
        }

        void UnregisterAgeGateEvent()
        {
            if (World.Synchronization.IsClient && ageComp != null)
            {
                ageComp.AgeGatingDoneEvent -= OnTrackAgeGateDone;
            }
            // Cleared even off the client, so RegisterAgeGateEvent always looks the component up
            // again.
            ageComp = null;
        }

        private async Task InitGameClanComponent(CancellationToken ct)
        {
            try
            {
                // If the token is cancelled, the exception is swallowed, clanCmp keeps its
                // previous value, and if that is null no guild handler is attached.
                clanCmp =  await World.Clan.GetUserComponentAsync<GameClanComponent>(ct);
            }
            catch (OperationCanceledException)
            {
            }

            if (clanCmp != null)
            {
                clanCmp.GuildInteractionEvent += OnGuildInteraction;
            }
        }

        private async Task InitProfileAsync(CancellationToken ct)
        {
            try
            {
                // Cancellation is swallowed, so a cancelled lookup leaves profile as it was and,
                // if it is null, none of the launch tracking below runs.
                profile = await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(ct);
            }
            catch (OperationCanceledException)
            {
            }

            if (profile != null)
            {
                waitingForFreshInstall = false;

                profile.ClearCooldownTracking += OnAdsReplacementRivalRefreshTracking;
                profile.DoubleRewardsTracking += OnAdsReplacementDoubleRewardsTracking;
                profile.RenewBlackmarketTracking += OnAdsReplacementRenewBlackmarketTracking;
                profile.ShopFreeDailyTracking += OnAdsReplacementShopFreeDailyTracking;
                

                // The first-launch status is sent only while the local "firstLaunch" flag is
                // unset; after it is sent the flag is stored as true.
                if (!(World.LocalStorage?.Get<bool>("firstLaunch", false) ?? false))
                {
                    var ac = Game.Tracking.InventoryTrigger.TrackingInventoryChange_1_Launch_FirstLaunch;

                    // Worked cases: a new profile with 0 heroes gives FirstLaunchInventoryFailed,
                    // a new profile with heroes gives FreshInstall, and an existing profile gives
                    // NotFreshInstall.
                    if (IsNewProfile(profile))
                    {
                        if (profile.Heroes.Count == 0)
                        {
                            ac = Game.Tracking.InventoryTrigger.TrackingErrorRelated_9_FirstLaunchInventoryFailed;
                        }
                        else
                        {
                            ac = Game.Tracking.InventoryTrigger.TrackingInventoryChange_1_Launch_FreshInstall;
                        }
                    }
                    else
                    {
                        ac = Game.Tracking.InventoryTrigger.TrackingInventoryChange_1_Launch_NotFreshInstall;
                    }

                    TrackInventoryStatus(ac);
                    
                    // Marked as tracked in both the tracking manager and local storage, so the
                    // next launch takes the else branch.
                    Ixtarex.Engine.TrackingManager.SetFirstLaunchTracked();
                    World.LocalStorage?.Set("firstLaunch", true);
                }
                else if (!isLaunchTracked)
                {
                    // On a later launch, not-fresh-install is sent unless this instance has
                    // already tracked the launch.
                    TrackInventoryStatus(Game.Tracking.InventoryTrigger.TrackingInventoryChange_1_Launch_NotFreshInstall);
                }

                isLaunchTracked = true;
            }
        }

    }
}
