/*
 * Server-side Moba game-mode logic for a player profile: it joins the shared Moba group found by a
 * name search, runs the Moba initialization sequence, fetches the player's Moba leaderboard rank
 * for the interface, applies Elo changes and saves the Moba profile section. Several methods
 * return at once when not running on the server. Most awaits are followed by a cancellation check
 * on the caller's token. NotifyClient either forwards a title and message as a remote request or,
 * locally, shows them in a localized error popup.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// Nothing happens off-server, when the profile is already in the group, when Moba is
        /// locked, or when its event is not available.
        /// </summary>
        private async Task TryJoinMobaGroupServer(System.Threading.CancellationToken ct)
        {
            if (!SceneExtentions.IsServer(this.World))
                return;
            if (IsInMobaGroup)
                return;

            if (!MobaUnlocked || !await IsCurrentEventAvailableServer(ct, EventType.Moba))
                return;

            var clanService = this.Session.GetService<ClanService>();

            // Only the first clan from this name search is used; an empty result leaves the
            // profile out of the group.
            List<Clan> clans = await clanService.SearchClan(GetMobaGroupName(), 100, 0, false, this.World.CancellationToken);
            ct.ThrowIfCancellationRequested();

            if (clans.Count > 0)
            {
                string groupId = clans.First().Id;
                int retryCount = 2;
                bool success = false;
                // The loop runs at most twice and ends early once a join returns OK, which also
                // sets IsInMobaGroup.
                while (retryCount > 0 && success == false)
                {
                    try
                    {
                        var r = await clanService.JoinClan(this.World.CancellationToken, groupId);
                        ct.ThrowIfCancellationRequested();
                        if (r != null && r.StatusCode == HttpStatusCode.OK)
                        {
                            IsInMobaGroup = true;
                            success = true; //finish the loop
                        }
                    }
                    catch (OnlineRequestFailedException ex)
                    {
                        // On a Conflict response the clan is left, so the next pass of the loop
                        // tries the join again; errors from leaving are ignored.
                        if (ex.Response?.StatusCode == HttpStatusCode.Conflict)
                        {
                            try
                            {
                                await clanService.LeaveClan(groupId, this.World.CancellationToken);
                                ct.ThrowIfCancellationRequested();
                            }
                            catch { }
                        }
                    }
                    catch (Exception)
                    { }

                    // The count drops whether the attempt threw or got a non-OK response, so
                    // failures never loop forever.
                    retryCount--;
                }
            }
        }

        /// <summary>
        /// The steps run in this order: score setup, event setup, group task, then score check,
        /// with a cancellation check after each.
        /// </summary>
        private async Task InitMobaGameMode(System.Threading.CancellationToken ct)
        {
            if (this.World.IsServer == false)
                return;

            if (!MobaUnlocked)
                return;

            await InitMobaScore(ct, false);
            ct.ThrowIfCancellationRequested();

            await InitEvent(ct, EventType.Moba);
            ct.ThrowIfCancellationRequested();

            await InitMobaGroupTask(ct);
            ct.ThrowIfCancellationRequested();

            await CheckMobaScore(ct);
            ct.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// The callback always gets a result: rank 0 with NoResult when there is no leaderboard id,
        /// or a timeout mark on cancellation; other errors pass the default result.
        /// </summary>
        public async Task GetMobaArenaRank(Action<ArenaRankResult> callback)
        {
            var rankResult = new ArenaRankResult();
            try
            {
                int rank = 0;
                string leaderboardId = GetCurrentLeaderboardId(EventType.Moba);
                if (leaderboardId != string.Empty)
                {
                    var leaderboardService = Session.GetService<LeaderboardService>();
                    LeaderboardData leaderboardData = await leaderboardService.GetLeaderboard(leaderboardId, LeaderboardSort.Descending).Top(0, 0, World.CancellationToken);

                    // Only the player's own entry is read; a rank of 17, for example, yields
                    // Success and is cached under the Moba event name, while 0 yields NoResult and
                    // is not cached.
                    rank = leaderboardData.myEntry.Rank;

                    if (rank > 0)
                        this.EventLastKnownRank[EventType.Moba.ToString()] = rank;
                }

                rankResult.Rank = rank;
                rankResult.Status = (rankResult.Rank > 0) ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.NoResult;
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException)
                {
                    rankResult.SetTimeout(false);
                }
            }

            callback?.Invoke(rankResult);
        }

        /// <summary>
        /// Only in maintenance is the section reloaded and the Elo adjusted, for example 1200 plus
        /// 25 gives 1225; the forced save runs either way, and errors are swallowed.
        /// </summary>
        private async Task ApplyMobaEloModification(bool isInMaintenance, int eloModification)
        {
            try
            {
                if (isInMaintenance)
                {
                    await ReloadMobaSection(this.CancellationToken);
                    MobaSection.EloScore += eloModification;
                }

                await GSForceSaveNoEtag(this.CancellationToken, true);
            }
            catch (Exception)
            { }
        }

        private async Task SaveMobaSection(System.Threading.CancellationToken ct)
        {
            if (!SceneExtentions.IsServer(this.World))
                return;

            if (MobaSection != null)
            {
                // The section is read again from storage and filled by PrepareMobaSection, so the
                // in-memory MobaSection is not what gets saved.
                var profile = Session.GetService<StorageService>().GetProfile();
                var mobaSection = await profile.GetProfileSection<MobaSection>("mobaProfile", ct);

                PrepareMobaSection(mobaSection);

                try
                {
                    await ProfileSection.SaveSections(new List<ProfileSection>() { mobaSection }, ct, "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.Moba.cs", "SaveMobaSection", 499);
                    ct.ThrowIfCancellationRequested();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Every call counts one transaction; a save happens only when forced or when ShouldSave
        /// allows it, and a synchronization is requested last.
        /// </summary>
        private async Task CompleteTransaction(bool forceSave, System.Threading.CancellationToken ct)
        {
            TransactionCountSinceLastSave++;

            if (IsDeveloper && this.World.IsServerOrClientOffline())
            {
                InnerSaveLocalProfile();
            }

            if (forceSave || ShouldSave)
            {
                await SaveProfile(ct, false);
            }

            if (IsDeveloper)
            {
                // Developer sessions wait for the server's configured transaction delay before
                // synchronizing.
                await Task.Delay((this.World.Server as GameServerComponent).ServerTransactionDelay);
            }

            this.World.Synchronization.RequestSynchronization();
        }

        private async Task NotifyClient(string title, string message)
        {
            var request = this.RemoteRequest("NotifyClient", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.Online.cs", "NotifyClient", 1017);
            if (request.ShouldInvoke)
            {
                await request.InvokeAsync(new object[] { title, message });
            }
            else
            {
                // Locally, reconnection is turned off before the popup shows the localized title
                // and message.
                this.World.GameClient().AllowReconnection = false;

                var hudComponent = World.GetGlobalComponent<HudComponent>();

                TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();
                hudComponent.OnShowErrorPopup?.Invoke(World.Localization.FormatString(title), World.Localization.FormatString(message), false, new List<HudComponent.ButtonAction>(), null, true);

                await taskSource.Task;
            }
        }
    }
}
