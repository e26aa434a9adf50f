/*
 * Adds level switching and role-specific start-up to the engine synchronization component, with
 * the role read from World.Server.ServerType. On a "ts" server a level switch stores the new
 * LevelInfo, resets every ready connection's stream settings and dirty-attribute cache, then
 * requests synchronization; on other roles the level file is loaded directly. On a "gs" server
 * each update hands the ready connections to the level's MOBASynchronizationComponent.
 * ClientSwitchLevel sets DontStartStop, which makes the client's OnStart and OnStop skip base
 * start-up and shutdown until World.LoadedScene fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Game.Character;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Engine.Connection;
using Ixtarex.Util;
using static Ixtarex.Engine.RemoteAttribute;

namespace Game
{
    public class GameSynchronizationComponent : SynchronizationComponent
    {
        MOBASynchronizationComponent multiSyncComponent;

        public event System.Action MultiplayerFirstSynchronizationRequested;
        public event System.Action MultiplayerFirstSynchronizationProcessed;

        /// <summary>
        /// Raises the process-wide default HTTP connection limit to at least 32 and never lowers
        /// it: a limit of 2 becomes 32, while 64 stays 64.
        /// </summary>
        public GameSynchronizationComponent()
        {
            ServicePointManager.DefaultConnectionLimit = Math.Max(32, ServicePointManager.DefaultConnectionLimit);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (IsGS)
            {
                // Runs on every update on a "gs" server; when OnStart found no MOBA component,
                // nothing is sent.
                var allConnections = SyncSettings.Keys.Where(x => x.State == Connection.ConnectionState.Ready).ToList();
                multiSyncComponent?.Synchronize(allConnections);
            }
        }

        public void DelayedSwitchLevel(string levelPathToLoad, string id = null)
        {
            var levelInfo = new LevelInfo(levelPathToLoad);
            if (id != null)
            {
                levelInfo.Id = id;
            }
            // The LevelInfo is built now, but SwitchLevel runs later through DelayedPost; unlike
            // the string SwitchLevel overload, an empty path is not filtered out.
            World.Context.DelayedPost((x) => SwitchLevel(levelInfo), null);
        }

        public async Task WaitForAllRequest(CancellationToken ct)
        {
            // Waits for every pending request's response, stops if ct was cancelled, otherwise
            // pauses 500 ms and starts another round while Requests is non-empty.
            do
            {
                await Task.WhenAll(Requests.Select(x => x.Value.WaitResponse(ct)));
                if (ct.IsCancellationRequested)
                {
                    break;
                }
                await Task.Delay(500);
            }
            while (Requests.Count > 0);
        }

        public bool HasRunningRequest()
        {
            return Requests.Count > 0;
        }

        public void SwitchLevel(string levelToLoad, string id = null)
        {
            if (!String.IsNullOrEmpty(levelToLoad))
            {
                var levelInfo = new LevelInfo(levelToLoad);
                if (id != null)
                {
                    levelInfo.Id = id;
                }
                SwitchLevel(levelInfo);
            }
        }

        /// <summary>
        /// True from ClientSwitchLevel until the next World.LoadedScene; while set, OnStop does
        /// nothing and a client's OnStart returns right after looking up the MOBA component.
        /// </summary>
        private bool DontStartStop { get; set; } = false;
        public void ClientSwitchLevel(string levelToLoad, string id = null)
        {
            if (!String.IsNullOrEmpty(levelToLoad))
            {
                DontStartStop = true;
                // The handler clears the flag and unsubscribes itself, so it runs for one scene
                // load; removal through a new delegate works because delegates to the same
                // instance method compare equal.
                World.LoadedScene += new EventHandler(World_LoadedScene);
                var levelInfo = new LevelInfo(levelToLoad);
                if (id != null)
                {
                    levelInfo.Id = id;
                }
                SwitchLevel(levelInfo);
            }
        }

        protected override void OnLevelPathChanged()
        {
            if (!string.IsNullOrEmpty(levelPath.LevelPath))
            {
                base.OnLevelPathChanged();
            }
        }

        private void World_LoadedScene(object sender, EventArgs e)
        {
            DontStartStop = false;
            World.LoadedScene -= new EventHandler(World_LoadedScene);
        }

        /// <summary>
        /// Only a "ts" server stores the level, and unlike SwitchLevel this neither clears stream
        /// caches nor requests synchronization.
        /// </summary>
        public void SetLevelToloadOnResume(LevelInfo levelInfo)
        {
            if (IsTS)
            {
                levelPath = levelInfo;
            }
        }

        public void SwitchLevel(LevelInfo levelInfo)
        {
            if (IsTS)
            {
                levelPath = levelInfo;
                ClearAllConnectionSynchronizationStreamCache();
                RequestSynchronization();
            }
            else
            {
                // Non-"ts" roles load the file directly, with no cancellation token.
                World.LoadLevelFromFile(levelInfo.LevelPath, default(CancellationToken));
            }
        }

        public void ReloadLevel()
        {
            // Clears only the path of the current LevelInfo and keeps its Id; OnLevelPathChanged
            // forwards no empty path to the base handler.
            levelPath.LevelPath = null;
        }

        public void OnMOBAFirstSyncFrameRequested()
        {
            MultiplayerFirstSynchronizationRequested?.Invoke();
        }

        /// <summary>
        /// Runs in a fixed order: listeners get the processed event, then the render warmup is
        /// committed, RPC synchronization starts, and the MultiplayerComponent requests its initial
        /// synchronization.
        /// </summary>
        public void OnMOBAFirstSyncFrameProcessed()
        {
            MultiplayerFirstSynchronizationProcessed?.Invoke();
            GameApplication.Instance.CommitRenderWarmup();

            StartRPCSynchronization();
            World.GetGlobalComponent<MultiplayerComponent>().RequestInitialSynchronization();
        }

        [Remote(Permission.Any, Permission.GameServerOnly, true)]
        public void SetSynchronizationForClientProfile(RemoteSource source = null)
        {
            // When CheckAndInvoke returns true the body is not run here; otherwise the source's
            // FedId selects the player whose profile is forced to synchronize, and a null source
            // or unknown player changes nothing.
            if (this.RemoteCall(true).CheckAndInvoke())
            {
                return;
            }

            if (source != null)
            {
                var playerForFedId = World.GetGlobalComponent<MultiplayerComponent>().GetPlayer(source.FedId);
                if (playerForFedId != null)
                {
                    playerForFedId.Profile?.ForceSynchronizationForClientProfile(source.FedId);
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            UpdateOnPause = true;
        }

        public Ixtarex.Engine.SynchronizationComponent.LevelInfo CurrentLevelInfo => LevelPath;

        public override void OnStart()
        {
            multiSyncComponent = World.LevelComponents.GetComponent<MOBASynchronizationComponent>();

            if (IsClient && DontStartStop)
            {
                return;
            }

            // "gs" servers and clients use the base start; any other role performs the server-mode
            // set-up below.
            if (IsGS || IsClient)
            {
                base.OnStart();
                return;
            }

            // Tests run only on a PC development build outside the editor; for example, a PC dev
            // build running in the editor sets this to true.
            IgnoreSynchronizationTest = GameApplication.Instance.PlatformId != Ixtarex.Engine.PlatformId.Pc || !GameUtil.IsDevBuild() || Ixtarex.Engine.MainLoop.IsEditor;
            Mode = SynchronizationMode.Server;
            synchronizedComponentsGroup = World.GetGroup(t => GetSyncInfo(t).NeedNetworkId || t == typeof(UnsynchronizableComponent), ComponentGroupOptions.IncludeLocalComponents | ComponentGroupOptions.UpdateDirtyAttributes);
            synchronizedComponentsGroup.Components.ForEach(c =>
            {
                // Existing components named "Leaderboards" are not registered at start, but
                // components added later go through SynchronizedComponentAdded regardless of name.
                if (c.Name != "Leaderboards")
                {
                    SynchronizedComponentAdded(c, synchronizedComponentsGroup);
                }
            });
            synchronizedComponentsGroup.ComponentAdded += SynchronizedComponentAdded;
            synchronizedComponentsGroup.ComponentRemoved += SynchronizedComponentRemoved;

            AddAllComponentPropertiesToDirtyAttributeCache();

            Paused = false;
        }
        
        public override void OnStop()
        {
            if (DontStartStop)
            {
                return;
            }

            base.OnStop();
        }
        public bool IsInMainMenu()
        {
            // A null path counts as not in the main menu.
            return CurrentLevelInfo.LevelPath != null && (CurrentLevelInfo.LevelPath.Contains("socialhub") ||
                CurrentLevelInfo.LevelPath.Contains("meta.level"));
        }

        protected bool IsTS
        {
            get
            {
                // Both role checks need World.IsServer to be true, so on a client IsTS and IsGS
                // are false whatever ServerType holds.
                return World.IsServer == true && World.Server.ServerType == "ts";
            }
        }

        protected bool IsGS
        {
            get
            {
                return World.IsServer == true && World.Server.ServerType == "gs";
            }
        }

        private void ClearAllConnectionSynchronizationStreamCache()
        {
            var current = true;
            var reliable = true;
            var allStreams = new List<SynchronizationStreams>();
            // Iterates over a snapshot of the Ready connections; each gets a current, reliable
            // SynchronizationStreams built from its SyncSettings entry.
            foreach (var connection in SyncSettings.Keys.Where(x => x.State == Connection.ConnectionState.Ready).ToArray())
            {
                allStreams.Add(new SynchronizationStreams(World, connection, SyncSettings[connection], current, reliable));
                ResetDirtyAttributeCacheForConnection(connection);
            }
            // This has to be done AFTER ALL Synchronization Streams are created
            ClearAllSynchronizationStreamCache(allStreams);
        }

        private void ClearAllSynchronizationStreamCache(List<SynchronizationStreams> allStreams)
        {
            foreach (var stream in allStreams)
            {
                stream.Settings?.Clear();
            }
        }

        protected override async Task OnRPCSynchronizationException(Connection connection, Exception e, CancellationToken ct)
        {
            // Multiplayer clients use the overload without a connection, which is not awaited;
            // other worlds await the per-connection handler.
            if (World.IsClientMultiplayer())
            {
                OnSynchronizationException(e);
            }
            else
            {
                await OnSynchronizationException(connection, e, ct);
            }
        }

        #region Chat
        public event EventHandler<NetworkPacket> CustomDataReceived;

        public override void ProcessCustomMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
        {
            // With no subscribers the packet is dropped.
            CustomDataReceived?.Invoke(this, message);
        }
        #endregion

    }
}
