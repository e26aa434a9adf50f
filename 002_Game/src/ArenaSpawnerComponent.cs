/*
 * Spawns the arena opponent party chosen in the player profile and raises AllArenaEnemiesDead once
 * every spawned character has died. SpawnArenaOpponent starts an async spawn through PartySpawner,
 * which fills spawnedCharacters. Each spawned character gets this component as its wake-up
 * transmitter and has its health DeathEvent hooked to ArenaEnemyDeath. Each death unhooks that
 * character and removes it from the shared list, and OnStop unhooks whatever is still listed.
 * Setting ShouldWakeUp from false to true raises WakeUpEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    [Scriptable]
    [Ixtarex.Engine.Component("Gameplay/Encounter/Arena Spawner", false)]
    internal class ArenaSpawnerComponent : Component, IWakeUpTransmitter
    {
        public PlayerPartySpawnerComponent PartySpawner { get; set; }

        bool shouldWakeUp;

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool ShouldWakeUp
        {
            get { return shouldWakeUp; }
            set
            {
                // WakeUpEvent fires only on the false-to-true edge, so repeated WakeUp calls raise
                // it once until ShouldWakeUp is set false again; it is raised before the field
                // changes, so handlers still read false.
                if (value && !shouldWakeUp)
                    WakeUpEvent?.Invoke(this, EventArgs.Empty);
                shouldWakeUp = value;
            }
        }

        [Scriptable]
        public event EventHandler AllArenaEnemiesDead;

        [Scriptable]
        public event EventHandler WakeUpEvent;

        [Scriptable]
        public void SpawnArenaOpponent()
        {
            // The spawn is not awaited, so the caller returns at once; it is tied to
            // World.LevelCancellationToken.
            MoreAsync.FireAndForgetTask(SpawnArenaOpponentAsync(World.LevelCancellationToken));
        }

        [Scriptable]
        public void WakeUp()
        {
            ShouldWakeUp = true;
        }

        List<GameObject> spawnedCharacters = new List<GameObject>();

        public override void OnStop()
        {
            base.OnStop();

            foreach (var spawnedCharacter in spawnedCharacters)
            {
                var health = spawnedCharacter.GetComponent<HealthComponent>();
                health.DeathEvent -= ArenaEnemyDeath;
            }
        }
        
        async Task SpawnArenaOpponentAsync(CancellationToken ct)
        {
            var profile = World.GetProfile();
            if (profile != null && profile.PreMissionState.SelectedArenaOpponent != null)
            {
                PartySpawner.PVECharacter = true;
                // The returned list replaces spawnedCharacters outright; it is the list that
                // ArenaEnemyDeath shrinks and OnStop walks.
                spawnedCharacters = await PartySpawner.SpawnArenaOpponent(ct,
                                                                          profile.ArenaOpponentName,
                                                                          profile.ArenaSpawnInfoList,
                                                                          profile.SelectedArenaOpponentClanBonus);
                // Checked after the await so that a cancelled spawn hooks no death handlers.
                ct.ThrowIfCancellationRequested();

                foreach (var spawnedCharacter in spawnedCharacters)
                {
                    CharacterComponent character = spawnedCharacter.GetComponent<CharacterComponent>();
                    character.wakeUpTransmitter = this;

                    character.Health.DeathEvent += ArenaEnemyDeath;
                }
            }
        }

        void ArenaEnemyDeath(object sender, DamageReceivedEventArgs e)
        {
            var healthComponent = sender as HealthComponent;
            healthComponent.DeathEvent -= ArenaEnemyDeath;

            // The event fires on the death that empties the list; with three opponents it fires on
            // the third death.
            spawnedCharacters.Remove(healthComponent.GameObject);
            if (spawnedCharacters.Count == 0)
            {
                AllArenaEnemiesDead?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
