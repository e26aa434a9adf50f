/*
 * Relays session alerts for a chosen set of credentials from the server to listeners of
 * OnHolosSessionAlertReceived. On the server, OnStart and OnStop start and stop an alert listener
 * that watches CurrentTargets for the HolosSession alert type only. Each matching alert becomes
 * event args and goes through HolosSessionAlertReceived, which is marked remote from server to
 * client before it raises the event. SetHolosSessionAlertTargets only changes the target list;
 * listening uses the new list only after RegisterTargetsForHolosSessionAlert restarts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class HolosSessionAlertEventArgs : EventArgs
    {
        public Credential SessionOwner { get; set; }
        public HolosSessionAlert.HolosSessionAction SessionAction { get; set; }
    }

    [Component("Online Platform/Social/Friends", false)]
    public class HolosSessionsComponent : SocialBaseComponent
    {
        /// <summary>
        /// Raised with this component as sender once an alert reaches HolosSessionAlertReceived
        /// locally.
        /// </summary>
        public event EventHandler<HolosSessionAlertEventArgs> OnHolosSessionAlertReceived;

        /// <summary>
        /// Credentials the listener subscribes to; StartAlerts reads this list at the moment it
        /// runs.
        /// </summary>
        public List<Credential> CurrentTargets { get; set; } = new List<Credential>();

        /// <summary>
        /// Null whenever no listener is active; StopAlerts resets it.
        /// </summary>
        private AlertListener alertListener;

        public override void OnStart()
        {
            base.OnStart();
            if (World.IsServer == true)
            {
                StartAlerts();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (World.IsServer == true)
            {
                StopAlerts();
            }
        }

        /// <summary>
        /// Alerts of any other type are ignored.
        /// </summary>
        void Alerts_NewAlertServer(object sender, Alert e)
        {
            if (e.Type == AlertType.HolosSession)
            {
                var alert = e as HolosSessionAlert;
                HolosSessionAlertReceived(this,
                    new HolosSessionAlertEventArgs { SessionOwner = alert.Credential, SessionAction = alert.SessionAction });
            }
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server)]
        public async Task<bool> SetHolosSessionAlertTargets(List<Credential> targetsCredential, bool replaceList = true,
            CancellationToken ct = default(CancellationToken))
        {
            // A default token is replaced with the component's own token.
            if (ct == default(CancellationToken))
                ct = CancellationToken;

            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke)
                return (bool) await remoteRequest.InvokeAsync(targetsCredential, replaceList, ct);

            var hasChanges = false;
            if (replaceList == true)
            {
                // With current [A,B], the new list [B,A] gives equal counts and full containment,
                // so false; [A,C] gives true because B is missing.
                hasChanges = targetsCredential.Count != CurrentTargets.Count ||
                             !CurrentTargets.All(targetsCredential.Contains);
                // The caller's list instance is stored as it is.
                CurrentTargets = targetsCredential;
            }
            else
            {
                // Union drops duplicates by default equality, and hasChanges stays false on this
                // path.
                CurrentTargets = CurrentTargets.Union(targetsCredential).ToList();
            }

            return hasChanges;
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server)]
        public async Task RegisterTargetsForHolosSessionAlert(CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = CancellationToken;

            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync(ct);
                return;
            }

            // Restarting picks up whatever CurrentTargets holds now.
            StartAlerts();
        }

        private void StartAlerts()
        {
            // Stopping first leaves at most one listener with the handler attached.
            StopAlerts();
            // With no session or an empty target list, nothing listens, so an empty list turns
            // alerts off.
            if (Session != null && CurrentTargets.Count > 0)
            {
                alertListener = Session.GetService<AlertService>().GetAlert();
                alertListener.AlertReceived += Alerts_NewAlertServer;
                alertListener.StartListening(CurrentTargets, new List<AlertType> {AlertType.HolosSession});
            }
        }

        private void StopAlerts()
        {
            if (alertListener != null)
            {
                // StopListening is not awaited; the handler is detached and the listener disposed
                // right away.
                alertListener.StopListening(CancellationToken.None).FireAndForgetTask();
                alertListener.AlertReceived -= Alerts_NewAlertServer;
                alertListener.Dispose();
                alertListener = null;
            }
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client)]
        public void HolosSessionAlertReceived(object sender, HolosSessionAlertEventArgs alert)
        {
            // When the call is forwarded, the local event is not raised here.
            if (this.RemoteCall().CheckAndInvoke(sender, alert)) return;

            OnHolosSessionAlertReceived?.Invoke(this, alert);
        }

        public virtual async Task<List<Credential>> FindHolosSessions(List<Credential> credentialList, CancellationToken ct)
        {
            var result = await Session?.GetService<HolosSessionService>().FindHolosSessions(credentialList, ct);
            // A cancelled call throws instead of returning the fetched list.
            ct.ThrowIfCancellationRequested();
            return result;
        }
    }
}
