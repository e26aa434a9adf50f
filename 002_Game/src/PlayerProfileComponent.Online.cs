/*
 * Runs the online parts of the player profile lifecycle. After start, it records every visible,
 * unbought starter pack from the CRM store config and then posts a transaction. A reload refreshes
 * the game profile section, the CRM config and the "mobaProfile" section in that order, then runs
 * the post-start hook. Finishing the tutorial is either forwarded as a remote request or applied
 * locally. A game server can force-save the profile sections, discarding any exceptions.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        private async Task PostStartThreaded(CancellationToken ct)
        {
            // With no CRM or no matching user component this is null, so the whole method,
            // including PostTransaction, is skipped.
            GameCrmComponent GameCrmComponent = (GameCrmComponent)World.CRM?.GetUserComponent<CRMComponent>(FedId);
            if (GameCrmComponent != null)
            {
                if (GameCrmComponent.CrmConfig != null && GameCrmComponent.CrmConfig.IapStore != null && GameCrmComponent.CrmConfig.IapStore.Items != null)
                {
                    foreach (var item in GameCrmComponent.CrmConfig.IapStore.Items)
                    {
                        if (!item.Hidden &&
                            GameCrmComponent.IsStarterPack(item) &&
                            !GameCrmComponent.IsStarterPackBought(item.EntryId))
                        {
                            UniqueIaps.Add(item.EntryId);
                            // The timer is reset to DateTime.MinValue once per matching pack, but
                            // the result is the same whether one pack or many match.
                            CrmConfigRefreshTimer = DateTime.MinValue;
                        }
                    }
                }

                // Runs whenever the CRM component exists, even when the config or its store has no
                // items.
                await PostTransaction(ct, true);
            }
        }

        internal async Task ReloadProfileAsync(CancellationToken ct)
        {
            await WaitForProfileReady(ct);

            // Cancellation is checked after each awaited load, so a cancelled reload leaves the
            // later sections untouched.
            if (ct.IsCancellationRequested)
            {
                return;
            }

            await GameProfileSection.Load(ct);

            if (ct.IsCancellationRequested)
            {
                return;
            }

            // The loaded section is copied into the game object before subscribers are notified,
            // so handlers see the new data.
            GameProfileSection.ToGameObject(GameObject);

            if (CrmStandardDataReloaded != null)
            {
                CrmStandardDataReloaded(this, CrmStandardData);
            }

            if (World.CRM != null)
            {
                // This lookup and the config refresh use the component's own CancellationToken
                // rather than ct, so cancelling ct does not stop them.
                CRMComponent crm = await World.CRM.GetUserComponentAsync<CRMComponent>(FedId, CancellationToken);
                if (crm != null)
                {
                    await crm.RefreshCrmConfig(CancellationToken, true);
                }
            }

            var profile = Session.GetService<StorageService>().GetProfile();
            await ProfileSection.LoadSections(new List<ProfileSection> { profile.GetProfileSection<MobaSection>("mobaProfile") }, ct);

            if (ct.IsCancellationRequested)
            {
                return;
            }

            // The section is fetched again after LoadSections so MobaSection is read from the
            // freshly loaded data.
            var profileSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<MobaSection>("mobaProfile", ct);
            if (ct.IsCancellationRequested)
            {
                return;
            }

            MobaSection = profileSection.GetMobaInfo();

            OnPostStartThreaded();
        }

        private async Task NotifyFinishedTutorial(CancellationToken ct)
        {
            var remoteRequest = this.RemoteRequest("NotifyFinishedTutorial");
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync(ct);
                return;
            }

            // CRM is refreshed only on the first change from unfinished to finished. It is
            // fire-and-forget on the world token, so it is not tied to ct.
            if (!FinishedTutorial)
            {
                MoreAsync.FireAndForgetTask(RefreshCrm(World.CancellationToken));
            }

            FinishedTutorial = true;
        }

        private async Task GSForceSaveNoEtag(CancellationToken ct, bool saveMobaSection = false)
        {
            // Only a game server saves here; on any other server the method does nothing.
            if (!World.Server.IsGS())
            {
                return;
            }

            if (GameProfileSection != null)
            {
                // Keeps the highest version ever seen: with a stored 12 and a current 10, it stays
                // 12.
                HighestApplicationVersion = Math.Max(HighestApplicationVersion, GetApplicationVersion());
                GameProfileSection.FromGameObject(GameObject);

                try
                {
                    // The inner catch discards save and cancellation failures, so the moba section
                    // save below is still attempted.
                    try
                    {
                        await GameProfileSection.Save(false, ct);
                        ct.ThrowIfCancellationRequested();
                    }
                    catch (Exception)
                    {
                    }

                    if (saveMobaSection)
                    {
                        var profileSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<MobaSection>("mobaProfile", ct);
                        var section = profileSection;

                        PrepareMobaSection(section);

                        try
                        {
                            await ProfileSection.SaveSections(new List<ProfileSection> { section }, ct);
                            ct.ThrowIfCancellationRequested();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore this... 
                }
            }
        }
    }
}
