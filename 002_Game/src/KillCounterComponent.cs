/*
 * Counts deaths of pawns spawned by listed encounters and looping spawners. Separately, it counts
 * the kills among them made by characters of one faction. After start it subscribes to each
 * spawner's spawn event, hooks each new pawn's death event, and unhooks that pawn when it dies;
 * spawner subscriptions are removed on stop. Each death raises a total that fires the reached
 * event once it meets NumberOfEnemiesToKill. A kill by the faction raises KillCount, which
 * notifies listeners and can play a sound for the player faction.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[Ixtarex.Sequences.Scriptable]
	[KeepInHeadlessMode(false)]
	[Component("Util/KillCounter", isActivated:false)]
	class KillCounterComponent : Component, IKillCounter
	{
        //=================
        // Exposed Members
        //=================

		public FactionComponent Faction { get; set; }
		public List<EncounterComponent> EncountersToCount { get; set; } = new List<EncounterComponent>();
		public List<LoopingSpawnerComponent> LoopingSpawnersToCount { get; set; } = new List<LoopingSpawnerComponent>();

		[Sound]
		public string PlayerKillSFX { get; set; } = "sfx_gameplay-title_kill-race_score";

		public event EventHandler<KillCounterChangedEventArgs> KillCounterChangedEvent;

		[Ixtarex.Sequences.Scriptable]
		public event EventHandler NumberOfEnemiesKilledReachedEvent;

		[TemplateIgnore(true)]
		[Ixtarex.Sequences.Scriptable]
		public int KillCount
		{
			get { return killCount; }

			private set
			{
				// Listeners are notified only when the value actually changes.
				if(killCount != value)
				{
					killCount = value;
					OnKillCounterChanged();
				}
			}
		}

        public int NumberOfEnemiesToKill { get; set; }


        //==================
        // Private members 
        //==================
        private int killCount;
		private int enemiesKilled;

		private int EnemiesKilled
		{
			get { return enemiesKilled; }

			set
			{
				if (enemiesKilled != value)
				{
					
					enemiesKilled = value;

					// Once the threshold is met, this fires again on every further death, not only
					// the first time. With NumberOfEnemiesToKill left at 0, the very first death
					// fires it.
					if (enemiesKilled >= NumberOfEnemiesToKill)
					{
						NumberOfEnemiesKilledReachedEvent?.Invoke(this, EventArgs.Empty);
					}
				}
			}
		}


		public override void OnPostStart()
		{
			base.OnPostStart();
			foreach(EncounterComponent encounter in EncountersToCount)
			{
				encounter.PawnSpawnedEvent += NewEncounterPawnSpawned;
			}
			foreach(var spawner in LoopingSpawnersToCount)
			{
				spawner.PawnSpawnedEvent += NewLoopingSpawnerPawnSpawned;
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			foreach (EncounterComponent encounter in EncountersToCount)
			{
				encounter.PawnSpawnedEvent -= NewEncounterPawnSpawned;
			}
			foreach (var spawner in LoopingSpawnersToCount)
			{
				spawner.PawnSpawnedEvent -= NewLoopingSpawnerPawnSpawned;
			}
		}

		public void OnKillCounterChanged()
		{
			// Sends the faction, the faction's kill count and the target. For example, a fourth
			// faction kill out of ten sends (Faction, 4, 10).
			KillCounterChangedEvent?.Invoke(this, new KillCounterChangedEventArgs(Faction, KillCount, NumberOfEnemiesToKill));
		}

		void NewEncounterPawnSpawned(object sender, PawnEventArgs e)
		{
			// Pawns spawned before OnPostStart, or by spawners not in the lists, are never hooked
			// and never counted.
			e.Pawn.GetComponent<HealthComponent>().DeathEvent += PawnDeath;
		}

		void NewLoopingSpawnerPawnSpawned(object sender, LoopingSpawnerComponent.PawnEventArgs e)
		{
			e.Pawn.GetComponent<HealthComponent>().DeathEvent += PawnDeath;
		}

		void PawnDeath(object sender, DamageReceivedEventArgs e)
		{
			(sender as HealthComponent).DeathEvent -= PawnDeath;
			// Every hooked death counts toward the threshold whoever caused it. Only kills whose
			// inflictor is a character of this faction also raise KillCount.
			EnemiesKilled++;
			CharacterComponent inflictor = e.Inflictor.GetComponent<CharacterComponent>();
			if (inflictor != null && inflictor.Faction == Faction)
			{
				KillCount++;
				if(!World.Headless && Faction.IsPlayerFaction && !string.IsNullOrEmpty(PlayerKillSFX))
				{
					World.Audio?.PlaySound(PlayerKillSFX);
				}
			}
		}
	}

	/// <summary>
	/// Data sent with KillCounterChangedEvent. NumberOfEnemiesKilled holds the faction's KillCount,
	/// not the total of all deaths.
	/// </summary>
	public class KillCounterChangedEventArgs : EventArgs
	{
		public readonly FactionComponent Faction;
		public readonly int NumberOfEnemiesKilled;
		public readonly int NumberOfEnemiesToKill;
		public KillCounterChangedEventArgs(FactionComponent faction, int numberOfEnemiesKilled, int numberOfEnemiesToKill)
		{
			Faction = faction;
			NumberOfEnemiesKilled = numberOfEnemiesKilled;
			NumberOfEnemiesToKill = numberOfEnemiesToKill;
		}
	}
}
