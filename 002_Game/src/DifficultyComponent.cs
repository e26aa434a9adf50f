/*
 * Stores a gameplay difficulty, raises DifficultyChanged on real changes, and carries the value to
 * multiplayer clients. On the server, OnStart subscribes a handler so each Difficulty change marks
 * SyncDifficulty dirty. On a client, an incoming differing SyncDifficulty value is written through
 * Difficulty, which raises the same event.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using System;

namespace Game
{
    [Scriptable]
    [Component("Gameplay/Difficulty")]
    public class DifficultyComponent : Component
    {
        /// <summary>
        /// Event args for the <see cref="DifficultyChanged"/> event.
        /// </summary>
        public class DifficultyChangedEventArgs : EventArgs
        {
            public Difficulty OldDifficulty
            {
                get;
                set;
            }
            public Difficulty NewDifficulty
            {
                get;
                set;
            }
        }

        [Scriptable]
        public Difficulty Difficulty
        {
            get
            {
                return difficulty;
            }
            set
            {
                // Assigning the current value does nothing, so the event fires only on actual
                // changes.
                if (difficulty != value)
                {
                    var args = new DifficultyChangedEventArgs()
                    {
                        OldDifficulty = this.difficulty,
                        NewDifficulty = value
                    };
                    // The field is updated before invoking, so handlers reading Difficulty already
                    // see the new value.
                    difficulty = value;
                    DifficultyChanged?.Invoke(this, args);
                }                
            }
        }
        Difficulty difficulty;

        [SyncReliable(false)]
        private Difficulty SyncDifficulty
        {
            get
            {
                return Difficulty;
            }
            set
            {
                // The server must pass even when values match, because its handler runs after
                // Difficulty already holds the new value.
                if (Difficulty != value || World.IsMultiplayerServer())
                {
                    if (World.IsMultiplayerServer())
                    {
                        // Nothing is stored here; the getter reads Difficulty, so marking the
                        // property dirty is enough.
                        World.Synchronization.SetComponentPropertyDirty(this, nameof(SyncDifficulty));
                    }
                    else if (World.IsClientMultiplayer())
                    {
                        this.Difficulty = value;
                    }
                }
            }
        }

        public event EventHandler<DifficultyChangedEventArgs> DifficultyChanged;

        public override void OnStart()
        {
            base.OnStart();

            if (World.IsMultiplayerServer())
            {
                this.DifficultyChanged += OnServerDifficultyChanged;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // Removing a handler that was never added has no effect, so this also runs on clients.
            this.DifficultyChanged -= OnServerDifficultyChanged;
        }
        void OnServerDifficultyChanged(object sender, DifficultyChangedEventArgs e)
        {
            this.SyncDifficulty = e.NewDifficulty;
        }        
    }
}
