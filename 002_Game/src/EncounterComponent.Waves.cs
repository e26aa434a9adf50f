using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The encounter's waves: started in order, each once the one before has met its completion
	/// condition; their pawns' spawns and deaths are the encounter's.
	/// </summary>
	public partial class EncounterComponent
	{
		int currentWave = -1;

		internal List<WaveComponent> Waves => GameObject.AllComponents.OfType<WaveComponent>().ToList();

		internal event EventHandler<PawnEventArgs> PawnSpawnedEvent;

		internal event EventHandler<PawnEventArgs> PawnDeathEvent;

		public bool IsRunning => currentWave >= 0;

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
	}
}
