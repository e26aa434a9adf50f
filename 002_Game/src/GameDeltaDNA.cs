/*
 * Extends the DDNA analytics base so that initialisation waits for the profile, CRM data and a
 * push notification token before the base Init runs. Init creates a shared completion source once,
 * starts InitAsync without awaiting it and subscribes SetPushNotificationToken, which stores the
 * token for the platform and completes that source. InitAsync waits up to ten seconds for the
 * token, reads the config file, takes the environment key from CRM when it can and initialises the
 * base with the profile's FedId. TriggerEngagement downloads and shows image messages and raises
 * OnEngagement with their config.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using DDNA = Ixtarex.DeltaDNA.DDNA;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Instance = Ixtarex.Engine.GameApplication;
using System.IO;

namespace Game
{
    public class GameDeltaDNA : DDNA
    {
        /// <summary>
        /// Shared by SetPushNotificationToken and InitAsync: completed with true on a token and
        /// false on the timeout; only the first result counts.
        /// </summary>
        private TaskCompletionSource<bool> pnRegistrationTCS;

        public delegate void EngagementDelegate(Dictionary<string, object> config);

        public event EngagementDelegate OnEngagement;

        public override void Init(string userId = null)
        {
            CreateDelegated ();

            // Created once so a later Init call keeps any token result already set, and before
            // InitAsync starts, so its wait for the token sees it.
            if (pnRegistrationTCS == null)
            {
                pnRegistrationTCS = new TaskCompletionSource<bool>();
            }
            // Not awaited, so Init returns before the base is initialised.
            MoreAsync.FireAndForgetTask(InitAsync(CancellationToken));
            // This method has to be called in order to mark the current device for receiving push notifications
            NativeNotificationSystem.Instance.DeviceTokenReceived += SetPushNotificationToken;
        }

        public void SetPushNotificationToken(object sender, string token)
        {
            // Other platforms store nothing but still complete the wait below.
            switch (PlatformInfo.CurrentPlatform)
            {
                case PlatformInfo.PlatformType.iOS:
                case PlatformInfo.PlatformType.MobileTv:
                    PushNotificationToken = token;
                    break;
                case PlatformInfo.PlatformType.Android:
                    AndroidRegistrationID = token;
                    break;
            }
            if (pnRegistrationTCS != null) {
                // TrySetResult, so a second token, or one after the timeout, does not throw and
                // only updates the stored field.
                pnRegistrationTCS.TrySetResult (true);
            }
        }

        protected async Task InitAsync(CancellationToken ct) {
            var userComponent = await World.Profile.GetUserComponentAsync <PlayerProfileComponent>(ct);
            var crm = await World.CRM.GetUserComponentAsync<GameCrmComponent> (ct);

            // Wait until we receive the Push Notification Token
            // but in case there is no token, wait for 10 seconds.
            if(pnRegistrationTCS != null)
            {
                var completed = false;
                // With a token at 3 s, completed becomes true and the delayed check does nothing.
                // With no token, the wait ends with false after 10000 ms and initialisation goes
                // on without a token.
                MoreAsync.FireAndForgetTask(new Func<Task>(async () => {
                    await Task.Delay (10000);
                    if(!completed)
                        pnRegistrationTCS?.TrySetResult(false);
                })());
                completed = await pnRegistrationTCS.Task;
            }

            if (!ct.IsCancellationRequested) {
                ReadConfigFile();
                // Runs after ReadConfigFile so a CRM key overrides the file; with no CRM component
                // or a null key, the file's value stays.
                Config.environmentKey = crm?.DeltaDNAEnvironmentKey() ?? Config.environmentKey;
                // The userId argument of Init is not used here; the base gets the profile's FedId.
                base.Init((string)userComponent.FedId);
            }
         }

        public void TriggerEngagement(Engagement engagement)
        {
            RequestEngagement(engagement,
                (Engagement response) => {
                        ImageMessage imageMessage = ImageMessage.Create(response);
                        // Null means the response is not an image message, and nothing is shown.
                        if (imageMessage != null)
                        {
                            imageMessage.OnShow += OnEngagementReceived;
                            imageMessage.OnDidReceiveResources += () =>
                                                                    {
                                                                        imageMessage.Show();
                                                                    };
                            // Resources are cached under the stream cache path plus the assets
                            // subdirectory, or under the cache path alone when AssetsComponent is
                            // missing. Show runs only after they arrive.
                            imageMessage.FetchResources(Path.Combine(TalrolinStream.CachePath,
                                                        GameApplication.Instance.World.GetGlobalComponent<AssetsComponent>()?.Subdirectory ?? string.Empty));

                        }
                },
                (Exception exception) => {
                });
        }

        private void OnEngagementReceived(Dictionary<string, object> config)
        {
            if (config.ContainsKey ("layout")) {
                Newtonsoft.Json.Linq.JObject obj = config ["layout"] as Newtonsoft.Json.Linq.JObject;
                // Lifts the landscape background action value into a flat redirection key, so
                // OnEngagement listeners need not walk the layout JSON.
                if (obj["landscape"] != null && obj["landscape"]["background"] != null &&
                    obj["landscape"]["background"]["action"] != null && obj["landscape"]["background"]["action"]["value"] != null) {
                    config ["redirection"] = obj ["landscape"] ["background"] ["action"] ["value"].ToString ();
                }
            }

            OnEngagement?.Invoke(config);
        }

        public void EnterSection(string section)
        {
            // Fire-and-forget, so callers get no result or error.
            MoreAsync.FireAndForgetTask(EnterSectionAsync(section));
        }

        private async Task EnterSectionAsync(string section)
        {
            // With no session there is no storage service to query, so no engagement is requested.
            if (World.Authentication.Session == null) {
                return;
            }

            try {
                var userComponent = await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(World.CancellationToken);
                if (userComponent == null) {
                    return;
                }

                var profile = await World.Authentication.Session.GetService<StorageService>().GetProfile(World.Authentication.AnonymousCredential).GetStandardProfile (World.CancellationToken);
                if (profile != null) {
                    // Sent only when both the player component and a standard profile exist; any
                    // exception along the way is swallowed.
                    TriggerEngagement(new Engagement("TestDecisionPoint")
                                           .AddParam("userLevel", userComponent.GetPlayerLevel())
                                           .AddParam("revenue", profile.TotalSpent));
                }
            } catch (Exception) {
                //ignore
            }
        }
    }
}
