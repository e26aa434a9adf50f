using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System.Threading;
using System.Runtime.ExceptionServices;
using Ixtarex.Engine.Headless;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    [Component("Online Platform/Business/CRM", false)]
    [KeepInHeadlessMode(true)]
    public partial class CRMComponent : CrmBaseComponent, IPointCut
    {
        /// <summary>
        /// Budget for fetching the user's CRM data provider during server init; InitAsync links it
        /// with the component token and stops waiting when either fires.
        /// </summary>
        public int TimeoutMS { get; set; } = 30_000;

        /// <summary>
        /// When set, a refresh skips the backend and uses only the bundled preconfiguration file.
        /// </summary>
        public bool DoNotLoadConfig { get; set; }
        private bool autoDestroy = true;

        /// <summary>
        /// When point cuts are not allowed, this decides whether matched actions are kept in
        /// pendingActions for later or dropped.
        /// </summary>
        public bool ShouldQueueActions { get; set; }

        // Counter for the next instance ID
        private static int nextInstanceId = 0;

        // Dictionary to map instance IDs to CRMComponent objects
        private static Dictionary<int, CRMComponent> instancesIdMap = new Dictionary<int, CRMComponent>();

        // Current instance ID of this CRMComponent
        private int instanceId;

        // Variable to store the point cut actions
        private List<PointCutAction> pointCutActions;

        // List that contains all the point cuts that are in queue to be checked
        private List<PointCutTrigger> delayedPointcuts;

        // Actions that were triggered while point cuts were not allowed
        private List<PendingActions> pendingActions;

        // Timestamp value for the CRM config
        /// <summary>
        /// This is the time of the last CRM config refresh on the server.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public DateTime ConfigTimestamp
        {
            // Changing this on the server marks it dirty through NotifySet, and OnPropertyChanged
            // then asks for a synchronization.
            get => configTimestamp;
            protected set => NotifySet(ref configTimestamp, value);
        }
        private DateTime configTimestamp;

        /// <summary>
        /// This is the raw JSON that backend had sent. It is synchronised to the client.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        protected string CrmJsonString
        {
            // The JSON travels as a string and not as the parsed object; the client rebuilds
            // StandardCrm.Data from it in the setter.
            get => CrmConfig?.JsonConfigStr;
            set
            {
                // A null string clears the config. An identical string is ignored, so syncing the
                // same JSON again fires no CrmDataSet and causes no database refresh.
                if (value == null)
                {
                    CrmConfig = null;
                }
                else if (value != CrmJsonString)
                {
                    CrmConfig = new StandardCrm.Data(value);
                }
            }
        }

        /// <summary>
        /// Waits for the next CrmDataSet when no config exists yet. Cancelling the token ends the
        /// wait with OperationCanceledException. The handler is removed on every path, so repeated
        /// calls leave no subscribers behind.
        /// </summary>
        public async Task<StandardCrm.Data> CrmConfigAsync(CancellationToken ct)
        {
            if (CrmConfig == null)
            {
                TaskCompletionSource<StandardCrm.Data> tcs = new TaskCompletionSource<StandardCrm.Data>();
                // Cancelling completes the same task the handler would, so the await cannot hang
                // after cancellation.
                using var _ = ct.Register(() => tcs.TrySetCanceled());
                void handler(object sender, CrmDataSetArgs args) => tcs.TrySetResult(args.NewData);

                CrmDataSet += handler;
                try
                {
                    await tcs.Task;
                    ct.ThrowIfCancellationRequested();
                }
                finally
                {
                    CrmDataSet -= handler;
                }
            }
            return CrmConfig;
        }

        /// <summary>
        /// This property is the current CRM config that is set to the CRMComponent. It is synchroniased between the
        /// client and the server, when it gets set.
        /// </summary>
        public StandardCrm.Data CrmConfig
        {
            get => crmConfig;
            // Order matters: the databases get their changers and listeners are told before
            // pointCutActions is swapped. Handlers running inside CrmDataSet therefore still see
            // the previous action list.
            protected set
            {
                var oldData = CrmConfig;
                // NotifySet returns true only on a real change. Assigning null first and then the
                // new data, as forceRefresh does, makes an equal config count as a change.
                if (NotifySet(ref crmConfig, value))
                {
                    if (CrmConfig != null)
                    {
                        RefreshDatabases();
                        CrmDataSet?.Invoke(this, new CrmDataSetArgs(oldData, CrmConfig));
                        // A null config keeps the last action list. Point cuts still match the old
                        // rules after a clear.
                        pointCutActions = CrmConfig.PointCutActions;
                    }
                    // Notify the World to sync the data when possible.
                    World.Synchronization.SetComponentPropertyDirty(this, nameof(CrmJsonString));
                }
                // Runs even when the value did not change, so every non-null assignment reports a
                // refresh attempt to listeners and to the client.
                if (CrmConfig != null)
                {
                    NotifyCrmRefreshAttempted();
                }
            }
        }
        private StandardCrm.Data crmConfig;

        // Provider to get the CrmData.
        private ICrmStandardDataProvider provider;
        private CrmStandardData crmData => provider?.CrmStandardData;

        public event EventHandler CrmExpired; // event that happens when config gets old-aged
        /// <summary>
        /// invoked when we try to refresh crm
        /// </summary>
        public event EventHandler<StandardCrm.Data> CrmRefreshAttempted;
        public event EventHandler<CrmDataSetArgs> CrmDataSet;

        public event EventHandler<PointCutResultData> PointCutResult;

        public event EventHandler<PointCutTrigger> PointcutBeforeItIsChecked;

        /// <summary>
        /// Event that is triggered when any PointCutAction is activated
        /// </summary>
        public event EventHandler<PointcutActionTriggeredArgs> PointcutActionTriggered;

        // the refresh task completion source that is used to wait for finishing the current refresh process.
        private TaskCompletionSource<StandardCrm.Data> refreshTcs;

        // the token source for a queued refresh attempt after a language change
        private CancellationTokenSource queuedCts;
        private const int defaultDelay = 1;

        public CancellationTokenSource PopUpCancellationTokenSource;
        public CancellationToken PopUpCancellationToken;

        /// <summary>
        /// This method returns the changer JSON corresponding to the particular database if it exists.
        /// Otherwise return an empty <see cref="JObject"/>.
        /// </summary>
        private static JObject GetChangerJson(JObject gameParams, string dbPath)
        {
            // Looks up an entry named after the database file without its extension, so
            // "Data/items.db" uses the key "items". A file with no entry gives null here; a
            // missing or empty _OverrideTables gives an empty object.
            if (gameParams is JObject obj && obj["_OverrideTables"] is JToken tables && tables.HasValues)
            {
                var name = Path.GetFileNameWithoutExtension(dbPath);
                return tables[name] as JObject;
            }
            return new JObject();
        }

        public static CRMDatabaseChanger GetChanger(JObject gameParams, string dbPath) => new CRMDatabaseChanger(GetChangerJson(gameParams, dbPath));

        public Database GetDatabase(string dbPath) => PerUserDatabase.GetDatabase(dbPath, FedId, false);

        private void StartDatabase()
        {
            PerUserDatabase.DatabaseLoaded += PerUserDatabase_DatabaseLoaded;
        }

        private void StopDatabase()
        {
            PerUserDatabase.DatabaseLoaded -= PerUserDatabase_DatabaseLoaded;
        }

        private void RefreshDatabases()
        {
            foreach (var kv in PerUserDatabase.GetDatabases(FedId))
            {
                // Runs on every config change, so databases that are already loaded pick up the
                // new override tables. Databases loaded later are handled by
                // PerUserDatabase_DatabaseLoaded.
                kv.Value.Changer = GetChanger(CrmConfig?.RawGameParameters, kv.Key);
            }
        }

        private void PerUserDatabase_DatabaseLoaded(PerUserDatabase.DatabaseLoadedArgs obj)
        {
            obj.Database.Changer = GetChanger(CrmConfig?.RawGameParameters, obj.Database.File);
        }

        /// <summary>
        /// Reads CrmConfig directly, so it throws while no config is set. InternalExpiryDate is the
        /// null-tolerant version.
        /// </summary>
        public DateTime ExpiryDate => CrmConfig.Expiry;

        private DateTime InternalExpiryDate
        {
            get
            {
                // An expiry of DateTime.MinValue means the config has no expiry, and it is treated
                // as never expiring.
                if (CrmConfig != null && CrmConfig.Expiry != DateTime.MinValue)
                {
                    return CrmConfig.Expiry;
                }
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// False while no config is loaded, even though InternalExpiryDate is then MaxValue anyway.
        /// </summary>
        public bool ConfigExpired => CrmConfig != null && InternalExpiryDate < DateTime.UtcNow;

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void NotifyCrmRefreshAttempted()
        {
            // On the server this forwards the call to the client. Both sides then raise
            // CrmRefreshAttempted locally.
            var remoteCall = ComponentExtentions.RemoteCall(this, true, nameof(NotifyCrmRefreshAttempted));
            if (remoteCall.ShouldInvoke)
            {
                remoteCall.Invoke(new object[0]);
            }
            CrmRefreshAttempted?.Invoke(this, CrmConfig);
        }

        // request a synchronization when the CRM config or its timestamp gets changed.
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case nameof(CrmConfig):
                    // sync CrmData struct (caches, belongings, etc)
                    World.Synchronization.RequestSynchronization();
                    break;

                case nameof(ConfigTimestamp):
                    // sync CrmData struct (caches, belongings, etc)
                    World.Synchronization.RequestSynchronization();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// This is used only for the client since we will already have the data from the async callback
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (BelongsToLocalPlayer)
            {
                CrmDataSet += CRMComponent_OnCRMDataSet;

                if (CrmConfig != null)
                {
                    // Call the event manually to sync any already loaded config
                    CRMComponent_OnCRMDataSet(this, new CrmDataSetArgs(null, CrmConfig));
                }
            }
        }

        /// <summary>
        /// Loads the CRM config only on the server
        /// </summary>
        protected override async Task InitAsync(CancellationToken ct)
        {
            try
            {
                if (SceneExtentions.IsServer(World))
                {
                    // The timeout covers only the provider lookup. RefreshCrmConfig below runs
                    // under the caller's token alone.
                    using var timeoutCts = new CancellationTokenSource(TimeSpan.FromMilliseconds(TimeoutMS));
                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct);
                    try
                    {
                        // Getting reference to the Crm data.
                        // throws OperationsCanceled from timeout or the client disconnecting
                        provider = await World.Profile.GetUserComponentAsync<ICrmStandardDataProvider>(FedId, cts.Token);
                    }
                    catch (OperationCanceledException e)
                    {
                        // Both branches rethrow the cancellation. The outer catch swallows it, so
                        // a timeout or disconnect ends init quietly without a provider.
                        if (timeoutCts.IsCancellationRequested)
                        {
                            throw;
                        }
                        else
                        {
                            throw e;
                        }
                    }
                    // Checked between awaits so that a component torn down during the lookup does
                    // not start a backend refresh.
                    ct.ThrowIfCancellationRequested();
                    await RefreshCrmConfig(ct);
                    ct.ThrowIfCancellationRequested();
                }
                // Base init also runs on the client, which only receives the config through sync.
                await base.InitAsync(ct);
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// fake pointcuts that are saved on device
        /// </summary>
        protected JObject LoadPreconfiguration()
        {
            using AssetStream preconfigurationStream = AssetStream.OpenRead("Config/crmpreconfiguration.json", false);

            // An empty or missing asset gives an empty object, so the fallback config has no point
            // cuts and no game parameters.
            if (preconfigurationStream.Length > 0L)
            {
                byte[] preconfigurationData = new byte[preconfigurationStream.Length];
                // A single Read call and an int cast; this assumes the asset fits in one read
                // under 2 GB.
                preconfigurationStream.Read(preconfigurationData, 0, (int)preconfigurationStream.Length);

                return Json.LoadObject(Encoding.UTF8.GetString(preconfigurationData));
            }
            return Json.LoadObject("{}");
        }

        private async Task SetPreconfiguration(CancellationToken ct)
        {
            JObject preconfig = LoadPreconfiguration();

            // set the current value in iap, according to the language
            // check if "iap" param exists
            if (preconfig["iap"] != null && !ct.IsCancellationRequested)
            {
                // obtain current language
                StandardProfile standardProfile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
                ct.ThrowIfCancellationRequested();
                string currentLanguage = standardProfile.Language;

                // The "iap" section is keyed by language and is reduced to the current language's
                // entry. A language that is absent leaves "iap" null.
                preconfig["iap"] = preconfig["iap"][currentLanguage];
            }

            CrmConfig = new StandardCrm.Data(preconfig.ToString());
        }

        /// <summary>
        /// Refreshing the CRM config. Is only done on the server.
        /// continues the started refresh if you call the method again while theres one active call
        /// Only call if a refresh is needed because refreshing the config might execute multiple http calls
        /// on complete crm refresh you will be notified as usual via the CrmDataSet property/event! you have to listen for it
        /// </summary>
        public async Task<StandardCrm.Data> RefreshCrmConfig(CancellationToken ct, bool forceRefresh = false)
        {
            // should throw if made on the client
            if (!SceneExtentions.IsServer(World))
            {
                // Only the server talks to the backend. The client gets the config through
                // CrmJsonString sync.
                throw new InvalidOperationException($"{nameof(RefreshCrmConfig)} should never be called on the client");
            }
            if (Session is null)
            {
                throw new InvalidOperationException($"{nameof(RefreshCrmConfig)} should never be called with a null session");
            }

            // Callers arriving while a refresh runs share its task instead of starting a second
            // backend request.
            if (refreshTcs is null || refreshTcs.Task.IsCompleted)
            {
                // refresh task completion source
                refreshTcs = new TaskCompletionSource<StandardCrm.Data>();
                try
                {
                    if (DoNotLoadConfig)
                    {
                        await SetPreconfiguration(ct);
                    }
                    else
                    {
                        try
                        {
                            StandardCrm crm = await Session.GetService<CrmService>().GetCRM().GetStandardConfiguration(true, ct);
                            ct.ThrowIfCancellationRequested();

                            if (forceRefresh)
                            {
                                // Clearing first forces CrmConfig to register a change even when
                                // the backend returns equal data, so CrmDataSet and the database
                                // refresh run again.
                                CrmConfig = null;
                            }

                            CrmConfig = crm.GetReader();
                        }
                        catch (Exception e)
                        {
                            // - it's ok to fail to refresh if the server is not available, any other problem is rethrown
                            if (!(e is IOnlineRequestException) && !(e is OperationCanceledException) && !(e is CrmSection.InvalidDataException))
                            {
                                ExceptionDispatchInfo.Capture(e).Throw();
                            }

                            // for the OperationCanceledException, rethrow only if our own token was cancelled
                            if (e is OperationCanceledException)
                            {
                                // A cancellation that came from inside the request, with our token
                                // still live, is treated like a backend failure and falls back.
                                ct.ThrowIfCancellationRequested();
                            }

                            // otherwise use the preconfiguration file
                            JObject preconfig = LoadPreconfiguration();

                            // set the current value in iap, according to the language
                            // check if "iap" param exists
                            if (preconfig["iap"] != null && !ct.IsCancellationRequested)
                            {
                                // obtain current language
                                StandardProfile standardProfile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
                                ct.ThrowIfCancellationRequested();
                                string currentLanguage = standardProfile.Language;

                                preconfig["iap"] = preconfig["iap"][currentLanguage];
                            }

                            CrmConfig = new StandardCrm.Data(preconfig.ToString());
                        }
                    }
                }
                finally
                {
                    // resolve task as soon as we called the quick preconfig to make new language change request start from a new task beginning
                    refreshTcs.TrySetResult(CrmConfig);
                    // Stamped on every attempt, failed ones included, so it records when a refresh
                    // last finished and not when data last changed.
                    ConfigTimestamp = DateTime.UtcNow;
                }
            }

            // async language refresh are awaiting this
            return await refreshTcs.Task;
        }

        protected void TryTriggerPendingPointcuts()
        {
            // Nothing is checked on clients or while the config is past its expiry. Delays then
            // stop counting down until a fresh config arrives.
            if (SceneExtentions.IsServer(World) && !ConfigExpired && delayedPointcuts.Count > 0)
            {
                for (int i = 0; i < delayedPointcuts.Count; i++)
                {
                    PointCutTrigger pointCut = delayedPointcuts[i];
                    // Decrement the delay by 1 on every check.
                    var delay = --pointCut.Delay;
                    if (delay <= 0)
                    {
                        // Send the Point cut to be checked
                        CheckPointcut(delayedPointcuts[i]);
                        // Removing while iterating forwards: stepping the index back keeps the
                        // next entry from being skipped.
                        delayedPointcuts.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        protected virtual void OnCrmExpired()
        {
            CrmExpired?.Invoke(this, new EventArgs());

            // This runs from OnConstantUpdate while the config stays expired. Repeated calls join
            // the running refresh through refreshTcs, and the tick calls this again for as long as
            // the config remains expired.
            MoreAsync.FireAndForgetTask(RefreshCrmConfig(CancellationToken));
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            World.AppResumed += World_EnterForeground;

            if (SceneExtentions.IsServer(World))
            {
                World.Localization.LanguageChangedAsync += Localization_LanguageChanged;
            }

            // The temporary cache outlives this component, so recreating the component, for
            // example after resuming, does not send a second launch point cut.
            if (World.Synchronization.IsClient)
            {
                // this code only executes once per boot
                var tempCache = World.TemporaryCache;
                // does not try Launch 2 times when user resumes from background without killing app
                if (!tempCache.GetData<bool>("crm.launched", false))
                {
                    tempCache.SetData("crm.launched", true);
                    Launch();
                }
            }

            StartDatabase();
        }

        /// <summary>
        /// Event handler trigger everytime a new CRM config gets set.
        /// </summary>
        /// <param name="sender">The crm that triggered the event</param>
        /// <param name="e">The crm component argument.</param>
        private void CRMComponent_OnCRMDataSet(object sender, CrmDataSetArgs e)
        {
            // Banner actions and other ad actions are reported to native code separately, as two
            // flags.
            bool any = e.NewData.PointCutActions.Any(x => x.Type == "show_ad_banner");
            bool any2 = e.NewData.PointCutActions.Any(x => x.Type == "show_ad" || x.Type == "show_ad_button");
            SetCRMConfig_private(CrmJsonString, any2, any);
        }

        protected override void OnDestroy()
        {
            World.AppResumed -= World_EnterForeground;
            CrmDataSet -= CRMComponent_OnCRMDataSet;

            // Unregister the language changes.
            if (SceneExtentions.IsServer(World))
            {
                World.Localization.LanguageChangedAsync -= Localization_LanguageChanged;
            }

            if (queuedCts != null)
            {
                MoreAsync.CancelAndDispose(ref queuedCts);
            }

            StopDatabase();

            base.OnDestroy();
        }

        private async Task Localization_LanguageChanged(Culture to)
        {
            try
            {
                var ct = CancellationToken;

                // If a refresh is already running, its result may be in the old language. This
                // waits for it to finish and then refreshes again.
                if (refreshTcs?.Task.IsCompleted == false)
                {
                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    try
                    {
                        if (queuedCts != null)
                        {
                            // A newer language change supersedes any queued one. Cancelling the
                            // older wait leaves only the latest to refresh.
                            MoreAsync.CancelAndDispose(ref queuedCts);
                        }
                        queuedCts = cts;

                        // Wait previous refresh to finish (both success and fail), continue queued refresh if successful
                        // or continue queued refresh silently if failed.
                        await MoreAsync.WithCancellation(refreshTcs.Task, true, cts.Token);

                        cts.Token.ThrowIfCancellationRequested();
                    }
                    finally
                    {
                        // reset queued cts only if it is still the current cts.
                        // a new cts was "queued" while we were waiting.
                        if (queuedCts == cts)
                        {
                            queuedCts = null;
                        }
                    }
                }

                await RefreshCrmConfig(ct);
            }
            catch (OperationCanceledException) { }
            catch (Exception) { }
        }

        private void World_EnterForeground()
        {
            // Resuming from background sends a launch point cut with resumed set. It always counts
            // as not being the first launch.
            Launch(false, true);
        }

        public override void OnStart()
        {
            base.OnStart();

            if (SceneExtentions.IsServer(World))
            {
                var iap = GetComponent<IapStoreComponent>();
                if (iap != null)
                {
                    iap.PurchaseFailed += Iap_PurchaseFailed;
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            if (SceneExtentions.IsServer(World))
            {
                var iap = GetComponent<IapStoreComponent>();
                if (iap != null)
                {
                    iap.PurchaseFailed -= Iap_PurchaseFailed;
                }
            }
        }

        private void Iap_PurchaseFailed(object sender, IapStoreComponent.PurchaseFailedArgs e)
        {
            // Only unknown purchase results trigger a refresh. Other failure kinds leave the
            // config as it is.
            if (e.Result == IapStoreComponent.PurchaseResult.Unknown)
            {
                // Refresh the CRM config when a purchase failed for an unknown reason
                MoreAsync.FireAndForgetTask(RefreshCrmConfig(World.LevelCancellationToken));
            }
        }

        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();

            if (SceneExtentions.IsServer(World))
            {
                // Actions queued while point cuts were blocked are replayed once they are allowed
                // again, then the queue is emptied.
                if (AllowPointcuts)
                {
                    foreach (var ts in pendingActions)
                    {
                        TriggerPendingActions(ts);
                    }
                    ClearPendingActions();
                }

                // when crm expires, call refresh config
                var crmExpireDate = InternalExpiryDate;
                // Without a session a refresh would throw, so expiry is ignored until a session
                // exists.
                if (Session != null && DateTime.UtcNow >= crmExpireDate)
                {
                    OnCrmExpired();
                }
            }

            // The queued point cuts count down and are checked once a frame.
            TryTriggerPendingPointcuts();
        }

        #region Point cuts

        public CRMComponent()
        {
            // instanceId is generated using a counter. This value will be used as temporary parameter to create native CRMComponent object.
            instanceId = AssignInstanceId(this);

            pointCutActions = new List<PointCutAction>();
            delayedPointcuts = new List<PointCutTrigger>();
            pendingActions = new List<PendingActions>();

            ConstructNative(instanceId);

            Disposing += CRMComponent_Disposing;

            // Goes through the setter on purpose. It raises no CrmDataSet because nothing changed.
            CrmConfig = null;
        }

        private void CRMComponent_Disposing()
        {
            // remove the instance from the map once the native object is disposed
            UnassignInstanceId(instanceId);
        }

        public bool IsPopupValid(string popupId)
        {
            // Only popup actions from the current config count. Any other action with the same
            // PopupId is ignored.
            if (pointCutActions.Find(X => X.Type == "popup" && X.PopupId == popupId) == null)
            {
                return false;
            }
            return true;
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void RaiseCouldNotTriggerPointcut(PointCutData pointCut, bool result)
        {
            // When called on the server this also forwards the result to the client, so the
            // awaiting Pointcut task on either side can complete.
            ComponentExtentions.RemoteCall(this, true, nameof(RaiseCouldNotTriggerPointcut)).CheckAndInvoke(new object[] { pointCut, result });
            PointCutResult?.Invoke(this, new PointCutResultData(pointCut, result));
        }

        private void VerifyPointCutAction(PointCutData pointCut)
        {
            // Only verify if Client and Server are able to be synchronized
            if (pointCut.Value == null || World.Commander == null)
            {
                return;
            }

            List<TriggeredAction> triggeredActionsCache = new List<TriggeredAction>();

            foreach (var pointCutAction in pointCutActions)
            {
                TriggeredAction ta;
                // Frequency and time limits are both checked here, so an action that loses the
                // priority pick below has still drawn a random number but records no time limit.
                if (PointCutTriggered(pointCutAction, pointCut, out ta) && TimeLimitsSatisfied(pointCutAction))
                {
                    triggeredActionsCache.Add(ta);
                }
            }

            // Should have no priority
            var triggeredActionsNoPriority = triggeredActionsCache.Where(x => x.Action.Priority == -1);

            // Has priorities and highest priority should be able to bypass
            var triggeredActionPriorities = triggeredActionsCache.
                Where(x => x.Action.Priority != -1).
                GroupBy(x => x.Action.PriorityGroup).
                SelectMany(group =>
                {
                    return group.OrderBy(item => item.Action.Priority).Take(1);
                });

            List<TriggeredAction> triggeredActions = triggeredActionPriorities.Concat(triggeredActionsNoPriority).ToList();

            bool result = false;

            if (!AllowPointcuts)
            {
                if (ShouldQueueActions)
                {
                    // While point cuts are blocked, ad buttons are still shown right away. Every
                    // other matched action is either queued or dropped.
                    var list = triggeredActions.Where(x => x.Action.Type != "show_ad_button").ToList();
                    if (list.Count > 0)
                    {
                        // Queued actions count as a success for the caller even though nothing was
                        // shown yet.
                        result = true;
                        //add the triggered actions to our cache
                        pendingActions.Add(new PendingActions(triggeredActions.Where(x => x.Action.Type != "show_ad_button").ToList(), pointCut));
                    }
                }

                triggeredActions = triggeredActions.Where(x => x.Action.Type == "show_ad_button").ToList();
            }

            if (triggeredActions.Count > 0)
            {
                result = true;
            }

            // The result is reported before the actions run, so awaiting callers resume before any
            // popup or ad handler.
            RaiseCouldNotTriggerPointcut(pointCut, result);

            // Trigger the actions and update the point cut limitations.
            TriggerPendingActions(triggeredActions, pointCut);
        }

        private void TriggerPendingActions(PendingActions pendingActions)
        {
            TriggerPendingActions(pendingActions.TriggeredActions, pendingActions.PointCutData);
        }

        private void TriggerPendingActions(List<TriggeredAction> actions, PointCutData pointCut)
        {
            if (actions.Count > 0)
            {
                // If there are any actions that should be triggered then let us finalize that and synchronize
                // the point cut limits.
                RaisePointcutActionTriggered(new PointcutActionTriggeredArgs(actions, pointCut));

                // For all of the triggered actions add the time stamps that will add a delay for that same action
                // next time.
                foreach (var action in actions)
                {
                    // Only actions that a handler left marked Handled consume their frequency and
                    // fatigue limits.
                    if (action.Handled)
                    {
                        AddTimeLimit(action.Action);
                    }
                }
            }
        }

        public void ClearPendingActions()
        {
            pendingActions.Clear();
        }

        private void RaisePointcutActionTriggered(PointcutActionTriggeredArgs args)
        {
            // Queued actions replayed from OnConstantUpdate pass this check because they are only
            // replayed while point cuts are allowed.
            if (AllowPointcuts || args.Actions.All(x => x.Action.Type == "show_ad_button"))
            {
                PointcutActionTriggered?.Invoke(this, args);
            }
        }

        internal void RaisePointcutBeforeItIsChecked(PointCutTrigger args)
        {
            PointcutBeforeItIsChecked?.Invoke(this, args);
        }

        #region CheckPointCutTriggered

        private bool AllConditionsMet(PointCutActionConditions condition, JObject locationValue)
        {
            foreach (var c in condition.Conditions)
            {
                // All conditions in one set must hold. An empty set is handled by the caller as an
                // unconditional match.
                if (c.Evaluate(locationValue) == false)
                    return false;
            }
            return true;
        }

        private bool PointCutTriggered(PointCutAction pointCutAction, PointCutData pointcut, out TriggeredAction triggeredAction)
        {
            bool result = false;
            triggeredAction = null;

            if (pointCutAction.Conditions.Count > 0)
            {
                for (int conditionIndex = 0; conditionIndex < pointCutAction.Conditions.Count; conditionIndex++)
                {
                    var condition = pointCutAction.Conditions[conditionIndex];
                    // The first condition set whose name equals the point cut location and whose
                    // conditions hold wins. Its index is stored in the TriggeredAction.
                    if (condition.Name == pointcut.Location)
                    {
                        if (condition.Conditions.Count > 0)
                        {
                            if (AllConditionsMet(condition, pointcut.Value))
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            result = true;
                        }

                        // If one of the condition set becomes true, set the triggered Action field
                        if (result)
                        {
                            triggeredAction = new TriggeredAction(pointCutAction, conditionIndex);
                            break;
                        }
                    }
                }
            }

            // Frequency - Play with chances using frequency
            if (result)
            {
                // Frequency is a probability. 0 never fires, 1 always fires, and 0.25 fires about
                // one time in four, using the commander's shared random source.
                if (pointCutAction.Frequency == 0)
                {
                    return false;
                }

                return World.Commander.Random.NextDouble() <= pointCutAction.Frequency;
            }
            return false;
        }

        #endregion CheckPointCutTriggered
        #region TimeLimits

        /// <summary>
        /// Checks if any time limits are satisfied to show the action.
        /// </summary>
        private bool TimeLimitsSatisfied(string limitId, IEnumerable<PointCutLimit> limits)
        {
            // Update the time stamp cache deleting expired time stamps
            DeleteExpiredLimits();

            // if there is no limitation, no timestamp, or no existing time limit
            if (limits.Any() == false ||
                crmData.CRMLimits.ContainsKey(limitId) == false ||
                crmData.CRMLimits[limitId].TimeStamps.Count <= 0)
            {
                return true;
            }

            // Entries are expiry times, so the count is the number of activations still inside
            // their window. With Max 3 and three unexpired stamps, the action is blocked.
            var timeStamps = crmData.CRMLimits[limitId].TimeStamps;

            foreach (PointCutLimit limit in limits)
            {
                // Every limit is compared with the same list of stamps, so the smallest Max among
                // the limits decides.
                if (timeStamps.Count >= limit.Max)
                {
                    return false;
                }
            }

            return true;
        }

        private bool TimeLimitsSatisfied(PointCutAction pointCutAction)
        {
            if (TimeLimitsSatisfied(pointCutAction.Id, pointCutAction.Limits) == false)
            {
                return false;
            }

            // The action must also pass its fatigue group's limits. Stamps for the group are
            // shared by all actions in it.
            if (string.IsNullOrEmpty(pointCutAction.FatigueGroup) == false)
            {
                if (CrmConfig.FatigueGroups.TryGetValue(pointCutAction.FatigueGroup, out var fatigueGroupLimits))
                {
                    return TimeLimitsSatisfied(pointCutAction.FatigueGroup, fatigueGroupLimits);
                }
            }

            return true;
        }

        private void DeleteExpiredLimits()
        {
            foreach (var kv in crmData.CRMLimits.Values)
            {
                // A stamp equal to the current time already counts as expired.
                kv.TimeStamps.RemoveAll(x => x <= DateTime.UtcNow);
            }
        }

        private void AddTimeLimit(string limitId, IEnumerable<PointCutLimit> limits)
        {
            if (limits == null || limits.Any() == false)
            {
                return;
            }

            CRMLimit limit = null;

            if (crmData.CRMLimits.TryGetValue(limitId, out limit) == false)
            {
                // Create a new limit
                crmData.CRMLimits[limitId] = limit = new CRMLimit();
            }

            TimeSpan intervalDuration = new TimeSpan();
            foreach (var l in limits)
            {
                // The stamp uses the longest interval among the limits. Limits of 60 s and 3600 s
                // give a stamp that expires an hour from now, even for the 60 s limit.
                intervalDuration = TimeSpan.FromSeconds(System.Math.Max(intervalDuration.TotalSeconds, l.Interval.TotalSeconds));
            }
            // Add the current UTC time + Interval which was calculated above
            limit.TimeStamps.Add(DateTime.UtcNow + intervalDuration);
        }

        /// <summary>
        /// Adds the time limits tied to this action. Takes the interval value from triggered action and adds to the current
        /// timestamp and adds it to vector of timestamps.
        /// </summary>
        private void AddTimeLimit(PointCutAction pointCutAction)
        {
            AddTimeLimit(pointCutAction.Id, pointCutAction.Limits);
            if (string.IsNullOrEmpty(pointCutAction.FatigueGroup) == false)
            {
                if (CrmConfig.FatigueGroups.TryGetValue(pointCutAction.FatigueGroup, out var fatigueGroupLimits))
                {
                    AddTimeLimit(pointCutAction.FatigueGroup, fatigueGroupLimits);
                }
            }
        }

        #endregion TimeLimits
        #region CheckPointcut

        /// <summary>
        /// This function is used to check if all the conditions are obeyed to trigger a point cut.
        /// </summary>
        /// <param name="pointcutTrigger"></param>
        private void CheckPointcut(PointCutTrigger pointcutTrigger)
        {
            VerifyPointCutAction(pointcutTrigger.PointCut);
        }

        #endregion CheckPointcut
        #region InstanceId Mapping

        // Assigns the current the Instance ID to unordered map for native reference
        private static int AssignInstanceId(CRMComponent crmComponent)
        {
            // Ids are never reused. Unassigning only removes the map entry.
            int nextAvailableId = nextInstanceId;

            instancesIdMap[nextAvailableId] = crmComponent;
            nextInstanceId++;

            return nextAvailableId;
        }

        private static void UnassignInstanceId(int instanceId)
        {
            instancesIdMap.Remove(instanceId);
        }

        #endregion InstanceId Mapping

        #region Settings
        protected virtual bool AllowPointcuts => true;
        #endregion Settings
        #endregion CRM Point Cut

        #region Manager functions

        public Task<bool> Pointcut(string pointcut, Dictionary<string, object> data, CancellationToken ct)
        {
            // A default delay of 1 means the trigger is checked on the next pending point-cut
            // pass.
            return Pointcut(pointcut, data, defaultDelay, ct);
        }

        public async Task<bool> Pointcut(string pointcut, Dictionary<string, object> data, uint delay, CancellationToken ct)
        {
            // Returns false immediately before init or without a valid user. No trigger is queued
            // then.
            if (IsInitialized && FedId.IsValid)
            {
                var tcs = new TaskCompletionSource<bool>();
                using var _ = ct.Register(() => tcs.TrySetCanceled());

                var trigger = new PointCutTrigger(pointcut, data, delay);

                void handler(object sender, PointCutResultData args)
                {
                    // Results are matched by reference to this trigger's PointCut, so concurrent
                    // point cuts with the same name do not complete each other.
                    if (trigger.PointCut == args.Data)
                    {
                        tcs.TrySetResult(args.Result);
                    }
                }

                PointCutResult += handler;

                try
                {
                    // If World.CRM is null nothing is queued, and the task completes only when ct
                    // is cancelled.
                    World.CRM?.Pointcut(trigger, FedId);
                    return await tcs.Task;
                }
                finally
                {
                    PointCutResult -= handler;
                }
            }
            return false;
        }

        public void Pointcut(string pointcut, Dictionary<string, object> data, uint delay = defaultDelay)
        {
            // Fire-and-forget form tied to the component's token. The result is discarded.
            MoreAsync.FireAndForgetTask(Pointcut(pointcut, data, delay, CancellationToken));
        }

        public void TriggerPointCut(PointCutTrigger pointCutTrigger)
        {
            delayedPointcuts.Add(pointCutTrigger);
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        protected void Launch()
        {
            // On the client this forwards to the server and returns. The body runs only on the
            // server, where the user's CRM data lives.
            if (ComponentExtentions.RemoteCall(this, true, nameof(Launch)).CheckAndInvoke(new object[0]))
            {
                return;
            }

            Launch(crmData.FirstLaunch, false);
            // Cleared after the first launch is sent, so only one launch per user ever reports
            // first_time as true.
            crmData.FirstLaunch = false;
        }

        private void Launch(bool firstLaunch, bool resumed = false)
        {
            var data = new Dictionary<string, object>() {
                { "first_time", firstLaunch },
                { "resumed", resumed }
            };
            // Launch waits 15 pending-point-cut passes before being checked. The caller's task
            // settles only when that check runs or is dropped.
            Pointcut("launch", data, 15);
        }

        public void LevelUp(int level)
        {
            var data = new Dictionary<string, object>() {
                { "level", level }
            };
            Pointcut("level_up", data);
        }

        // Item pointcuts
        public void ItemUsed(string item)
        {
            ResourceInventoryPointCut(item, "use");
        }

        public void ItemAcquired(string item)
        {
            ResourceInventoryPointCut(item, "acquire");
        }

        public void ItemNotEnough(string item)
        {
            ResourceInventoryPointCut(item, "not_enough_resources");
        }

        public void ItemEmpty(string item)
        {
            ResourceInventoryPointCut(item, "resource_empty");
        }

        private void ResourceInventoryPointCut(string item, string pointCutName)
        {
            var data = new Dictionary<string, object>() {
                { "item", item }
            };
            Pointcut(pointCutName, data);
        }

        public void Pause()
        {
            Pointcut("pause", null);
        }

        public void ItemUnlocked(string item)
        {
            var data = new Dictionary<string, object>() {
                 { "item", item }
            };
            // Sends the same "acquire" point cut as ItemAcquired; rules cannot tell an unlock
            // apart from an acquisition.
            Pointcut("acquire", data);
        }

        public void MissionFinish(bool success, string missionid)
        {
            var data = new Dictionary<string, object>() {
                { "success", success },
                { "mission", missionid }
            };
            Pointcut("finish_mission", data);
        }

        public void MissionStart(string missionid)
        {
            var data = new Dictionary<string, object>() {
                { "mission", missionid }
            };
            Pointcut("start_mission", data);
        }

        public void MissionAborted(string missionid)
        {
            var data = new Dictionary<string, object>() {
                { "mission", missionid }
            };
            Pointcut("abort_mission", data);
        }

        public void MissionUnlocked(string missionid)
        {
            var data = new Dictionary<string, object>() {
                { "mission", missionid }
            };
            Pointcut("unlock_mission", data);
        }

        public void NotEnoughResource(string resource, string item)
        {
            var data = new Dictionary<string, object>() {
                { "item", item },
                { "resource", resource }
            };
            Pointcut("not_enough_resources", data);
        }

        public void UnlockAchievement(string id, bool firstTime)
        {
            var data = new Dictionary<string, object>() {
                { "trophy", id },
                { "first_time", firstTime }
            };
            Pointcut("unlock_achievement", data);
        }

        public void ResourceEmpty(string resourceType)
        {
            var data = new Dictionary<string, object>() {
                { "resource_type", resourceType }
            };
            Pointcut("resource_empty", data);
        }

        public void IapPurchase(string item, int quantity)
        {
            var data = new Dictionary<string, object>() {
                { "group", item },
                { "store", "online" },
                { "quantity", quantity }
            };
            Pointcut("purchase", data);
        }

        public void PopupClosed(string popupId)
        {
            var data = new Dictionary<string, object>() {
                { "popup_id", popupId }
            };
            Pointcut("close_popup", data);
        }

        public void OfflinePurchase(string item, int quantity)
        {
            var data = new Dictionary<string, object>() {
                { "group", item },
                { "store", "offline" },
                { "quantity", quantity }
            };
            Pointcut("purchase", data);
        }

        public void EnterSection(string section)
        {
            MoreAsync.FireAndForgetTask(EnterSection(section, CancellationToken));
        }
        public void ExitSection(string section)
        {
            MoreAsync.FireAndForgetTask(ExitSection(section, CancellationToken));
        }

        public Task<bool> EnterSection(string section, CancellationToken ct)
        {
            var data = new Dictionary<string, object>() {
                { "section", section }
            };
            return Pointcut("enter_section", data, ct);
        }

        public Task<bool> ExitSection(string section, CancellationToken ct)
        {
            var data = new Dictionary<string, object>() {
                { "section", section }
            };
            return Pointcut("exit_section", data, ct);
        }

        #endregion

        /// <summary>
        /// A point cut together with the actions it matched while point cuts were blocked, replayed
        /// later as a unit.
        /// </summary>
        private class PendingActions
        {
            public List<TriggeredAction> TriggeredActions { get; }
            public PointCutData PointCutData { get; }

            public PendingActions(List<TriggeredAction> triggeredActions, PointCutData pointCutData)
            {
                TriggeredActions = triggeredActions;
                PointCutData = pointCutData;
            }
        }

        public class CrmDataSetArgs
        {
            public StandardCrm.Data OldData { get; }
            public StandardCrm.Data NewData { get; }

            public CrmDataSetArgs(StandardCrm.Data oldData, StandardCrm.Data newData)
            {
                OldData = oldData;
                NewData = newData;
            }
        }

        public class TriggeredAction
        {
            /// <summary>
            /// Starts as true. A PointcutActionTriggered handler can set it to false so the
            /// action's time limits are not recorded.
            /// </summary>
            public bool Handled { get; set; }
            public int ConditionIndex { get; private set; }
            public PointCutAction Action { get; private set; }
            /// <summary>
            /// Resolves against the action's current condition list by index.
            /// </summary>
            public PointCutActionConditions Condition => Action.Conditions[ConditionIndex];

            public TriggeredAction()
            {
            }

            public TriggeredAction(PointCutAction action, int conditionIndex)
            {
                Handled = true;
                Action = action;
                ConditionIndex = conditionIndex;
            }
        }

        public class PointcutActionTriggeredArgs
        {
            public List<TriggeredAction> Actions { get; private set; }
            public PointCutData Pointcut { get; private set; }

            public PointcutActionTriggeredArgs()
            {
            }

            public PointcutActionTriggeredArgs(List<TriggeredAction> actions, PointCutData pointcut)
            {
                Actions = actions;
                Pointcut = pointcut;
            }
        }

        public class PointCutResultData : EventArgs
        {
            public PointCutData Data { get; }
            public bool Result { get; }

            public PointCutResultData(PointCutData data, bool result)
            {
                Data = data;
                Result = result;
            }
        }
    }
}
