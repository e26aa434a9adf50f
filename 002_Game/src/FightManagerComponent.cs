using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// Keeps track of the fight between the player faction and the enemy faction and reports which faction wins.
    /// </summary>    
    [Component("Gameplay/Victory Rule", false)]
    [Scriptable]
    class FightManagerComponent : Component
    {
        /// <summary>
        /// Triggered when the multiplayer game starts.
        /// </summary>
        public event EventHandler<FightStartEventArgs> FightStartEvent;
        private CancellationTokenSource fightCancellationTokenSource;
        /// <summary>
        /// Triggered when the fight is over either by faction kill objectives or by surrender
        /// </summary>
        [Scriptable]
        public event EventHandler<FightOverEventArgs> FightOverEvent;

        /// <summary>
        /// When handled, raised instead of ending the fight when a player gives up.
        /// </summary>
        public event EventHandler GiveUpOverrideEvent;

        public FactionComponent PlayerFaction { get; set; }
        public ObjectiveComponent PlayerFactionObjective { get; set; }
        public FactionComponent EnemyFaction { get; set; }
        public ObjectiveComponent EnemyFactionObjective { get; set; }

        /// <summary>
        /// Set to true when FightStartEvent is triggered.
        /// </summary>
        [TemplateIgnore(true)]
        public bool FightStarted { get; private set; }
        /// <summary>
        /// Set to true when FightOverEvent is triggered.
        /// </summary>
        [TemplateIgnore(true)]
        public bool FightOver { get; private set; }

        public CancellationToken FightCancellationToken { get { return fightCancellationTokenSource.Token; } }

        /// <summary>
        /// Starts listening to the multiplayer game start and, on the server or offline, to the factions objectives
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            // A new source is created on every start, so FightCancellationToken reads null before
            // OnStart has run.
            fightCancellationTokenSource = new CancellationTokenSource();
            World.GetGlobalComponent<MultiplayerComponent>().OnStartMultiplayerGame += OnStartMOBAGame;

            // Only the server or an offline client decides the winner from the objectives. Other
            // clients learn of the fight's end only through the remote EndFight call.
            if (World.IsServerOrClientOffline())
            {
                PlayerFactionObjective.ObjectiveCompletedEvent += PlayerFactionObjectiveCompleted;
                EnemyFactionObjective.ObjectiveCompletedEvent += EnemyFactionObjectiveCompleted;
            }
        }

        private void OnStartMOBAGame(object sender, EventArgs e)
        {
            // With no room, the event carries an empty id rather than null.
            string roomId = World.GetGlobalComponent<GameServerComponent>().Room?.Id ?? "";
            FightStarted = true;
            FightStartEvent?.Invoke(this, new FightStartEventArgs(roomId));
        }

        /// <summary>
        /// Stops listening to the factions objectives and the multiplayer game start, and cancels the fight
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            // These unsubscriptions run on every peer, including clients that never subscribed.
            // Removing a handler that was never added has no effect.
            PlayerFactionObjective.ObjectiveCompletedEvent -= PlayerFactionObjectiveCompleted;
            EnemyFactionObjective.ObjectiveCompletedEvent -= EnemyFactionObjectiveCompleted;
            World.GetGlobalComponent<MultiplayerComponent>().OnStartMultiplayerGame -= OnStartMOBAGame;

            // The source is null if OnStart never ran, and CancelAndDispose is called only when
            // one exists.
            if (fightCancellationTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref fightCancellationTokenSource);
            }
        }

        /// <summary>
        /// Called when a remote player client give up
        /// </summary>
        public void PlayerGiveUp()
        {
            // When a handler is attached, it takes full charge of a surrender, and this method
            // never ends the fight.
            if (GiveUpOverrideEvent != null)
            {
                GiveUpOverrideEvent(this, EventArgs.Empty);
            }
            else
            {
                // Give up without factions, cannot infer winner.
                EndFight(null, null);
            }
        }

        /// <summary>
        /// The sender is passed on as the completed objective. A sender of another type gives a
        /// null objective, but the fight still has a winner.
        /// </summary>
        private void PlayerFactionObjectiveCompleted(object sender, EventArgs e)
        {
            EndFight(PlayerFaction, sender as ObjectiveComponent);
        }

        private void EnemyFactionObjectiveCompleted(object sender, EventArgs e)
        {
            EndFight(EnemyFaction, sender as ObjectiveComponent);
        }

        /// <summary>
        /// The delay uses the component's CancellationToken, not the fight token, so stopping the
        /// component drops a pending fight-over event.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.GameServer, true)]
        public void EndFight(FactionComponent winningFaction, ObjectiveComponent completedObjective)
        {
            // Multiplayer REMOTEENTITY: game server may send the 'fight over' event first or
            // update the arena (currently is last one). As a work-around we introduce a delay.
            int delay = World.IsMultiplayerServer() ? 500 : 0;
            // Any exception from the task, including the cancellation thrown while it waits, is
            // left to FireAndForgetTask and never reaches the caller.
            MoreAsync.FireAndForgetTask(SendFightOverEventWithDelay(CancellationToken, delay, winningFaction, completedObjective));
        }

        private async Task SendFightOverEventWithDelay(CancellationToken ct, int delay, FactionComponent winningFaction, ObjectiveComponent completedObjective)
        {
            if (delay > 0)
            {
                await Task.Delay(delay, ct);
                // Task.Delay already throws on cancellation. This check also covers a cancellation
                // that lands just as the delay completes.
                ct.ThrowIfCancellationRequested();
            }

            // Only the first EndFight to arrive raises FightOverEvent. Later calls, such as both
            // objectives completing, are ignored.
            if (!FightOver)
            {
                FightOver = true;

                // cancel the token
                fightCancellationTokenSource.Cancel();

                FightOverEvent?.Invoke(this, new FightOverEventArgs
                {
                    WinningFaction = winningFaction,
                    ObjectiveCompleted = completedObjective,
                    FightAbandoned = winningFaction == null
                });

                // The player's HUD shows the fight's end (where there is one).
                World.GetGlobalComponent<HudComponent>()?.OnFightOver(winningFaction != null && winningFaction == PlayerFaction, completedObjective?.PlayVictoryAnimationWhenCompleted ?? false);
            }         
        }
    }

    class FightStartEventArgs : EventArgs
    {
        public string RoomId;
        public FightStartEventArgs(string roomId)
        {
            RoomId = roomId;
        }
    }

    class FightOverEventArgs : EventArgs
    {
        public FactionComponent WinningFaction { get; set; }
        public ObjectiveComponent ObjectiveCompleted { get; set; }
        public bool FightAbandoned { get; set; }
    }
}
