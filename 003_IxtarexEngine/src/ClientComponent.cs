/*
 * Manages a client's server links. It picks a current link, takes each link through
 * authentication, getting a room, connecting to the server and the handshake, and re-raises link
 * events as its own Connected, Disconnected, failure and data events. Connect(link) runs Prepare,
 * then GetRoom, then ConnectToServer in that order, and the cancellation token is checked between
 * steps. OnUpdate pumps every link and the shared ENet socket each frame, and it may start a
 * single auto-connect. The send, pause, resume, close and ping calls catch only the exception
 * families ShouldCatchException accepts, report them through ProcessException, and return them as
 * a failed result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.JsonData;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using static Ixtarex.Engine.Connection;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Owns the link list and the one ENet socket the links share. It also fulfils the socket-owner
    /// and control-message post-processor contracts; the post-processing step is a no-op here.
    /// </summary>
    [Component("Network/Client", false)]
    public class ClientComponent : Component, IEnetSocketOwner, IControlMessagePostProcessor
    {
        /// <summary>
        /// Backing field for ThreadedNetwork. It is read only when CreateEnetSocket builds a
        /// socket, so changing it afterwards leaves an existing socket as it is.
        /// </summary>
        private bool threadedNetwork;
        /// <summary>
        /// Socket shared by all links. The property setter keeps a SocketDisposing subscription
        /// only on the socket currently held.
        /// </summary>
        private EnetSocket enetSocket;
        /// <summary>
        /// The link that the link-less Send, Connect, RTT, IsConnected and Offline members act on.
        /// It is null when no link id matches DefaultServerId.
        /// </summary>
        private ClientLink currentClientLink;

        public bool ThreadedNetwork
        {
            get
            {
                return threadedNetwork;
            }
            set
            {
                NotifySet(ref threadedNetwork, value);
            }
        }

        [Browsable(false)]
        public EnetSocket EnetSocket
        {
            get => enetSocket;
            set
            {
                // Assigning the same instance again is skipped, so the disposal handler is never
                // subscribed twice to one socket.
                if (enetSocket != value)
                {
                    if (enetSocket != null)
                    {
                        // Unhook the old socket first, so its later disposal cannot clear a newer
                        // socket from this property.
                        enetSocket.SocketDisposing -= EnetSocket_SocketDisposing;
                    }

                    enetSocket = value;

                    if (enetSocket != null)
                    {
                        enetSocket.SocketDisposing += EnetSocket_SocketDisposing;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the held socket announces its disposal. Assigning null through the setter
        /// drops both the reference and the subscription.
        /// </summary>
        private void EnetSocket_SocketDisposing()
        {
            EnetSocket = null;
        }

        /// <summary>
        /// Builds a threaded or unthreaded socket according to ThreadedNetwork and starts its
        /// client side at once. Because the assignment goes through the setter, any previous socket
        /// is unhooked from the disposal handler.
        /// </summary>
        public void CreateEnetSocket()
        {
            EnetSocket = new EnetSocket(ThreadedNetwork);
            StartEnetSocket();
        }

        /// <summary>
        /// Starts the client only once per socket, and sizes it from the number of links at that
        /// moment.
        /// </summary>
        public void StartEnetSocket()
        {
            if (!EnetSocket.IsClientStarted)
            {
                var serverCount = (uint)Links.Count;
                // Example: if DefaultChannelCount were 2, three links give 3 peers and 6 channels,
                // so each link gets its own block of default channels.
                var channelCount = Connection.DefaultChannelCount * serverCount;

                EnetSocket.StartClient(serverCount, channelCount);
            }
        }

        public void DestroyEnetSocket()
        {
            // Does nothing when there is no socket. Otherwise it closes the socket before
            // disposing it, then clears the reference.
            if (EnetSocket != null)
            {
                EnetSocket.Close();
                EnetSocket.Dispose();
                EnetSocket = null;
            }
        }

        /// <summary>
        /// Configured links. Lookups by id or by connection take the first match, so list order
        /// decides ties. Ephemeral links added by ConnectLink leave this list again in Disconnect.
        /// </summary>
        [Category("Links")]
        public List<ClientLink> Links { get; set; } = new List<ClientLink>();

        [Category("Links")]
        [TemplateIgnore(true)]
        public ClientLink CurrentClientLink
        {
            get { return currentClientLink; }
            protected set
            {
                // Going through NotifySet is what lets GetCurrentClientLinkAsyncTask's
                // PropertyChanged handler notice that the current link was switched.
                this.NotifySet(ref currentClientLink, value);
            }
        }

        /// <summary>
        /// RTT and ActionPhaseRTT read 0 when there is no current link, so a value of 0 does not by
        /// itself mean a fast connection.
        /// </summary>
        public long RTT => CurrentClientLink?.RTT ?? 0;

        public int ActionPhaseRTT => CurrentClientLink?.ActionPhaseRTT ?? 0;

        [Browsable(true)]
        [Category("Links")]
        public int ActiveConnectionCount => Links.Count(c => c.IsConnected);

        public bool IsConnected => CurrentClientLink?.IsConnected ?? false;

        [Category("Servers")]
        [ChoiceAttribute("Server_Names")]
        public string CurrentServerId
        {
            get
            {
                // An empty string stands for no current link. The setter below sets the link to
                // null when no id matches, and picks the first link when several share an id.
                if (CurrentClientLink == null)
                    return "";
                else
                    return CurrentClientLink.Id;
            }
            set
            {
                CurrentClientLink = Links.FirstOrDefault(x => x.Id == value);
            }
        }

        [ChoiceAttribute("Server_Names")]
        [Category("Servers")]
        public string DefaultServerId { get; set; } //if currentserverid is empty then load the default server

        [Browsable(true)]
        [Category("Servers")]
        public bool AutoConnect
        {
            get;
            set;
        }

        /// <summary>
        /// Set before the first auto-connect awaits anything. OnUpdate therefore starts at most one
        /// attempt while the flag stays true, even when that attempt fails.
        /// </summary>
        [Browsable(false)]
        public bool AutoConnected { get; set; } = false;

        [Browsable(true)]
        public AuthenticationComponent Authentication => World.Authentication;

        /// <summary>
        /// DO NOT GENERATE A TRANSACTION WHILE ON DATARECEIVED
        /// </summary>
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
        public event EventHandler<ClientLink> LinkReady;
        /// <summary>
        /// Connected is raised only when the first link becomes active. Disconnected is raised only
        /// when no link is left connected.
        /// </summary>
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<Exception> ConnectionFailed;
        public event EventHandler<Exception> OnlineFailed;
        public event EventHandler HardReloadTrigged;

        /// <summary>
        /// Raised by OnBeginConnectToServer after the room is valid and any previous link has been
        /// paused, just before the link's own server connection starts.
        /// </summary>
        public event Action<object, ClientLink> BeginConnectToServer;

        /// <summary>
        /// Tells DetermineCurrentClientLinkConnected whether it is choosing after a link came up or
        /// after one went down.
        /// </summary>
        protected enum LinkEvent
        {
            Connected,
            Disconnected
        }

        /// <summary>
        /// Reads false when there is no current link.
        /// </summary>
        public bool Offline => CurrentClientLink?.Offline ?? false;

        /// <summary>
        /// The null-coalescing covers only a missing current link; the link's Settings are
        /// dereferenced directly.
        /// </summary>
        public AnubisCommand CurrentAnubisCommand => CurrentClientLink?.Settings.AnubisCommand ?? AnubisCommand.None;

        public ServerLocation CurrentServerLocation
        {
            get
            {
                var location = CurrentClientLink?.Settings.ServerLocation ?? ServerLocation.None;
                // Auto, which NotSet shares a value with, is reported as None. Callers therefore
                // see either a concrete location or None.
                return location != ServerLocation.Auto ? location : ServerLocation.None;
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, string> Server_Names
        {
            get
            {
                var values = new Dictionary<string, string>();
                Links.ForEach(x => { values.Add(x.Id, x.Id); });
                return values;
            }
        }

        /// <summary>
        /// Decides how GetRoom gets a room when it needs a new one. Spawn, and any value that has
        /// no case there, makes GetRoom throw a ConnectionException.
        /// </summary>
        public enum AnubisCommand
        {
            None,
            QuickLaunch,
            Automatch,
            CreateRoom,
            JoinRoom,
            Reconnect,
            HolosSession,
            Spawn
        }

        /// <summary>
        /// In this class only Embedded changes what connecting does: Prepare starts the local
        /// service for it. Auto gates InitLinkSettings and is reported as None by
        /// CurrentServerLocation.
        /// </summary>
        public enum ServerLocation
        {
            Auto,
            None,
            Online,
            Remote,
            Embedded,
            SSH,
            Tunneling,
            P2P,
            Lab,
            Offline,
            Local,
            Host,
            HomeRegion,
            // The game's names of the same places.
            NotSet = Auto,
            EmbeddedServer = Embedded,
            RemoteServer = Remote
        }

        public int UpdateNetworkDelayDuringLoadingMS { get; set; } = 1000;

        protected override void OnCreate()
        {
            // Order matters here. PostCreate must choose the current link before InitLinkSettings
            // writes into that link's settings.
            base.OnCreate();

            // In a server world the component stays disabled, so OnUpdate neither auto-connects
            // nor pumps the links.
            Enabled = World.IsServer == false;

            PostCreate();

            InitLinkSettings();

            UpdateOnLoad = true;

            // Removed again in OnDestroy. Each time the app regains focus, every link is pinged
            // once.
            World.AppFocusGained += OnEnterForeground;
        }

        private void InitLinkSettings()
        {
            var args = GameApplication.Instance.Args;

            // When the launch arguments name any location other than Auto, their launch command
            // replaces the current link's AnubisCommand, which GetRoom later acts on. This needs
            // CurrentClientLink to be set already.
            if (args.ServerLocation != ServerLocation.Auto)
            {
                CurrentClientLink.Settings.AnubisCommand = args.AnubisCommand;
            }
        }

        /// <summary>
        /// to instanciate all clientlinks AfterLoad, because we want them to appear after authenticationcomponent
        /// </summary>
        public void PostCreate()
        {
            // Every link gets this component as its owner and saves its settings before a default
            // link is chosen.
            Links.ForEach(x =>
            {
                x.Owner = this;
                x.SaveSettings();
            });
            CurrentClientLink = Links.FirstOrDefault(x => x.Id == DefaultServerId); //load from name                
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unsubscribed first, so a focus change during teardown cannot start pings on links
            // that are being stopped.
            World.AppFocusGained -= OnEnterForeground;

            // Iterates over a copy because Disconnect removes ephemeral links from Links, which
            // would break a live enumeration.
            foreach (var link in Links.ToArray())
                Disconnect(link);

            DestroyEnetSocket();

            // Stops the local service that Prepare starts for Embedded links.
            // DisconnectFromServers leaves it running.
            LocalAnubisManager.Stop();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Enabled)
            {
                // While the world is loading, auto-connect is held back but the network is still
                // pumped below.
                if (World.PlayMode != PlayMode.Loading)
                {
                    // The current link is dereferenced here, so auto-connect assumes one exists.
                    // An offline current link is never auto-connected.
                    if (AutoConnect && !AutoConnected && !CurrentClientLink.Offline)
                    {
                        // A local async function, so a failure can be routed to OnConnectionError
                        // instead of escaping the fire-and-forget task.
                        async Task DoAutoConnect(CancellationToken ct)
                        {
                            try
                            {
                                AutoConnected = true;
                                await this.Connect(ct);
                            }
                            catch (Exception e)
                            {
                                // Connect already turns catchable errors into a result. Only
                                // exceptions that ShouldCatchException rejects, such as
                                // cancellation, reach this handler.
                                OnConnectionError(CurrentClientLink, e);
                            }
                        }

                        // Not awaited. The component's own CancellationToken is the only thing
                        // that cancels it.
                        DoAutoConnect(CancellationToken).FireAndForgetTask();
                    }
                }

                UpdateNetwork();
            }
        }

        protected void UpdateNetwork()
        {
            // Each link updates separately. A catchable failure is reported for that link and the
            // loop continues; any other exception propagates and skips the remaining links and the
            // socket.
            foreach (var link in Links.ToArray())
            {
                try
                {
                    link.Update();
                }
                catch (Exception e)
                {
                    if (!ShouldCatchException(e))
                        throw;
                    ProcessException(link, e);
                }
            }

            // The socket is pumped after all the links, and only when one exists.
            this.EnetSocket?.Update();
        }
        //you can override the type of roomuser if you need to do so
        protected virtual RoomUser MakeRoomUser()
        {
            // Built from the current authentication session, so it belongs after Prepare has
            // authenticated. GetRoom calls it only when the link has no room user yet.
            return new RoomUser(this.Authentication.Session);
        }

        public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol)
        {
            // Sends to CurrentClientLink. Every Send overload returns the underlying send's value,
            // or 0 after a catchable failure has been reported, so 0 can also mean a failure.
            return Send(segment, transportProtocol, CurrentClientLink);
        }

        public int Send(List<ArraySegment<byte>> segments, TransportProtocol transportProtocol)
        {
            return Send(segments, transportProtocol, CurrentClientLink);
        }

        public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol, ClientLink link)
        {
            try
            {
                return link.Send(segment, transportProtocol);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(link, e);
            }

            return 0;
        }

        public int Send(List<ArraySegment<byte>> segments, TransportProtocol transportProtocol, ClientLink link)
        {
            try
            {
                return link.Send(segments, transportProtocol);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(link, e);
            }

            return 0;
        }

        public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol, Connection connection)
        {
            try
            {
                // Failures are reported against the link whose Connection is this same instance,
                // or against a null link when no link owns it.
                return connection.Send(segment, transportProtocol);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(connection, e);
            }

            return 0;
        }

        public int Send(List<ArraySegment<byte>> segments, TransportProtocol transportProtocol, Connection connection)
        {
            try
            {
                return connection.Send(segments, transportProtocol);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(connection, e);
            }

            return 0;
        }

        public int Send(ArraySegment<byte> segment, IChannel channel)
        {
            try
            {
                return channel.Send(segment);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                // The channel's Connection is used only to find the link to report against.
                ProcessException(channel.Connection, e);
            }

            return 0;
        }

        public int Send(List<ArraySegment<byte>> segments, IChannel channel)
        {
            try
            {
                return channel.Send(segments);
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(channel.Connection, e);
            }

            return 0;
        }

        public virtual void DisconnectFromServers()
        {
            // Stops every link and then destroys the socket. Unlike OnDestroy, it keeps the
            // embedded local service and the focus subscription.
            foreach (var link in Links.ToArray())
                Disconnect(link);

            DestroyEnetSocket();
        }

        public async Task<ResultWithException> Reconnect(CancellationToken ct)
        {
            // Everything is torn down and the authentication session dropped, so the following
            // Connect authenticates again from scratch before reconnecting the current link.
            DisconnectFromServers();
            Authentication.Disconnect();

            return await Connect(ct);
        }

        public void ConnectLink(ClientLink link)
        {
            // When the current link is offline, the scene template is applied to the scene
            // components again and World.Client is re-enabled.
            if (Offline)
            {
                World.SceneComponents.Template.ApplyTo(World.SceneComponents);
                World.Client.Enabled = true;
            }

            // A new link is added and marked ephemeral so that Disconnect removes it later. A link
            // already in the list keeps its flag. Nothing is connected here.
            if (!Links.Contains(link))
            {
                Links.Add(link);
                link.Ephemeral = true;
            }
        }

        protected virtual void OnDisconnected()
        {
            Disconnected?.Invoke(this, null);
        }

        protected virtual void OnConnectionError(ClientLink link, Exception e)
        {
            ConnectionFailed?.Invoke(this, e);
        }

        protected virtual void OnOnlineError(Exception e)
        {
            OnOnlineError(e, null);
        }

        protected virtual void OnOnlineError(Exception e, ClientLink link)
        {
            OnlineFailed?.Invoke(this, e);
        }

        protected virtual void OnConnected()
        {
            Connected?.Invoke(this, null);
        }

        /// <summary>
        /// Resolves to true for an offline current link, and to false when there is no link or it
        /// is disconnected. Otherwise it starts a lifesign check and finishes on the first of three
        /// outcomes: any control message (true), the link's Disconnected event (false), or
        /// cancellation (throws).
        /// </summary>
        private async Task<bool> WaitForLifesign(CancellationToken ct)
        {
            var connection = CurrentClientLink;

            if (connection == null)
                return false;

            if (connection.Offline)
                return true;

            if (!connection.IsConnected)
                return false;

            var tcs = new TaskCompletionSource<bool>();
            var currentConnection = World.Client.CurrentClientLink.Connection;
            EventHandler errorFunc = (sender, args) =>
            {
                tcs.TrySetResult(false);
            };

            EventHandler<JObject> lifesignFunc = (sender, reply) =>
             {
                 tcs.TrySetResult(true);
             };

            try
            {
                currentConnection.ControlMessageReceived += lifesignFunc;
                connection.Disconnected += errorFunc;

                // Started only after both handlers are subscribed, so a fast reply cannot be
                // missed. A failed check is reported by checkLifesign but does not end this wait
                // by itself.
                checkLifesign(currentConnection, ct).FireAndForgetTask();

                using (ct.Register(() =>
                   {
                       tcs.TrySetCanceled();
                   }))
                {
                    await tcs.Task;
                    // Covers a token that fires after a result was already set. Reading Result
                    // afterwards cannot block, because the task has completed.
                    ct.ThrowIfCancellationRequested();
                    return tcs.Task.Result;
                }
            }
            finally
            {
                // The handlers are removed on every exit path, so repeated waits do not pile up
                // subscriptions on the link or the connection.
                connection.Disconnected -= errorFunc;
                currentConnection.ControlMessageReceived -= lifesignFunc;
            }
        }

        protected virtual async Task checkLifesign(Connection connection, CancellationToken ct)
        {
            // The result is tested as a boolean; when it is false, its Exception is the one passed
            // to ProcessException.
            var result = await connection.CheckLifesign(ct);

            if (!result)
            {
                ProcessException(connection, result.Exception);
            }
        }


        /// <summary>
        /// Every GetCurrentClientLinkAsync call runs its lookup through this single instance's
        /// RunTask.
        /// </summary>
        private SharedTask<ClientLink> getCurrentClientLink = new SharedTask<ClientLink>(false);

        public Task<ClientLink> GetCurrentClientLinkAsync(CancellationToken ct)
        {
            return getCurrentClientLink.RunTask(() => GetCurrentClientLinkAsyncTask(ct));
        }

        /// <summary>
        /// Returns the current link once it answers a lifesign. Example: link A is current but
        /// disconnected, so the lifesign gives false. If A then raises Connected and is still
        /// current, A is returned. If CurrentClientLink changes to B instead, the property handler
        /// yields null and the method starts over with B's lifesign.
        /// </summary>
        private async Task<ClientLink> GetCurrentClientLinkAsyncTask(CancellationToken ct)
        {
            var lifesign = await WaitForLifesign(ct);

            if (lifesign)
                return CurrentClientLink;

            var tcs = new TaskCompletionSource<ClientLink>();
            // Captured so that the Connected handler and the cleanup both refer to the link that
            // was current when the wait began.
            var SavedCurrentClientLink = CurrentClientLink;

            PropertyChangedDelegate linkHandler = (Component obj, string name) =>
            {
                if (name == nameof(CurrentClientLink))
                    tcs.TrySetResult(null);
            };

            EventHandler connectedHandler = (object obj, EventArgs evt) =>
            {
                tcs.TrySetResult(SavedCurrentClientLink);
            };

            // With no current link, only a change of CurrentClientLink or cancellation can end the
            // wait.
            if (SavedCurrentClientLink != null)
                SavedCurrentClientLink.Connected += connectedHandler;

            this.PropertyChanged += linkHandler;

            try
            {
                using (ct.Register(() =>
                {
                    tcs.TrySetCanceled();
                }))
                {
                    var SavedNewCurrentClientLink = await tcs.Task;
                    ct.ThrowIfCancellationRequested();

                    if (SavedNewCurrentClientLink != null)
                    {
                        // A link that connected but is no longer current is not returned; the
                        // lookup starts over instead.
                        if (SavedNewCurrentClientLink == CurrentClientLink)
                        {
                            return SavedNewCurrentClientLink;
                        }
                    }

                    return await GetCurrentClientLinkAsyncTask(ct);
                }
            }
            finally
            {
                if (SavedCurrentClientLink != null)
                    SavedCurrentClientLink.Connected -= connectedHandler;

                this.PropertyChanged -= linkHandler;
            }
        }

        public void Disconnect(ClientLink link)
        {
            // Links not in the list are ignored. The link is stopped and the three handlers
            // attached by ConnectToServer are removed. Only ephemeral links leave the list; the
            // others stay for reuse.
            if (Links.Contains(link))
            {
                link.Stop();
                link.Disconnected -= Link_Disconnected;
                link.DataReceived -= Link_DataReceived;
                link.ConnectionFailed -= Link_ConnectionFailed;

                if (link.Ephemeral && Links.Contains(link))
                {
                    Links.Remove(link);

                    // When the removed link was current, the policy picks the replacement, which
                    // by default is the DefaultServerId link or null.
                    if (CurrentClientLink == link)
                    {
                        CurrentClientLink = DetermineCurrentClientLinkConnected(link, LinkEvent.Disconnected);
                    }
                }
            }
        }

        public async Task<ResultWithException> Connect(CancellationToken ct)
        {
            // Connects whatever link is current at the time of the call.
            return await Connect(CurrentClientLink, ct);
        }

        public virtual Task<ResultWithException> CloseConnection(ClientLink link, CancellationToken ct)
        {
            return CloseConnection(link, new JObject(), ct);
        }

        public virtual async Task<ResultWithException> CloseConnection(ClientLink link, JObject request, CancellationToken ct)
        {
            try
            {
                // The server is asked to close only when a connection exists. A catchable failure
                // here skips the local Disconnect and is returned as the result.
                if (link.Connection != null)
                    await link.Connection.CloseAsync(request, ct);

                this.Disconnect(link);

                return true;
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                return ProcessException(link, e);
            }
        }

        protected bool ShouldCatchException(Exception e)
        {
            // Cancellation is never caught, even if it also belongs to a listed family, so
            // cancelling always reaches the caller. Exceptions outside these families also
            // propagate.
            return e is OperationCanceledException == false &&
                (
                 e is IControlRequestException ||
                 e is RemoteRequestException ||
                 e is SocketException ||
                 e is OnlinePlatform.IOnlineRequestException ||
                 e is IAnubisRequestException ||
                 e is ConnectionException
                );
        }

        protected ResultWithException ProcessException(Connection connection, Exception e)
        {
            // Maps a connection back to its owning link by reference. When no link owns it, the
            // error is processed with a null link.
            return ProcessException(Links.FirstOrDefault(x => x.Connection == connection), e);
        }

        protected ResultWithException ProcessException(ClientLink link, Exception e)
        {
            // Checks run in order, so an exception that matches several families raises only the
            // first matching event, and one that matches none raises nothing. Either way it is
            // returned, converted to the result type.
            if (e is IControlRequestException ||
                e is RemoteRequestException ||
                e is SocketException ||
                e is ConnectionException)
            {
                OnConnectionError(link, e);

            }
            else if (e is UpgradeRequiredException)
            {
                World.RaiseEvent(ClientLink.UpgradeRequired, new ClientLink.EventArgs(link));
            }
            else if (e is MaintenanceBlockException)
            {
                World.RaiseEvent(ClientLink.MaintenanceBlock, new ClientLink.EventArgs(link));
            }
            else if (e is UserBannedException)
            {
                // The ban event carries the ban details rather than the link.
                World.RaiseEvent(ClientLink.UserBanned, ((UserBannedException)e).BanInfo);
            }
            else if (e is OnlinePlatform.IOnlineRequestException ||
                e is IAnubisRequestException)
            {
                OnOnlineError(e, link);
            }

            return e;
        }
        public virtual Task<ResultWithException> ResumeServer(ClientLink link, CancellationToken ct)
        {
            return ResumeServer(link, new JObject(), ct);
        }

        public virtual async Task<ResultWithException> ResumeServer(ClientLink link, JObject request, CancellationToken ct)
        {
            try
            {
                // With no connection there is nothing to resume, and success is reported.
                if (link.Connection != null)
                    await link.Connection.Resume(request, ct);

                return true;
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                return ProcessException(link, e);
            }
        }

        public Task<ResultWithException> PauseServer(ClientLink link, CancellationToken ct)
        {
            return this.PauseServer(link, new JObject(), ct);
        }

        public async Task<ResultWithException> PauseServer(ClientLink link, JObject request, CancellationToken ct)
        {
            try
            {
                // This public path turns catchable failures into a result. PauseCurrentLink calls
                // PauseServerInternal directly, so it can report failures against the incoming
                // link instead.
                await PauseServerInternal(link, request, ct);
                return true;
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                return ProcessException(link, e);
            }
        }

        /// <summary>
        /// Overridable pause step. It does nothing when the link has no connection.
        /// </summary>
        protected virtual async Task PauseServerInternal(ClientLink link, JObject request, CancellationToken ct)
        {
            if (link.Connection != null)
                await link.Connection.Pause(request, ct);
        }



        public virtual async Task<ResultWithException> Connect(ClientLink link, CancellationToken ct)
        {
            try
            {
                // Prepare authenticates and, for Embedded links, starts the local service.
                // Cancellation noticed between stages returns a false result, while cancellation
                // thrown inside a stage propagates.
                await Prepare(link, ct);

                if (ct.IsCancellationRequested)
                    return false;

                // ConnectToServer requires this room to be valid unless the link is offline.
                link.Room = await GetRoom(link, null, ct);
                if (ct.IsCancellationRequested)
                    return false;

                try
                {
                    await ConnectToServer(link, ct);
                }
                catch (Exception)
                {
                    // A failed server connection clears the room, so the next Connect fetches a
                    // fresh one instead of reusing it.
                    link.Room = null;
                    throw;
                }

                if (ct.IsCancellationRequested)
                    return false;

                return true;
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                return ProcessException(link, e);
            }
        }

        public virtual async Task Automatch(ClientLink link, JObject request, CancellationToken ct)
        {
            // The Automatch and TeamAutomatch forwards pass the current link's connection, not the
            // given link's, so CurrentClientLink must be set.
            await link.Automatch(CurrentClientLink.Connection, request, ct);
        }

        public virtual async Task Automatch(ClientLink link, CancellationToken ct)
        {
            await link.Automatch(CurrentClientLink.Connection, ct);
        }

        public virtual async Task TeamAutomatch(ClientLink link, JObject request, CancellationToken ct)
        {
            await link.TeamAutomatch(CurrentClientLink.Connection, request, ct);
        }

        public virtual async Task TeamAutomatch(ClientLink link, CancellationToken ct)
        {
            await link.TeamAutomatch(CurrentClientLink.Connection, ct);
        }

        public virtual async Task QuickLaunch(ClientLink link, CancellationToken ct)
        {
            await link.QuickLaunch(ct);
        }

        public virtual async Task HolosSession(ClientLink link, CancellationToken ct)
        {
            await link.HolosSession(ct);
        }

        public virtual async Task CreateRoom(ClientLink link, CancellationToken ct)
        {
            await link.CreateRoom(ct);

            // Cancellation is checked before the optional launch, so a cancelled create never
            // launches a game.
            ct.ThrowIfCancellationRequested();

            //We have to do this here since the client is not launched until automatch occurs, so
            //we need this method
            if (link.Settings.AutoLaunchGame)
                await link.LaunchGame(ct);
        }

        public virtual async Task CreateRoom(CancellationToken ct, ClientLink link, IEnumerable<string> reservationCodes = null, TimeSpan? timeout = default(TimeSpan?))
        {
            await link.CreateRoom(ct, reservationCodes, timeout);

            ct.ThrowIfCancellationRequested();

            //We have to do this here since the client is not launched until automatch occurs, so
            //we need this method
            if (link.Settings.AutoLaunchGame)
                await link.LaunchGame(ct);
        }


        public virtual async Task CreateTeamRoom(ClientLink link, CancellationToken ct)
        {
            // Unlike CreateRoom, the team variants never launch the game afterwards.
            await link.CreateTeamRoom(ct);
        }

        public virtual async Task CreateTeamRoom(CancellationToken ct, ClientLink link, IEnumerable<string> reservationCodes = null, TimeSpan? timeout = default(TimeSpan?))
        {
            await link.CreateTeamRoom(ct, reservationCodes, timeout);
        }

        /// <summary>
        /// Why the last join of a room was refused.
        /// </summary>
        public GameClient.RoomJoinErrorType JoinRoomError { get; protected set; }

        public virtual async Task JoinRoom(ClientLink link, CancellationToken ct)
        {
            await link.JoinRoom(ct);
        }

        public virtual async Task JoinRoom(CancellationToken ct, ClientLink link, string reservationCode)
        {
            await link.JoinRoom(ct, reservationCode);
        }

        public virtual async Task JoinTeamRoom(ClientLink link, CancellationToken ct)
        {
            await link.JoinTeamRoom(ct);
        }

        public virtual async Task LeaveRoom(ClientLink link, CancellationToken ct)
        {
            await link.LeaveRoom(ct);
        }

        public virtual async Task KickUser(ClientLink link, string credential, CancellationToken ct)
        {
            await link.KickUser(credential, ct);
        }

        public virtual async Task LeaveTeamRoom(ClientLink link, CancellationToken ct)
        {
            await link.LeaveTeamRoom(ct);
        }

        public virtual async Task KickUserFromTeamRoom(ClientLink link, string credential, CancellationToken ct)
        {
            await link.KickUserFromTeamRoom(credential, ct);
        }

        public virtual async Task DeleteRoom(ClientLink link, CancellationToken ct)
        {
            await link.DeleteRoom(ct);
        }

        public virtual async Task DeleteTeamRoom(ClientLink link, CancellationToken ct)
        {
            await link.DeleteTeamRoom(ct);
        }

        public virtual async Task UpdateRoom(ClientLink link, Dictionary<string, object> updateRoomInfo = null, CancellationToken ct = default(CancellationToken))
        {
            // An omitted token, or an explicit CancellationToken.None, which compares equal to
            // default, is replaced by the component's own token. The same rule holds for every
            // Update overload below.
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateRoom(updateRoomInfo, ct);
        }

        public virtual async Task UpdateRoom(ClientLink link, JObject updateRoomInfo, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateRoom(updateRoomInfo, ct);
        }

        public virtual async Task UpdateTeamRoom(ClientLink link, Dictionary<string, object> updateRoomInfo = null, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateTeamRoom(updateRoomInfo, ct);
        }

        public virtual async Task UpdateTeamRoom(ClientLink link, JObject updateRoomInfo, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateTeamRoom(updateRoomInfo, ct);
        }

        public virtual async Task Reserve(ClientLink link, IEnumerable<string> reservationCodes, CancellationToken ct)
        {
            await link.Reserve(reservationCodes, ct);
        }

        public virtual async Task RemoveReservations(ClientLink link, IEnumerable<string> reservationCodes, CancellationToken ct)
        {
            await link.RemoveReservations(reservationCodes, ct);
        }

        public virtual async Task UpdateUser(ClientLink link, RoomUser user, CancellationToken ct)
        {
            await link.UpdateUser(user, ct);
        }

        public virtual async Task UpdateUser(ClientLink link, Credential credential, Dictionary<string, object> updateRoomUserInfo = null, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateUser(credential, updateRoomUserInfo, ct);
        }

        public virtual async Task UpdateUser(ClientLink link, Credential credential, JObject updateRoomUserInfo, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateUser(credential, updateRoomUserInfo, ct);
        }

        public virtual async Task UpdateTeamRoomUser(ClientLink link, Credential credential, Dictionary<string, object> updateRoomUserInfo = null, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateTeamRoomUser(credential, updateRoomUserInfo, ct);
        }

        public virtual async Task UpdateTeamRoomUser(ClientLink link, Credential credential, JObject updateRoomUserInfo, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
                ct = this.CancellationToken;

            await link.UpdateTeamRoomUser(credential, updateRoomUserInfo, ct);
        }

        public virtual async Task GetRoomInfo(ClientLink link, CancellationToken ct)
        {
            await link.GetRoomInfo(ct);
        }

        public virtual async Task GetTeamRoomInfo(ClientLink link, CancellationToken ct)
        {
            await link.GetTeamRoomInfo(ct);
        }

        public virtual async Task FindRooms(ClientLink link, CancellationToken ct)
        {
            await link.FindRooms(ct);
        }

        public virtual async Task FindTeamRooms(ClientLink link, CancellationToken ct)
        {
            await link.FindTeamRooms(ct);
        }

        protected virtual void OnLinkConnected(ClientLink link)
        {
            // Marks the link ready and notifies listeners, then watches the connection's state so
            // the control-message handler can be detached when the connection closes.
            link.IsReady = true;
            LinkReady?.Invoke(this, link);

            if (link.Connection != null)
                link.Connection.StateChanged += Connection_StateChanged;
        }

        /*
         * this control flow is separated in two parts: prepare => authenticate, entitle and create/join.
         * prepare involves external services
         */

        public async Task Prepare(ClientLink link, CancellationToken ct)
        {
            // Authentication comes first for every location. A failed result is rethrown as its
            // exception, so Connect can classify it.
            var authenticated = await Authentication.Connect(ct);
            ct.ThrowIfCancellationRequested();

            if (!authenticated)
                throw authenticated.Exception;

            switch (link.Settings.ServerLocation)
            {
                case ClientComponent.ServerLocation.Embedded:
                    // Only Embedded needs the local service. It is started once and stays up until
                    // OnDestroy.
                    if (!LocalAnubisManager.Started)
                        await LocalAnubisManager.Start(ct);
                    break;
                default:
                    break;
            }
        }

        public async Task<Room> GetRoom(ClientLink link, int? port, CancellationToken ct)
        {
            var stopWatch = Stopwatch.StartNew();

            // The room user is created lazily and kept in the link's settings for later room
            // calls.
            if (link.Settings.RoomUser == null)
            {
                link.Settings.RoomUser = MakeRoomUser();
            }

            // A valid room is reused without any server call only when AllowReconnect is on.
            // Otherwise the command decides: JoinRoom, Automatch and HolosSession act only when no
            // room exists, while Reconnect and QuickLaunch always act.
            if (link.Settings.AllowReconnect == false || link.Room == null || link.Room.IsValid == false)
            {
                switch (link.Settings.AnubisCommand)
                {
                    case AnubisCommand.None:
                        // None means no room, so ConnectToServer will then fail unless the link is
                        // offline.
                        link.Room = null;
                        break;

                    case AnubisCommand.CreateRoom:
                        if (link.Room == null)
                        {
                            await CreateRoom(link, ct);
                            ct.ThrowIfCancellationRequested();
                        }

                        // Runs for a new room and for an existing one. It relies on CreateRoom
                        // having stored the room on the link.
                        if (link.Room.GameStarted == false)
                        {
                            await link.LaunchGame(ct);
                            ct.ThrowIfCancellationRequested();
                        }
                        break;

                    case AnubisCommand.JoinRoom:
                        if (link.Room == null)
                        {
                            await JoinRoom(link, ct);
                            ct.ThrowIfCancellationRequested();
                        }
                        break;

                    case AnubisCommand.Reconnect:
                        // Always joins, even when a room is already present.
                        await JoinRoom(link, ct);
                        ct.ThrowIfCancellationRequested();
                        break;

                    case AnubisCommand.QuickLaunch:
                        await QuickLaunch(link, ct);
                        ct.ThrowIfCancellationRequested();
                        break;

                    case AnubisCommand.Automatch:
                        {
                            if (link.Room == null)
                            {
                                await Automatch(link, ct);
                                ct.ThrowIfCancellationRequested();
                            }
                        }
                        break;

                    case AnubisCommand.HolosSession:
                        if (link.Room == null)
                        {
                            await HolosSession(link, ct);
                            ct.ThrowIfCancellationRequested();
                        }
                        break;

                    default:
                        throw new ConnectionException($"Cannot get room for client mode {link.Settings.AnubisCommand}");
                }
            }

            // Returns whatever the room command left on the link, which can be null.
            return link.Room;
        }

        protected virtual void OnBeginConnectToServer(ClientLink link)
        {
            BeginConnectToServer?.Invoke(this, link);
        }

        /// <summary>
        /// What a game sets up on a server's new connection before its handshake; nothing by default.
        /// </summary>
        protected virtual Task InitializeServerCore(CancellationToken ct, ClientLink link)
        {
            return Task.CompletedTask;
        }

        protected virtual Task Handshaking(ClientLink link, CancellationToken ct)
        {
            // The handler is attached before the handshake, so control messages that arrive during
            // it are seen too.
            link.Connection.ControlMessageReceived += ControlMessageReceived;
            return link.Handshake(ct);
        }

        public virtual void DoHardReload()
        {
            HardReloadTrigged?.Invoke(this, null);
        }

        private void ControlMessageReceived(object sender, JObject message)
        {
            // Parses messageType case-insensitively and passes the action name on. A missing field
            // or an unknown type name throws here.
            var messageType = (Connection.MessageType)Enum.Parse(typeof(Connection.MessageType), message["messageType"].ToString(), true);
            ControlMessageReceived(sender, message, messageType, message["action"].ToString());
        }

        /// <summary>
        /// Overridable hook for control messages. It does nothing by default.
        /// </summary>
        protected virtual void ControlMessageReceived(object sender, JObject message, Connection.MessageType messageType, string requestName)
        {
        }

        private void Connection_StateChanged(object sender, Connection.ConnectionState oldState, Connection.ConnectionState newState)
        {
            var connection = sender as Connection;

            // Only the Closed state unhooks; other transitions are ignored. Both handlers are
            // removed together.
            if (newState == Connection.ConnectionState.Closed)
            {
                connection.ControlMessageReceived -= ControlMessageReceived;
                connection.StateChanged -= Connection_StateChanged;
            }
        }

        public async Task ConnectToServer(ClientLink link, CancellationToken ct)
        {
            // An offline link needs no room or server. With PauseCurrentLinkUponConnection, the
            // old link is paused and the new one becomes current immediately.
            if (link.Offline)
            {
                if (link.Settings.PauseCurrentLinkUponConnection)
                {
                    await PauseCurrentLink(link, ct);
                    CurrentClientLink = link;
                }
                return;
            }


            // A valid room is required from here on for every link that is not offline.
            if (link.Room == null || link.Room.IsValid == false)
                throw new ConnectionException($"Failed to obtain a valid room: {link.Room?.ToString()}");

            // A Reconnect never pauses the current link; the other commands do so only when the
            // setting asks for it.
            if (link.Settings.AnubisCommand != AnubisCommand.Reconnect)
                if (link.Settings.PauseCurrentLinkUponConnection)
                {
                    await PauseCurrentLink(link, ct);
                    ct.ThrowIfCancellationRequested();
                }

            OnBeginConnectToServer(link);
            var stopWatch = Stopwatch.StartNew();

            // Server connection, anonymous session and the optional receipt check all run before
            // any link handler is attached, so a failure in these steps leaves no handlers on the
            // link.
            await link.ConnectToServer(ct);
            ct.ThrowIfCancellationRequested();

            await Authentication.OpenAnonymousSession(ct);
            ct.ThrowIfCancellationRequested();

            if (GameApplication.Instance.Args.PerformIapCheck)
            {
                // Runs only when the launch arguments ask for it, and uses the session that was
                // opened just before.
                await IapStoreComponent.CheckAppReceipt(Authentication.Session, ct);
                ct.ThrowIfCancellationRequested();
            }

            // These are the same three handlers that Disconnect removes.
            link.ConnectionFailed += Link_ConnectionFailed;
            link.Disconnected += Link_Disconnected;

            await InitializeServerCore(ct, link);
            ct.ThrowIfCancellationRequested();

            stopWatch = Stopwatch.StartNew();
            await Handshaking(link, ct);
            ct.ThrowIfCancellationRequested();

            // Data is forwarded only after the handshake has completed.
            link.DataReceived += Link_DataReceived;

            // Only links with this setting become current when they connect. Other links connect
            // in the background and leave CurrentClientLink as it was.
            if (link.Settings.PauseCurrentLinkUponConnection)
            {
                CurrentClientLink = DetermineCurrentClientLinkConnected(link, LinkEvent.Connected);
            }

            OnLinkConnected(link);

            // Example: the first link to connect makes the count 1 and raises Connected; a second
            // link makes it 2 and raises nothing.
            if (ActiveConnectionCount == 1)
                OnConnected();
        }

        protected virtual ClientLink DetermineCurrentClientLinkConnected(ClientLink link, LinkEvent linkEvent)
        {
            // On Connected the new link is picked. On Disconnected the choice falls back to the
            // first DefaultServerId match, or null, whichever link dropped.
            if (linkEvent == LinkEvent.Connected)
                return link;

            return Links.FirstOrDefault(x => x.Id == DefaultServerId);
        }

        protected async Task PauseCurrentLink(ClientLink link, CancellationToken ct)
        {
            try
            {
                // Pauses the previous current link only when it is connected and is not the
                // incoming link. A catchable failure is reported against the incoming link and
                // does not stop its connection.
                if (IsConnected && CurrentClientLink != link)
                {
                    var stopWatch = Stopwatch.StartNew();
                    await PauseServerInternal(CurrentClientLink, new JObject(), ct);
                }
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                ProcessException(link, e);
            }
        }

        protected void Link_Disconnected(object link, EventArgs e)
        {
            // Any link dropping resets the current link through the policy, including a link that
            // was not current.
            CurrentClientLink = DetermineCurrentClientLinkConnected(link as ClientLink, LinkEvent.Disconnected);

            if (ActiveConnectionCount == 0)
                OnDisconnected();
        }

        protected void Link_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            // Re-raised with this component as the sender.
            DataReceived?.Invoke(this, e);
        }

        protected void Link_ConnectionFailed(object sender, Exception e)
        {
            OnConnectionError(sender as ClientLink, e);
        }

        protected void OnEnterForeground()
        {
            foreach (var link in Links.ToArray())
            {
                // Each ping starts inside an application context scope, and none is awaited.
                // Failures are reported through ProcessException.
                using (GameApplication.Instance.Context.Scope())
                {
                    PingOnce(link, CancellationToken).FireAndForgetTask();
                }
            }
        }

        protected async Task<ResultWithException> PingOnce(ClientLink link, CancellationToken ct = default(CancellationToken))
        {
            try
            {
                // Null or unconnected links are skipped and count as success. A false ping result
                // is processed and returned.
                if (link?.Connection != null && link.Connection.IsConnected)
                {
                    var result = await link.Connection.PingOnce(ct);
                    if (!result)
                        return ProcessException(link, result.Exception);
                }

                return true;
            }
            catch (Exception e)
            {
                if (!ShouldCatchException(e))
                    throw;
                return ProcessException(link, e);
            }
        }

        /// <summary>
        /// Completes at once without doing anything, so control messages get no extra handling
        /// unless a subclass overrides this.
        /// </summary>
        public virtual Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, CancellationToken ct)
        {
            return Task.FromResult(true);
        }
    }
}
