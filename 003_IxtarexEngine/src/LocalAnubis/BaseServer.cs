/*
 * Runs a TCP server that greets each client with one newline-terminated JSON line carrying the
 * nonce, then reads newline-delimited JSON requests and answers each one with a JSON line. Start
 * launches a background Run, which drives two loops on one shared token: a one-second Update loop
 * that closes contexts whose sockets look dead, and an accept loop that starts ProcessMessages for
 * each client. Each client's ConnectionContext stays in connectionContexts for as long as its task
 * runs. A request handler can move the raw socket over to a game socket; after that the line loop
 * stops and the task only waits for that socket to disconnect. Subclasses extend ProcessRequest,
 * ProcessDisconnection and ProcessException, and ProcessCommand runs a single request without any
 * socket.
 */
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Owns the listener and the cancellation source. Stop, Dispose and the end of Run all lead to
    /// Stop, and Start may only be called while the server is stopped.
    /// </summary>
    public class BaseServer : IDisposable
    {
        /// <summary>
        /// Both timeouts are passed to Socket.Poll, so each is one millisecond. DetectDisconnection
        /// uses them on every Update tick.
        /// </summary>
        private const int PollWriteMicroseconds = 1000;
        private const int PollReadMicroseconds = 1000;
        /// <summary>
        ///     Host
        /// </summary>
        /// <value></value>
        public IPAddress Host { get { return LocalAnubisManager.Host; } }
        /// <summary>
        ///     Port
        /// </summary>
        /// <value></value>
        public int Port { get { return (Listener?.LocalEndpoint as IPEndPoint)?.Port ?? 0; } }
        /// <summary>
        ///     PublicHost
        /// </summary>
        /// <value></value>
        public string PublicHost { get { return LocalAnubisManager.PublicHost; } }
        /// <summary>
        ///     PublicPort
        /// </summary>
        /// <value></value>
        public int PublicPort { get { return Port; } }
        /// <summary>
        /// Used by both Login overloads to verify access tokens.
        /// </summary>
        protected Session Session { get; set; }
        /// <summary>
        ///     Name of the Server
        /// </summary>
        /// <value></value>
        protected virtual string ServerName { get; set; } = "LocalAnubisBaseServer";
        /// <summary>
        ///     Time between server updates
        /// </summary>
        /// <value></value>
        public TimeSpan UpdateServerInterval { get { return TimeSpan.FromSeconds(1); } }
        /// <summary>
        ///     Nonce
        /// </summary>
        protected readonly string Nonce = "LocalAnubisNonce";
        /// <summary>
        ///     TcpListener
        /// </summary>
        /// <value></value>
        protected TcpListener Listener { get; set; }
        /// <summary>
        ///     LogCategory
        /// </summary>
        /// <value></value>
        protected LogCategory Category { get; set; } = "LocalAnubis";
        /// <summary>
        /// Every access in this class locks the list itself. Accept tasks add to it, the update
        /// loop takes snapshots of it and finishing client tasks remove from it, all at the same
        /// time.
        /// </summary>
        protected List<ConnectionContext> connectionContexts = new List<ConnectionContext>();
        /// <summary>
        /// Started depends only on whether the token source is non-null, so it stays true until
        /// cancellationTokenSource becomes null.
        /// </summary>
        public bool Started { get { return cancellationTokenSource != null; } }
        private CancellationTokenSource cancellationTokenSource = null;
        /// <summary>
        /// Passed to Listener.Start when Start runs.
        /// </summary>
        private int backlog = 0;
        /// <summary>
        /// Only creates the listener and does not bind, so Port still reports the constructor's
        /// port until Start runs.
        /// </summary>
        public BaseServer(Session session, IPAddress host, int port, int backlog)
        {
            this.Session = session;
            this.backlog = backlog;
            Listener = new TcpListener(host, port);
        }

        /// <summary>
        ///     Start the server
        /// </summary>
        public virtual void Start()
        {
            // A second Start throws instead of starting another set of loops on the same listener.
            if (Started)
            {
                throw new InvalidOperationException($"Server {Host}:{Port}/{PublicHost}:{PublicPort} already started");
            }

            // The token source is created first because it is what makes Started true, and
            // UpdateLoop checks Started.
            cancellationTokenSource = new CancellationTokenSource();

            Listener.Start(backlog);
            // Run is not awaited, so Start returns as soon as the listener is started. Errors in
            // the loops go to FireAndForgetTask.
            Run(cancellationTokenSource.Token).FireAndForgetTask();
        }

        /// <summary>
        ///     Stop the server
        /// </summary>
        public virtual void Stop()
        {
            if (Started)
            {
                // Cancelling reaches the update loop, the accept loop and every per-client task,
                // because they all share this token.
                MoreAsync.CancelAndDispose(ref cancellationTokenSource);
                // Stopping the listener is what ends a pending AcceptTcpClientAsync, because that
                // call takes no token.
                Listener.Stop();
            }
        }

        /// <summary>
        ///     Is User Connected
        /// </summary>
        /// <param name="fedId"></param>
        /// <returns></returns>
        public bool IsUserConnected(Credential fedId)
        {
            // Credentials are compared by their string form. A context that is still listed but no
            // longer connected does not count.
            lock (connectionContexts)
                return connectionContexts.Any(x => (string)x.FedId == (string)fedId && x.Connected);
        }

        private async Task Run(CancellationToken cancellationToken)
        {
            try
            {
                // The update loop runs alongside the accept loop on the same token and is not
                // awaited.
                UpdateLoop(cancellationToken).FireAndForgetTask();
                await AcceptClients(cancellationToken);
            }
            finally
            {
                // Stop runs however the accept loop ends, including when the accept throws because
                // Stop already stopped the listener. The Started guard makes the second call do
                // nothing.
                Stop();
            }
        }

        private async Task UpdateLoop(CancellationToken cancellationToken)
        {
            // The loop ends when Started turns false or when cancellation throws out of
            // Task.Delay.
            while (Started)
            {
                Update();

                await Task.Delay(UpdateServerInterval, cancellationToken);

                // Covers a delay that finished just as cancellation was requested.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        protected virtual void Update()
        {
            // Takes a snapshot under the lock, then closes sockets outside it. This keeps
            // CloseSocket from holding the list lock while ProcessMessages tasks try to remove
            // themselves. Contexts are not removed here; that happens in ProcessMessages' finally
            // once its read or loop condition fails.
            ConnectionContext[] contexts;
            lock (connectionContexts)
                contexts = connectionContexts
                    .Where(x => !x.Closed)
                    .ToArray();
            foreach (var c in contexts)
            {
                // A context that already reports not Connected is closed without being polled.
                if (!c.Connected || c.DetectDisconnection())
                    c.CloseSocket();
            }
        }

        private async Task AcceptClients(CancellationToken cancellationToken)
        {
            Listener.Start();
            while (!cancellationToken.IsCancellationRequested)
            {
                // The accept does not watch the token, so a client accepted after cancellation
                // ends the loop by throwing instead of being served.
                var client = await Listener.AcceptTcpClientAsync();
                cancellationToken.ThrowIfCancellationRequested();

                // Each client runs on its own task, so a slow client never holds up accepting the
                // next one.
                ProcessMessages(client, cancellationToken).FireAndForgetTask();
            }
        }

        private async Task ProcessMessages(TcpClient socket, CancellationToken ct)
        {
            // The context is registered before any I/O, so Update and IsUserConnected can see it
            // while the greeting is being sent.
            var connectionContext = new ConnectionContext(socket, ServerName);
            lock (connectionContexts)
                connectionContexts.Add(connectionContext);
            try
            {
                // process connection specifics
                var buffer = ProcessConnection(connectionContext);
                // The greeting goes out before any request is read, so the client has the nonce
                // before its first message.
                await connectionContext.NetworkStream.WriteAsync(buffer, 0, buffer.Length, ct);
                ct.ThrowIfCancellationRequested();

                // The loop stops when the peer closes (ReadLineAsync returns null at end of
                // stream), when the socket drops, when CloseSocket has nulled Reader, or when a
                // handler has switched the context to game mode.
                string message;
                // While the stream is active
                while (connectionContext.Connected
                    && !connectionContext.GameConnected
                    && connectionContext.Reader != null
                    && ((message = await connectionContext.Reader.ReadLineAsync(ct)) != null))
                {
                    // Process
                    var buf = await ProcessMessage(connectionContext, message, ct);
                    ct.ThrowIfCancellationRequested();

                    // Reply
                    if (connectionContext.Connected && !ct.IsCancellationRequested && connectionContext.NetworkStream != null)
                    {
                        // The reply is written before the after-send action runs. An action that
                        // calls SwitchToGameSocket therefore acts after the reply is on the
                        // stream, and GameConnected then ends the loop at its next check.
                        await connectionContext.NetworkStream.WriteAsync(buf, 0, buf.Length, ct);
                        ct.ThrowIfCancellationRequested();
                        connectionContext.InvokeAfterSendAction();
                    }
                    else
                    {
                        // The connection dropped while the request was being handled, so the reply
                        // is discarded.
                        break;
                    }
                }

                // In game mode the task stays alive until the game socket disconnects. Otherwise
                // the connection has ended normally and ProcessDisconnection runs at once.
                if (connectionContext.GameConnected)
                {
                    await UpdateGameSocket(connectionContext, ct);
                    ct.ThrowIfCancellationRequested();
                }
                else
                {
                    await ProcessDisconnection(connectionContext, ct);
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (Exception e)
            {
                // Every failure ends up here, including invalid JSON, a failed verification and
                // OperationCanceledException from the ThrowIfCancellationRequested calls.
                // ProcessDisconnection is not called on this path.
                await ProcessException(connectionContext, e, ct);
            }
            finally
            {
                // Removal and Dispose always run. Dispose calls Reset, which closes the sockets
                // and clears the login.
                lock (connectionContexts)
                    connectionContexts.Remove(connectionContext);
                connectionContext.Dispose();
            }
        }

        private async Task UpdateGameSocket(ConnectionContext connectionContext, CancellationToken cancellationToken)
        {
            // The result records why the wait ended: true when the game socket reports
            // Disconnected, false on cancellation. TrySetResult lets whichever comes second be
            // ignored.
            var tcs = new TaskCompletionSource<bool>();
            EventHandler disconnected = (sender, e) =>
            {
                tcs.TrySetResult(true);
            };

            try
            {
                // Subscribing happens before the await, and the finally unsubscribes, so the
                // handler is attached only while this wait is running.
                connectionContext.GameSocket.Disconnected += disconnected;
                using (cancellationToken.Register(() => tcs.TrySetResult(false)))
                {
                    // ProcessDisconnection runs only on a real disconnection. On cancellation this
                    // method returns, and the caller's ThrowIfCancellationRequested sends the flow
                    // to ProcessException.
                    if (await tcs.Task)
                        await ProcessDisconnection(connectionContext, cancellationToken);
                }
            }
            finally
            {
                connectionContext.GameSocket.Disconnected -= disconnected;
            }
        }

        private byte[] ProcessConnection(ConnectionContext connectionContext)
        {
            // The greeting has the form {"action":"create
            // connection","nonce":Nonce,"success":true} followed by a newline.
            var response = MakeResponse("create connection");
            response["nonce"] = Nonce;
            return CreateAnubisMessage(MakeSuccessResponse(response));
        }

        private async Task<byte[]> ProcessMessage(ConnectionContext connectionContext, string message, CancellationToken ct)
        {
            // A line that is not a valid JSON object throws here, which ends the connection
            // through ProcessException.
            var request = Json.LoadObject(message);
            var response = await ProcessRequest(connectionContext, request, ct);
            ct.ThrowIfCancellationRequested();
            return CreateAnubisMessage(response);
        }

        /// <summary>
        /// Runs one JSON request for a caller that has no socket. The context is logged in with the
        /// token-only Login, and a failed verification throws to the caller. The response is
        /// returned as a string without the trailing newline.
        /// </summary>
        public async Task<string> ProcessCommand(string accessToken, string command, CancellationToken ct)
        {
            // A socketless context, so Connected is false and Reader is null.
            ConnectionContext connectionContext = new ConnectionContext(ServerName);

            await Login(connectionContext, accessToken, ct);
            ct.ThrowIfCancellationRequested();

            var request = Json.LoadObject(command);
            var response = await ProcessRequest(connectionContext, request, ct);
            ct.ThrowIfCancellationRequested();
            return response.ToCompactString();
        }

        protected virtual async Task<JObject> ProcessRequest(ConnectionContext connectionContext, JObject request, CancellationToken ct)
        {
            // If "action" is missing, action is null and the next line throws a
            // NullReferenceException. Over a socket, that ends the connection through
            // ProcessException.
            JToken action = request["action"];
            // Every response repeats the request's action so the client can match it to the
            // request.
            var response = MakeResponse(action.ToString());
            switch (action.ToString())
            {
                case "login":
                    response = await Login(connectionContext, request, response, ct);
                    ct.ThrowIfCancellationRequested();
                    break;
                default:
                    // An unknown action gets {"action":...,"success":false} with no reason.
                    // Overrides handle their own actions and pass everything else to this method.
                    MakeErrorResponse(response);
                    break;
            }
            return response;
        }

        protected virtual Task ProcessDisconnection(ConnectionContext connectionContext, CancellationToken ct)
        {
            // The default does nothing. Subclasses override it to clean up when a client leaves
            // normally.
            return Task.FromResult(true);
        }

        protected virtual Task ProcessException(ConnectionContext connectionContext, Exception e, CancellationToken ct)
        {
            // The default swallows the exception, so the connection closes without any log.
            return Task.FromResult(true);
        }

        protected async Task<JObject> Login(ConnectionContext connectionContext, JObject request, JObject response, CancellationToken ct)
        {
            //accees_token checking
            string accessToken = request["access_token"].ToString();
            // A fixed credential is sent to Verify together with the same Nonce that the greeting
            // sent to the client.
            Credential cred = "system:Anubis";
            var dataReceived = await Session.Verify(accessToken, Nonce, cred, ct);
            ct.ThrowIfCancellationRequested();

            // The identity fields come only from the verification result, never from the request.
            var data = new JObject();
            data["credential"] = dataReceived["credential"];
            data["fed_id"] = dataReceived["account"];
            data["client_id"] = dataReceived["client_id"];

            foreach (var item in request)
            {
                // Reserved keys are skipped so a request cannot replace the verified credential,
                // fed_id or client_id, or pass the token through. Example:
                // {"action":"login","access_token":"t","username":"bob","team":2} gives data
                // {credential, fed_id, client_id, name:"bob", team:2}.
                if (item.Key != "action" && item.Key != "access_token" && item.Key != "username"
                    && item.Key != "override_ip_geolocation" && item.Key != "nonce_type"
                    && item.Key != "credential" && item.Key != "fed_id" && item.Key != "client_id")
                    data[item.Key] = item.Value;

                if (item.Key == "username")
                {
                    // If the request also has a "name" key, whichever of "name" and "username"
                    // comes later in the request wins.
                    data["name"] = item.Value;
                }
            }

            // A second login on the same connection replaces the first. A failed Verify throws
            // before this line, so there is no false-success reply.
            connectionContext.Login(new RoomUser(data));
            return MakeSuccessResponse(response);
        }

        /// <summary>
        /// A variant that verifies only the token, with no nonce and no extra request fields.
        /// ProcessCommand uses it.
        /// </summary>
        protected async Task Login(ConnectionContext connectionContext, string accessToken, CancellationToken ct)
        {
            //accees_token checking
            var dataReceived = await Session.Verify(accessToken, ct);
            ct.ThrowIfCancellationRequested();

            var data = new JObject();
            data["credential"] = dataReceived["credential"];
            data["fed_id"] = dataReceived["account"];
            data["client_id"] = dataReceived["client_id"];

            connectionContext.Login(new RoomUser(data));
        }

        protected JObject MakeResponse(string action)
        {
            return new JObject()
            {
                ["action"] = action
            };
        }

        /// <summary>
        /// The response helpers change the given object and return it, so calls can be chained.
        /// </summary>
        protected JObject MakeErrorResponse(JObject response)
        {
            response["success"] = false;
            return response;
        }

        protected JObject MakeErrorResponse(JObject response, string reason)
        {
            response["success"] = false;
            response["reason"] = reason;
            return response;
        }

        protected JObject MakeSuccessResponse(JObject response)
        {
            response["success"] = true;
            return response;
        }

        protected byte[] CreateAnubisMessage(JObject message)
        {
            // The trailing newline marks the end of each message, matching the ReadLineAsync
            // framing used for incoming requests.
            return Encoding.UTF8.GetBytes($"{message.ToCompactString()}\n");
        }

        /// <summary>
        /// Holds one client's sockets and login. In Anubis mode the TcpClient carries the line
        /// protocol through NetworkStream and Reader. After SwitchToGameSocket the raw Socket lives
        /// in GameSocket, and GameConnected decides which mode Connected, CurrentSocket and
        /// DetectDisconnection use.
        /// </summary>
        public class ConnectionContext : IDisposable
        {
            /// <summary>
            ///     Anubis Socket
            /// </summary>
            /// <value></value>
            public TcpClient AnubisSocket { get; private set; }
            /// <summary>
            ///     GameSocket
            /// </summary>
            /// <value></value>
            public TcpSocket GameSocket { get; private set; } = new TcpSocket(null);
            /// <summary>
            ///     Connected to Anubis or Game
            /// </summary>
            /// <value></value>
            public bool Connected { get { return GameConnected ? GameSocket.IsConnected : (AnubisSocket?.Client != null && AnubisSocket.Connected); } }
            /// <summary>
            ///     ConnectionContext is no longer bound to any socket
            /// </summary>
            public bool Closed { get { return !GameSocket.HasSocket && AnubisSocket == null; } }
            /// <summary>
            ///     RemoteEndPoint
            /// </summary>
            /// <value></value>
            public EndPoint RemoteEndPoint { get { return CurrentSocket?.RemoteEndPoint; } }
            /// <summary>
            /// Null when the context has neither a game socket nor a TcpClient socket.
            /// </summary>
            public Socket CurrentSocket { get { return GameConnected ? GameSocket.Socket : AnubisSocket?.Client; } }
            public bool GameConnected { get { return GameSocket.HasSocket; } }
            /// <summary>
            /// Set by the socket constructor and nulled by CloseSocket. Both stay null in
            /// socketless contexts.
            /// </summary>
            public NetworkStream NetworkStream;
            public StreamReader Reader;
            /// <summary>
            ///     Room
            /// </summary>
            /// <value></value>
            public Room Room { get; set; }
            /// <summary>
            ///     LoginInfo
            /// </summary>
            /// <value></value>
            public RoomUser LoginInfo { get; private set; }
            /// <summary>
            ///     Credential
            /// </summary>
            /// <value></value>
            public Credential Credential { get { return LoginInfo?.Credential ?? default(Credential); } }
            /// <summary>
            ///     FedId
            /// </summary>
            /// <value></value>
            public Credential FedId { get { return LoginInfo?.FedId ?? default(Credential); } }
            /// <summary>
            ///     ClientId
            /// </summary>
            /// <value></value>
            public string ClientId { get { return LoginInfo?.ClientId ?? (string)default(Credential); } }
            /// <summary>
            ///     ServerName
            /// </summary>
            /// <value></value>
            public string ServerName { get; private set; }
            /// <summary>
            ///     Room Member
            /// </summary>
            /// <value></value>
            public RoomUser RoomUser { get { return Room == null ? LoginInfo : Room.GetMember(FedId); } }
            /// <summary>
            ///     GameConfig
            /// </summary>
            /// <value></value>
            public GameConfig GameConfig { get; set; }
            private TimeSpan DetectDisconnectTimeout = TimeSpan.FromSeconds(1);

            /// <summary>
            /// The reader wraps the client's NetworkStream, so both are created once, here.
            /// </summary>
            public ConnectionContext(TcpClient socket, string serverName = null)
            {
                this.AnubisSocket = socket;
                this.NetworkStream = socket.GetStream();
                this.Reader = new StreamReader(NetworkStream);
                this.ServerName = serverName;
            }

            /// <summary>
            /// Used by ProcessCommand: no socket, stream or reader.
            /// </summary>
            public ConnectionContext(string serverName = null)
            {
                this.ServerName = serverName;
            }

            /// <summary>
            ///     Login
            /// </summary>
            /// <param name="loginInfo"></param>
            public void Login(RoomUser loginInfo)
            {
                LoginInfo = loginInfo;
            }

            /// <summary>
            ///     SetContext using room and GameConfig
            /// </summary>
            /// <param name="room"></param>
            /// <param name="gameconfig"></param>
            public void SetContext(Room room, GameConfig gameconfig)
            {
                // This must run before SwitchToGameSocket, because ConfigureCurrentSocket reads
                // GameConfig.SocketTimeout.
                Room = room;
                GameConfig = gameconfig;
            }

            /// <summary>
            ///     Configure current socket
            /// </summary>
            public void ConfigureCurrentSocket()
            {
                var socket = CurrentSocket;
                // Without a socket there is nothing to configure. With a socket but no GameConfig,
                // the next line throws NullReferenceException.
                if (socket == null)
                    return;

                socket.SetKeepAliveValues(true, this.GameConfig.SocketTimeout, 1);
            }

            public delegate void AfterSendActionDelegate(ConnectionContext connectionContext);
            /// <summary>
            /// A single slot: only one action can be pending at a time.
            /// </summary>
            public AfterSendActionDelegate AfterSendAction = null;
            /// <summary>
            ///     Register an action that will be invoked after the next successful send
            /// </summary>
            /// <param name="action"></param>
            public void PostAfterSend(AfterSendActionDelegate action)
            {
                // Replaces any action still pending, so only the most recent one runs.
                AfterSendAction = action;
            }

            /// <summary>
            ///     Invoke the registered after send action
            /// </summary>
            public void InvokeAfterSendAction()
            {
                if (AfterSendAction != null)
                {
                    // The slot is cleared only after the action returns, so an action that throws
                    // stays registered for the next send.
                    AfterSendAction(this);
                    AfterSendAction = null;
                }
            }

            /// <summary>
            /// Hands the underlying Socket to GameSocket and sets TcpClient.Client to null so the
            /// TcpClient no longer refers to it. AnubisSocket, NetworkStream and Reader stay
            /// non-null until CloseSocket. From here on, Connected and CurrentSocket follow
            /// GameSocket.
            /// </summary>
            public void SwitchToGameSocket()
            {
                if (AnubisSocket != null)
                {
                    GameSocket.Socket = AnubisSocket.Client;
                    AnubisSocket.Client = null;
                    ConfigureCurrentSocket();
                }
            }

            public void Reset()
            {
                CloseSocket();

                // Clearing the login makes Credential and FedId fall back to default(Credential).
                Room = null;
                LoginInfo = null;
            }

            public void CloseSocket()
            {
                // A closed game socket is swapped for a fresh TcpSocket, and GameConnected now
                // reads its HasSocket.
                if (GameConnected)
                {
                    GameSocket.Close();
                    GameSocket = new TcpSocket(null);
                }
                if (AnubisSocket != null)
                {
                    // Disposing the StreamReader also disposes the NetworkStream it wraps. Nulling
                    // Reader ends ProcessMessages' read loop at its next check.
                    Reader.Dispose();
                    Reader = null;

                    NetworkStream = null;

                    // Once AnubisSocket is null and GameSocket has no socket, Closed is true and
                    // Update skips this context.
                    AnubisSocket = null;
                }
            }

            /// <summary>
            /// Time of the first poll in the current run of failing polls. The default value means
            /// no run is in progress.
            /// </summary>
            private DateTime failedAttempt = default(DateTime);
            /// <summary>
            /// Returns true only when polls keep failing. Any passing poll resets the timer.
            /// </summary>
            public bool DetectDisconnection()
            {
                bool badSocket = false;
                if (GameConnected)
                {
                    badSocket = GameSocket.PollWrite(PollWriteMicroseconds);
                }
                else
                {
                    try
                    {
                        // badSocket is true when the socket is writable and is either not readable
                        // or has bytes waiting. A readable socket with zero bytes available, the
                        // usual sign that the peer closed, makes it false. The single & runs both
                        // polls, and a null socket makes the first operand false.
                        badSocket = (CurrentSocket?.Poll(PollWriteMicroseconds, SelectMode.SelectWrite) ?? false)
                                    & ((!(CurrentSocket?.Poll(PollReadMicroseconds, SelectMode.SelectRead) ?? false))
                                            || (!(CurrentSocket?.Available == 0)));
                    }
                    catch (SocketException)
                    {
                        // A SocketException counts as a failing poll.
                        badSocket = false;
                    }
                }

                // We need to perform a couple of attempts before deciding the client is gone
                // since latency can delay responses.
                if (!badSocket)
                {
                    // The first failing poll starts the timer and usually returns false. Later
                    // failing polls return true once the milliseconds elapsed since then exceed
                    // DetectDisconnectTimeout.Seconds.
                    if (failedAttempt == default(DateTime))
                        failedAttempt = DateTime.Now;

                    return (DateTime.Now - failedAttempt).TotalMilliseconds > DetectDisconnectTimeout.Seconds;
                }
                else
                {
                    // A passing poll ends the failing run.
                    failedAttempt = default(DateTime);
                }

                return false;
            }

            #region IDisposable Support
            private bool disposedValue = false;

            protected virtual void Dispose(bool disposing)
            {
                // Only the first Dispose calls Reset; later calls do nothing.
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        // dispose managed state (managed objects).
                        Reset();
                    }

                    disposedValue = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
            #endregion
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Only the first Dispose calls Stop.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    Stop();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
