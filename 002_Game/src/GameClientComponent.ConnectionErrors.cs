/*
 * Manages the game client's gameplay-server (GS) and transaction-server (TS) links, the move
 * between them during multiplayer matchmaking, and what the user sees when a connection or online
 * call fails. OnStart subscribes handlers to platform, synchronization, authentication, inbox and
 * matchmaking events, and OnStop removes them. Lobby state changes drive the flow: WaitingForReady
 * may start a background TS health loop, StartGameCountdown stops it and switches to the gameplay
 * server, and StartGameLoading starts synchronization. Failures end in a silent reconnect attempt,
 * a recorded socket error, or a HUD popup, and the shared flags (reconnectingToServer,
 * connectingToServer, socketError, showingErrorPopup) keep these paths from overlapping.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Diagnostics;
using System.Linq;
using System.Net.Http;
using Ixtarex.Sequences;


namespace Game
{
    public partial class GameClientComponent : ClientComponent
    {
        /// <summary>
        /// Returns null whenever GameplayServerId is empty, even if a matching link exists;
        /// otherwise the first link that IsGameplayServerLink accepts, or null.
        /// </summary>
        public ClientLink GameplayServerLink
        {
            get
            {
                if (string.IsNullOrEmpty(GameplayServerId))
                    return null;

                return Links.FirstOrDefault(x => IsGameplayServerLink(x));
            }
        }

        /// <summary>
        /// Unlike GameplayServerLink there is no id guard; the result is the first link
        /// IsTransactionServerLink accepts, or null when none does.
        /// </summary>
        public ClientLink TransactionServerLink
        {
            get
            {
                return Links.FirstOrDefault(x => IsTransactionServerLink(x));
            }
        }

        /// <summary>
        /// True only when a gameplay object exists and its mode is MOBA or COOP; with no gameplay
        /// it is false, so the error handlers below treat the client as outside a match.
        /// </summary>
        public bool IsInMultiplayerGame
        {
            get
            {
                return World.GetGameplay() != null && (World.GetGameplay().GameMode == GameMode.MOBA || World.GetGameplay().GameMode == GameMode.COOP);
            }
        }
        public GameMode CurrentGameMode { get; set; }
        public Difficulty MultiplayerDifficulty { get; set; }
        public LobbyType CurrentLobbyType { get; set; }
        /// <summary>
        /// On Windows this is just the application version; elsewhere the definition's
        /// ClientID_Version is appended after a dot, so version "1.4" with ClientID_Version "7"
        /// gives "1.4.7".
        /// </summary>
        public string ClientIdVersion
        {
            get
            {
                if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Windows)
                {
                    return string.Format("{0}", GameApplication.Instance.Version);
                }
                else
                {
                    return string.Format("{0}.{1}", GameApplication.Instance.Version,
                                                  GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().ClientID_Version);
                }
            }
        }
        /// <summary>
        /// Splits ServerClientId on ':' and returns the third segment when there are at least
        /// three, so "a:b:c:d" gives "c"; with fewer segments, such as "a:b", the whole string is
        /// returned unchanged.
        /// </summary>
        public string ServerClientIdVersion
        {
            get
            {
                string[] clientIdVersion = GameApplication.Instance.ServerClientId.Split(':');
                if (clientIdVersion.Length >= 3)
                {
                    return clientIdVersion[2];
                }
                else
                {
                    return GameApplication.Instance.ServerClientId;
                }
            }
        }
        /// <summary>
        /// The definition's UpTime minus ContructionTime, so the result is in UpTime's units and
        /// grows from the moment ContructionTime was recorded.
        /// </summary>
        public int UpTime
        {
            get
            {
                return GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().UpTime - ContructionTime;
            }
        }
        public int DelayBeforeMakingRoomPublicSec { get; set; } = 30;
        public int PrivateMatchRoomCapacity { get; set; } = 10;
        public bool AllowReconnection{ get; set; } = true;
        public bool EnableTransactionServerInMatchmaking{ get; set; } = true;
        public GameMode PreviousMultiplayerGameMode = GameMode.MOBA;

        private TaskCompletionSource<bool> dlcTaskCompletionSource = new TaskCompletionSource<bool>();
        private string dlcSlot = "";
        public string DlcSlot => dlcSlot;
        private bool isFirstTime = true;


        /// <summary>
        /// Null-safe: a null link is never a gameplay link; otherwise the match is only on Id equal
        /// to GameplayServerId.
        /// </summary>
        public bool IsGameplayServerLink(ClientLink link)
        {
            return link != null && link.Id == GameplayServerId;
        }

        /// <summary>
        /// Does nothing when no GameplayServerId is set; when no link has that id, the link passed
        /// on is null and the overload returns false without connecting.
        /// </summary>
        public async Task ConnectGameplayServer(CancellationToken ct)
        {
            if (!string.IsNullOrEmpty(GameplayServerId))
            {
                var link = Links.FirstOrDefault(x => x.Id == GameplayServerId);
                await ConnectGameplayServer(link, ct);
            }
        }

        /// <summary>
        /// connectingToServer makes overlapping calls return false at once instead of starting a
        /// second connect. The flag is cleared in finally, so a throwing Connect does not leave it
        /// set. The bool false converts implicitly to the result type, and it is also returned when
        /// the id is empty or the link is null.
        /// </summary>
        public async Task<ResultWithException> ConnectGameplayServer(ClientLink link, CancellationToken ct)
        {
            if (connectingToServer)
                return false;

            try
            {
                connectingToServer = true;
                if (!string.IsNullOrEmpty(GameplayServerId) && link != null)
                {
                    return await Connect(link, ct);
                }
            }
            finally
            {
                connectingToServer = false;
            }

            return false;
        }

        private SharedTask<ResultWithException> reconnectTask = new SharedTask<ResultWithException>(false);

        private DateTime lastConnectTime = DateTime.Now;
        private bool firstTimeInShowEarlyPopup = true;

        public GameClientComponent()
        {
            // Only non-server runs where World.IsChina(false) is true get EnvironmentSwitcherUrl
            // replaced with a fixed value.
            if (!GameApplication.Instance.Args.Server && World.IsChina(false))
            {
                GameApplication.Instance.Args.EnvironmentSwitcherUrl = "http://switcher.example/";
            }
        }

        public GameMatchmakingComponent GameMatchmaking { get; set; }

#pragma warning disable 0414
        /// <summary>
        /// These selection fields start at sentinel values (int.MinValue, -1) rather than 0; code
        /// testing for "no selection" must compare against those values.
        /// </summary>
        public int MultiplayerCharacter = int.MinValue;
        public int MultiplayerSelectedUniqueHeroId = -1;
        public int MultiplayerSelectedHeroLevel = int.MinValue;
        public int MultiplayerSelectedHeroStar = 2;
        public string MobaTeamName = "";

#pragma warning restore 0414

        /// <summary>
        /// base.OnStart runs first, then the debug display is cached, the platform datacenter
        /// applied and the handlers attached. Every subscription here has a matching removal in
        /// OnStop, so adding a handler means adding its removal there too. Inbox handlers attach
        /// only if an InboxComponent is active at this moment.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            debugDisplayCmp = World.GetGlobalComponent<DebugDisplayComponent>();
            SetDatacenter(World.OnlinePlatform.Datacenter);
            OnlineFailed += GameClientComponent_OnlineFailed;
            World.OnlinePlatform.Federation.DatacenterChanged += Federation_DatacenterChanged;
            World.Synchronization.SynchronizationException += Synchronization_SynchronizationException;
            Connected += GameClientComponent_Connected;
            Authentication.OpenSessionFailed += Authentication_OpenSessionFailed;
            World.AddHandler<ClientLink.EventArgs>(ClientLink.UpgradeRequired, OnUpgradeRequired);
            World.AddHandler<BannedFrom>(ClientLink.UserBanned, OnUserBanned);

            var inboxComponent = World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault();
            if (inboxComponent != null)
            {
                inboxComponent.GroupPlayInvitationReceived += InboxComponent_GroupPlayInvitationReceived;
                inboxComponent.GroupPlayInvitationAnswerReceived += InboxComponent_GroupPlayInvitationAnswerReceived;
            }

            // World.GameMatchmaking() must yield a component here: its event is subscribed without
            // a null check, and GameMatchmaking is later used unchecked in OnStop and
            // OnConnectionError.
            GameMatchmaking = World.GameMatchmaking();
            GameMatchmaking.LobbyStateChanged += GameMatchmaking_LobbyStateChanged;
            HardReloadTrigged += GameClientComponent_HardReloadTrigged;
        } 

        /// <summary>
        /// The button list is empty, so this popup offers no button from this code.
        /// </summary>
        private void GameClientComponent_HardReloadTrigged(object sender, EventArgs e)
        {
            var hud = World.GetGlobalComponent<HudComponent>();
            hud?.OnShowErrorPopup?.Invoke(
                    "tech.AccountReload_title",
                    "tech.AccountReload_body", false,

                    new List<HudComponent.ButtonAction>());
        }

        /// <summary>
        /// Only three lobby states are handled; any other state change is ignored here.
        /// </summary>
        private void GameMatchmaking_LobbyStateChanged(object sender, GameMatchmakingComponent.MultiplayerLobbyState e)
        {
            if (e == GameMatchmakingComponent.MultiplayerLobbyState.WaitingForReady)
            {
                // Trigger UI Change
                OnWaitingForReady?.Invoke(this, null);

                // The TS health loop is started only for MOBA and only when the transaction server
                // is used in matchmaking; it runs fire-and-forget, so its exceptions, cancellation
                // included, do not reach this handler.
                if (CurrentGameMode == GameMode.MOBA && EnableTransactionServerInMatchmaking)
                {
                    StartWaitingForReadyPopup().FireAndForgetTask();
                }
            }
            else if (e == GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown)
            {
                if (EnableTransactionServerInMatchmaking)
                {
                    // The health loop is cancelled before the switch so it does not react to the
                    // TS connection that SwitchToGSMOBAServer is about to close.
                    StopWatingForReadyLoop();

                    SwitchToGSMOBAServer().FireAndForgetTask();
                }
            }
            else if (e == GameMatchmakingComponent.MultiplayerLobbyState.StartGameLoading)
            {
                // Lobby updates stop before synchronization starts; the flag passed is true for
                // every mode but MOBA, and the first MOBA sync frame is then requested regardless
                // of mode.
                var sync = World.GetGlobalComponent<GameSynchronizationComponent>();
                GameMatchmaking.StopUpdateLobby();
                sync.StartSynchronization(World.GetGlobalComponent<MultiplayerComponent>().GetGameMode() != GameMode.MOBA);
                sync.OnMOBAFirstSyncFrameRequested();
            }
        }

        /// <summary>
        /// Any earlier loop's token source is cancelled and disposed first, so only the newest
        /// token is live. The local copy keeps the token handed to CheckTSConnectionTask even if
        /// the field is replaced later. CheckTSConnectionTask returns at once while
        /// isCheckTSConnectionTaskRunning is set.
        /// </summary>
        public async Task StartWaitingForReadyPopup()
        {
            MoreAsync.CancelAndDispose(ref WatingForReadyLoopCancellationTokenSource); // Cancel if there is another one
            var watingForReadyLoopCancellationTokenSource = new CancellationTokenSource();
            WatingForReadyLoopCancellationTokenSource = watingForReadyLoopCancellationTokenSource;

            await CheckTSConnectionTask(watingForReadyLoopCancellationTokenSource.Token);
        }

        /// <summary>
        /// Debug menu choices: each label maps to a count of minutes, with 0 as the default.
        /// </summary>
        public static Dictionary<string, object> DebugMatchmakingDelayValues
        {
            get
            {
                return new Dictionary<string, object>()
                { { "default", 0 }, { "1", 1 }, { "2", 2 }, { "3", 3 }, { "5", 5 } };
            }
        }

        [Debug("Multiplayer")]
        public static void SetMatchmakingDelay(
                [DebugMethodParam("DebugMatchmakingDelayValues")]int delay)
        {
            // Minutes to seconds: choosing "5" stores 300.
            DebugMatchmakingDelay = delay * 60;
        }

        /// <summary>
        /// Debug switch that reads and writes the flag on the global GameClientComponent of the
        /// application's world, not on a particular instance.
        /// </summary>
        [Debug("Multiplayer")]
        public static bool EnableTsInMatchMaking
        {
            get => GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>().EnableTransactionServerInMatchmaking;
            set => GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>().EnableTransactionServerInMatchmaking = value;
        }

        /// <summary>
        /// Does nothing when no loop token exists; otherwise cancelling makes CheckTSConnectionTask
        /// throw OperationCanceledException at its next ThrowIfCancellationRequested.
        /// </summary>
        public void StopWatingForReadyLoop()
        {
            if (WatingForReadyLoopCancellationTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref WatingForReadyLoopCancellationTokenSource);
            }
        }

        /// <summary>
        /// TS is closed first, then connectionMutex is taken with the component's
        /// CancellationToken, the gameplay server is connected, and the TS room user's FedId is
        /// sent with the OnLinkGameServer RPC. When RoomUser is null, null is sent.
        /// </summary>
        private async Task SwitchToGSMOBAServer()
        {
            await CloseTransactionServerConnection();

            await connectionMutex.WaitAsync(CancellationToken);
            try
            {
                await ConnectGameplayServer(CancellationToken);

                await SendRPCAndForget("OnLinkGameServer", TransactionServerLink.RoomUser?.FedId);
            }
            finally
            {
                // Released in finally so a failed connect or RPC does not leave the mutex held. A
                // wait that throws never took it, so it is not released then.
                connectionMutex.Release();
            }
        }

        private List<GroupPlayInvitationAnswer> pendingAnswers = new List<GroupPlayInvitationAnswer>();

        public int GroupPlayTeamRoomCapacity { get; set; } = 5;
        public float GroupPlayInviteTimeoutSec { get; set; } = 20;

        public float GroupPlayNextInviteDelaySec { get; set; } = 10;
        public float GroupPlayReceivedNextInviteDelaySec { get; set; } = 20;
        public float GroupPlayNextInviteDeclineDelaySec { get; set; } = 60;
        public float GroupPlayNextInviteBlockDelaySec { get; set; } = 300;

        public float GroupPlayIdleRoomDelaySec { get; set; } = 70;
        public float GroupPlayAutoDeclineDelaySec { get; set; } = 20;
        public int GroupPlayRoomTimeoutSec { get; set; } = 600;
        

        private List<InviteFriendInfo> friendsToInvite = new List<InviteFriendInfo>();

        private List<InvitedFriendInfo> invitedFriends = new List<InvitedFriendInfo>();
        private List<InviteSentConfirmationInfo> inviteSentConfirmation = new List<InviteSentConfirmationInfo>();

        /// <summary>
        /// The message is the localized transaction error with the request name filled in; dev
        /// worlds append at most 500 characters of the exception text. The task completes with true
        /// when OK is pressed, and never completes if there is no HUD or no popup handler, so
        /// awaiting callers wait until then.
        /// </summary>
        internal static Task<bool> ShowTransactionError(World world, string requestName, Exception e)
        {
            var hud = world.GetGlobalComponent<HudComponent>();
            var t = new TaskCompletionSource<bool>();
            string fullErrorText = world.Localization.FormatString("tech.TransactionError", requestName);
            if (world.IsDev())
            {
                fullErrorText += "\n-- callstack --\n";
                fullErrorText += e.ToString().Truncate(500);
            }
            hud?.OnShowErrorScrollablePopup?.Invoke(
                            world.Localization.FormatString("tech.error_connection_failed_title"), fullErrorText, true,

                            new List<HudComponent.ButtonAction>() { new HudComponent.ButtonAction() { TextId = "menu.common_btn_ok", Callback = (r) => { t.TrySetResult(true); } } });

            return t.Task;
        }

        /// <summary>
        /// Completes with true only through its single Retry button. messageId falls back to the
        /// generic connection-failed text, and exception details are appended only when e is given
        /// and the world is dev.
        /// </summary>
        internal static Task<bool> ShowTransactionRetryPopup(World world, string messageId = null, Exception e = null)
        {
            var hud = world.GetGlobalComponent<HudComponent>();
            var t = new TaskCompletionSource<bool>();
            string fullErrorText = world.Localization.FormatString(messageId ?? "tech.error_connection_failed_txt");
            if (e != null && world.IsDev())
            {
                fullErrorText += "\n-- more info --\n";
                fullErrorText += e.ToString().Truncate(500);
            }
            hud.OnShowErrorPopup?.Invoke(
                            world.Localization.FormatString("tech.error_connection_failed_title"),
                            fullErrorText, false,

                            new List<HudComponent.ButtonAction>()
                            {
                                new HudComponent.ButtonAction(){TextId = "menu.common_retry", Callback = (s) => {t.TrySetResult(true); }}
                            });
            return t.Task;
        }


        /// <summary>
        /// Same popup as the retry one but typed RetryCancel; it has only a Retry button, so this
        /// popup never produces the Cancel result.
        /// </summary>
        internal static Task<RetryCancel> ShowTransactionRetryCancelPopup(World world, string messageId = null, Exception e = null)
        {
            var hud = world.GetGlobalComponent<HudComponent>();
            var t = new TaskCompletionSource<RetryCancel>();
            string fullErrorText = world.Localization.FormatString(messageId ?? "tech.error_connection_failed_txt");
            if (e != null && world.IsDev())
            {
                fullErrorText += "\n-- more info --\n";
                fullErrorText += e.ToString().Truncate(500);
            }
            hud.OnShowErrorPopup?.Invoke(
                            world.Localization.FormatString("tech.error_connection_failed_title"),
                            fullErrorText, false,

                            new List<HudComponent.ButtonAction>()
                            {
                                new HudComponent.ButtonAction() { TextId = "menu.common_retry", Callback = (s) => { t.TrySetResult(RetryCancel.Retry); } }
                            });
            return t.Task;
        }

        /// <summary>
        /// The answer is to "cancel the transaction?": the reconnect button completes with false
        /// and the cancel button with true.
        /// </summary>
        internal static Task<bool> ShowCancelTransactionPopup(World world)
        {
            var hud = world.GetGlobalComponent<HudComponent>();
            var t = new TaskCompletionSource<bool>();
            hud.OnShowErrorPopup?.Invoke(
                            world.Localization.FormatString("tech.error_connection_failed_title"),
                            world.Localization.FormatString("tech.error_do_you_want_to_cancel_transaction_txt"), false,

                            new List<HudComponent.ButtonAction>()
                            {
                                new HudComponent.ButtonAction(){TextId = world.Localization.FormatString("tech.try_reconnect_txt"), Callback = (s) => {t.TrySetResult(false); }},
                                new HudComponent.ButtonAction(){TextId = world.Localization.FormatString("menu.common_btn_cancel"), Callback = (s) => {t.TrySetResult(true); }},
                            });
            return t.Task;
        }

        /// <summary>
        /// Every 4 seconds the loop probes the TS link. A lifesign success marks the state
        /// Connected; if probing fails or the link is gone, it checks for internet and, when
        /// internet is available, tries one reconnect. The loop ends when AllowReconnection is
        /// false, and cancellation ends it as an OperationCanceledException. Task.Delay is not
        /// given ct, so cancellation is noticed only after the current delay ends.
        /// </summary>
        private async Task CheckTSConnectionTask(CancellationToken ct)
        {
            // While the flag is set, a second call returns at once instead of running a parallel
            // loop.
            if (isCheckTSConnectionTaskRunning)
                return;
            isCheckTSConnectionTaskRunning = true;

            // The link is looked up once; each pass re-reads its Connection, so a null here means
            // no probing on any pass.
            var tsLink = this.Links.Find(x => x.Id == GameClientComponent.TS);
            while (true)
            {
                if (!AllowReconnection)
                    break;

                await Task.Delay(4000);
                ct.ThrowIfCancellationRequested();

                // A reconnect already under way skips the whole pass, so the loop never starts a
                // second one.
                if (reconnectingToServer)
                    continue;

                bool isConnected = false;
                if (tsLink?.Connection != null)
                {
                    var conn = tsLink.Connection;
                    // A paused connection is reported as Paused and not probed until the next
                    // pass.
                    if (conn.Paused)
                    {
                        ConnectedState = ClientConnectedState.Paused;
                        continue;
                    }

                    // At most 12 lifesign checks with a 1 second wait after each failure, so a
                    // link that never answers costs about 12 seconds plus probe time, on top of
                    // the 4 second wait.
                    for (int i = 0; i < 12; i++)
                    {
                        // Probing stops when the connection is gone, a socket error was recorded
                        // by OnConnectionError, or the link reports disconnected; control then
                        // falls through to the internet check.
                        if (tsLink.Connection == null || socketError || !tsLink.Connection.IsConnected)
                        {
                            break;
                        }

                        // conn is the connection captured at the start of the pass, while the
                        // guard above reads tsLink.Connection afresh on each try.
                        var r = await conn.CheckLifesign(ct);
                        ct.ThrowIfCancellationRequested();

                        if (reconnectingToServer)
                            break;

                        if ((bool)r)
                        {
                            ConnectedState = ClientConnectedState.Connected;
                            isConnected = true;
                            break;
                        }
                        else
                        {
                            ConnectedState = ClientConnectedState.TryingToReachServer;
                            // wait 1 sec & try again
                            await Task.Delay(1000);
                        }
                    }
                }

                if (isConnected)
                    continue;

                if (reconnectingToServer)
                    continue;

                var internetAvailable = await Connectivity.IsInternetAvailable(delayToDetectInternetConnectionMS, ct);
                ct.ThrowIfCancellationRequested();

                // Without internet no reconnect is attempted; the loop waits for the next pass.
                if (!internetAvailable)
                    continue;

                // One reconnect attempt with no exception to report; success and failure both lead
                // to another pass.
                var b = await TryReconnectOnce(null, ct);
                ct.ThrowIfCancellationRequested();

                if ((bool)b)
                    continue;
            }
        }

        [AsyncVoidMethod]
        private async void OnUpgradeRequired(object sender, EventArgs e)
        {
            await CloseGameServerConnection();
            await CloseTransactionServerConnection();

            string title = World.Localization.FormatString(LocId.SAU_TechUpgradeRequiredTitle);
            string message = World.Localization.FormatString(LocId.SAU_TechUpgradeRequired, true);

            var hud = World.GetGlobalComponent<HudComponent>();
            hud.OnShowErrorPopup?.Invoke(
                            title, message, false,

                            new List<HudComponent.ButtonAction>() {
                                new HudComponent.ButtonAction(){TextId = LocId.SAU_MenuCommonBtnOk, Callback = null }
                            });
        }

        /// <summary>
        /// Handlers are removed in roughly reverse order, then debugDisplayCmp is cleared and
        /// base.OnStop runs last. The InboxComponent is looked up again here rather than stored, so
        /// removal targets whichever one is active now.
        /// </summary>
        public override void OnStop()
        {
            World.RemoveHandler<BannedFrom>(ClientLink.UserBanned, OnUserBanned);
            World.RemoveHandler<ClientLink.EventArgs>(ClientLink.UpgradeRequired, OnUpgradeRequired);
            Authentication.OpenSessionFailed -= Authentication_OpenSessionFailed;

            Connected -= GameClientComponent_Connected;
            World.Synchronization.SynchronizationException -= Synchronization_SynchronizationException;
            var inboxComponent = World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault();
            if (inboxComponent != null)
            {
                inboxComponent.GroupPlayInvitationReceived -= InboxComponent_GroupPlayInvitationReceived;
                inboxComponent.GroupPlayInvitationAnswerReceived -= InboxComponent_GroupPlayInvitationAnswerReceived;
            }

            OnlineFailed -= GameClientComponent_OnlineFailed;
            World.OnlinePlatform.Federation.DatacenterChanged -= Federation_DatacenterChanged;
            GameMatchmaking.LobbyStateChanged -= GameMatchmaking_LobbyStateChanged;
            HardReloadTrigged -= GameClientComponent_HardReloadTrigged;



            debugDisplayCmp = null;
            base.OnStop();
        }

        [AsyncVoidMethod]
        private async void Authentication_OpenSessionFailed(object sender, Exception e)
        {
            if (Authentication.TwoFAAuthRedirect != null)
                return;
            if (e is Ixtarex.OnlinePlatform.UpgradeRequiredException)
                return;

            if (reconnectingToServer)
                return;

            if (!(CurrentClientLink?.Id == TS || CurrentClientLink?.Id == GS))
                return;

            var error = e as ControlRequestFailedException;
            if (error != null)
            {
                // The code comes from the reply JSON; a missing key yields null and passes both
                // checks.
                var errorAlertCode = error.Reply["errorAlertCode"]?.Value<string>();
                if (errorAlertCode == "ERROR_USER_IS_BANNED")
                    return;
                if (errorAlertCode == "ERROR_CORE_ILLEGAL_STATE")
                    return; // probably already logged in openSession
            }

            OnConnectionError(CurrentClientLink, e);
        }

        /// <summary>
        /// TS errors outside a match only set socketError on a SocketException, which the health
        /// loop reads, and return. In a match the multiplayer reconnect loader is hidden. If the
        /// current link is TS, a matchmaking link or offline, and no reconnect, ban or request
        /// block applies, automatch is cancelled and the error is shown without base handling.
        /// Otherwise base handles it; a null link then only cancels automatch.
        /// </summary>
        protected override void OnConnectionError(ClientLink link, Exception e)
        {
            if (link?.Id == TS && !IsInMultiplayerGame)
            {
                if (e is System.Net.Sockets.SocketException)
                    this.socketError = true;
                return;
            }

            if (IsInMultiplayerGame)
            {
                ShowLoading(false, "ReconnectToMultiplayer");
            }

            // A matchmaking link here means the current link is not TS, no match is running and
            // the lobby state is None; for example a GS link during WaitingForReady is not one, so
            // unless offline it goes to base handling.
            bool isMatchmakingLink = !IsCurrentLinkTransactionServer && !IsInMultiplayerGame && GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.None;
            if ((IsCurrentLinkTransactionServer || isMatchmakingLink || CurrentClientLink.Offline) && !reconnectingToServer && !Authentication.IsFullyBanned && Authentication.CanMakeRequests)
            {
                if (currentAutomatchState != AutoMatchState.None)
                {
                    GameMatchmaking.CancelMatchmaking();
                }
                ShowConnectionError(e, link?.Id == GameClientComponent.GS);
                return;
            }

            base.OnConnectionError(link, e);
            if (link == null)
            {
                if (currentAutomatchState != AutoMatchState.None)
                {
                    GameMatchmaking.CancelMatchmaking();
                }
            }
            else
            {
                ShowConnectionError(e, link?.Id == GameClientComponent.GS);
            }
        }

        /// <summary>
        /// Only client multiplayer sessions report. Inner traces are prepended in braces, so with
        /// two inner exceptions the text is {inner2}, {inner1}, then the outer trace, with the
        /// message added at the end; it is sent fire-and-forget over the gameplay link.
        /// </summary>
        private void Synchronization_SynchronizationException(Exception e)
        {
            if (World.IsClientMultiplayer())
            {
                string trace = e.StackTrace;
                for (var ex = e.InnerException; ex != null; ex = ex.InnerException)
                {
                    trace = "{" + ex.StackTrace + "}\n\n" + trace;
                }

                if(e.Message != null)
                {
                    trace = trace + "\n\n" + e.Message;
                }
                LogRPCSyncErrorRequest(GameplayServerLink, CancellationToken, trace).FireAndForgetTask();
            }            
        }

        /// <summary>
        /// Errors are ignored while the current link is TS, and upgrade-required or maintenance
        /// exceptions are ignored here too. A transaction-server link with no reconnect, ban or
        /// request block gets one silent reconnect; otherwise, unless fully banned, base handling
        /// runs and the error popup follows.
        /// </summary>
        protected override void OnOnlineError(Exception e)
        {
            if(CurrentClientLink?.Id == TS)
            {
                return;
            }
            if (!(e is UpgradeRequiredException ure) &&
                !(e is MaintenanceBlockException mbe))
            {
                if (IsTransactionServerLink(CurrentClientLink) && !reconnectingToServer && !Authentication.IsFullyBanned && Authentication.CanMakeRequests)
                {
                    TryReconnectOnce(e, CancellationToken).FireAndForgetTask();
                }
                else if (!Authentication.IsFullyBanned)
                {
                    base.OnOnlineError(e);
                    ShowConnectionError(e, CurrentClientLink.Id == GameClientComponent.GS);
                }
            }
        }

        /// <summary>
        /// Ignored for TS outside a match. During a GS reconnect inside a match the client returns
        /// to TS and clears ReconnectingToGS. Outside a match a game-over popup is shown, MOBA or
        /// coop text by CurrentGameMode, and its OK resumes TS and clears the flag. Any other
        /// failure hides both reconnect loaders and shows one reconnect popup.
        /// </summary>
        private void GameClientComponent_OnlineFailed(object sender, Exception e)
        {
            if (CurrentClientLink?.Id == TS && !IsInMultiplayerGame)
                return;

            if (ReconnectingToGS)
            {
                if (IsInMultiplayerGame)
                {
                    ReconnectToTSFromMultiplayer();
                    ReconnectingToGS = false;
                    return;
                }

                string msg = CurrentGameMode == GameMode.MOBA ? "menu.error_moba_reconnect_game_over_body" : "error_coop_reconnect_game_over_body";

                var hud = World.GetGlobalComponent<HudComponent>();
                hud?.OnShowErrorPopup?.Invoke(
                        "menu.error_moba_reconnect_error_title",
                        msg, false,

                        new List<HudComponent.ButtonAction>()
                        {
                        new HudComponent.ButtonAction(){TextId = "menu.common_btn_ok", Callback = (r) =>
                        {
                            ResumeConnectionToTS();
                            ReconnectingToGS = false;
                        }}
                        });
            }
            else
            {
                var message = FormatErrorMessageFromException(e, true, true);
                ShowLoading(false, "ReconnectToMOBA");
                ShowLoading(false, "ReconnectToMultiplayer");
                if (!showingErrorPopup)
                {
                    // showingErrorPopup keeps repeated failures from stacking popups; the button
                    // clears it, shows the loader again in a match, and retries once with the
                    // original exception.
                    showingErrorPopup = true;

                    var hud = World.GetGlobalComponent<HudComponent>();
                    hud?.OnShowErrorPopup?.Invoke(
                        World.Localization.FormatString("tech.error_connection_failed_title"),
                        message,
                        false, new List<HudComponent.ButtonAction>()
                        {
                            new HudComponent.ButtonAction(){TextId = "tech.ReconnectButton", Callback = (r) =>
                                {
                                    showingErrorPopup = false;
                                    if (IsInMultiplayerGame)
                                    {
                                        ShowLoading(true, "ReconnectToMultiplayer");
                                    }
                                    TryReconnectOnce(e, CancellationToken).FireAndForgetTask();
                                }
                            }
                        });
                }
            }
        }
    }
}
