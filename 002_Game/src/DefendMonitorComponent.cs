/*
 * Tracks how many pawns in a set of encounters are still alive and reports the count after each
 * death. OnPostStart hooks each encounter's PawnDeathEvent and counts one pawn per wave spawn
 * descriptor across all waves. It takes the first non-empty hero ID it meets as the character to
 * defend. Each pawn death lowers the alive count and raises DefendMonitorChangedEvent with the
 * hero ID, the alive count and the total. OnStop unhooks the encounters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Snapshot handed to DefendMonitorChangedEvent listeners; its fields cannot change after
    /// construction.
    /// </summary>
    public class DefendMonitorChangedEventArgs : EventArgs
    {
        internal DefendMonitorChangedEventArgs(string characterToDefendHeroID, int numberOfCharactersStillAlive, int totalNumberOfCharacters)
        {
            CharacterToDefendHeroID = characterToDefendHeroID;
            NumberOfCharactersStillAlive = numberOfCharactersStillAlive;
            TotalNumberOfCharacters = totalNumberOfCharacters;
        }

        public readonly string CharacterToDefendHeroID;

        public readonly int NumberOfCharactersStillAlive;

        public readonly int TotalNumberOfCharacters;
    }

    [Ixtarex.Engine.Component("Gameplay/DefendMonitor", false)]
    internal class DefendMonitorComponent : Component, IDefendMonitor
    {
        public event EventHandler<DefendMonitorChangedEventArgs> DefendMonitorChangedEvent;

        public List<EncounterComponent> EncountersToDefend { get; set; } = new List<EncounterComponent>();

        private string characterToDefendHeroID;
        private int numberOfCharactersAlive;

        [TemplateIgnore(true)]
        public int NumberOfCharactersToMonitor { get; private set; }

        public override void OnPostStart()
        {
            base.OnPostStart();

            foreach (var encounter in EncountersToDefend)
            {
                encounter.PawnDeathEvent += OnPawnDeath;

                var waveSpawners = encounter.Waves.SelectMany(x => x.WaveSpawnDescriptors);

                foreach (var waveSpawner in waveSpawners)
                {
                    var spawnData = waveSpawner.SpawnData;

                    // Keeps the first non-empty hero ID; later descriptors only add to the count.
                    if (string.IsNullOrEmpty(characterToDefendHeroID))
                    {
                        characterToDefendHeroID = spawnData.HeroId;
                    }

                    // One per descriptor, so two waves of three descriptors each give 6.
                    NumberOfCharactersToMonitor++;
                }

            }

            // Every monitored pawn starts alive, and no event is raised here, only on a death or
            // an explicit OnDefendMonitorChanged call.
            numberOfCharactersAlive = NumberOfCharactersToMonitor;
        }

        public override void OnStop()
        {
            base.OnStop();

            foreach (var encounter in EncountersToDefend)
            {
                encounter.PawnDeathEvent -= OnPawnDeath;
            }
        }

        public void OnDefendMonitorChanged()
        {
            DefendMonitorChangedEvent?.Invoke(this, new DefendMonitorChangedEventArgs(characterToDefendHeroID, numberOfCharactersAlive, NumberOfCharactersToMonitor));
        }

        private void OnPawnDeath(object sender, PawnEventArgs e)
        {
            // Each death counts whichever pawn died, so after two deaths out of 6 the event
            // reports 4 of 6.
            numberOfCharactersAlive--;
            OnDefendMonitorChanged();
        }
    }
}
