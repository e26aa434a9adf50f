using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// A fight of a level made of waves (the wave components under it): it runs them one after
	/// the other, tells of their pawns, and wakes them up when it is told to.
	/// </summary>
	[Component("Gameplay/Encounter")]
	public class EncounterComponent : TableComponent, IWakeUpTransmitter
	{
		bool shouldWakeUp;
		int currentWave = -1;

		/// <summary>
		/// The spawn table its waves read when they name none.
		/// </summary>
		public string Table { get; set; }

		/// <summary>
		/// Set to wake the encounter's pawns up (a listener clears it once it has reacted).
		/// </summary>
		public bool ShouldWakeUp
		{
			get { return shouldWakeUp; }
			set
			{
				if (shouldWakeUp == value)
					return;
				shouldWakeUp = value;
				if (value)
					WakeUpEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler WakeUpEvent;

		public event EventHandler AllWavesCompletedEvent;

		// The encounter's waves: started in order, each once the one before has met its completion
		// condition; their pawns' spawns and deaths are the encounter's.
		internal List<WaveComponent> Waves => GameObject.AllComponents.OfType<WaveComponent>().ToList();

		internal event EventHandler<PawnEventArgs> PawnSpawnedEvent;

		internal event EventHandler<PawnEventArgs> PawnDeathEvent;

		public bool IsRunning => currentWave >= 0;

		public override void OnStop()
		{
			base.OnStop();
			foreach (WaveComponent wave in Waves)
			{
				wave.PawnSpawnedEvent -= OnPawnSpawned;
				wave.PawnDeathEvent -= OnPawnDeath;
				wave.CompletionConditionMetEvent -= OnWaveCompleted;
			}
		}

		/// <summary>
		/// Starts the first wave (the initiator is who set the encounter off).
		/// </summary>
		[Scriptable]
		public void StartEncounter(GameObject initiator)
		{
			if (IsRunning)
				return;
			List<WaveComponent> waves = Waves;
			foreach (WaveComponent wave in waves)
			{
				wave.Encounter = this;
				wave.PawnSpawnedEvent += OnPawnSpawned;
				wave.PawnDeathEvent += OnPawnDeath;
				wave.CompletionConditionMetEvent += OnWaveCompleted;
			}
			currentWave = 0;
			if (waves.Count == 0)
			{
				AllWavesCompletedEvent?.Invoke(this, EventArgs.Empty);
				return;
			}
			waves[0].StartWave(initiator);
		}

		void OnPawnSpawned(object sender, PawnEventArgs e) => PawnSpawnedEvent?.Invoke(this, e);

		void OnPawnDeath(object sender, PawnEventArgs e) => PawnDeathEvent?.Invoke(this, e);

		void OnWaveCompleted(object sender, EventArgs e)
		{
			List<WaveComponent> waves = Waves;
			if (sender != waves.ElementAtOrDefault(currentWave))
				return;
			currentWave++;
			if (currentWave < waves.Count)
				waves[currentWave].StartWave(null);
			else
				AllWavesCompletedEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
