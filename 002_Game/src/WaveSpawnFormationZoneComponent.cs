/*
 * Spawns one pawn per wave descriptor concurrently, keeps the spawners whose spawn succeeded and
 * arranges every tracked pawn into positions from the global formation calculation. Spawning needs
 * OnStart to have cached the game database and formation component. With death monitoring on, a
 * destroyed pawn's spawner leaves the tracked list and the zone becomes available again once none
 * remain; stopping the component unregisters and clears all spawners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	[Component("Gameplay/Encounter/Wave Spawn Formation Zone", false)]
	class WaveSpawnFormationZoneComponent : FormationZoneComponent, IFastAccess
	{
		public string SpawnPointTeamName { get; set; }

		[TemplateIgnore(true), Browsable(false)]
		public bool IsAvailable { get; set; } = true;

		List<PawnSpawner> pawnSpawners = new List<PawnSpawner>();

		// Cached references
		public EncounterComponent encounter;

		GameDatabase gameDatabase;
		FormationCalculationComponent formationCalculation;

		[Scriptable]
		public List<GameObject> CurrentPawns => pawnSpawners.Select(x => x.CurrentPawn).ToList();

		public override void OnStart()
		{
			base.OnStart();

			gameDatabase = World.GetGameDatabase();
			formationCalculation = World.GetGlobalComponent<FormationCalculationComponent>();
		}

		/// <summary>
		/// Spawns one pawn for each descriptor and places them into the zone's defined formation
		/// </summary>
		/// <param name="ct">The cancellationtoken to control cancelling the spawn</param>
		/// <param name="spawnDescriptors">The enumerable descriptors to fulfill</param>
		/// <param name="monitorDeath">Whether this zone should track death of its pawns</param>
		public async Task<bool> CreatePawnsInFormation(CancellationToken ct, IEnumerable<WaveSpawnDescriptor> spawnDescriptors, bool monitorDeath)
		{
			var tasks = new List<Task<bool>>();
			var spawners = new List<PawnSpawner>();

			foreach (WaveSpawnDescriptor descriptor in spawnDescriptors)
			{
				HeroData heroData = gameDatabase.GetHeroData(descriptor.SpawnData.HeroId);
				// Returns false as soon as any descriptor's hero is missing from the database.
				if (heroData == null)
					return false;

				Action<PawnSpawner> OnDestroyed = null;
				if (monitorDeath)
				{
					OnDestroyed = (PawnSpawner spawner) =>
					{
						pawnSpawners.Remove(spawner);
						IsAvailable = pawnSpawners.Count == 0;
					};
				}

				var spawner = new PawnSpawner(descriptor, OnDestroyed);
				spawners.Add(spawner);
				// The tasks and spawners lists share indices so each result can be matched to its
				// spawner after waiting.
				tasks.Add(spawner.Spawn(ct, heroData, GameObject, !spawner.CharacterPool.RecycleEntireCharacters));
			}

			// If any spawn task faults, the await rethrows and no spawner from this call is kept.
			await Task.WhenAll(tasks);
			ct.ThrowIfCancellationRequested();

			for (int i = 0; i < tasks.Count; ++i)
			{
				if (tasks[i].Result)
				{
					pawnSpawners.Add(spawners[i]);
				}
			}

			// Positions cover every tracked pawn, including ones from earlier calls that are still
			// alive.
			var pawnPositions = formationCalculation.CalculateFormationPositions(this, CurrentPawns);
			foreach (var pawnPos in pawnPositions)
			{
				CharacterComponent characterComp = pawnPos.Key.GetComponent<CharacterComponent>();
				if (characterComp != null)
				{
					characterComp.Transform.Position = pawnPos.Value;
					// Characters face the zone's front while their visual quaternion is set to the
					// reverse direction; other objects get only world position and rotation.
					characterComp.Transform.Rotation = Quaternion.LookRotation(GameObject.Front, Vector3.Up);
					characterComp.VisualCharacter.UpdateVisualPosition(true);
					characterComp.Morpheme.WorldVisualQuat = Quaternion.LookRotation(-GameObject.Front, Vector3.Up);
				}
				else
				{
					pawnPos.Key.WorldPosition = pawnPos.Value;
					pawnPos.Key.WorldRotation = Quaternion.LookRotation(GameObject.Front, Vector3.Up);
				}
				pawnPos.Key.Enabled = true;
			}

			return CurrentPawns.Any();
		}

		public override void OnStop()
		{
			ResetSpawners();
			base.OnStop();
		}

		public void ResetSpawners(bool unregister = true)
		{
			// Passing false forgets the spawners without unregistering their listeners.
			if (unregister)
			{
				foreach (PawnSpawner spawner in pawnSpawners)
				{
					spawner.UnregisterEventListeners();
				}
			}
			pawnSpawners.Clear();
		}
	}
}
