/*
 * Reacts to server control messages, connection failures and lifesign results for the game client,
 * and turns them into error, ban, update, maintenance and reconnection popups.
 * ControlMessageReceived reads each server message after the base handler runs. Handshake replies
 * store the server identity and the room to rejoin, and the other messages can kick the player,
 * stop a match or report bans and errors. ShowEarlyPopup checks the first lifesign of a link and
 * either retries, shows a blocking popup or throws to stop matchmaking. OnUpdate and OnPostUpdate
 * start the one-time automatic connection, show queued reconnection errors, refresh the developer
 * debug label and flush the socket each frame. Several flows share task completion sources that
 * popup buttons complete to resume the awaiting code.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Connection;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    public partial class GameClientComponent : Ixtarex.Engine.ClientComponent, IFastAccess
    {
        /// <summary>
        /// Builds the text for an error popup. Players get only a localized summary, while dev
        /// builds and developer profiles also get debug details. It returns an empty string for a
        /// null exception, which also ends the recursive call made for the inner exception.
        /// </summary>
        string FormatErrorMessageFromException(Exception e, bool addHeader = true, bool internetAvailable = true)
        {
            if (e == null)
            {
                return "";
            }
            // The profile may be null. That case is treated like a non-developer player below, so
            // only the short message is shown.
            PlayerProfileComponent profile = World.GetProfileComponent();

            //Extract innner most exception, if it exists.
            Exception OriginalException = e;
            // Walks down to the innermost exception, so a WebException wrapped in other exceptions
            // still decides the message. The outer exception stays in OriginalException for the
            // type check in the player branch.
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }


            string message = World.Localization.FormatString("tech.error_unknown_exception");
            // A DNS failure of the innermost WebException, or a caller that reports no internet,
            // swaps the generic message for the connection-failed text.
            if ((e as WebException)?.Status == WebExceptionStatus.NameResolutionFailure || !internetAvailable)
            {
                message = World.Localization.FormatString("tech.error_connection_failed_txt");
            }

            // This is the player path. It is taken unless the build is a dev build or the profile
            // is a developer who has not asked for simple messages. Only the localized summary is
            // returned.
            if (!GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>().IsDevBuild && (profile == null || !profile.IsDeveloper || profile.WantsSimpleErrorMessages))
            {
                // This checks the outermost exception, not the innermost one. An online request
                // error or a cancellation at the top is always shown to players as a connection
                // failure.
                if (OriginalException is IOnlineRequestException || OriginalException is OperationCanceledException)
                    message = World.Localization.FormatString("tech.error_connection_failed_txt");
                return message;
            }
            //General debug info
            string msg = addHeader ? $"{World.Localization?.FormatString(message) ?? message}\n------Aditional debug info------\n" : "";
            // Here e is already the innermost exception, so e.InnerException is null and the
            // recursive call adds an empty string. The result is the header, truncated with
            // Truncate(300).
            string aditionalInfo = (string.Format("{0}{1}", msg, FormatErrorMessageFromException(e?.InnerException, false)).Truncate(300));

            if (e is OnlineRequestFailedException)
            {
                OnlineRequestFailedException oex = e as OnlineRequestFailedException;
                // Request failures append the reason, the request and the HTTP status code. The
                // status code is blank when there is no response.
                return $"{aditionalInfo}\nOnline request exception : {oex.Reason}.\n Request : {oex.FedRequest} \n failed with code :{oex.Response?.StatusCode}\n";
            }
            if (e is OnlineRequestTimeout)
            {
                OnlineRequestTimeout oex = e as OnlineRequestTimeout;
                return $"{aditionalInfo}\nOnline request exception timeout. Request : {oex.FedRequest}\n";
            }
            return $"{aditionalInfo}\n{e?.Message}\n";
        }

        /// <summary>
        /// Process id of the server, taken from the "pid" field of the latest control message. It
        /// is null when that message has no pid. The debug label shows it as 0 when null.
        /// </summary>
        public int? ServerProcessId { get; private set; }

        /// <summary>
        /// Handles server control messages after the base handler has run. Messages that the
        /// server starts handle custom lobby actions and server errors (ban, upgrade, error popup).
        /// The server's reply to the handshake sets up the reconnection state.
        /// </summary>
        protected override void ControlMessageReceived(object sender, JObject message, MessageType messageType, string requestName)
        {
            //Cache server pid
            ServerProcessId = message["pid"]?.ToObject<int?>();

            //Regular control messages
            base.ControlMessageReceived(sender, message, messageType, requestName);

            // Any message that is not a reply was sent by the server on its own. Its "action" is
            // first matched, ignoring case, against the custom lobby actions.
            if (messageType != MessageType.Reply)
            {
                CustomRequestName action = CustomRequestName.LobbyUpdated;
                // A successful parse always ends in the return below, so custom actions never
                // reach the ServerError handling. A missing action formats as an empty string and
                // does not parse.
                if (Enum.TryParse($"{message["action"]}", true, out action))
                {
                    switch (action)
                    {
                        // Lobby updates and completed reconnections need no handling here. They
                        // are still consumed by the return.
                        case CustomRequestName.LobbyUpdated:
                        case CustomRequestName.ReconnectionCompleted:
                            break;
                        case CustomRequestName.KickFromServer:
                            // A kick leaves the lobby first and then shows the not-ready popup.
                            // The OK button has nothing left to do.
                            QuitMultiplayerLobby(false);
                            World.GetGlobalComponent<HudComponent>()?.OnShowErrorPopup?.Invoke("menu.error_moba_not_ready_title", "menu.error_moba_not_ready_body", false, new List<HudComponent.ButtonAction>
                                                            {
                                                                new HudComponent.ButtonAction()
                                                                {
                                                                    TextId = "menu.common_btn_ok",
                                                                    Callback = (string r) =>
                                                                    {
                                                                    }
                                                                }
                                                            }, null, true);

                            break;
                        case CustomRequestName.ServerFull:
                            // When the server is full, the client disconnects at once but leaves
                            // the lobby only when the player presses OK.
                            GameplayServerLink.Disconnect();
                            World.GetGlobalComponent<HudComponent>()?.OnShowErrorPopup?.Invoke("menu.error_moba_matchmaking_failed_title", "menu.error_moba_matchmaking_failed_body", false, new List<HudComponent.ButtonAction>
                                                        {
                                                            new HudComponent.ButtonAction()
                                                            {
                                                                TextId = "menu.common_btn_ok",
                                                                Callback = (string r) =>
                                                                {
                                                                    QuitMultiplayerLobby(false);
                                                                }
                                                            }
                                                        }, null, true);
                            break;
                        case CustomRequestName.StartMatchError:
                            // The lobby type is read before QuitMultiplayerLobby runs, so the
                            // error event still reports coop or MOBA correctly.
                            bool isCoop = CurrentLobbyType == LobbyType.Coop;
                            GameplayServerLink.Disconnect();
                            QuitMultiplayerLobby(false);
                            GroupPlayRoomError?.Invoke(this, isCoop ? GroupPlayErrorType.MatchError_COOP : GroupPlayErrorType.MatchError_MOBA);
                            break;
                        default:
                            break;
                    }
                    return;
                }
                RequestName gameRequest = default(RequestName);
                // Actions that are not custom actions are parsed again as a game request, and only
                // ServerError is handled.
                if (Enum.TryParse($"{message["action"]}", true, out gameRequest) && gameRequest == RequestName.ServerError)
                {
                    JArray bans = message["BannedFroms"] as JArray;
                    JToken update = message["UpgradeRequired"];
                    JToken reconnectionAllowed;
                    // The &= can only switch reconnection off. A message without
                    // "allow_reconnection" ANDs the flag with itself and leaves it unchanged.
                    AllowReconnection &= message.TryGetValue("allow_reconnection", out reconnectionAllowed) ? (bool)reconnectionAllowed : AllowReconnection;
                    // A "BannedFroms" array takes precedence over "UpgradeRequired", and both take
                    // precedence over the generic error popup.
                    if (bans != null)
                    {
                        List<BannedFrom> banList = bans.ToObject<List<BannedFrom>>();
                        if (banList.Count > 0)
                        {
                            // Only the first ban in the list is raised. An empty array raises
                            // nothing and shows no popup.
                            World.RaiseEvent(ClientLink.UserBanned, banList[0]);
                        }
                    }
                    else if (update != null && (bool)update)
                    {
                        World.RaiseEvent(ClientLink.UpgradeRequired, new ClientLink.EventArgs(World.Client.CurrentClientLink));
                    }
                    else
                    {
                        // The server names the exception type as a string, and it is resolved
                        // here. An unknown or missing name yields a type that IsAssignableFrom
                        // rejects, so it counts as a normal error.
                        Type exceptionType = MoreReflection.GetType(message.SafeGetString("exceptionType", ""));
                        bool isMultipleConnection = typeof(MultipleConnectionException).IsAssignableFrom(exceptionType);

                        HudComponent hud = World.GetGlobalComponent<HudComponent>();
                        // A multiple-connection error during profile linking means the handover
                        // worked. The success callback is shown instead of an error, but only if
                        // the HUD has one.
                        if (isMultipleConnection && IsLinkingProfiles && hud.OnShowHandoverCodeSuccess != null)
                        {
                            hud.OnShowHandoverCodeSuccess();
                        }
                        else
                        {
                            JToken allowClose;
                            // "allowclose" defaults to true, so the popup can be closed unless the
                            // server forbids it.
                            bool allowTheClose = message.TryGetValue("allowclose", out allowClose) ? (bool)allowClose : true;
                            HudComponent ms = World.GetGlobalComponent<HudComponent>();
                            string msg = World.Localization.FormatString($"{message["message"]}");
                            // The title is passed as sent, the message is localized first, and the
                            // server stack trace is appended after a blank line.
                            ms.OnShowErrorPopup?.Invoke($"{message["title"]}", $"{msg} \n\n {message["stackTrace"]}", allowTheClose, new List<HudComponent.ButtonAction>(), null, true);
                        }
                    }
                }
            }
            else if (messageType == MessageType.Reply)
            {
                RequestName request;
                // The handshake's reply from the server, parsed case-sensitively.
                if (Enum.TryParse($"{message["action"]}", out request) && request == RequestName.Handshake)
                {
                    // Crash reporting starts only when the server asks for it in the handshake.
                    if (message.SafeGetBool("EnableCrashlytics"))
                    {
                        Crashlytics.Instance.Start();
                    }
                    string newServerId = null;
                    if (message.TryGetValue("server_client_id", out JToken serverClientId))
                    {
                        newServerId = $"{serverClientId}";
                    }
                    // A handshake from a server id other than the stored one means the server
                    // changed. A reply without "server_client_id" also counts, because newServerId
                    // stays null. Reconnection is disabled, a restart popup is shown, and the old
                    // id and room state are kept.
                    if (!string.IsNullOrEmpty(ServerClientId) && newServerId != ServerClientId)
                    {
                        AllowReconnection = false;
                        ShowNewServerPopup().FireAndForgetTask();
                        return;
                    }

                    // On the first handshake, or one from the same server, the id is stored and
                    // the saved reconnection data is cleared before it is read again below.
                    ServerClientId = newServerId;
                    lastRoomInfo = null;
                    lastRoomUser = null;
                    lastUserFaction = null;

                    //Handle server being restarted or restored from app crash
                    PreviousMultiplayerGameMode = GameMode.None;
                    // The server flags a room that is no longer valid with "InvalidGSRoom". This
                    // counts as a lost game only if the client is not in a multiplayer game now.
                    WasInMultiplayerGame = message.SafeGetBool("InvalidGSRoom") && !IsInMultiplayerGame;

                    if (!WasInMultiplayerGame)
                    {
                        // With a valid room, the reconnection data is stored. TryGetValue sets
                        // lastRoomInfo to null when "ReconnectToRoom" is absent, and RoomUser is
                        // sent as a JSON string that is parsed only when non-empty.
                        message.TryGetValue("ReconnectToRoom", out lastRoomInfo);
                        var json = message.SafeGetString("RoomUser", "");
                        if (!string.IsNullOrEmpty(json))
                        {
                            lastRoomUser = JObject.Parse(json);
                        }
                        lastUserFaction = message.SafeGetString("UserFaction", "");
                        // If the server names a level to load, the client switches to it right
                        // away. An empty name is ignored.
                        if (message.TryGetValue("LevelToLoad", out JToken level))
                        {
                            string levelToSwitch = (string)level;
                            if (!string.IsNullOrEmpty(levelToSwitch))
                            {
                                (World.Synchronization as GameSynchronizationComponent).ClientSwitchLevel(levelToSwitch, null);
                            }
                        }
                    }
                    else
                    {
                        string gsGameMode = message.SafeGetString("GSGameMode", "");
                        if (!string.IsNullOrEmpty(gsGameMode))
                        {
                            // With a lost room, the game mode is saved so OnPostUpdate can choose
                            // the MOBA or coop text for its reconnection error. If parsing fails,
                            // gm keeps the enum's default value.
                            Enum.TryParse(gsGameMode, out GameMode gm);
                            PreviousMultiplayerGameMode = gm;
                        }
                    }
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            UpdateOnPause = true; // Enables OnUpdate() handler for lifesign to be processed when the game goes into background
            // Subscribes the handler that runs when the app returns to the foreground. OnDestroy
            // removes the same method group.
            World.AppResumed += World_EnterForeground;
            if (GameApplication.Instance.Args.UseDlc)
            {
                World.Dlc.DlcProgress += (o, data) =>
                {
                    // Logs the downloaded share as a fraction. For example, 512 of 1024 bytes
                    // gives 0.5, which ".0##" prints as ".5". Float division means a zero total
                    // gives NaN rather than an exception.
                    Logs.Diagnostics.Console.Instance.WriteLine("DLC Progress : {0}", (data.DownloadedSize / (float)data.DownloadTotalSize).ToString(".0##"));
                };
            }
            bool existsDevSilo = TalrolinStream.Exists(Path.Combine(GameApplication.Instance.DataPath, "DH6"));
        }

        protected override void OnDestroy()
        {
            World.AppResumed -= World_EnterForeground;
            if (GameApplication.Instance.Args.UseDlc)
            {
                World.Dlc.DlcProgress -= (o, data) =>
                {
                    Console.WriteLine("DLC Progress : {0}", (data.DownloadedSize / (float)data.DownloadTotalSize).ToString(".0##"));
                };
            }
            // Cancels a pending DLC wait, so code awaiting it gets a cancellation instead of
            // hanging after the component is gone.
            if (dlcTaskCompletionSource != null)
            {
                dlcTaskCompletionSource.TrySetCanceled();
                dlcTaskCompletionSource = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Chooses the link that becomes current after a link event. In the editor, a dropped
        /// gameplay server link falls back to the transaction server link. Elsewhere, a newly
        /// connected link becomes current, and any other event selects the first link whose Id
        /// equals TS, or null if there is none.
        /// </summary>
        protected override ClientLink DetermineCurrentClientLinkConnected(ClientLink link, LinkEvent linkEvent)
        {
            if (MainLoop.IsEditor)
            {
                if (IsGameplayServerLink(link) && linkEvent == LinkEvent.Disconnected)
                {
                    return TransactionServerLink;
                }
                else
                {
                    return base.DetermineCurrentClientLinkConnected(link, linkEvent);
                }
            }
            else if (linkEvent == LinkEvent.Connected)
            {
                return link;
            }
            return Links.FirstOrDefault(x => x.Id == TS);
        }

        /// <summary>
        /// Works only in dev builds. It creates the debug label once, using -1 as the "no label"
        /// marker, and deletes it when hidden. Showing it twice in a row does not create a second
        /// label.
        /// </summary>
        private static void ShowDebugInfos(bool doShow)
        {
            GameDebugAppPreferenceComponent component = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
            if (component != null && component.IsDevBuild)
            {
                DebugDisplayComponent debugComponent = GameApplication.Instance.World.GetGlobalComponent<DebugDisplayComponent>();
                if (debugComponent != null)
                {
                    if (LabelId == -1 && doShow)
                    {
                        DebugDisplayComponent.ShowDebugDisplayTexts = true;
                        // The label starts empty at the top left in white. DisplayDebugText fills
                        // it on every update.
                        LabelId = debugComponent.CreateText("", 0, 0, 1.0, TextFormatAlign.eTFA_ALIGN_LEFT, TextFormatVAlign.eTFVA_ALIGN_TOP, 0xffffff, 0);
                    }
                    else if (!doShow)
                    {
                        debugComponent.DeleteText(LabelId);
                        LabelId = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the client id, the datacenter and the version as newline-separated lines. A
        /// server line is added only when the server id is known and differs from the client id.
        /// </summary>
        public string GetBuildInformation()
        {
            string result = "";
            result += $"clientid: {GameApplication.Instance.ClientId} ({CurrentAnubisCommand}/{CurrentAnubisCommand})\n";
            if (!string.IsNullOrEmpty(GameApplication.Instance.ServerClientId) && GameApplication.Instance.ClientId != GameApplication.Instance.ServerClientId)
            {
                // The server silo is the third colon-separated field of the server id, so "a:b:c"
                // gives "c". Fewer than three fields make the indexer throw.
                string serverSilo = GameApplication.Instance.ServerClientId.Split(':')[2];
                result += $"server: {serverSilo}\n";
            }
            result += $"datacenter: {GameApplication.Instance.DataCenter}\n";
            result += $"version: {GameApplication.Instance.Version}\n";
            return result;
        }

        /// <summary>
        /// Returns the session identities and the player alias. It returns an empty string when
        /// nobody is signed in.
        /// </summary>
        public string GetClientInformation()
        {
            string result = "";
            Session fedSession = World.Authentication.Session;
            if (fedSession != null)
            {
                result += $"fed_id: {fedSession.FedId.FormattedCredential}\n";
                result += $"credential: {fedSession.Credential.FormattedCredential}\n";
                result += $"Ixtarex Player ID: {World.GetProfile().Alias}\n";
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the debug label text on every OnUpdate. It does nothing until ShowDebugInfos
        /// has created a label and a display component is set.
        /// </summary>
        void DisplayDebugText()
        {
            try
            {

                if (LabelId != -1 && debugDisplayCmp != null)
                {
                    string result = "";
                    if (reconnectingToServer)
                    {
                        result += $"reconnecting";
                    }
                    result += $"client id: {GameApplication.Instance.Defs.ClientID_Version}\n";
                    result += $"datacenter/silo: {GameApplication.Instance.DataCenter}/{GameApplication.Instance.Silo}\n";

                    ClientLink currentClientLink = World.Client.CurrentClientLink;
                    if (currentClientLink != null && currentClientLink.Settings != null)
                    {

                        ClientLink.LinkSettings currentClientLinkSettings = currentClientLink.Settings;
                        string noIt = currentClientLink.IsConnected ? "is connected" : "is not connected";
                        result += $"{currentClientLinkSettings.ServerType} {noIt} ({CurrentAnubisCommand}/{CurrentServerLocation})\n";

                        Connection connection = World.Client.CurrentClientLink.Connection;
                        if (connection != null)
                        {
                            result += $"server time: {connection.ServerTime}\n";
                            // The null-conditional covers the whole chain, so a missing server id
                            // prints an empty value. The third colon-separated field is shown, as
                            // in GetBuildInformation.
                            string serverInstanceId = connection.ServerClientId?.Split(':')[2];
                            result += $"server id: {serverInstanceId}\n";
                            result += $"server pid: {ServerProcessId ?? 0}\n";
                            // The remote endpoint is read only while the link is connected, and
                            // "none" is shown otherwise.
                            result += $"host: {(currentClientLink.IsConnected ? connection.RemoteEndPoint.ToString() : "none")}\n";
                        }
                        else
                        {
                            result += $"server time: unknown\n";
                            result += $"server id: unknown\n";
                            result += $"server pid: unknown";
                        }

                        result += $"utc time: {DateTime.UtcNow}\n";
                        result += $"local time: {DateTime.Now}\n";

                        Session fedSession = World.Authentication.Session;
                        if (fedSession != null)
                        {
                            result += $"fedid: {fedSession.FedId.FormattedCredential}\n";
                            result += $"cred: {fedSession.Credential.FormattedCredential}\n";
                            result += $"pass: {fedSession.Password}\n";
                        }

                        // Room slots and controller address are shown only for a link of server
                        // type "gs" that has a room.
                        if (currentClientLinkSettings.ServerType == "gs" && currentClientLink.Room != null)
                        {
                            result += $"Status : {currentClientLink.Room.AvailableSlots} / {currentClientLink.Room.Capacity}\n";
                            result += $"Host:{currentClientLink.Room.ControllerHost}\n";
                            result += $"Port:{currentClientLink.Room.ControllerPort}\n";
                        }
                        if (!string.IsNullOrEmpty(LastRequestExeption))
                        {
                            result += $"Exception:{LastRequestExeption}\n\n";
                        }
                    }
                    else
                    {
                        result += $"CurrentClientLink or CurrentClientLink.Settings is null\n";
                    }
                    result += $"version/revision: {GameApplication.Instance.Version}/{GameApplication.Instance.Revision}\n";
                    PlayerProfileComponent profile = World.TS_GetMainProfile();
                    if (profile != null)
                    {
                        result += $"EloScore:{profile.MobaSection.EloScore}\n";
                    }

                    debugDisplayCmp.SetText(LabelId, result);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sends a single ping on a new transaction server link and then checks its initial
        /// lifesign. If that lifesign reports a ban, the check shows it and the link is
        /// disconnected.
        /// </summary>
        private async Task FirstTSConnection(System.Threading.CancellationToken ct, ClientLink link)
        {
            await PingOnce(link, ct);
            if (link.Connection != null && CheckAndShowBansOnLifesignResponse(link.InitialLifesign))
            {
                link.Disconnect();
            }
        }

        public override void OnUpdate()
        {
            // The automatic connection runs once per component. It needs an enabled, online
            // transaction server link with AutoConnect set, and it is skipped in TestPlay mode.
            if (Enabled && World.PlayMode != PlayMode.TestPlay && IsCurrentLinkTransactionServer && AutoConnect && !AutoConnected && !CurrentClientLink.Offline)
            {
                // The flag is set before the task is started, so later frames do not start a
                // second connection while the first is still running.
                AutoConnected = true;
                FirstTSConnection(CancellationToken, CurrentClientLink).FireAndForgetTask();
            }
            // The base update runs first, then group play, and the debug label last, so the label
            // shows this frame's state.
            base.OnUpdate();
            UpdateGroupPlay();
            DisplayDebugText();
        }

        [Debug]
        public static void TestReconnection()
        {
            // Debug command that restarts synchronization with the argument true, to test the
            // reconnection path.
            GameApplication.Instance.World.Synchronization.StartSynchronization(true);
        }

        [Debug]
        public static void SendPing()
        {
            GameClientComponent GameClient = (GameClientComponent)GameApplication.Instance.World.Client;
            // Debug command that sends one ping on the current link without waiting for it.
            GameClient.PingOnce(GameClient.CurrentClientLink).FireAndForgetTask();
        }

        [Debug]
        public static void ReconnectOnce()
        {
            (GameApplication.Instance.World.Client as GameClientComponent).TryReconnectOnce().FireAndForgetTask();
        }

        public static void CheckLifesign()
        {
            // Starts a lifesign check on the current link's connection without waiting. It needs a
            // current link and a connection; no null checks are made.
            GameApplication.Instance.World.Client.CurrentClientLink.Connection.CheckLifesign().FireAndForgetTask();
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            // The reconnection error found at handshake is shown here and retried each frame until
            // the HUD and its popup handler exist. The flag stays set until the popup can be
            // shown.
            if (HasPendingMultiplayerErrorMsg)
            {
                // The saved game mode picks the body text. MOBA gets its own text, and every other
                // mode uses the coop text.
                string translationID = PreviousMultiplayerGameMode == GameMode.MOBA ? "menu.error_moba_reconnect_game_not_found_body" : "menu.error_coop_reconnect_game_not_found_body";
                var ghud = World.GetGlobalComponent<HudComponent>();
                HasPendingMultiplayerErrorMsg = ghud == null || ghud.OnShowErrorPopup == null;

                ghud?.OnShowErrorPopup?.Invoke("menu.error_moba_reconnect_error_title", translationID, false, new List<HudComponent.ButtonAction>
                {
                    new HudComponent.ButtonAction()
                    {
                         TextId = "menu.common_btn_ok",
                         Callback = (string r) => {}
                    }
                }, null, true);
                if (!HasPendingMultiplayerErrorMsg)
                {
                    // The saved mode is cleared only after the popup was shown, so the next
                    // handshake starts clean.
                    PreviousMultiplayerGameMode = GameMode.None;
                }
            }
            if (Enabled)
            {
                // Flushes the socket host after all of the frame's updates, so messages queued
                // during the frame go out in the same frame.
                EnetSocket?.FlushHost();
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            // The debug label is deleted on deactivation so it does not stay on screen, and the
            // marker goes back to -1.
            if (LabelId != -1)
            {
                debugDisplayCmp?.DeleteText(LabelId);
                LabelId = -1;
            }
        }

        /// <summary>
        /// Decides what happens after a link's first lifesign and waits for the popup it shows.
        /// Localization is loaded first so the popups use the profile language. A link that allows
        /// reconnection skips all checks and retries. In the other cases the method retries,
        /// returns, or throws to stop matchmaking.
        /// </summary>
        public async Task ShowEarlyPopup(System.Threading.CancellationToken ct, ClientLink link)
        {
            await UpdateLocalization(ct);

            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            bool doRetry = false;
            if (!link.Settings.AllowReconnect)
            {
                HudComponent hud = World.GetGlobalComponent<HudComponent>();
                var initialLifesign = LifesignResponse.From(link.InitialLifesign);
                // Without an initial lifesign, a popup is shown only when a signed-in session
                // failed to join because of a banned version. In every other case the method
                // returns without a popup or retry.
                if (initialLifesign == null)
                {
                    Session session = World.Authentication.Session;
                    if (session != null)
                    {
                        if (World.Client.JoinRoomError == GameClient.RoomJoinErrorType.HAS_BANNED_VERSION)
                        {
                            ConnectionErrorInfo err = new ConnectionErrorInfo
                            {
                                TitleTextId = "tech.error_connection_failed_title",
                                BodyTextId = "tech.error_connection_failed_txt"
                            };
                            // Confirming the popup marks a retry. Both answers complete source, so
                            // the await below continues.
                            ShowMaintenance(err.TitleTextId, err.BodyTextId, new Action<bool>((result) =>
                            {
                                if (result)
                                {
                                    doRetry = true;
                                }
                                source.TrySetResult(result);
                            }));
                            await source.Task.WithCancellation(false, ct);
                        }
                    }
                }
                else
                {
                    // Bans come first, then a required upgrade, then HTTP and validity errors.
                    if (CheckAndShowBansOnLifesignResponse(initialLifesign.ResponseJson))
                    {
                        //Show banned popup
                        eveStatusTaskSource = new TaskCompletionSource<bool>();
                        BannedFrom from;
                        if (GetBans(initialLifesign.ResponseJson, out from))
                        {
                            OnUserBanned(this, from);
                        }
                        await eveStatusTaskSource.Task;
                    }
                    else if (CheckAndShowUpgradeRequired())
                    {
                        //Show upgrade required popup
                        await ShowOptionalUpdate(ct, source, false);
                        await source.Task;
                        // After the player answers the update popup, this exception stops
                        // matchmaking instead of going on with an old build.
                        throw new OperationCanceledException("Upgrade pending"); //Don't proceed with matchmaking.
                    }
                    else
                    {
                        // The lifesign response is also read as a profile, for the "isvalid" flag
                        // and the redirect URL below.
                        JToken profile = initialLifesign.ResponseJson;

                        //Extract possible error info
                        ServerClientLifesignOutput lifesignInfo = initialLifesign.ResponseJson?.ToObject<ServerClientLifesignOutput>();
                        // The server message id becomes the popup body, or the connection-failed
                        // text if there is none. The title is the connection-failed title when
                        // there is no id and the unknown-exception title when there is one.
                        ConnectionErrorInfo possibleError = new ConnectionErrorInfo
                        {
                            BodyTextId = lifesignInfo?.MessageToClientStringID ?? "tech.error_connection_failed_txt",
                            DataCenter = lifesignInfo?.DataCenter ?? "",
                            Message = lifesignInfo != null ? lifesignInfo.Message : "",
                            StackTrace = initialLifesign.WebException?.StackTrace ?? "",
                            TitleTextId = String.IsNullOrEmpty(lifesignInfo?.MessageToClientStringID) ? "tech.error_connection_failed_title" : "tech.error_unknown_exception",
                            AllowClose = lifesignInfo?.AllowClose ?? true
                        };

                        // HTTP 410 shows a maintenance popup. A confirming result triggers a
                        // retry. This branch waits for the answer before reaching the
                        // retry check.
                        if (initialLifesign.ResponseHttpCode == HttpStatusCode.Gone)
                        {
                            ConnectionErrorInfo err = new ConnectionErrorInfo
                            {
                                TitleTextId = "tech.error_failed_to_connect_title",
                                BodyTextId = "tech.error_failed_to_connect_body",
                            };
                            ShowMaintenance(err.TitleTextId, err.BodyTextId, new Action<bool>((result) =>
                            {
                                if (result)
                                {
                                    doRetry = true;
                                }
                                source.TrySetResult(result);
                            }));
                            await source.Task.WithCancellation(false, ct);
                        }
                        else if (initialLifesign.ResponseHttpCode == HttpStatusCode.ServiceUnavailable)
                        {
                            // ShowMaintenanceBlock returns once its popup is shown, without
                            // waiting for an answer. The exception then cancels matchmaking while
                            // the popup stays open.
                            await ShowMaintenanceBlock(ct, source);
                            throw new OperationCanceledException("Client matchmaking cancelled");
                        }
                        else if (initialLifesign.ResponseHttpCode != HttpStatusCode.OK)
                        {
                            // Any status other than 200, 410 and 503 is treated as an unreachable
                            // server.
                            throw new OPCannotConnectException("Cannot reach server.");
                        }
                        else if (!(bool)profile["isvalid"])
                        {
                            // An invalid profile shows a sign-in failure. A body id containing
                            // "fed2.105" picks the first variant, and any other id picks the
                            // second.
                            string translationId = possibleError.BodyTextId.Contains("fed2.105") ? "menu.error_sso_login_failed_txt1" : "menu.error_sso_login_failed_txt2";
                            hud.OnShowErrorPopup?.Invoke(possibleError.TitleTextId, translationId, possibleError.AllowClose, new List<HudComponent.ButtonAction>()
                            {
                                new HudComponent.ButtonAction()
                                {
                                    TextId = "menu.common_quit",
                                    Callback = (string r) =>
                                    {
                                        ReturnToMainMenuAsync(World).FireAndForgetTask();
                                    }
                                },
                                new HudComponent.ButtonAction()
                                {
                                    TextId = "menu.common_btn_ok",
                                    Callback = (string r) =>
                                    {
                                        // OK loads the broken-connection level after a one-second
                                        // delay. Quit returns to the main menu.
                                        hud.RequestDelayedLoadLevel("MLSP:/Map__Base/sectors/shared/_base/ui/sn_badgecase_broken_connection", true);
                                        hud.StartDelayedLoadLevel(1f);
                                    }
                                }
                            }, null, true);
                            // The redirect page opens as soon as the popup is shown, without
                            // waiting for a button.
                            BrowserComponent.OpenWebSite(profile.SafeGetString("urlToGoWhenInvalid", ""));
                        }
                        else
                        {
                            // Without a web exception, the status counts as Success and goes to
                            // the default branch, which shows the "continue without connection"
                            // popup.
                            WebExceptionStatus webExceptionStatus = initialLifesign.WebException?.Status ?? WebExceptionStatus.Success;
                            switch (webExceptionStatus)
                            {
                                case WebExceptionStatus.ConnectFailure:
                                case WebExceptionStatus.ConnectionClosed:
                                case WebExceptionStatus.ProtocolError:
                                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                                case WebExceptionStatus.RequestProhibitedByProxy:
                                case WebExceptionStatus.NameResolutionFailure:
                                case WebExceptionStatus.RequestCanceled:
                                    // These network failures cancel matchmaking quietly, without a
                                    // popup.
                                    throw new OperationCanceledException("Client has cancelled");
                                default:
                                    string translationId = possibleError.BodyTextId;
                                    if (webExceptionStatus == WebExceptionStatus.NameResolutionFailure)
                                    {
                                        translationId = World.Localization.FormatString(translationId);
                                        translationId = $"{translationId}\n\n{initialLifesign.WebException.Message}";
                                    }
                                    //Progress without connection
                                    hud.OnShowErrorPopup?.Invoke(possibleError.TitleTextId, translationId, possibleError.AllowClose, new List<HudComponent.ButtonAction>()
                                    {
                                        new HudComponent.ButtonAction()
                                        {
                                            TextId = "menu.common_quit",
                                            Callback = (string r) =>
                                            {
                                                // Both buttons complete source with false and remove
                                                // the HUD's popup handler. Quit also returns to the
                                                // main menu.
                                                source.SetResult(false);
                                                hud.OnShowErrorPopup = null;
                                                ReturnToMainMenuAsync(World).FireAndForgetTask();
                                            }
                                        },
                                        new HudComponent.ButtonAction()
                                        {
                                            TextId = "menu.common_continue",
                                            Callback = (string r) =>
                                            {
                                                source.SetResult(false);
                                                hud.OnShowErrorPopup = null;
                                            }
                                        }
                                    }, null, true);
                                    // The method waits here until one of the two buttons is
                                    // pressed.
                                    await source.Task;
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                doRetry = true;
            }

            if (doRetry)
            {
                // Retrying goes through the usual failed-link handling. It is reached when
                // reconnection is allowed or when a maintenance popup was confirmed.
                HandleFailedClientLink(link);
            }
        }

        /// <summary>
        /// A fresh task source is created for each ban, so ShowEarlyPopup waits for this popup's
        /// answer and not an older one.
        /// </summary>
        private void OnUserBanned(object sender, BannedFrom e)
        {
            eveStatusTaskSource = new TaskCompletionSource<bool>();
            ShowBanMessage(e);
        }

        private void ShowBanMessage(BannedFrom from)
        {
            // The ban text is localized with assets loaded for this ban, using the current
            // language code.
            from.LoadBanAssetsFromFile(World);
            string msg = from.GetLocalizedMessage(World.Localization.Language.LanguageCode);
            ShowBanPopup(msg, async (acceptReward) =>
            {
                // ShowBanPopup's only button passes true, so this path always opens the help page.
                // The page uses the help URL template with its language placeholder replaced.
                if (acceptReward)
                {
                    BrowserComponent.OpenWebSite(GameApplication.Instance.Defs.HELP_URL_TEMPLATE.Replace(GameApplication.Instance.Defs.LANG, World.Localization.Language.LanguageFromFederation));
                }

                // A ban without an expiration finishes client matchmaking. A ban that expires does
                // not.
                if (from.Expiration == null)
                {
                    HandleFinalizeDoClientMatchmaking();
                }

                // Completing the source lets the awaiting ShowEarlyPopup continue after the player
                // answers.
                eveStatusTaskSource.SetResult(true);

                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Shows the optional update popup. Accepting opens the game update page, and either answer
        /// completes source once, so ShowEarlyPopup can then cancel matchmaking.
        /// </summary>
        async Task ShowOptionalUpdate(System.Threading.CancellationToken ct, TaskCompletionSource<bool> source, bool withWifi)
        {
            await UpdateLocalization(ct);

            ShowUpdatePopup("update_optional", (result) =>
            {
                if (result)
                {
                    World.Browser?.ShowGameUpdate();
                }

                if (!source.Task.IsCompleted && !source.Task.IsCanceled && !source.Task.IsFaulted)
                {
                    source.SetResult(true);
                }
            });
        }

        /// <summary>
        /// Shows the mandatory update popup. On any answer it clears the pause and resume handlers
        /// and loads the loading level, unloading the current one. It does not complete source, so
        /// nothing waiting on it continues.
        /// </summary>
        async Task ShowMandatoryUpdate(System.Threading.CancellationToken ct, TaskCompletionSource<bool> source, bool withWifi)
        {
            await UpdateLocalization(ct);

            ShowUpdatePopup("update_mandatory", (result) =>
            {
                if (result)
                {
                    World.Browser?.ShowGameUpdate();
                }

                GameApplication.Instance.World.AppPause = null;
                GameApplication.Instance.World.AppResumed = null;
                World.StartDelayedLoadLevel("MLSP:/Map__Base/sectors/shared/_base/ui/loading", 0, unloadCurrent: true);
                GameApplication.Instance.World.ShowUnuloadVariable = false;
            });
        }

        /// <summary>
        /// Shows the maintenance notice and completes source on any answer. The state check keeps a
        /// second answer from throwing.
        /// </summary>
        async Task ShowMaintenanceNotice(System.Threading.CancellationToken ct, TaskCompletionSource<bool> source)
        {
            await UpdateLocalization(ct);

            ShowUpdatePopup("maintenance_notice", (result) =>
            {
                if (!source.Task.IsCompleted && !source.Task.IsCanceled && !source.Task.IsFaulted)
                {
                    source.SetResult(true);
                }
            });
        }

        /// <summary>
        /// Shows the maintenance block popup. Confirming opens the maintenance notice page and
        /// exits the game, and any other answer does nothing. Source is not completed.
        /// </summary>
        async Task ShowMaintenanceBlock(System.Threading.CancellationToken ct, TaskCompletionSource<bool> source)
        {
            await UpdateLocalization(ct);

            ShowUpdatePopup("maintenance_block", (result) =>
            {
                if (result)
                {
                    World.Browser.ShowMaintenanceNotice();
                    ExitGame();
                }
            });
        }

        /// <summary>
        /// Loads the language pack for the profile language and waits for the LanguageChanged
        /// event. The handler is subscribed before UpdatePack, so an event raised during that call
        /// is still seen. The state check completes the source only once.
        /// </summary>
        async Task UpdateLocalization(System.Threading.CancellationToken ct)
        {
            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            World.Localization.LanguageChanged += (o, e) =>
            {
                if (!source.Task.IsCompleted && !source.Task.IsCanceled && !source.Task.IsFaulted)
                {
                    source.SetResult(true);
                }
            };
            // The profile must exist, because its language is read without a null check.
            PlayerProfileComponent userProfile = World.GetProfile();
            World.Localization.UpdatePack(userProfile.ProfileLanguage);
            await source.Task.WithCancellation(false, ct);
        }

        /// <summary>
        /// Shows the connection-failed popup. Both buttons exit the game, and customer care opens
        /// the help page first. The method returns right after showing the popup.
        /// </summary>
        async Task ShowNoInternetPopup()
        {
            HudComponent hud = World.GetGlobalComponent<HudComponent>();
            await Task.CompletedTask;
            hud.OnShowErrorPopup?.Invoke(World.Localization.FormatString(new LocId("tech.error_connection_failed_title"))
                , $"{World.Localization.FormatString(new LocId("tech.error_connection_failed_txt"))}", false, new List<HudComponent.ButtonAction>
                {
                        new HudComponent.ButtonAction()
                        {
                            TextId = "menu.settings_customer_care",
                            Callback = (string r) =>
                            {
                                World.Browser.ShowCoolBlueHelp();
                                ExitGame();
                            }
                        },
                        new HudComponent.ButtonAction()
                        {
                            TextId = "menu.common_quit",
                            Callback = (string r) =>
                            {
                                ExitGame();
                            }
                        }
                }, null, true);
        }

        /// <summary>
        /// Shows a ban popup that cannot be closed, with a single customer-care button that calls
        /// the action with true.
        /// </summary>
        private void ShowBanPopup(string msg, Action<bool> action)
        {
            HudComponent hud = World.GetGlobalComponent<HudComponent>();
            hud.OnShowErrorPopup?.Invoke(World.Localization.FormatString(new LocId("tech.error_banned_title"))
             , msg, false, new List<HudComponent.ButtonAction>
             {
                        new HudComponent.ButtonAction()
                        {
                            TextId = "menu.settings_customer_care",
                            Callback = (string r) =>
                            {
                                action(true);
                            }
                        }
             }, null, false);
        }

        /// <summary>
        /// Shows a restart popup after the server changed. The returned task completes only when
        /// the button is pressed, after KillProcess has been called with 100.
        /// </summary>
        Task<bool> ShowNewServerPopup()
        {
            HudComponent hud = World.GetGlobalComponent<HudComponent>();
            var source = new TaskCompletionSource<bool>();
            hud.OnShowErrorPopup?.Invoke("", "tech.new_server", false, new List<HudComponent.ButtonAction>
            {
                        new HudComponent.ButtonAction()
                        {
                            TextId = "menu.common_restart",
                            Callback = (string s) =>
                            {
                                World.GameClient().KillProcess(null, 100);
                                source.TrySetResult(true);
                            }
                        }
            }, null, true);
            return source.Task;
        }
    }
}
