/*
 * Wraps a native social-network library behind a lazily created singleton that turns the library's
 * numeric request ids into awaitable tasks. Each public operation checks login or initialization
 * state, starts a native request through a bridging method, and awaits RequestAsync or
 * RequestAuthCodeAsync. Those park a TaskCompletionSource in a pending dictionary keyed by the id,
 * then listen on RequestCompleted. The event only fires when the caller polls Update, which pulls
 * one finished RequestResult from native code, so nothing ever completes without that polling.
 * Result payloads are read back from the native side afterwards through GetRequestData_private or
 * GetRequestIntData_private.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine.Math;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Instances come only from GetInstance, because the constructor is private; the native object
    /// lives until Dispose clears the handle.
    /// </summary>
    public class SocialLib_protected : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// The single shared instance, created on the first GetInstance call and never reset by
        /// Dispose.
        /// </summary>
        private static SocialLib_protected instance;

        /// <summary>
        /// Raised from Update once per completed native request; each in-flight RequestAsync or
        /// RequestAuthCodeAsync attaches its own handler and filters by request id.
        /// </summary>
        public event EventHandler<RequestCompletedArgs> RequestCompleted;

        protected event Action Disposing;

        /// <summary>
        /// The sign-in callback handed to native code as a function pointer; keeping the delegate
        /// in a static field keeps it reachable, so the pointer stays valid while native code may
        /// call it.
        /// </summary>
        private static OnSignInStateChangedCallback _LoginCallbackDelegate = new OnSignInStateChangedCallback(_LoginCallback);
        /// <summary>
        /// Tasks awaiting a completion, keyed by native request id; Add throws if the same id is
        /// already pending, and Update uses membership here to tell awaited requests from automatic
        /// ones.
        /// </summary>
        private Dictionary<int, TaskCompletionSource<SnsResult>> pendingRequests = new Dictionary<int, TaskCompletionSource<SnsResult>>();
        /// <summary>
        /// Same role as pendingRequests but for authorization-code requests, whose result is a
        /// string rather than an SnsResult.
        /// </summary>
        private Dictionary<int, TaskCompletionSource<string>> pendingAuthCodeRequests = new Dictionary<int, TaskCompletionSource<string>>();

        /// <summary>
        /// When false, CloseHandle leaves the native object alone and InitSelf suppresses
        /// finalization.
        /// </summary>
        private bool autoDestroy = true;

        /// <summary>
        /// Guards Dispose2 so the teardown runs at most once.
        /// </summary>
        private bool disposed;

        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Destruct")]
        private static extern void SocialLib_protected_Destruct(IntPtr self);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Construct")]
        private static extern IntPtr SocialLib_protected_Construct(int instance, [MarshalAs(UnmanagedType.FunctionPtr)] OnSignInStateChangedCallback signinCallback);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Update_private")]
        private static extern void SocialLib_protected_Update_private(IntPtr self, IntPtr ret);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetRequestData_private")]
        private static extern IntPtr SocialLib_protected_GetRequestData_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetRequestIntData_private")]
        private static extern int SocialLib_protected_GetRequestIntData_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Init_private")]
        private static extern int SocialLib_protected_Init_private(IntPtr self, Sns sns, [MarshalAs(UnmanagedType.U1)] bool triggerAutoLogin);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_TriggerAutoLogin_private")]
        private static extern int SocialLib_protected_TriggerAutoLogin_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_NeedsAutoLogin_private")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SocialLib_protected_NeedsAutoLogin_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Login_private")]
        private static extern int SocialLib_protected_Login_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_Logout_private")]
        private static extern int SocialLib_protected_Logout_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetAuthorizationCode_private")]
        private static extern int SocialLib_protected_GetAuthorizationCode_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetUid_private")]
        private static extern int SocialLib_protected_GetUid_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetUserName_private")]
        private static extern int SocialLib_protected_GetUserName_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetFriends_private")]
        private static extern int SocialLib_protected_GetFriends_private(IntPtr self, Sns sns, FriendType friendType);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GotAchievement_private")]
        private static extern int SocialLib_protected_GotAchievement_private(IntPtr self, Sns sns, string id);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_ShowAchievement_private")]
        private static extern void SocialLib_protected_ShowAchievement_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_PostToWall_private")]
        private static extern int SocialLib_protected_PostToWall_private(IntPtr self, Sns sns, string msg, string link, string title, string picture, string desc, string actionLabel, string gameName);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_CancelAllRequests_private")]
        private static extern void SocialLib_protected_CancelAllRequests_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_IsLoggedIn")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SocialLib_protected_IsLoggedIn(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_IsInitialized")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SocialLib_protected_IsInitialized(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetAccessToken")]
        private static extern IntPtr SocialLib_protected_GetAccessToken(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_SetAccessToken")]
        private static extern void SocialLib_protected_SetAccessToken(IntPtr self, Sns sns, string token);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_StopGPGames_private")]
        private static extern void SocialLib_protected_StopGPGames_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetAuthenticationStatus_private")]
        private static extern int SocialLib_protected_GetAuthenticationStatus_private(IntPtr self, Sns sns);
        [DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl, EntryPoint="SocialLib_protected_GetAppleRefreshToken")]
        private static extern IntPtr SocialLib_protected_GetAppleRefreshToken(IntPtr self, string uid, string apple_auth_code);

        /// <summary>
        /// Builds the native object with instance 0 and the static sign-in delegate;
        /// ConstructNative stores the returned handle.
        /// </summary>
        private SocialLib_protected()
        {
            this.ConstructNative(0, _LoginCallbackDelegate);
        }

        /// <summary>
        /// Creates the instance on first use and returns the same object on every later call.
        /// </summary>
        public static SocialLib_protected GetInstance()
        {
            if(instance == null)
            {
                instance = new SocialLib_protected();
            }
            return instance;
        }

        ~SocialLib_protected ()
        {
        }
        [MonoTouch.MonoPInvokeCallback(typeof(OnSignInStateChangedCallback))]
        private static void _LoginCallback(bool isConnected)
        {
            SocialLib_protected.GetInstance().LoginCallback(isConnected);
        }

        /// <summary>
        /// Turns a native request id into a task: it resolves when Update reports that id, or with
        /// SnsResult.Cancelled when ct fires. Cancellation does not make it throw.
        /// </summary>
        private async Task<SnsResult> RequestAsync(int id, CancellationToken ct)
        {
            // Native start calls return -1 when no request was sent, so nothing is registered and
            // the caller gets NotSent at once.
            if(id == -1)
            {
                return SnsResult.NotSent;
            }

            var promise = new TaskCompletionSource<SnsResult>();
            // Registered before awaiting so that Update, which runs in between, sees the id as
            // awaited and marks the completion as not automatic.
            pendingRequests.Add(id, promise);

            // The registration is disposed on leaving the using block, so a token cancelled after
            // completion has no effect on this promise.
            using(ct.Register(() => promise.TrySetResult(SnsResult.Cancelled))) {
                // Every completion event reaches every waiting handler, so the id comparison keeps
                // each task bound to its own request.
                EventHandler<RequestCompletedArgs> requestCompleted = (sender, requestResult) => {
                    if(!promise.Task.IsCanceled && requestResult.Result.id == id)
                    {
                        promise.TrySetResult(requestResult.Result.result);
                    }
                };
                // Subscribing after the native call is enough, because completions only arrive
                // through a later Update call.
                this.RequestCompleted += requestCompleted;
                try
                {
                    await promise.Task;
                }
                finally
                {
                    // Unsubscribing in finally keeps handlers from piling up on the event after
                    // each request ends.
                    this.RequestCompleted -= requestCompleted;
                }
            }

            // Remove on an id that CancelAllRequests already cleared just returns false, so this
            // is harmless after a bulk cancel.
            pendingRequests.Remove(id);

            // The task has already completed at this point, so Result does not block.
            return promise.Task.Result;
        }

        /// <summary>
        /// Same flow as RequestAsync, but the promise carries the request's string data. That data
        /// is read inside the event handler, during the Update call that reports completion. A
        /// cancelled or unsent request yields an empty string.
        /// </summary>
        private async Task<string> RequestAuthCodeAsync(int id, CancellationToken ct)
        {
            if(id == -1)
            {
                return "";
            }

            var promise = new TaskCompletionSource<string>();
            pendingAuthCodeRequests.Add(id, promise);

            using(ct.Register(() => promise.TrySetResult(""))) {
                EventHandler<RequestCompletedArgs> requestCompleted = (sender, requestResult) => {
                    if(!promise.Task.IsCanceled && requestResult.Result.id == id)
                    {
                        promise.TrySetResult(GetRequestData_private());
                    }
                };
                this.RequestCompleted += requestCompleted;
                try
                {
                    await promise.Task;
                }
                finally
                {
                    this.RequestCompleted -= requestCompleted;
                }
            }

            pendingAuthCodeRequests.Remove(id);

            return promise.Task.Result;
        }

        /// <summary>
        /// Public entry point that passes straight through to the native stop call.
        /// </summary>
        public void StopGPGames()
        {
            StopGPGames_private();
        }

        private void LoginCallback(bool isConnected)
        {
        }

        /// <summary>
        /// Throws before anything is sent when not logged in. Only a Success that arrives before ct
        /// is cancelled carries the uid string. For example, a Cancelled or failed result falls
        /// through the switch and comes back as a bare NotSent response.
        /// </summary>
        public async Task<Response<string>> GetUid(Sns sns, CancellationToken ct)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }

            var result = await RequestAsync(GetUid_private(sns), ct);
            switch(result)
            {
                case SnsResult.Success:
                    // After a cancellation RequestAsync has already resolved to Cancelled rather
                    // than Success; this check also covers a token cancelled right after a
                    // successful completion.
                    if(!ct.IsCancellationRequested) {
                        return new Response<string>(result, GetRequestData_private());
                    }
                    break;
            }
            return new Response<string>(SnsResult.NotSent);
        }

        /// <summary>
        /// Unlike GetUid, it returns the actual result code and always reads request data after the
        /// await, whatever the outcome.
        /// </summary>
        public async Task<Response<string>> GetName(Sns sns, CancellationToken ct)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }

            int requestId = GetUserName_private(sns);
            if (requestId == -1)
                return new Response<string>(SnsResult.NotSent);

            var result = await RequestAsync(requestId, ct);
            return new Response<string>(result, GetRequestData_private());
        }

        /// <summary>
        /// Has no login or initialization guard. The integer data is read and cast to
        /// AuthenticationStatus even when the result is not Success.
        /// </summary>
        public async Task<Response<AuthenticationStatus>> GetAuthenticationStatus(Sns sns, CancellationToken ct)
        {
            int requestId = GetAuthenticationStatus_private(sns);
            if (requestId == -1)
                return new Response<AuthenticationStatus>(SnsResult.NotSent);

            var result = await RequestAsync(requestId, ct);
            return new Response<AuthenticationStatus>(result, (AuthenticationStatus) GetRequestIntData_private());
        }

        /// <summary>
        /// Init is the only request that needs no prior state check; a -1 id short-circuits to
        /// NotSent without touching the pending dictionaries.
        /// </summary>
        public async Task<SnsResult> Init(Sns sns, bool triggerAutoLogin, CancellationToken ct)
        {
            int requestId = Init_private(sns, triggerAutoLogin);
            if (requestId == -1)
                return SnsResult.NotSent;

            return await RequestAsync(requestId, ct);
        }

        /// <summary>
        /// Requires IsInitialized, so Init for the same sns must have completed first or this
        /// throws InvalidOperationException.
        /// </summary>
        public async Task<SnsResult> Login(Sns sns, CancellationToken ct)
        {
            if(!IsInitialized(sns))
            {
                throw new InvalidOperationException("SNS not initialized");
            }

            return await RequestAsync(Login_private(sns), ct);
        }

        /// <summary>
        /// Synchronous query; no request id or Update polling is involved.
        /// </summary>
        public bool NeedsAutoLogin(Sns sns)
        {
            return NeedsAutoLogin_private(sns);
        }

        /// <summary>
        /// Same initialized precondition as Login; a -1 id from the native call gives NotSent
        /// through RequestAsync.
        /// </summary>
        public async Task<SnsResult> TriggerAutoLogin(Sns sns, CancellationToken ct)
        {
            if(!IsInitialized(sns))
            {
                throw new InvalidOperationException("SNS not initialized");
            }

            return await RequestAsync(TriggerAutoLogin_private(sns), ct);
        }

        /// <summary>
        /// Goes through RequestAuthCodeAsync, so the caller receives the code string itself, or an
        /// empty string when the request is unsent or cancelled.
        /// </summary>
        public async Task<string> GetAuthorizationCode(Sns sns, CancellationToken ct)
        {
            if(!IsInitialized(sns))
            {
                throw new InvalidOperationException("SNS not initialized");
            }

            return await RequestAuthCodeAsync(GetAuthorizationCode_private(sns), ct);
        }

        /// <summary>
        /// Requires being logged in, so logging out twice throws on the second call once IsLoggedIn
        /// reports false.
        /// </summary>
        public async Task<SnsResult> Logout(Sns sns, CancellationToken ct)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }

            return await RequestAsync(Logout_private(sns), ct);
        }

        /// <summary>
        /// All string fields are passed through unchanged to the native call; only the login state
        /// is checked here.
        /// </summary>
        public async Task<SnsResult> PostToWall(Sns sns, string msg, string link, string title, string picture, string desc, string actionLabel, string gameName, CancellationToken ct)
        {

            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }

            return await RequestAsync(PostToWall_private(sns, msg, link, title, picture, desc, actionLabel, gameName), ct);
        }

        /// <summary>
        /// The friend list is built by a lazy iterator, so the JSON is read from native request
        /// data when the caller enumerates it, not when this method returns.
        /// </summary>
        public async Task<Response<IEnumerable<SocialComponent.Friend>>> GetFriends(Sns sns, FriendType type, CancellationToken ct)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }

            var result = await RequestAsync(GetFriends_private(sns, type), ct);
            return new Response<IEnumerable<SocialComponent.Friend>>(result, ProcessFriendData(sns, result));
        }

        /// <summary>
        /// Reports an achievement id as an awaited request that needs a logged-in session.
        /// </summary>
        public async Task<SnsResult> GotAchievement(Sns sns, string id, CancellationToken ct)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }
            return await RequestAsync(GotAchievement_private(sns, id), ct);
        }

        /// <summary>
        /// Fire-and-forget: the native call returns no request id, so there is nothing to await or
        /// poll for.
        /// </summary>
        public void ShowAchievement(Sns sns)
        {
            if(!IsLoggedIn(sns))
            {
                throw new InvalidOperationException("Cannot do that without being logged in");
            }
            ShowAchievement_private(sns);
        }

        /// <summary>
        /// Yields nothing unless result is Success. It expects a JSON object whose data member is a
        /// sequence of entries, each with name and id; for example, a data array of two objects
        /// yields two Friend values credentialed with sns's credential type.
        /// </summary>
        private IEnumerable<SocialComponent.Friend> ProcessFriendData(Sns sns, SnsResult result)
        {
            if(result == SnsResult.Success)
            {
                JToken jsonFriendResponse = null;
                try {
                    // A JSON syntax error is swallowed and leaves the token null, so a malformed
                    // payload produces an empty sequence instead of an exception.
                    jsonFriendResponse = GetRequestData_private().LoadObject()["data"];
                } catch(Newtonsoft.Json.JsonReaderException) {}
                if(jsonFriendResponse != null)
                {
                    CredentialType credentialType = sns.ToCredentialType();
                    foreach(JToken friend in jsonFriendResponse)
                    {
                        // Entries missing either name or id are skipped rather than failing the
                        // whole list.
                        if (friend["name"] != null && friend["id"] != null)
                        {
                            yield return new SocialComponent.Friend(friend["name"].ToString(), new Credential(credentialType, friend["id"].ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels on the native side first, then resolves every awaited SnsResult task with
        /// Cancelled. Entries in pendingAuthCodeRequests are not touched here.
        /// </summary>
        public void CancelAllRequests()
        {
            CancelAllRequests_private();
            // TrySetResult can run continuations inline, and those continuations call
            // pendingRequests.Remove; iterating a copy of an already cleared dictionary keeps that
            // from changing a collection mid-enumeration.
            var requests = new List<KeyValuePair<int, TaskCompletionSource<SnsResult>>>(pendingRequests);
            pendingRequests.Clear();
            foreach(var req in requests)
            {
                // TrySetResult is a no-op for tasks already completed by Update or by their token.
                req.Value.TrySetResult(SnsResult.Cancelled);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that called Update, so awaiting code may resume
        /// inside this call.
        /// </summary>
        private void OnRequestCompleted(RequestCompletedArgs result) {
            if(this.RequestCompleted != null) {
                this.RequestCompleted(this, result);
            }
        }

        /// <summary>
        /// Must be polled regularly. Each call fetches at most one finished request from native
        /// code, and an id of -1 means nothing finished since the last poll.
        /// </summary>
        public void Update()
        {
            var result = Update_private();
            switch(result.id)
            {
                case -1:
                    break;
                default:
                    // IsAutoRequest is true when no awaiter holds the id. For example, a
                    // completion with id 7 while neither dictionary contains 7 is reported with
                    // IsAutoRequest true.
                    var args = new RequestCompletedArgs(result, !pendingRequests.ContainsKey(result.id) && !pendingAuthCodeRequests.ContainsKey(result.id));
                    this.OnRequestCompleted(args);
                    break;
            }
        }

        /// <summary>
        /// Extracts token.refresh_token from a JSON response; a malformed document or a missing
        /// value yields an empty string instead of an exception.
        /// </summary>
        public string PrecessResponseOfGetAppleRefreshToken(string response)
        {
            JToken jsonRefreshTokenResponse = null;
            try {
                // The null-conditional stops the lookup when the token member is null, leaving
                // jsonRefreshTokenResponse null and the result empty.
                jsonRefreshTokenResponse =  response.LoadObject()["token"]?["refresh_token"];
            } catch(Newtonsoft.Json.JsonReaderException) {}
            if(jsonRefreshTokenResponse != null)
            {
                return jsonRefreshTokenResponse.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Filled in place by the native update call through a pointer, so field order and types
        /// must match what native code writes.
        /// </summary>
        public struct RequestResult
        {
            /// <summary>
            /// Matches the request ids returned by the start calls; -1 here means no completed
            /// request was available.
            /// </summary>
            public int id;
            /// <summary>
            /// Marshaled as a single byte to match the native bool width.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool isDialogRequest;
            public SnsResult result;
            public SocialRequest request;
            public Sns sns;
        }
        /// <summary>
        /// Signature native code invokes on sign-in state changes; the flag is marshaled as one
        /// byte.
        /// </summary>
        public delegate void OnSignInStateChangedCallback([MarshalAs(UnmanagedType.U1)] bool isConnected);

        /// <summary>
        /// Carries the raw native result plus whether any awaiter was registered for it, as decided
        /// in Update.
        /// </summary>
        public struct RequestCompletedArgs
        {
            public RequestResult Result { get; }
            public bool IsAutoRequest { get; }

            public RequestCompletedArgs(RequestResult result, bool isAutoRequest)
            {
                Result = result;
                IsAutoRequest = isAutoRequest;
            }
        }

        /// <summary>
        /// Pairs a result code with optional data; Data keeps default(T) when the one-argument
        /// constructor is used.
        /// </summary>
        public class Response<T> {
            public SnsResult Result { get; }
            public T Data { get; }

            /// <summary>
            /// With no argument the response reports NotSent, which is what the early-exit paths
            /// above rely on.
            /// </summary>
            public Response(SnsResult result = SnsResult.NotSent) {
                this.Result = result;
            }
            public Response(SnsResult result, T data) {
                this.Result = result;
                this.Data = data;
            }
        }

        #region Bridging
        /// <summary>
        /// Explicit interface property through which every bridging method reads the handle before
        /// calling into native code.
        /// </summary>
        [TemplateIgnore (true)]
        IntPtr INativeReference.Self {
            get { return this.self; }
        }

        /// <summary>
        /// Stores the native handle. Passing autoDestroy false also turns off finalization, because
        /// CloseHandle would then skip destruction anyway.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            if(!autoDestroy) {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destroys the native object only when a handle exists and this instance owns it. Zeroing
        /// the handle afterwards makes later bridging calls throw ObjectDisposedException instead
        /// of using a freed object.
        /// </summary>
        private void CloseHandle() {
            if(this.self != IntPtr.Zero && this.autoDestroy) {
                NativeEngineLibrary.SocialLib_protected_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs the managed teardown and then suppresses finalization, since the native handle has
        /// already been released.
        /// </summary>
        void IDisposable.Dispose() {
            Dispose2(true);
            System.GC.SuppressFinalize(this);
        }
        
        public void Dispose() {
            ((IDisposable)this).Dispose();
        }
        
        /// <summary>
        /// The Disposing event fires only on explicit disposal. The handle is closed on every path,
        /// and the disposed flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            if(!disposed)
            {
                if (disposing) {
                    if (Disposing != null) {
                        Disposing ();
                    }
                }
                this.CloseHandle();
                this.disposed = true;
            }
        }
        
        /// <summary>
        /// Called from the constructor, so an override runs before any derived constructor body;
        /// the returned handle is always marked as owned.
        /// </summary>
        protected virtual void ConstructNative(int instance, OnSignInStateChangedCallback signinCallback) {
            this.InitSelf(NativeEngineLibrary.SocialLib_protected_Construct(instance, signinCallback), true);
        }
        /// <summary>
        /// Passes the address of a stack-local struct for native code to fill. A zero id field is
        /// possible only if native code leaves it that way; -1 is the no-result marker Update
        /// checks.
        /// </summary>
        protected unsafe SocialLib_protected.RequestResult Update_private() {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_Update_private. SocialLib_protected is disposed.");
            }
            
            SocialLib_protected.RequestResult ret = new SocialLib_protected.RequestResult();
            // Taking the address is valid because ret is a local of an unmanaged struct type and
            // cannot be moved by the garbage collector.
            IntPtr ret_ = new IntPtr(&ret);
            NativeEngineLibrary.SocialLib_protected_Update_private(self_, ret_);
            
            return ret;
        }
        /// <summary>
        /// Reads the string data of the most recently completed request as ANSI text; a null native
        /// pointer comes back as a null string.
        /// </summary>
        protected string GetRequestData_private() {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetRequestData_private. SocialLib_protected is disposed.");
            }
            
            string ret;
            
            try {
                ret = Marshal.PtrToStringAnsi(NativeEngineLibrary.SocialLib_protected_GetRequestData_private(self_));
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Integer counterpart of GetRequestData_private, used by GetAuthenticationStatus to obtain
        /// the status value.
        /// </summary>
        protected int GetRequestIntData_private() {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetRequestIntData_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetRequestIntData_private(self_);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Returns the native request id for the started Init, with -1 meaning the request was not
        /// sent, which callers check before awaiting.
        /// </summary>
        protected int Init_private(Sns sns, bool triggerAutoLogin) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_Init_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_Init_private(self_, sns, triggerAutoLogin);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Same id convention as Init_private; the awaited result arrives later through Update.
        /// </summary>
        protected int TriggerAutoLogin_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_TriggerAutoLogin_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_TriggerAutoLogin_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Direct query with no request id; the bool crosses the boundary as one byte.
        /// </summary>
        protected bool NeedsAutoLogin_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_NeedsAutoLogin_private. SocialLib_protected is disposed.");
            }
            
            bool ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_NeedsAutoLogin_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts a login and returns its id; -1 means no request was sent.
        /// </summary>
        protected int Login_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_Login_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_Login_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts a logout and returns its id; -1 means no request was sent.
        /// </summary>
        protected int Logout_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_Logout_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_Logout_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts an authorization-code request and returns its id; the code itself is read later
        /// through GetRequestData_private.
        /// </summary>
        protected int GetAuthorizationCode_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetAuthorizationCode_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetAuthorizationCode_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts a uid request and returns its id; the uid is read later through
        /// GetRequestData_private.
        /// </summary>
        protected int GetUid_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetUid_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetUid_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts a user-name request and returns its id; the name is read later through
        /// GetRequestData_private.
        /// </summary>
        protected int GetUserName_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetUserName_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetUserName_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Starts a friends request and returns its id; the list arrives later as JSON through
        /// GetRequestData_private.
        /// </summary>
        protected int GetFriends_private(Sns sns, FriendType friendType) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetFriends_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetFriends_private(self_, sns, friendType);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// The achievement id string is marshaled by the runtime's default string marshaling for
        /// the native call.
        /// </summary>
        protected int GotAchievement_private(Sns sns, string id) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GotAchievement_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GotAchievement_private(self_, sns, id);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Has no return value, so no completion can be matched to this call.
        /// </summary>
        protected void ShowAchievement_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_ShowAchievement_private. SocialLib_protected is disposed.");
            }
            
            try {
                NativeEngineLibrary.SocialLib_protected_ShowAchievement_private(self_, sns);
            } finally {
            }
        }
        protected int PostToWall_private(Sns sns, string msg, string link, string title, string picture, string desc, string actionLabel, string gameName) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_PostToWall_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_PostToWall_private(self_, sns, msg, link, title, picture, desc, actionLabel, gameName);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Only tells native code to cancel; resolving the managed tasks is done by the public
        /// CancelAllRequests.
        /// </summary>
        protected void CancelAllRequests_private() {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_CancelAllRequests_private. SocialLib_protected is disposed.");
            }
            
            try {
                NativeEngineLibrary.SocialLib_protected_CancelAllRequests_private(self_);
            } finally {
            }
        }
        /// <summary>
        /// Used as the guard for most public request methods; it throws ObjectDisposedException
        /// rather than returning false once the handle is gone.
        /// </summary>
        public Boolean IsLoggedIn(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_IsLoggedIn. SocialLib_protected is disposed.");
            }
            
            bool ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_IsLoggedIn(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Guard used by Login, TriggerAutoLogin and GetAuthorizationCode; it reports native
        /// initialization per sns.
        /// </summary>
        public Boolean IsInitialized(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_IsInitialized. SocialLib_protected is disposed.");
            }
            
            bool ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_IsInitialized(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Returns the token as ANSI text; a null native pointer gives a null string.
        /// </summary>
        public String GetAccessToken(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetAccessToken. SocialLib_protected is disposed.");
            }
            
            String ret;
            
            try {
                ret = Marshal.PtrToStringAnsi(NativeEngineLibrary.SocialLib_protected_GetAccessToken(self_, sns));
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Synchronous setter with no request id, so the change is not reported through Update.
        /// </summary>
        public void SetAccessToken(Sns sns, String token) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_SetAccessToken. SocialLib_protected is disposed.");
            }
            
            try {
                NativeEngineLibrary.SocialLib_protected_SetAccessToken(self_, sns, token);
            } finally {
            }
        }
        /// <summary>
        /// Invoked by the public StopGPGames; like every bridging method, it throws once the handle
        /// is cleared.
        /// </summary>
        protected void StopGPGames_private() {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_StopGPGames_private. SocialLib_protected is disposed.");
            }
            
            try {
                NativeEngineLibrary.SocialLib_protected_StopGPGames_private(self_);
            } finally {
            }
        }
        /// <summary>
        /// Returns a request id; the status itself is fetched afterwards through
        /// GetRequestIntData_private.
        /// </summary>
        protected int GetAuthenticationStatus_private(Sns sns) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetAuthenticationStatus_private. SocialLib_protected is disposed.");
            }
            
            int ret;
            
            try {
                ret = NativeEngineLibrary.SocialLib_protected_GetAuthenticationStatus_private(self_, sns);
            } finally {
            }
            
            return ret;
        }
        /// <summary>
        /// Returns its string directly rather than a request id, so it needs no awaiting or Update
        /// polling.
        /// </summary>
        public String GetAppleRefreshToken(String uid, String apple_auth_code) {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero) {
                throw new ObjectDisposedException("SocialLib_protected", "Failed to call SocialLib_protected_GetAppleRefreshToken. SocialLib_protected is disposed.");
            }
            
            String ret;
            
            try {
                ret = Marshal.PtrToStringAnsi(NativeEngineLibrary.SocialLib_protected_GetAppleRefreshToken(self_, uid, apple_auth_code));
            } finally {
            }
            
            return ret;
        }
        #endregion
    }
}
