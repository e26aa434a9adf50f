/*
 * Manages one user's authenticated session with the federation's authentication service. It
 * requests access tokens and caches them by scope set, sends JSON requests through
 * Federation.SendRequest, and keeps a per-credential account-info cache and a list of bans. It
 * also covers compliance, device info, credential linking, transfer codes, aliases and
 * device-account lookups. GetSession validates its arguments, builds the session and calls Open,
 * which obtains one token for all requested scopes through GetAccessToken and Authorize and then
 * resolves the fed id through GetAccountInfo. Most network calls link their token to the
 * session-wide CancellationToken, which Close cancels along with clearing the token and account
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public partial class Session
    {
        #region Const values and definitions

        // Access Token Record
        protected internal class AccessTokenRecord
        {
            /// <summary>
            /// Copies the scopes into a new set, so duplicates collapse and later changes to the
            /// caller's sequence don't affect the record. The token is kept as a Task so that
            /// concurrent callers asking for covered scopes share one in-flight Authorize call.
            /// </summary>
            public AccessTokenRecord( IEnumerable< string > scopes, Task< string > accessToken )
            {
                Scopes      = scopes.ToHashSet();
                AccessToken = accessToken;
            }

            /// <summary>
            /// The scopes this token was requested for; GetAccessToken treats the record as a cache
            /// hit when the requested scopes are a subset of this set.
            /// </summary>
            public HashSet< string > Scopes { get; private set; }
            public Task< string >    AccessToken { get; private set; }
        };

        /// <summary>
        /// Snapshot of one compliance status entry as returned by the compliance endpoints; the
        /// constructor is private, so instances come only from FromJson.
        /// </summary>
        public class Compliance
        {
            public DateTime Date { get; private set; } // Date of the last status
            public bool     Compliant { get; private set; } // Is the age compliant
            public JObject  Reasons { get; private set; } // Reasons if not compliant.

            private Compliance( DateTime date, bool compliant, JObject reasons )
            {
                Date      = date;
                Compliant = compliant;
                // A missing reasons value is replaced with an empty object, so callers can read
                // Reasons without a null check.
                Reasons   = reasons ?? new JObject();
            }

            public static Compliance FromJson( JObject jobject )
            {
                // A "reasons" value that is not a JSON object becomes null through the 'as' cast
                // and then an empty object in the constructor.
                return new Compliance( jobject.SafeGetDateTime( "date" ), jobject.SafeGetBool( "compliant" ),
                                       jobject[ "reasons" ] as JObject );
            }
        }

        #endregion Const values and definitions

        #region Standard Properties

        public bool       IsReadOnly { get; protected set; }
        public Credential Credential { get; private set; } // Credential of the user
        public Credential FedId      { get; private set; } // Federation id of the user
        /// <summary>
        /// Sent as the "password" parameter of every authorize request built by
        /// GetAuthorizeRequest.
        /// </summary>
        public string Password { get; private set; } // Password of the user
        public string UserAgent { get; set; }
        public string DeviceId { get; private set; }

        /// <summary>
        /// Set to true by Open only when the token request returned a non-empty token; Close sets
        /// it back to false.
        /// </summary>
        public bool IsOpen
        {
            get; protected set;
        } // The session is opened, and we got the federation id for credential

        /// <summary>
        /// Both timeouts are in milliseconds and are turned into a CancelAfter delay.
        /// TransferCodeTimeoutMS is also used by CreateAlias and LookupAlias, not only by the
        /// transfer-code calls.
        /// </summary>
        public int TransferCodeTimeoutMS { get; set; } = 30000;
        public int SetDeviceInfoTimeoutMS { get; set; } = 30000;

        /// <summary>
        /// Only a ban whose From equals the authentication service's name or "game" counts as a
        /// full ban; bans recorded for any other source are kept in BannedFroms but ignored here.
        /// Returns null when there is no such ban.
        /// </summary>
        private BannedFrom FullyBannedFrom
        {
            get
            {
                return BannedFroms.FirstOrDefault(
                    x => x.From == OnlineService.Authentication.ToString() || x.From == "game" );
            }
        }

        public bool IsFullyBanned => FullyBannedFrom != null;

        public bool IsGameServer => Credential.IsGameServer;

        // Event that is triggered when requests return a banned answer.
        public event EventHandler< UserBannedException > UserBanned;

        /// <summary>
        /// Builds a new context on every read. Reading it also evaluates Silo, which may parse and
        /// cache the silo, and ClientId, which reads Federation.ClientId.
        /// </summary>
        public LogContext LogContext
        {
            get
            {
                return new LogContext( nameof( Session ),
                    new
                    {
                        FedId, Credential, UserAgent, DeviceId, Silo, ClientId, IsReadOnly, IsOpen, IsFullyBanned,
                        IsGameServer
                    } );
            }
        }

        /// <summary>
        /// Cache for Silo; empty means not yet derived, so the derivation is retried on every read
        /// until it succeeds.
        /// </summary>
        private string silo = "";

        /// <summary>
        /// When the silo is not cached, it is taken from the first completed, non-empty token in
        /// set enumeration order that contains '~'. The value is the text between the last ','
        /// before the '~' and the first '|' after it. Example: for "a,b,xy~z|q" the '~' is at index
        /// 6, the comma at 3 and the pipe at 8, giving Substring(4, 4) = "xy~z".
        /// </summary>
        public string Silo
        {
            get
            {
                if ( string.IsNullOrEmpty( silo ) == false )
                {
                    return silo;
                }
                else if ( AccessTokens.Any() )
                {
                    foreach ( var accessTokenRecord in AccessTokens )
                    {
                        // Only completed tasks are inspected, so reading Result does not block on
                        // an authorize that is still running.
                        if ( accessTokenRecord.AccessToken.IsCompleted &&
                             string.IsNullOrEmpty( accessTokenRecord.AccessToken.Result ) == false )
                        {
                            int index = accessTokenRecord.AccessToken.Result.IndexOf( "~" );
                            if ( index != -1 )
                            {
                                int commaIndex = accessTokenRecord.AccessToken.Result.LastIndexOf( ',', index );
                                int pipeIndex  = accessTokenRecord.AccessToken.Result.IndexOf( '|', index );

                                // A token with a '~' but no comma before it or no pipe after it is
                                // skipped, and the loop moves on to the next record.
                                if ( commaIndex != -1 && pipeIndex != -1 )
                                {
                                    silo = accessTokenRecord.AccessToken.Result.Substring(
                                        commaIndex + 1, pipeIndex - commaIndex - 1 );
                                    break;
                                }
                            }
                        }
                    }
                }

                return silo;
            }
        }

        #endregion Standard Properties

        #region Session States

        /// <summary>
        /// One record per Authorize call. GetAccessToken locks on this set while searching and
        /// adding, and ResetToken clears it.
        /// </summary>
        protected internal HashSet< AccessTokenRecord > AccessTokens { get; set; } =
            new HashSet< AccessTokenRecord >();

        /// <summary>
        /// Session-lifetime cancellation source; most requests link their own token to it. Close
        /// passes it by ref to MoreAsync.CancelAndRenew.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        internal CancellationToken CancellationToken
        {
            get { return cancellationTokenSource.Token; }
        }

        // Cache for the GetAccountInfo() results
        private Dictionary< Credential, Task< AccountInfo > >
            accountInfoCache = new Dictionary< Credential, Task< AccountInfo > >();

        public Federation Federation  { get; private set; }
        public string     ClientId
        {
            get { return Federation.ClientId; }
        }
        /// <summary>
        /// Filled by ParseForbidden after a 403 authorize response and by UpdateUserBannedFrom from
        /// the stored profile. IsFullyBanned and FullyBannedFrom read from it.
        /// </summary>
        public List< BannedFrom > BannedFroms { get; private set; } = new List< BannedFrom >();

        #endregion Session States

        /// <summary>
        /// One lazily created service instance per exact service type, filled by GetService.
        /// </summary>
        protected internal Dictionary< Type, Service > services = new Dictionary< Type, Service >();

        /// <summary>
        /// Applies the same Me and validity checks as GetSession. A fed_id credential is already
        /// the federation id, so FedId is set here and Open skips the GetFedId lookup.
        /// </summary>
        protected Session( Federation fed, Credential credential, string password, string deviceId )
        {
            if ( credential.IsMe )
                throw new ArgumentException( "Credential cannot be 'Me'" );

            if ( credential.IsValid == false )
                throw new ArgumentException( "Credential invalid'" );

            Federation = fed;

            Credential = credential;
            Password   = password;
            DeviceId   = deviceId;

            if ( credential.CredentialType == CredentialType.fed_id )
            {
                FedId = Credential;
            }
        }

        /// <summary>
        /// Used only for log text. Example: ["auth", "storage"] gives "auth, storage", and null
        /// gives an empty string.
        /// </summary>
        protected static string FormatScopes( IEnumerable< string > scopes )
        {
            if ( null != scopes )
            {
                return String.Join( ", ", scopes.ToArray() );
            }

            return "";
        }

        //****************************************************************************
        // Open: this is the forced opening of a session
        //****************************************************************************
        public async Task Open( List< string > authScopes, List< string > initialScopes,
                                IReadOnlyDictionary< string, object > deviceArgs, CancellationToken ct )
        {
            // Open requires authScopes, while initialScopes may be null. One token covering both
            // lists is requested, so later GetAccessToken calls for any subset of them hit the
            // cache.
            if ( authScopes == null )
            {
                throw new ArgumentNullException( "authScopes" );
            }

            // Union also removes duplicates. Example: auth ["auth"] with initial ["auth",
            // "storage"] gives ["auth", "storage"].
            List< string > fedScopes = initialScopes == null ? authScopes : authScopes.Union( initialScopes ).ToList();

            Log.Info( string.Format( "[{0}] Open session with auth scopes [{1}] and initial scopes[{2}]",
                                     Credential, FormatScopes( authScopes ), FormatScopes( initialScopes ) ), LogCategory.Online );

            // Calling Open on an open session only logs; no token or fed id is requested again.
            if ( IsOpen == false )
            {
                // useCache is true, so an existing record whose scopes cover fedScopes is reused
                // instead of authorizing again.
                string fedAccessToken = await GetAccessToken( fedScopes, true, deviceArgs, ct );
                ct.ThrowIfCancellationRequested();

                IsOpen = !string.IsNullOrEmpty( fedAccessToken );

                // This lookup runs whether or not the token came back empty. GetFedId yields an
                // empty credential when no account info is available, for example when the user is
                // fully banned.
                if ( Credential.CredentialType != CredentialType.fed_id )
                {
                    FedId = await GetFedId( ct );
                    Log.Debug( string.Format( "[{0}] Fed Id = [{1}]", Credential, FedId ), LogCategory.Online );
                }
            }
        }

        //----------------------------------------------------------------------------
        // SetDeviceInfo
        //----------------------------------------------------------------------------

        // Set the device info that will be displayed in the device manager
        // If you do not require them to be changed, the call to this function is unnecesary.
        // Requires at least one parameter in the device args
        public async Task SetDeviceInfo( IReadOnlyDictionary< string, object > deviceArgs, CancellationToken ct )
        {
            // Both checks run before any request is built: null deviceArgs throws
            // ArgumentNullException, and an empty dictionary throws InvalidOperationException.
            if ( deviceArgs == null )
                throw new ArgumentNullException( "deviceArgs is mandatory for SetDeviceInfo" );

            if ( deviceArgs.Any() == false )
                throw new InvalidOperationException( "Why would you want to call SetDeviceInfo with no argument ?" );

            using ( var request = GetSetDeviceInfoRequest( deviceArgs ) )
            {
                // The linked source combines the caller's token with the SetDeviceInfoTimeoutMS
                // timer. JsonRequest links the session token on top of it.
                using ( CancellationTokenSource cts =
                    CancellationTokenSource.CreateLinkedTokenSource( ct ) )
                {
                    cts.CancelAfter( ( TimeSpan )new AsyncTimeout( SetDeviceInfoTimeoutMS ) );
                    try
                    {
                        // The response body is not used; completing without an exception is the
                        // only success signal.
                        var jsonResponse = await JsonRequest( request, cts.Token );
                    }
                    catch ( OperationCanceledException )
                    {
                        // Only a cancellation from the caller's ct is rethrown as is. Any other
                        // cancellation, from the timer or from the session token linked inside
                        // JsonRequest, is reported as OnlineRequestTimeout.
                        if ( ct.IsCancellationRequested )
                        {
                            // Cancelled by application
                            throw;
                        }
                        else
                        {
                            // Timeout
                            throw new OnlineRequestTimeout( "CreateAlias timeout", (HttpResponseMessage)null, request, null );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs JsonRequest and wraps its result. The caller-info parameters are passed down so
        /// that SendRequest receives the original call site rather than this method.
        /// </summary>
        public async Task< ObjectResponse< T > > ObjectRequest< T >( FedRequestMessage request, CancellationToken ct,
                                                                     [CallerFilePath]   string file   = "",
                                                                     [CallerMemberName] string member = "",
                                                                     [CallerLineNumber] int    line   = 0 )
        {
            var jsonResponse = await JsonRequest( request, ct, file, member, line );
            return new ObjectResponse< T >( jsonResponse );
        }

        /// <summary>
        /// A default token stands for no caller token, so only the session token applies. An
        /// already cancelled caller token fails at once with OnlineRequestCanceledException instead
        /// of an OperationCanceledException, and nothing is sent.
        /// </summary>
        public async Task< JsonResponse > JsonRequest( FedRequestMessage request, CancellationToken ct,
                                                       [CallerFilePath]   string file   = "",
                                                       [CallerMemberName] string member = "",
                                                       [CallerLineNumber] int    line   = 0 )
        {
            if ( ct != default( CancellationToken ) )
            {
                if ( ct.IsCancellationRequested )
                {
                    throw new OnlineRequestCanceledException( "Already canceled, can't proceed with the request" );
                }
                // The linked source ends the request when either the session is closed or the
                // caller cancels. It is disposed only after the awaited request finishes, because
                // the await is inside the using.
                using ( CancellationTokenSource cts =
                    CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
                {
                    return await _JsonRequest( request, cts.Token, file, member, line );
                }
            }
            else
            {
                return await _JsonRequest( request, CancellationToken, file, member, line );
            }
        }

        /// <summary>
        /// Sends the request, reads the body and parses it as JSON. Federation and parse failures
        /// are logged and rethrown or wrapped. OperationCanceledException is not caught, so
        /// cancellation reaches the caller unchanged.
        /// </summary>
        private async Task< JsonResponse > _JsonRequest( FedRequestMessage request, CancellationToken ct,
                                                         [CallerFilePath]   string file   = "",
                                                         [CallerMemberName] string member = "",
                                                         [CallerLineNumber] int    line   = 0 )
        {
            try
            {
                var response = await Federation.SendRequest( request, ct, file, member, line );

                // Checked between the awaits, so a cancellation that lands during the send stops
                // the method before the body is read.
                ct.ThrowIfCancellationRequested();

                string responseString = await response.GetMessage();
                ct.ThrowIfCancellationRequested();
                Log.Debug( string.Format(
                               "[{0}] Received json: {1} for request {2}", Credential, responseString, request.RequestUri ),
                           LogCategory.Online );
                try
                {
                    // An empty body produces a JsonResponse with a null Token instead of a parse
                    // error, so callers that cast Token get null.
                    JToken jsonToken = String.IsNullOrEmpty( responseString ) ? null : Json.Load( responseString );
                    return new JsonResponse( response, jsonToken );
                }
                catch ( JsonReaderException e )
                {
                    // Malformed JSON is wrapped with both the response and the request attached,
                    // so callers can still inspect the HTTP status.
                    throw new OnlineRequestFailedException( "Fail to parse response string. Invalid json.", response,
                                                            request, e );
                }
            }
            catch ( OnlineRequestFailedException e )
            {
                // A 401 only gets its own log text; both branches rethrow the original exception
                // with its response intact.
                if ( e.Response?.StatusCode == HttpStatusCode.Unauthorized )
                {
                    Log.Error( string.Format(
                                   "[{0}] Send request [{1}] unauthorized.", Credential, request.RequestUri ),
                               LogCategory.Online );
                    throw;
                }
                else
                {
                    Log.Error( string.Format(
                                   "[{0}] Send request [{1}] failed: {2}", Credential, request.RequestUri,
                                   e.Message ), LogCategory.Online );
                    throw;
                }
            }
            catch ( TimeoutException e )
            {
                Log.Error( string.Format(
                               "[{0}] Send request [{1}] failed.", Credential, request.RequestUri ), LogCategory.Online );
                // Timeouts and transport errors are wrapped without a response or request, so
                // catch blocks that test e.Response see null for these cases.
                throw new OnlineRequestFailedException( "JsonRequest request failed", (HttpResponseMessage)null, null, e );
            }
            catch ( HttpRequestException e )
            {
                Log.Error( string.Format(
                               "[{0}] Send request [{1}] failed: {2}", Credential, request.RequestUri,
                               e.Message ), LogCategory.Online );
                throw new OnlineRequestFailedException(
                    string.Format( "JsonRequest request failed: {0}", e.Message ), (HttpResponseMessage)null, null, e );
            }
        }

        // Sugar to make an Anubis request and parse the result as JObject while making sure it's a success.
        public async Task< JObject > AnubisRequest( FedRequestMessage request, CancellationToken ct,
                                                    [CallerFilePath]   string file   = "",
                                                    [CallerMemberName] string member = "",
                                                    [CallerLineNumber] int    line   = 0 )
        {
            // Succeeds only when the body is a JSON object whose "success" is true. A missing
            // "success" counts as false and throws OnlineRequestFailedException carrying the HTTP
            // response.
            var res = await JsonRequest( request, ct, file, member, line );
            ct.ThrowIfCancellationRequested();

            JObject res_token = res.Token as JObject;

            if ( res_token.SafeGetBool( "success", false ) == false )
            {
                Log.Error(
                    string.Format( "Error from Anubis: {0}", res_token ), LogCategory.Anubis );
                throw new OnlineRequestFailedException( "Received error from Anubis.", res.HttpResponseMessage,
                                                        request );
            }

            return res_token;
        }

        //****************************************************************************
        // Close: close the session for a user
        //****************************************************************************
        public async Task< bool > CloseAsync( CancellationToken ct )
        {
            // Waits until the federation reports no pending requests for this session. It neither
            // cancels those requests nor closes the session, and it returns true or throws when ct
            // cancels the wait.
            if ( Federation.PendingRequestCountForSession( this ) != 0 )
            {
                var tcs = new TaskCompletionSource< bool >();
                using ( ct.Register( () => tcs.TrySetCanceled() ) )
                {
                    // Runs for every request that ends on the federation, not only this session's,
                    // and rechecks this session's count each time. TrySetResult makes repeated
                    // calls after completion harmless.
                    EventHandler< FedRequestMessage > requestEnded = ( sender, x ) =>
                    {
                        if ( Federation.PendingRequestCountForSession( this ) == 0 )
                            tcs.TrySetResult( true );
                    };
                    Federation.RequestEnded += requestEnded;
                    try
                    {
                        await tcs.Task;
                    }
                    finally
                    {
                        // Unsubscribing in finally keeps the handler from staying attached to the
                        // shared federation event after completion or cancellation.
                        Federation.RequestEnded -= requestEnded;
                    }
                }
            }
            return true;
        }

        public void Close()
        {
            // Closing a session that is not open does nothing. BannedFroms, services, the cached
            // silo and FedId are kept after Close.
            if ( IsOpen )
            {
                ResetToken();

                accountInfoCache.Clear();
                Log.Info( string.Format( "Closing session {0}", FedId ), LogCategory.Server );
                // Cancelling the session source ends every in-flight request and cached authorize
                // or account-info task that was linked to the old CancellationToken.
                MoreAsync.CancelAndRenew( ref cancellationTokenSource );
                IsOpen = false;
            }
        }

        //**********************************************************************
        // GetAccessToken
        //----------------------------------------------------------------------
        // Called by product-specific services
        //**********************************************************************
        public async Task< string > GetAccessToken( IEnumerable< string > scopes, bool useCache = true,
                                                    IReadOnlyDictionary< string, object > deviceArgs = null,
                                                    CancellationToken ct = default( CancellationToken ) )
        {
            Log.Debug(
                string.Format( "[{0}] GetAccessToken for scopes [{1}]", Credential, FormatScopes( scopes ) ),
                LogCategory.Online );

            // GetAccessToken first looks for a cached record covering the scopes and otherwise
            // starts Authorize. It waits for the resulting task and logs whether the token came
            // back empty.
            string     access_token = "";
            Task< string > task   = null;

            // If we are thrashed here and 2 scopes has in the same time this function can raise an exception
            lock ( AccessTokens )
            {
                // Find in cache a match in scopes
                if ( useCache )
                {
                    // A record matches when it holds all the requested scopes, possibly more.
                    // Example: a record for {auth, storage} serves a request for [storage], while
                    // [auth, social] starts a new Authorize. When several records match, the first
                    // one in set enumeration order is used.
                    var query = from scopeRecord in AccessTokens
                                where scopes.ToHashSet().IsSubsetOf( scopeRecord.Scopes )
                                    select scopeRecord;

                    if ( query.Any() )
                    {
                        // The cached task may still be running, in which case this caller waits on
                        // the same request. A task that completed empty or faulted stays cached
                        // until ResetToken or Close clears the set.
                        task = query.First().AccessToken;
                    }
                }

                // If no match create a token
                if ( task == null )
                {
                    // Authorize runs on the session token, not the caller's ct, so one caller
                    // cancelling does not abort a token that other callers share. The record is
                    // added even when useCache is false, so later cached lookups can reuse it.
                    task = Authorize( scopes, deviceArgs, CancellationToken );
                    AccessTokenRecord newRecord = new AccessTokenRecord( scopes, task );
                    AccessTokens.Add( newRecord );
                }
            }

            // The caller's ct is applied only to this caller's wait, through WithCancellation, and
            // not to the shared task.
            access_token = await task.WithCancellation( true, ct );

            // An empty token is logged as an error but returned to the caller rather than thrown.
            if ( string.IsNullOrEmpty( access_token ) )
            {
                Log.Error(
                    string.Format( "[{0}] Get access token for scopes [{1}] failed", Credential, FormatScopes( scopes ) ),
                    LogCategory.Online );
            }
            else
            {
                Log.Debug(
                    string.Format( "[{0}] Get access token for scopes [{1}] succeeded", Credential,
                                   FormatScopes( scopes ) ), LogCategory.Online );
            }
            return access_token;
        }

        //**********************************************************************
        // EncryptedAccessToken
        //
        // The encrypted access token from the nonce.
        // Used for verifing on server side
        //**********************************************************************
        public async Task< string > EncryptedAccessToken( string nonce, string scope, CancellationToken ct )
        {
            // Posts the nonce to encrypt_token with the given scope and returns the raw body text
            // without JSON parsing. It calls Federation.SendRequest directly, so the session token
            // is not linked and the JsonRequest logging does not apply.
            using ( var request = new FedRequestMessage( OnlineService.Authentication, "encrypt_token",
                                                         this, scope ) )
            {
                request.Method                = HttpMethod.Post;
                request.Parameters[ "nonce" ] = nonce;

                using ( var response = await Federation.SendRequest( request, ct ) )
                {
                    ct.ThrowIfCancellationRequested();
                    return await response.GetMessage();
                }
            }
        }

        //**********************************************************************
        // Verify
        //**********************************************************************
        public async Task< JObject > Verify( string access_token, string nonce, Credential credential,
                                             CancellationToken ct )
        {
            // Sends the token, nonce and credential to verify. The result is null when the body is
            // empty or is not a JSON object.
            using ( var request = new FedRequestMessage( OnlineService.Authentication, "verify", this ) )
            {
                request.Parameters[ "access_token" ] = access_token;
                request.Parameters[ "nonce" ]        = nonce;
                request.Parameters[ "credential" ]   = ( RequestValue )credential;

                var jsonResponse = await JsonRequest( request, ct );
                return jsonResponse.Token as JObject;
            }
        }

        /// <summary>
        /// Same verify call with only the access token, without nonce or credential.
        /// </summary>
        public async Task< JObject > Verify( string access_token, CancellationToken ct )
        {
            using ( var request = new FedRequestMessage( OnlineService.Authentication, "verify", this ) )
            {
                request.Parameters[ "access_token" ] = access_token;

                var jsonResponse = await JsonRequest( request, ct );
                return jsonResponse.Token as JObject;
            }
        }

        //********************************************************************
        // GetService
        //
        // Sugar function that gets (and creates on first use) the service instance of the given type
        //********************************************************************
        public T GetService< T >() where T : Service
        {
            // The first call for a type creates the instance and binds it to this session; later
            // calls return the same instance. The key is the exact type T, so a base type and a
            // derived type get separate instances.
            if ( services.ContainsKey( typeof( T ) ) == false )
            {
                var service = SuperActivator.CreateInstance( typeof( T ) ) as Service;
                service.Session = this;
                services[ typeof( T ) ] = service;
            }

            return services[ typeof( T ) ] as T;
        }

        // Login by requesting an access token with the right scopes
        // Internal methd that performs authorize networking request
        protected virtual async Task< string > Authorize( IEnumerable< string >                 scopes,
                                                           IReadOnlyDictionary< string, object > deviceArgs,
                                                           CancellationToken                     ct )
        {
            // A full ban is checked before any network call: the UserBanned event is raised and
            // the exception is thrown without contacting the server.
            if ( IsFullyBanned )
            {
                var e = new UserBannedException( FullyBannedFrom, "You are banned!" );
                UserBanned?.Invoke( this, e );
                throw e;
            }

            Log.Debug(
                string.Format( "[{0}] Authorize for scopes [{1}]", Credential, FormatScopes( scopes ) ),
                LogCategory.Online );

            // Combines the session token with ct; from GetAccessToken, ct is the session token
            // itself.
            using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
            {
                using ( var request = GetAuthorizeRequest( scopes.ToList(), deviceArgs ) )
                {
                    try
                    {
                        HttpResponseMessage response;
                        try
                        {
                            response = await Federation.SendRequest( request, cts.Token );
                            cts.Token.ThrowIfCancellationRequested();
                        }
                        catch ( OnlineRequestFailedException forbiddenException )
                        {
                            // Only a 403 triggers ban parsing; every other request failure is
                            // rethrown as is.
                            if ( forbiddenException.Response?.StatusCode != HttpStatusCode.Forbidden )
                            {
                                throw;
                            }

                            Log.Info(
                                string.Format( "[{0}] Authorize for scopes [{1}] forbidden", Credential,
                                               FormatScopes( scopes ) ), LogCategory.Online );
                            // ParseForbidden throws UserBannedException when it can read a ban
                            // from the body. If it returns normally, the original forbidden
                            // exception is rethrown.
                            await ParseForbidden( forbiddenException, cts.Token );
                            throw;
                        }

                        Log.Debug(
                            string.Format( "[{0}] Receive authorize response: {1}", Credential, response.ToString() ),
                            LogCategory.Online );

                        // The body is read directly from the HTTP content rather than through
                        // JsonRequest, so none of the JsonRequest handling applies here.
                        string res = await response.Content.ReadAsStringAsync();
                        cts.Token.ThrowIfCancellationRequested();
                        Log.Debug(
                            string.Format( "[{0}] Authorize for scopes [{1}] response content received", Credential,
                                           FormatScopes( scopes ) ), LogCategory.Online );

                        //parse token
                        try
                        {
                            JObject jo          = Json.LoadObject( res );
                            string  accessToken = jo[ "access_token" ].ToString();
                            // The granted "scope" field is space-separated, matching the way
                            // GetAuthorizeRequest joins the requested scopes.
                            string[] tokenScopes = jo[ "scope" ].ToString().Split( ' ' );
                            // The granted scope set is compared with the requested set through
                            // Log.Assert, and accessToken is returned in the line after it.
                            Log.Assert( tokenScopes.ToHashSet().SequenceEqual( scopes.ToHashSet() ),
                                        string.Format( "new token {0} does not contains requested scopes {1}",
                                                       string.Join( " ,", tokenScopes ), string.Join( " ,", scopes ) ) );

                            return accessToken;
                        }
                        catch ( JsonReaderException jsonException )
                        {
                            throw new OnlineRequestFailedException( "Fail to parse response string. Invalid json.",
                                                                    response, request, jsonException );
                        }
                    }
                    catch ( Exception e )
                    {
                        // Every exception is rethrown unchanged after this log call, which
                        // receives the exception's Reason only when it is an
                        // IOnlineRequestException.
                        Log.InfoWhen( e is IOnlineRequestException,
                                      string.Format(
                                          "[{0}] Authorize for scopes [{1}]. {2}", Credential,
                                          FormatScopes( scopes ), ( e as IOnlineRequestException )?.Reason ),
                                      LogCategory.Online );
                        throw;
                    }
                }
            }
        }

        private async Task ParseForbidden( OnlineRequestFailedException e, CancellationToken ct )
        {
            // e.Response is non-null here, because Authorize calls this only after seeing a 403
            // status on it.
            string banContent = await e.Response?.GetMessage();
            ct.ThrowIfCancellationRequested();
            BannedFrom ban = null;
            try
            {
                // The 403 body is HTML-decoded before JSON parsing. Any parse or asset-loading
                // failure is logged as a warning and leaves ban null, so the caller rethrows the
                // original forbidden exception.
                ban = BannedFrom.FromForbiddenHttpRequest(
                    Json.Load( WebUtility.HtmlDecode( banContent ) ) as JObject );

                await ban.LoadBanAssetsFromFederation( ct, this );
                ct.ThrowIfCancellationRequested();

                // Cache/Store the ban information.
                BannedFroms.Add( ban );
            }
            catch ( OperationCanceledException )
            {
                // Continue to propagate the OnlineRequestFailedException
                Log.Info( $"ParseForbidden cancelled Content:{banContent}", LogCategory.Online );
            }
            catch ( Exception ex )
            {
                Log.Warning( $"{ex.Message} Content:{banContent}", LogCategory.Online, null, ex );
            }

            // ban is already set when cancellation hits during asset loading. In that case
            // UserBannedException is still raised and thrown even though the ban was not added to
            // BannedFroms.
            if ( ban != null )
            {
                var userBannedEx = new UserBannedException( ban, e );
                UserBanned?.Invoke( this, userBannedEx );
                Log.Error(
                    $"{userBannedEx.Message} Content:{banContent}",
                    LogCategory.Online,
                    null,
                    userBannedEx );
                throw userBannedEx;
            }
        }

        //--------------------------------------------------------------------------------
        // Compliance management
        //--------------------------------------------------------------------------------

        private FedRequestMessage GetAddCompliancesRequest( Credential credential, string countryCode, int age )
        {
            // Posts the country code and age to the credential's compliance endpoint with the
            // "auth" scope.
            return new FedRequestMessage( OnlineService.Authentication,
                                           string.Format( "users/{0}/compliance", credential.ToUrlEncodedString() ),
                                           this, "auth" )
                   {
                       Method =
                           HttpMethod.Post,
                       Parameters =
                       {
                           [ "country" ] = countryCode,
                           [ "age" ]     = age
                       }
                   };
        }

        /// <summary>
        /// Same endpoint with no method set, so it uses FedRequestMessage's default method.
        /// </summary>
        private FedRequestMessage GetGetCompliancesRequest( Credential credential )
        {
            string scope = "auth";
            var request = new FedRequestMessage( OnlineService.Authentication,
                                                  string.Format( "users/{0}/compliance", credential.ToUrlEncodedString() ),
                                                  this, scope );
            return request;
        }

        public async Task< Dictionary< string, Compliance > > AddCompliances( Credential credential, string countryCode,
                                                                              int        age, CancellationToken ct )
        {
            // The body must be a JSON object whose every property value is a compliance object.
            // The result is keyed by property name, so {"x": {...}} gives a dictionary with key
            // "x". A non-object value makes the cast throw.
            using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
            {
                using ( var request = GetAddCompliancesRequest( credential, countryCode, age ) )
                {
                    var response = await Federation.SendRequest( request, cts.Token );
                    cts.Token.ThrowIfCancellationRequested();
                    Log.Debug(
                        string.Format(
                            "[{0}] Receive AddCompliances response : {1}", Credential, response.ToString() ),
                        LogCategory.Online );

                    string res = await response.Content.ReadAsStringAsync();
                    return ( from x in ( IEnumerable< KeyValuePair< string, JToken > > )Json.LoadObject( res )
                             select new { x.Key, Compliance = Compliance.FromJson( ( JObject )x.Value ) } )
                        .ToDictionary( x => x.Key,
                                       x => x.Compliance );
                }
            }
        }

        /// <summary>
        /// Same parsing as AddCompliances, applied to the read-only compliance request.
        /// </summary>
        public async Task< Dictionary< string, Compliance > > GetCompliances( Credential credential, CancellationToken ct )
        {
            using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
            {
                using ( var request = GetGetCompliancesRequest( credential ) )
                {
                    var response = await Federation.SendRequest( request, cts.Token );
                    cts.Token.ThrowIfCancellationRequested();
                    Log.Debug(
                        string.Format(
                            "[{0}] Receive GetCompliances response : {1}", Credential, response.ToString() ),
                        LogCategory.Online );

                    string res = await response.Content.ReadAsStringAsync();
                    return ( from x in ( IEnumerable< KeyValuePair< string, JToken > > )Json.LoadObject( res )
                             select new { x.Key, Compliance = Compliance.FromJson( ( JObject )x.Value ) } )
                        .ToDictionary( x => x.Key,
                                       x => x.Compliance );
                }
            }
        }

        //--------------------------------------------------------------
        // GetAccountInfo
        //--------------------------------------------------------------

        // Retrieve account info for the current credential.
        public async Task< AccountInfo > GetAccountInfo( CancellationToken ct )
        {
            // Credential.Me makes GetAccountInfoRequest use the "auth" scope instead of the admin
            // read scope.
            return await GetAccountInfo( Credential.Me, ct, /* forceRequest= */ false );
        }

        public async Task< AccountInfo > GetAccountInfo( Credential credential, CancellationToken ct,
                                                         bool        forceRequest = false )
        {
            // A fully banned session gets null without any request. GetCredentialList turns that
            // into an empty list and GetFedId into an empty credential.
            if ( IsFullyBanned )
            {
                return null; // We cannot do any account requests anymore.
            }

            Task< AccountInfo > task;
            // Reads and writes to the cache are not locked. The task runs on the session token,
            // and the caller's ct is applied only to its own wait. A faulted or null-result task
            // stays cached until forceRequest or Close replaces it.
            if ( forceRequest || accountInfoCache.TryGetValue( credential, out task ) == false )
            {
                task = GetAccountInfoTask( credential, CancellationToken );
                accountInfoCache[ credential ] = task;
            }

            Log.Debug(
                string.Format( "[{0}] GetAccountInfo", Credential ), LogCategory.Online );

            return await task.WithCancellation( true, ct );
        }

        /// <summary>
        /// Sends the request, requires a success status and builds AccountInfo from the
        /// "credentials" array and the "account" id. Any exception is logged and rethrown. Null is
        /// returned only when the body parses to null.
        /// </summary>
        private async Task< AccountInfo > GetAccountInfoTask( Credential credential, CancellationToken ct )
        {
            using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
            {
                using ( var request = GetAccountInfoRequest( credential ) )
                {
                    try
                    {
                        var response = await Federation.SendRequest( request, cts.Token );
                        cts.Token.ThrowIfCancellationRequested();

                        Log.Debug(
                            string.Format( "[{0}] Receive get account info response: {1}", Credential, response.ToString() ),
                            LogCategory.Online );
                        Log.Debug( string.Format(
                                       "Authorize full URI : {0}", request.RequestUri.AbsoluteUri ) );

                        // Throws HttpRequestException for a non-success status, which the catch
                        // below logs and rethrows.
                        response.EnsureSuccessStatusCode();

                        string res = await response.Content.ReadAsStringAsync();
                        cts.Token.ThrowIfCancellationRequested();
                        Log.Debug(
                            string.Format( "[{0}] get account info response content: {1}", Credential, res ),
                            LogCategory.Online );

                        JObject jo = Json.LoadObject( res );
                        if ( jo != null )
                        {
                            // The account id gets a "fed_id:" prefix to form a credential string.
                            // Example: account "abc" gives "fed_id:abc".
                            string fedId = string.Format( "fed_id:{0}", jo.SafeGetString( "account" ) );

                            if ( string.IsNullOrEmpty( fedId ) == false )
                            {
                                return new AccountInfo(
                                    ( jo.SafeGetArray< string >( "credentials" ) ?? new string[ 0 ] ).Select(
                                        x => new Credential( x ) )
                                     .ToArray(),
                                    ( Credential )fedId );
                            }
                        }
                    }
                    catch ( Exception e )
                    {
                        Log.InfoWhen( e is IOnlineRequestException,
                                      string.Format( "[{0}] get account info {1}", Credential,
                                                     ( e as IOnlineRequestException )?.Reason ),
                                      LogCategory.Online );
                        throw;
                    }

                    return null;
                }
            }
        }

        //--------------------------------------------------------------
        // GetCredentialList
        //--------------------------------------------------------------

        public async Task< IReadOnlyList< Credential > > GetCredentialList( CancellationToken ct )
        {
            var response = await GetCredentialList( Credential.Me, ct );
            return response;
        }

        // Retrieve the credential list for the given credential
        public async Task< IReadOnlyList< Credential > > GetCredentialList( Credential credential,
                                                                             CancellationToken ct )
        {
            // A null AccountInfo, whether from a ban or an unparseable body, becomes an empty
            // list.
            AccountInfo accountInfo = await GetAccountInfo( credential, ct );
            return accountInfo?.Credentials ?? new List< Credential >();
        }

        //--------------------------------------------------------------
        // GetFedId
        //--------------------------------------------------------------

        // Retrieve the current credential info from federation
        public async Task< Credential > GetFedId( CancellationToken ct )
        {
            // Falls back to an empty credential when no account info is available; Open stores
            // whatever this returns as FedId.
            AccountInfo accountInfo = await GetAccountInfo( ct );
            return accountInfo?.FedId ?? ( Credential )"";
        }

        //--------------------------------------------------------------
        // LinkCredential
        //--------------------------------------------------------------

        //***********************************************************
        // LinkCredential: Add a credential to a federated user
        //***********************************************************
        public async Task LinkCredential( Credential credential, string secret, LinkAction ifExists, CancellationToken ct )
        {
            // The response is not inspected, so success means only that SendRequest did not throw.
            // The scope depends on whether a secret is given.
            using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( CancellationToken, ct ) )
            {
                using ( var request = GetLinkCredentialRequest( credential, secret, ifExists ) )
                {
                    var response = await Federation.SendRequest( request, cts.Token  );
                }
            }
        }

        //--------------------------------------------------------------
        // GetTransferCode: To create a new session with the same Id
        //--------------------------------------------------------------
        public async Task< TransferCode > GetTransferCode( CancellationToken ct )
        {
            // Bounded by TransferCodeTimeoutMS and the caller's ct. The session token is linked
            // inside JsonRequest.
            using ( var request = GetCreateTransferCodeRequest() )
            {
                using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( ct ) )
                {
                    cts.CancelAfter( ( TimeSpan )new AsyncTimeout( TransferCodeTimeoutMS ) );
                    try
                    {
                        var response = ( await JsonRequest( request, cts.Token ) ).Token as JObject;
                        cts.Token.ThrowIfCancellationRequested();
                        return new TransferCode( response );
                    }
                    catch ( OperationCanceledException )
                    {
                        // Caller cancellation is rethrown; any other cancellation is reported as
                        // OnlineRequestTimeout.
                        if ( ct.IsCancellationRequested )
                        {
                            // Cancelled by application
                            throw;
                        }

                        // Timeout
                        throw new OnlineRequestTimeout( "AuthorizeTransferCode timeout", (HttpResponseMessage)null, request );
                    }
                }
            }
        }

        //--------------------------------------------------------------
        // AuthorizeTransferCode: with transfer code
        //--------------------------------------------------------------

        // Get an access token for an existing tranfer code.
        public async Task< string > AuthorizeTransferCode( string transferCode, CancellationToken ct )
        {
            // Returns the "access_token" string from the response; it is not added to the
            // AccessTokens cache.
            using ( var request = GetAuthorizeTransferCodeRequest( transferCode ) )
            {
                using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( ct ) )
                {
                    cts.CancelAfter( ( TimeSpan )new AsyncTimeout( TransferCodeTimeoutMS ) );
                    try
                    {
                        var jsonResponse = await JsonRequest( request, cts.Token );
                        cts.Token.ThrowIfCancellationRequested();

                        return ( jsonResponse.Token as JObject ).SafeGetString( "access_token" );
                    }
                    catch ( OperationCanceledException )
                    {
                        if ( ct.IsCancellationRequested )
                        {
                            // Cancelled by application
                            throw;
                        }

                        // Timeout
                        throw new OnlineRequestTimeout( "AuthorizeTransferCode timeout", (HttpResponseMessage)null, request );
                    }
                }
            }
        }

        public async Task< string > CreateAlias( CancellationToken ct )
        {
            // Returns the "alias" string from the response, bounded by TransferCodeTimeoutMS.
            using ( var request = GetCreateAliasRequest() )
            {
                using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( ct ) )
                {
                    cts.CancelAfter( ( TimeSpan )new AsyncTimeout( TransferCodeTimeoutMS ) );
                    try
                    {
                        var jsonResponse = await JsonRequest( request, cts.Token );
                        cts.Token.ThrowIfCancellationRequested();

                        return ( jsonResponse.Token as JObject ).SafeGetString( "alias" );
                    }
                    catch ( OperationCanceledException )
                    {
                        // Throws a fresh OperationCanceledException when the caller cancelled;
                        // otherwise execution falls through to the timeout exception.
                        ct.ThrowIfCancellationRequested();

                        // Timeout
                        throw new OnlineRequestTimeout( "CreateAlias timeout", (HttpResponseMessage)null, request );
                    }
                }
            }
        }

        public async Task< Credential > LookupAlias( string alias, CancellationToken ct )
        {
            // Converts the "credential" string in the response to a Credential, with the same
            // timeout handling as CreateAlias.
            using ( var request = GetLookupAliasRequest( alias ) )
            {
                using ( var cts = CancellationTokenSource.CreateLinkedTokenSource( ct ) )
                {
                    cts.CancelAfter( ( TimeSpan )new AsyncTimeout( TransferCodeTimeoutMS ) );
                    try
                    {
                        var jsonResponse = await JsonRequest( request, cts.Token );
                        cts.Token.ThrowIfCancellationRequested();
                        return ( Credential )( jsonResponse.Token as JObject ).SafeGetString( "credential" );
                    }
                    catch ( OperationCanceledException )
                    {
                        if ( ct.IsCancellationRequested )
                        {
                            // Cancelled by application
                            throw;
                        }

                        // Timeout
                        throw new OnlineRequestTimeout( "CreateAlias timeout", (HttpResponseMessage)null, request );
                    }
                }
            }
        }


        public static async Task< Session > GetSession( Federation              fed,
                                                        Credential              credential,
                                                        string                  password,
                                                        string                  deviceId,
                                                        IReadOnlyDictionary< string, object > deviceArgs = null,
                                                        List< string >          initialScopes   = null,
                                                        CancellationToken       ct              = default( CancellationToken ) )
        {
            Log.Info(
                string.Format(
                    "[{0}] GetSession for credential {1}, deviceId: {2}, initial scopes[{3}]",
                    credential, credential.ToString(), deviceId, FormatScopes( initialScopes ) ),
                LogCategory.Online );

            // The measured time covers argument validation as well as Open.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // The null checks for password and deviceId are made here, not in the constructor.
            if ( password == null )
            {
                throw new ArgumentNullException( "Password" );
            }

            if ( deviceId == null )
            {
                throw new ArgumentNullException( "DeviceId" );
            }

            if ( credential.IsMe )
            {
                throw new ArgumentException( "credential cannot be \"Me\"" );
            }

            if ( !credential.IsValid )
            {
                throw new ArgumentException( "credential invalid" );
            }

            // Always builds a base Session, so overrides of Authorize or GetAuthorizeRequest in
            // derived classes are not used on this path.
            var session = new Session( fed, credential, password, deviceId );

            // The auth scope is fixed to "auth", and any initial scopes are folded into the same
            // token request.
            await session.Open( new List< string >( new[] { "auth" } ), initialScopes, deviceArgs, ct );
            // When cancelled after Open, the exception is thrown and the session is not returned
            // or closed.
            ct.ThrowIfCancellationRequested();
            stopwatch.Stop();
            Log.Info( $"[{credential}] GetSession took {stopwatch.ElapsedMilliseconds} ms" );

            return session;
        }

        //--------------------------------------------------------------

        internal void ResetToken()
        {
            // After this, the next GetAccessToken call authorizes again. Authorize tasks already
            // running are not cancelled by clearing the set.
            AccessTokens.Clear();
        }

        //----------------------------------------------------------------------------
        // GetAuthorizeRequest
        //----------------------------------------------------------------------------

        // Overloadable by derived session classes to extend the
        // authorize request parameters
        protected virtual FedRequestMessage GetAuthorizeRequest( List< string > scopes,
                                                                  IReadOnlyDictionary< string, object > deviceArgs )
        {
            // Password-grant authorize request that posts the credential, password, device id and
            // client id. Scopes are space-joined, for example ["auth", "storage"] becomes "auth
            // storage".
            var request = new FedRequestMessage( OnlineService.Authentication, "authorize", this );
            request.Method = HttpMethod.Post;

            request.Parameters[ "username" ]        = Credential.Username;
            request.Parameters[ "credential_type" ] = Credential.CredentialType.ToString();
            request.Parameters[ "password" ]        = Password;
            request.Parameters[ "device_id" ]       = DeviceId;
            request.Parameters[ "client_id" ]       = Federation.ClientId;
            request.Parameters[ "scope" ]           = string.Join( " ", scopes );

            if ( deviceArgs != null )
            {
                // Each device arg is sent with a "device_" prefix, so {"name": "x"} becomes the
                // parameter device_name = x.
                foreach ( var arg in deviceArgs )
                {
                    request.Parameters.Add( string.Format( "device_{0}", arg.Key ), new RequestValue( arg.Value ) );
                }
            }

            return request;
        }

        private FedRequestMessage GetAuthorizeTransferCodeRequest( string transferCode )
        {
            // Authorize request with grant_type transfer_code and a fixed "auth" scope. Unlike
            // GetAuthorizeRequest, it sets no method and sends no password or device data.
            return new FedRequestMessage( OnlineService.Authentication,
                "authorize", this )
            {
                Parameters =
                {
                    ["grant_type"] = "transfer_code",
                    ["scope"] = "auth",
                    ["client_id"] = Federation.ClientId,
                    [ "transfer_code" ] = ( RequestValue )transferCode
                }
            };
        }

        //----------------------------------------------------------------------------
        // SetDeviceInfo
        //----------------------------------------------------------------------------

        private FedRequestMessage GetSetDeviceInfoRequest( IReadOnlyDictionary< string, object > args )
        {
            string request = "devices/mydevice";

            var fedRequest = new FedRequestMessage( OnlineService.Authentication, request, this, "auth" );
            fedRequest.Method = HttpMethod.Post;
            // Device args are sent under their own keys, without the "device_" prefix used by
            // GetAuthorizeRequest.
            foreach ( var kv in args )
            {
                fedRequest.Parameters[ kv.Key ] = new RequestValue( kv.Value );
            }
            return fedRequest;
        }

        private FedRequestMessage GetCreateAliasRequest()
        {
            // With no format arguments, string.Format just returns the path text.
            var request = string.Format( "games/mygame/alias" );
            return new FedRequestMessage( OnlineService.Authentication, request, this, "auth" )
                   { Method = HttpMethod.Post };
        }

        private FedRequestMessage GetLookupAliasRequest( string alias )
        {
            // The alias is placed into the path exactly as passed, without escaping.
            var request = string.Format( "games/mygame/alias/{0}", alias );
            return new FedRequestMessage( OnlineService.Authentication, request, this, "auth" );
        }

        private FedRequestMessage GetCreateTransferCodeRequest()
        {
            // POST to the current user's transfer_code endpoint with the "auth" scope.
            var request = string.Format( "users/me/transfer_code" );
            return new FedRequestMessage( OnlineService.Authentication, request, this, "auth" )
                   { Method = HttpMethod.Post };
        }

        // Overloadable

        protected virtual FedRequestMessage GetAccountInfoRequest( Credential credential )
        {
            // The current user's own record needs only "auth"; any other credential needs the
            // "auth_admin_ro" scope.
            string scope = credential.IsMe ? "auth" : "auth_admin_ro";

            string request = string.Format( "users/{0}", credential.ToUrlEncodedString() );

            return new FedRequestMessage( OnlineService.Authentication, request, this, string.Format( "{0}", scope ) );
        }

        protected FedRequestMessage GetLinkCredentialRequest( Credential credential, string secret, LinkAction action )
        {
            string request = "users/me/credentials";

            // Without a secret, the link uses the "auth_game_admin" scope and sends no password.
            // With one, it uses "auth" and sends the secret as "password".
            var fedRequest = new FedRequestMessage( OnlineService.Authentication, request, this,
                                                    string.IsNullOrEmpty(secret) ? "auth_game_admin" : "auth" );
            fedRequest.Method = HttpMethod.Post;
            fedRequest.Parameters[ "if_exists" ] = action.ToString();
            fedRequest.Parameters[ "credential" ] = ( RequestValue )credential;

            if ( string.IsNullOrEmpty( secret ) == false )
            {
                fedRequest.Parameters[ "password" ] = ( RequestValue )secret;
            }

            return fedRequest;
        }

        // Blocking request to update the banned status of the current user
        // Only effective on the call if no ban has been cached
        public async Task UpdateUserBannedFrom( CancellationToken ct )
        {
            // Returns at once when a full ban is already known or when the credential is a game
            // server.
            if ( IsFullyBanned ) return;
            if ( IsGameServer  ) return;

            // Reads the ban data from the standard profile through StorageService. A cancellation
            // after this point returns silently instead of throwing.
            StandardProfile standardProfile = await GetService< StorageService >().GetProfile().GetStandardProfile( ct );
            if ( ct.IsCancellationRequested ) return;

            if ( standardProfile.BannedFrom.IsNullOrEmpty() == false )
            {
                // Each property name is the ban source, and its "message" object supplies
                // asset_name and text_id. Example: {"game": {"message": {"asset_name": "a",
                // "text_id": "t"}}} adds BannedFrom("game", "a", "t", ""), which makes
                // IsFullyBanned true.
                foreach ( JProperty jBannedFrom in standardProfile.BannedFrom.Properties() )
                {
                    JProperty jMessage = ( ( JObject )jBannedFrom.Value ).Properties().FirstOrDefault( x => x.Name == "message" );

                    // A source without a "message" entry is skipped.
                    if ( jMessage.IsNullOrEmpty() == false )
                    {
                        var jMessageObject = ( JObject )jMessage.Value;
                        jMessageObject.TryGetValue( "asset_name", out var assetName );
                        jMessageObject.TryGetValue( "text_id", out var textId );

                        var ban = new BannedFrom( jBannedFrom.Name, assetName.ToString(), textId.ToString(), "" );
                        await ban.LoadBanAssetsFromFederation( ct, this );
                        if ( ct.IsCancellationRequested ) return;

                        // Additions here are locked on BannedFroms.
                        lock ( BannedFroms )
                        {
                            BannedFroms.Add( ban );
                        }
                    }
                }
            }
        }

        public async Task< bool > CheckIfUserExists( CancellationToken ct, Credential cred, string clientId )
        {
            // Both the credential and the client id are escaped before being placed into the path.
            string cred_encoded = cred.ToUrlEncodedString();
            clientId = MoreUri.EscapeLongDataString(clientId);

            string request = string.Format( "/users/{0}/games/{1}", cred_encoded, clientId );

            using ( var token_source = CancellationTokenSource.CreateLinkedTokenSource(ct) )
            {
                using ( FedRequestMessage fedrequest =
                    new FedRequestMessage(
                        OnlineService.Authentication, request, this, "auth_admin_ro") )
                {
                    // Returns true only for a 200 response; any other status returned by
                    // SendRequest gives false.
                    HttpResponseMessage response = await Federation.SendRequest( fedrequest, token_source.Token );
                    if ( response?.StatusCode == HttpStatusCode.OK )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public Task< JArray > GetAccountsForDeviceId( string deviceId, CancellationToken ct )
        {
            // Searches only the current game; the overload below can search all games.
            return GetAccountsForDeviceId( deviceId, /*allGames*/ false, ct );
        }

        // Find the accounts used on the device
        public async Task< JArray > GetAccountsForDeviceId( string deviceId, bool allGames, CancellationToken ct )
        {
            // GET on users filtered by device_id with the admin read scope. "all_games" is sent
            // only when it is true.
            string request = "users";
            using ( var fedrequest = new FedRequestMessage( OnlineService.Authentication, request, this, "auth_admin_ro" ) )
            using ( var ctSource = CancellationTokenSource.CreateLinkedTokenSource( ct ) )
            {
                fedrequest.Method                 = HttpMethod.Get;
                fedrequest.Parameters[ "device_id" ] = deviceId;
                if ( allGames )
                {
                    fedrequest.Parameters[ "all_games" ] = allGames;
                }

                var request2 = await JsonRequest( fedrequest, ctSource.Token );
                // The result is null when the body is empty or is not a JSON array.
                var res      = request2.Token as JArray;

                return res;
            }
        }

        public Task< bool > HasAccountsForDeviceId( string deviceId, CancellationToken ct )
        {
            // Current game only; see the overload with allGames.
            return HasAccountsForDeviceId( deviceId, /*allGames*/ false, ct );
        }

        public async Task< bool > HasAccountsForDeviceId( string deviceId, bool allGames, CancellationToken ct )
        {
            var res = await GetAccountsForDeviceId( deviceId, allGames, ct );
            // True when the device has at least one account entry.
            return res.Count > 0;
        }
    }
}
