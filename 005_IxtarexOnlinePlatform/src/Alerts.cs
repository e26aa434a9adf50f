/*
 * Keeps a long-lived streaming request open to receive alerts, turns each event line into a typed
 * Alert and raises it as an event, and reconnects with growing delays when the stream fails.
 * StartListening launches a background loop that calls Listen. Listen opens the request built by
 * AlertsApi.ListenRequest through StartListen, reads event lines with Read, and passes each alert
 * to OnAlertReceived. Read turns each JSON payload into an Alert subclass through
 * CreateAlertObject. Every step runs under one token linked to the session's token, and
 * StopListening and Dispose cancel that token's source. AlertType names the alert kinds sent as a
 * filter, and AlertsApi also builds the request that posts an alert to a receiver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using Ixtarex.Util;


namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Base alert built from a received JSON object; only the "type" value is read here, and each
    /// subclass reads its own keys from the same object.
    /// </summary>
    public class Alert
    {
        [JsonIgnore]
        public AlertType Type { get; private set; }
        
        /// <summary>
        /// Type is hidden from JSON and exposed through this private string property, using
        /// AlertType's implicit string conversion, so a serialized alert carries "type" as plain
        /// text such as "message".
        /// </summary>
        [JsonProperty("type")]
        private string TypeName { get { return Type; } }
        
        public Alert(JObject obj)
        {
            // A missing "type" key makes the indexer yield null, so ToString throws.
            Type = obj["type"].ToString();
        }
    }
    
    public class MessageAlert : Alert
    {
        public string Transport { get; private set; }
        
        public MessageAlert(JObject obj)
            : base(obj)
        {
            Transport = obj["transport"].ToString();
        }
    }
    
    public class ConnectionRequestAlert : Alert
    {
        public string ConnectionType { get; private set; }
        
        public ConnectionRequestAlert(JObject obj)
            : base(obj)
        {
            ConnectionType = obj["connection_type"].ToString();
        }
    }
    
    public class InvitationAlert : Alert
    {
        public string Room { get; private set; }
        public Credential Credential { get; private set; }
        
        public InvitationAlert(JObject obj)
            : base(obj)
        {
            Room = obj["room"].ToString();
            // The credential text goes through Credential's explicit conversion from string.
            Credential = (Credential)obj["credential"].ToString();
        }
    }
    
    public class HolosSessionAlert : Alert
    {
        public enum HolosSessionAction
        {
            SessionCreated,
            SessionDeleted
        }
        
        public HolosSessionAction SessionAction { get; private set; }
        public Credential Credential { get; private set; }
        
        public HolosSessionAlert(JObject obj)
            : base(obj)
        {
            // Only the exact action "created" maps to SessionCreated; any other value, including
            // an unknown one, becomes SessionDeleted.
            SessionAction = obj["action"].ToString() == "created" ?
            HolosSessionAction.SessionCreated : HolosSessionAction.SessionDeleted;
            // The credential text is the fed_id value prefixed with "fed_id:", e.g. fed_id 42
            // gives "fed_id:42" before the conversion.
            Credential = (Credential)("fed_id:" + obj["fed_id"].ToString());
        }
    }
    
    /// <summary>
    /// Raises AlertReceived for each alert read from the streaming listen request, with at most one
    /// listen task at a time, tracked in listenTask.
    /// </summary>
    public class AlertListener : IDisposable
    {
        public event EventHandler<Alert> AlertReceived;
        
        private Session session;
        private CancellationTokenSource cancellationSource = null;
        private Task listenTask = null;
        
        /// <summary>
        /// Created lazily on first use and linked to the session's token, so cancelling either one
        /// stops listening; if the field is null again on a later read, a new linked source is
        /// created.
        /// </summary>
        private CancellationToken cancellationToken
        {
            get
            {
                return (cancellationSource ?? (cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(session.CancellationToken))).Token;
            }
        }
        
        public AlertListener(Session session)
        {
            this.session = session;
        }
        
        public void Dispose()
        {
            if (cancellationSource != null)
                MoreAsync.CancelAndDispose(ref cancellationSource);
        }
        
        public void StartListening()
        {
            StartListening(Enumerable.Empty<Credential>());
        }
        
        public void StartListening(IEnumerable<AlertType> alertType)
        {
            StartListening(Enumerable.Empty<Credential>(), alertType);
        }
        
        public void StartListening(IEnumerable<Credential> targets)
        {
            // Without an explicit filter, every name in AlertType.All is requested.
            StartListening(targets, AlertType.All);
        }
        
        public void StartListening(IEnumerable<Credential> targets, IEnumerable<AlertType> types)
        {
            // While listenTask is set, further calls log an error and return; only StopListening
            // resets it.
            if (listenTask != null)
            {
                Log.Error("re-entrant Alerts.StartListening");
                return;
            }
            
            // The loop runs in the background; its task is kept so StopListening can wait for it.
            listenTask = StartListening(targets, types, cancellationToken);
        }
        
        public async Task StopListening(CancellationToken ct)
        {
            Log.Info(GetType().Name + "." + MoreReflection.GetCaller("StopListening"), GetType().Name);
            
            // Cancelling the source first lets the loop and any pending read see cancellation
            // before the task is awaited.
            if (cancellationSource != null)
                MoreAsync.CancelAndDispose(ref cancellationSource);
            
            if (listenTask != null)
            {
                // Waits for the loop to end, with ct handed to WithCancellation; listenTask is
                // then reset so StartListening may be called again.
                await listenTask.WithCancellation(false, ct);
                listenTask = null;
            }
        }
        
        /// <summary>
        /// Retry loop around Listen: a normal return resets the delay so reconnection is immediate,
        /// a cancellation leaves the delay as it was, and any other error lengthens it before the
        /// next attempt.
        /// </summary>
        private async Task StartListening(IEnumerable<Credential> targets, IEnumerable<AlertType> types, CancellationToken ct)
        {
            Log.Info("StartListening<");
            
            int delay = 0;
            
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    await Listen(targets, types, ct);
                    delay = 0;
                }
                catch (OperationCanceledException)
                {
                    Log.Info("Kairos listen cancelled");
                }
                catch (Exception ex)
                {
                    // The delay doubles per consecutive failure within 1 to 300 seconds: from 0
                    // the first failure gives Clamp(0,1,300)=1, then 2, 4, up to 256, and the
                    // tenth gives 512, clamped to 300.
                    delay = Clamp(delay * 2, 1, 5 * 60);
                    Log.Warning("Kairos listen failed with error : " + ex.Message + ". Retry in " + delay + " seconds.", null, null, ex);
                }
                
                // The wait uses the same token, so cancellation cuts it short by throwing.
                if (!ct.IsCancellationRequested)
                    await Task.Delay(TimeSpan.FromSeconds(delay), ct);
            }
        }
        
        /// <summary>
        /// Ends with each stream end so the retry loop reconnects; cancellations inside are
        /// swallowed so only other errors reach the retry loop.
        /// </summary>
        async Task Listen(IEnumerable<Credential> targets, IEnumerable<AlertType> types, CancellationToken ct)
        {
            // A cancellation not coming from ct is swallowed by the catch below, and because ct is
            // still live, the request is reopened at once without the retry delay.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // When the inner loop exits, the reader, the stream and the response are
                    // disposed in reverse order, which closes the connection before any reconnect.
                    using (HttpResponseMessage response = await StartListen(targets, types, ct))
                    {
                        ct.ThrowIfCancellationRequested();
                        
                        using (Stream listeningStream = await response.Content.ReadAsStreamAsync(ct))
                        {
                            ct.ThrowIfCancellationRequested();
                            
                            using (StreamReader listeningStreamReader = new StreamReader(listeningStream))
                            {
                                // Records whether this connection delivered at least one alert;
                                // that decides below whether a stream end returns or throws.
                                bool received = false;
                                
                                while (!ct.IsCancellationRequested)
                                {
                                    Alert alert = await Read(listeningStreamReader, ct);
                                    
                                    // A read stopped by cancellation returns null; checking ct
                                    // first keeps that from being taken as a stream end.
                                    if (ct.IsCancellationRequested)
                                        return;
                                    
                                    // A null alert means the stream ended; without any alert it
                                    // counts as a failure so the retry backoff applies.
                                    if (alert == null)
                                    {
                                        if (received)
                                            return;
                                        throw new IOException("Event stream ended without data");
                                    }
                                    
                                    received = true;
                                    // Handlers run synchronously on this loop before the next
                                    // read; a handler exception other than a cancellation leaves
                                    // Listen and reaches the retry loop as a failure, with a
                                    // delay.
                                    OnAlertReceived(alert);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }
        }
        
        /// <summary>
        /// Handlers are called only when at least one is subscribed; subclasses may override this
        /// to see every alert.
        /// </summary>
        protected virtual void OnAlertReceived(Alert alert)
        {
            if (AlertReceived != null)
                AlertReceived(this, alert);
        }
        
        async Task<HttpResponseMessage> StartListen(IEnumerable<Credential> targets, IEnumerable<AlertType> types, CancellationToken ct)
        {
            // The request message is disposed once SendRequest returns, while the returned
            // response stays open for its body.
            using (FedRequestMessage request = AlertsApi.ListenRequest(session, types, targets))
            {
                // As Kairos listen must never time out, we must make the deadline "infinite"
                request.Timeout = (AsyncTimeout)Timeout.Infinite;
                
                // ResponseHeadersRead lets the call return when headers arrive, so the endless
                // body is read as a stream instead of being buffered.
                return await session.Federation.SendRequest(request, HttpCompletionOption.ResponseHeadersRead, ct);
            }
        }
        
        static Alert CreateAlertObject(JObject jObject)
        {
            // A missing "type" key throws here; Read does not catch it, so the retry loop treats
            // it as a failed connection.
            var type = jObject["type"].ToString();
            
            // Unrecognised types, and listed kinds without a subclass such as "wall_post", fall
            // back to a plain Alert carrying only its type.
            switch (type)
            {
                case "message":
                    return new MessageAlert(jObject);
                case "connection_request":
                    return new ConnectionRequestAlert(jObject);
                case "invitation":
                    return new InvitationAlert(jObject);
                case "session":
                    return new HolosSessionAlert(jObject);
                default:
                    return new Alert(jObject);
            }
        }
        
        /// <summary>
        /// Reads lines until one starts with "data:" and returns the alert from its payload,
        /// skipping every other line, such as event names or blank separators; end of stream or a
        /// TaskCanceledException returns null.
        /// </summary>
        async Task<Alert> Read(StreamReader streamReader, CancellationToken ct)
        {
            Alert alert = null;
            
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    string line = await streamReader.ReadLineAsync(ct);

                    if (line == null)
                        break;
                    if (line.StartsWith("data:"))
                    {
                        // Everything after the "data:" prefix is parsed, e.g.
                        // data:{"type":"invitation",...} yields an InvitationAlert.
                        JObject jsonObject = Json.LoadObject(line.Substring("data:".Length));
                        alert = CreateAlertObject(jsonObject);
                        break;
                    }
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
            
            return alert;
        }
        
        /// <summary>
        /// Math.Max lifts f to at least min and Math.Min caps it at max, e.g. Clamp(512, 1, 300) is
        /// 300; if min exceeds max, max wins.
        /// </summary>
        public static int Clamp(int f, int min, int max)
        {
            return Math.Min(max, Math.Max(min, f));
        }
    }
    
    /// <summary>
    /// Wraps an alert kind name; the implicit conversions let names and string literals be used
    /// interchangeably, and default(AlertType) holds null.
    /// </summary>
    public struct AlertType
    {
        private readonly string alertType;
        
        private AlertType(string alertType)
        {
            this.alertType = alertType;
        }
        
        public static implicit operator string(AlertType alertType)
        {
            return alertType.alertType;
        }
        
        public static implicit operator AlertType(string alertType)
        {
            return new AlertType(alertType);
        }
        
        public static AlertType FromName(string alertType)
        {
            return new AlertType(alertType);
        }
        
        public override string ToString()
        {
            return alertType;
        }
        
        /// <summary>
        /// These fields must stay above All: static fields initialise in textual order, so All
        /// placed higher would be filled with defaults holding null.
        /// </summary>
        public static readonly AlertType Message = "message";
        public static readonly AlertType Connection = "connection";
        public static readonly AlertType ConnectionRequest = "connection_request";
        public static readonly AlertType ConnectionRequestAccepted = "connection_request_accepted";
        public static readonly AlertType Invitation = "invitation";
        public static readonly AlertType WallPost = "wall_post";
        public static readonly AlertType JoinRoom = "join_room";
        public static readonly AlertType LeftRroom = "left_room";
        public static readonly AlertType OnlineStatus = "online_status";
        public static readonly AlertType GroupRequest = "group_request";
        public static readonly AlertType SetProfile = "set_profile";
        public static readonly AlertType HolosSession = "session";
        
        /// <summary>
        /// A shared mutable list and the filter used by StartListening(targets), so changes to it
        /// affect later listen requests.
        /// </summary>
        public static readonly List<AlertType> All = new List<AlertType>
        {
            Message,
            Connection,
            ConnectionRequest,
            ConnectionRequestAccepted,
            Invitation,
            WallPost,
            JoinRoom,
            LeftRroom,
            OnlineStatus,
            GroupRequest,
            SetProfile,
            HolosSession
        };
    }
    
    public static class AlertsApi
    {
        /// <summary>
        /// Builds the streaming GET; alert_types joins names with commas, e.g. Message and
        /// Invitation give "message,invitation", and targets joins the credentials with spaces.
        /// </summary>
        public static FedRequestMessage ListenRequest(Session session, IEnumerable<AlertType> alertTypes, IEnumerable<Credential> targets)
        {
            const string path = "alerts/me";
            FedRequestMessage request = new FedRequestMessage(OnlineService.Alert, path, session, EventName: "alert");
            
            request.Parameters.FormatType = RequestParametersSerializationFormat.FormUrlEncodedCustom;
            request.Method = HttpMethod.Get;
            request.Parameters["push_method"] = "streaming";
            request.Parameters["alert_types"] = string.Join(",", alertTypes);
            request.Parameters["content_type"] = "event-stream";
            request.Parameters.TryAdd("targets", string.Join(" ", targets));
            
            return request;
        }
        
        public static FedRequestMessage PostAlert(Session session, Credential receiver, Alert alert)
        {
            // The receiver is formatted into the path through its string form.
            string path = string.Format("/alerts/{0}", receiver);
            return new FedRequestMessage(OnlineService.Alert, path, session, EventName : "alert_send")
            {
                Method = HttpMethod.Post,
                Parameters =
                {
                    ["alert"] = JsonConvert.SerializeObject(alert),
                },
            };
        }
    }
}
