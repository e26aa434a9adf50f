/*
 * Connects this client to a game server and keeps the session usable afterwards.
 * ConnectToServerInternal authenticates, fetches a room, connects the link, opens a session and
 * handshakes, attaching link event handlers along the way. WatingForReadyLoop polls the
 * synchronization component and raises WaitingForReadyStateChanged. The remaining methods run
 * server switching, readiness checks and reconnection under timeouts or fallbacks. When a step
 * fails they restart synchronization, call a failure callback or show a retry popup.
 */
using Ixtarex.Aspects;
using Ixtarex.Components;
using Ixtarex.Engine;
using static Ixtarex.Engine.Connection;
using Ixtarex.Engine.Instancing;
using Ixtarex.Engine.Localization;
using Ixtarex.Engine.Morpheme;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public partial class GameClientComponent : ClientComponent, IFastAccess
    {
        /// <summary>
        /// Steps run in a fixed order, and a cancellation check follows most awaits, so a cancelled
        /// token stops the sequence before the next step starts.
        /// </summary>
        private async Task ConnectToServerInternal(ClientLink link, CancellationToken ct)
        {
            if (link.Offline)
                throw new ConnectionException($"No Offline mode for : {link.Id?.ToString()}");
            try
            {
                var r = await Authentication.Connect(ct);
                // A failed result stops the connect only when it carries an exception; a failure
                // without one goes on to fetch the room.
                if (!r && r.Exception != null)
                    throw r.Exception;
                ct.ThrowIfCancellationRequested();
                link.Room = await GetRoom(link, null, ct);
            }
            catch (Exception) { throw; }
            // Failures from connecting or fetching the room reach the caller as they are; this
            // check rejects a room that came back missing or invalid.
            if (link.Room == null || !link.Room.IsValid)
                throw new ConnectionException($"Failed to obtain a valid room: {link.Room?.ToString()}");
            OnBeginConnectToServer(link);
            var sw = Stopwatch.StartNew();
            await link.ConnectToServer(ct);
            ct.ThrowIfCancellationRequested();
            await Authentication.OpenAnonymousSession(ct);
            ct.ThrowIfCancellationRequested();
            // Failure and disconnect handlers are attached before the handshake so a drop during
            // handshaking is reported, while DataReceived is attached only once the handshake has
            // completed.
            link.ConnectionFailed += Link_ConnectionFailed;
            link.Disconnected += Link_Disconnected;
            sw = Stopwatch.StartNew();
            await Handshaking(link, ct);
            ct.ThrowIfCancellationRequested();
            link.DataReceived += Link_DataReceived;
            OnLinkConnected(link);
        }

        /// <summary>
        /// The linked source is kept in a field, and the loop repeats while that field is non-null.
        /// Each pass gets its own 30-second timeout, so a single wait on pending requests can never
        /// last longer than that.
        /// </summary>
        private async Task WatingForReadyLoop()
        {
            try
            {
                WatingForReadyLoopCancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);
                bool isWaitingForReady;
                isWaitingForReady = false;
                do
                {
                    GameSynchronizationComponent sync = World.GetGlobalComponent<GameSynchronizationComponent>();
                    using (var timeoutCTS = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken))
                    {
                        timeoutCTS.CancelAfter(TimeSpan.FromSeconds(30.0));
                        // While requests run, listeners are first told the client is not waiting.
                        // After the requests finish within the timeout, they are told it is
                        // waiting, but only if the lobby is in the WaitingForReady state.
                        if (sync.HasRunningRequest())
                        {
                            isWaitingForReady = false;
                            WaitingForReadyStateChanged?.Invoke(this, isWaitingForReady);
                            await sync.WaitForAllRequest(timeoutCTS.Token);
                            // For example, a sync request still running after 30 seconds trips the
                            // timeout and ends the loop here.
                            if (timeoutCTS.IsCancellationRequested)
                                break;
                            if (GameMatchmaking.CurrentLobbyState ==
                                GameMatchmakingComponent.MultiplayerLobbyState.WaitingForReady)
                            {
                                isWaitingForReady = true;
                                WaitingForReadyStateChanged?.Invoke(this, isWaitingForReady);
                            }
                        }
                        else
                        {
                            // With no pending request the event fires only on the change to
                            // waiting, not on every 500 ms pass.
                            if (!isWaitingForReady)
                            {
                                isWaitingForReady = true;
                                WaitingForReadyStateChanged?.Invoke(this, isWaitingForReady);
                            }
                        }

                        if (timeoutCTS.IsCancellationRequested)
                            break;

                        // A cancelled delay throws OperationCanceledException, which the empty
                        // catch absorbs, ending the loop.
                        await Task.Delay(500, timeoutCTS.Token);
                    }
                } while (WatingForReadyLoopCancellationTokenSource != null);
            }
            catch (Exception)
            {
            }
        }

        private async Task SwitchToGSServerOrLog()
        {
            try
            {
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken))
                {
                    // Cancelled by whichever comes first: this 20-second timeout or the
                    // component's own token.
                    cts.CancelAfter(20 * 1000); // 20 seconds timeout
                    var ct = cts.Token;
                    await SwitchToGSServer(ct);
                }

                // Reached only when the switch completes without throwing; a timeout or any other
                // exception leaves the flag as it was.
                IsProfileReleaseFromTS = true;
            }
            catch (Exception e)
            {
            }
        }

        private async void OnShowMandatoryUpdate()
        {
            // Skipped on server worlds; each call replaces eveStatusTaskSource with a new
            // completion source before the update is shown.
            if (World.IsServer != true)
            {
                eveStatusTaskSource = new TaskCompletionSource<bool>();
                await ShowMandatoryUpdate(CancellationToken, eveStatusTaskSource, false);
            }
        }

        private async void Link_ConnectionFailed(object sender, Exception e)
        {
            var hud = World.GetGlobalComponent<HudComponent>();
            // The online check is awaited so the message can reflect whether the client is online;
            // with no HudComponent, nothing is shown.
            var text = FormatErrorMessageFromException(e, true, await IsOnline());
            hud?.OnShowErrorPopup?.Invoke(World.Localization.FormatString("tech.error_connection_failed_title"), text,
                false, new List<HudComponent.ButtonAction>
                {
                    new HudComponent.ButtonAction {TextId = "menu.common_retry", Callback = OnRetryConnectionClicked}
                }, null, true);
        }

        /// <summary>
        /// Waits up to 10 seconds for the current client link, ending early when ConnectionFailed
        /// is raised during the wait.
        /// </summary>
        private async Task EnsureConnectionReady(CancellationToken ct)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                cts.CancelAfter(10 * 1000); // 10 seconds timeout

                void Failed(object source, Exception e)
                {
                    cts.Cancel();
                }

                EventHandler<Exception> eh = Failed;
                ConnectionFailed += eh;
                try
                {
                    await World.Client.GetCurrentClientLinkAsync(cts.Token);
                }
                finally
                {
                    // Runs on success, timeout or failure alike, so the handler never outlives
                    // this call and the loading indicator is always hidden.
                    ConnectionFailed -= eh;
                    ShowLoading(false, "EnsureConnectionReady");
                }
            }
        }

        private async Task AutoResumeExistingMultiplayerGame(CancellationToken ct)
        {
            // A reconnect is tried only when both the last room and the last faction are known;
            // otherwise it goes straight to the fallback below.
            if (lastRoomInfo != null && lastUserFaction != null)
            {
                try
                {
                    await ReconnectToLastGameServer(new Room(lastRoomInfo), new RoomUser(lastRoomUser), lastUserFaction,
                        ct);
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception e)
                {
                    // A failed or timed-out reconnect falls back as when there is no game to
                    // resume; only the caller's own cancellation ends here with nothing more.
                    var operationCanceled = e as OperationCanceledException;
                    // Example: if the caller's ct is cancelled, nothing more happens; if an inner
                    // timeout throws OperationCanceledException while ct is still live, the
                    // fallback still runs.
                    if (operationCanceled == null || !ct.IsCancellationRequested)
                    {
                        if (IsInMultiplayerGame)
                            ReconnectToTSFromMultiplayer();
                        else
                            World.Synchronization.StartSynchronization(true, null);
                    }
                }
            }
            else
            {
                if (IsInMultiplayerGame)
                    ReconnectToTSFromMultiplayer();
                else
                    World.Synchronization.StartSynchronization(true, null); // Resume Singleplayerd game
            }
        }

        private async Task ReconnectGameFromMultiplayer(System.Action failureCallback, CancellationToken ct)
        {
            try
            {
                // A failed ping triggers one reconnect attempt before the level transaction is
                // loaded.
                var pingresult = await PingOnce(TransactionServerLink, ct);
                if (!pingresult)
                {
                    await TryReconnectOnce(null, ct);
                }

                // Index -1 is passed as given. A server error in the result goes to
                // failureCallback; otherwise synchronization restarts.
                PlayerProfileSceneExtension.GetProfile(this.World).LoadLevelTransactionFromIndex(-1, res =>
                {
                    if (res.ServerError)
                    {
                        failureCallback?.Invoke();
                        return;
                    }

                    World.Synchronization.StartSynchronization(true, null);
                });
            }
            catch (Exception e)
            {
                // Exceptions from the ping, the reconnect or starting the load all end here; an
                // error reported later through the load's result goes to failureCallback through
                // the check above.
                failureCallback?.Invoke();
            }
        }
    }
}
