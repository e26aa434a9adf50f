/*
 * Makes the first connection to the transaction server link and handles the status that server
 * reports. FirstTSConnection repeats prepare, room lookup, connect and a lifesign check until a
 * pass succeeds; it then clears isFirstTime and starts CheckTSConnectionTask in the background.
 * CheckEveStatus queries the federation status once for the transaction server link, shows the
 * matching notice, and unpauses the world after that notice completes eveStatusTaskSource. Shared
 * fields include isFirstTime, firstTimeInShowEarlyPopup, eveStatusTaskSource and IsOptionalUpdate.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.OnlinePlatform.Configuration;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class GameClientComponent : ClientComponent
    {
        /// <summary>
        /// Loops until one full pass succeeds: prepare, pick a room, connect, and get a true
        /// lifesign from the TS link. Any exception or failed check leads to another attempt, while
        /// cancellation of the token ends the loop by passing the cancellation to the caller.
        /// </summary>
        public async Task FirstTSConnection(ClientLink link, CancellationToken ct)
        {
            // The loop is left by returning after a passing lifesign, by returning on
            // UpgradeRequiredException, or by rethrowing a cancellation of ct; other failures lead
            // to a popup and another pass.
            while (true)
            {
                try
                {
                    await this.Prepare(link, ct);

                    // Checking between awaited steps stops the sequence before the next step once
                    // a cancel has been requested.
                    ct.ThrowIfCancellationRequested();

                    var room = await GetRoom(link, null, ct);
                    // The room is stored on the link before ConnectToServer, which receives that
                    // same link.
                    link.Room = room;
                    ct.ThrowIfCancellationRequested();

                    await this.ConnectToServer(link, ct);

                    ct.ThrowIfCancellationRequested();

                    // The lifesign is read from the entry in Links whose Id equals TS, which need
                    // not be the link parameter.
                    var transactionLink = this.Links.Find(x => x.Id == TS);
                    if (transactionLink?.Connection != null)
                    {
                        var connection = transactionLink.Connection;
                        var ok = await connection.CheckLifesign(ct);

                        ct.ThrowIfCancellationRequested();

                        // A false result falls through to the throw below, so it is retried like
                        // any other failure.
                        if ((bool)ok)
                        {
                            this.isFirstTime = false;
                            // Not awaited, so this method returns as soon as the first lifesign
                            // passes.
                            this.CheckTSConnectionTask(ct).FireAndForgetTask();
                            return;
                        }
                    }

                    // A missing link, a missing connection or a failed lifesign becomes an
                    // exception, so a single catch path handles every retry.
                    throw new InvalidOperationException("Transaction server lifesign check did not succeed.");
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    throw;
                }
                catch (Exception e)
                {
                    if (e is UpgradeRequiredException)
                    {
                        // Leaves without success, so isFirstTime is unchanged and no monitoring
                        // task is started.
                        return;
                    }
                    if (e is MaintenanceBlockException)
                    {
                        var hudComponent = this.World.GetGlobalComponent<HudComponent>();

                        var tcs = new TaskCompletionSource<bool>();

                        hudComponent.OnShowErrorPopup?.Invoke(
                            this.World.Localization.FormatString(new LocId("tech.error_maintenance_title")),
                            this.World.Localization.FormatString(new LocId("tech.error_maintenance_body")),
                            false,
                            new List<HudComponent.ButtonAction>(),
                            null,
                            true);

                        // The retry popup below is reached only after this task completes.
                        await tcs.Task;
                    }

                    // Retry if internet is OK
                    if (await Connectivity.IsInternetAvailable(delayToDetectInternetConnectionMS, ct))
                    {
                        // With internet reachable, the server itself is reported as unreachable;
                        // once the popup is done the loop makes another pass.
                        await ShowTransactionRetryPopup(this.World, "tech.server_cannot_connect",  e);
                    }
                    else
                    {
                        await ShowTransactionRetryPopup(this.World, "tech.error_connection_failed_txt", e);
                    }
                }
            }
        }

        private async Task CheckEveStatus(ClientLink link, CancellationToken ct)
        {
            // Links other than the transaction server link return without doing anything.
            if (IsTransactionServerLink(link))
            {
                if (this.firstTimeInShowEarlyPopup)
                {
                    // Cleared before the await, so the status query runs at most once even if it
                    // throws.
                    this.firstTimeInShowEarlyPopup = false;
                    var eveStatus = await link.Connection.Session.Federation.GetEveStatus(ct);
                    // Each handled status sets a fresh completion source and passes it to its Show
                    // method; the default case leaves eveStatusTaskSource as it was.
                    switch (eveStatus)
                    {
                        case ConfigStatus.EveMaintenance:
                        case ConfigStatus.Maintenance:
                            eveStatusTaskSource = new TaskCompletionSource<bool>();
                            await ShowMaintenanceNotice(ct, eveStatusTaskSource);
                            break;
                        case ConfigStatus.MaintenanceBlock:
                            eveStatusTaskSource = new TaskCompletionSource<bool>();
                            await ShowMaintenanceBlock(ct, eveStatusTaskSource);
                            break;
                        case ConfigStatus.OptionalUpdate:
                        case ConfigStatus.BestPracticeUpdate:
                            eveStatusTaskSource = new TaskCompletionSource<bool>();
                            // True only for BestPracticeUpdate, which sets it apart from
                            // OptionalUpdate.
                            await ShowOptionalUpdate(ct, eveStatusTaskSource, eveStatus == ConfigStatus.BestPracticeUpdate);
                            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
                            {
                                IsOptionalUpdate = true;
                            }
                            break;
                        case ConfigStatus.MandatoryUpdate:
                        case ConfigStatus.EveMandatoryUpdate:
                        case ConfigStatus.VeEMandatoryUpdate:
                            eveStatusTaskSource = new TaskCompletionSource<bool>();
                            // True only for VeEMandatoryUpdate among the three mandatory statuses.
                            await ShowMandatoryUpdate(ct, eveStatusTaskSource, eveStatus == ConfigStatus.VeEMandatoryUpdate);
                            break;
                        default:
                            break;
                    }

                    // The world is unpaused only after the shown notice completes its source; if
                    // the field is null, no unpause happens here.
                    if (eveStatusTaskSource != null)
                    {
                        await eveStatusTaskSource.Task;
                        this.World.Unpause();
                    }
                }
            }
        }

    }
}
