/*
 * Defines two scriptable components: a wave spawn point and a formation zone. The spawn point
 * caches the game database in OnStart, so CreatePawn only works after start. CreatePawn looks up
 * hero data, stores a new PawnSpawner and awaits spawning at this component's GameObject.
 * CurrentPawn reads the pawn through that spawner. OnStop and ResetSpawner drop the spawner. The
 * formation zone holds a box and spacing limits.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine.Morpheme;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Ixtarex.Engine.Component("Gameplay/Encounter/Wave Spawn Point", false)]
    [Scriptable]
    class WaveSpawnPointComponent : Component
    {
        public string SpawnPointTeamName { get; set; }
        public EncounterComponent encounter;

        private GameDatabase gameDatabase;

        private PawnSpawner pawnSpawner;

        [Scriptable]
        public GameObject CurrentPawn
        {
            get { return pawnSpawner?.CurrentPawn; }
        }

        /// <summary>
        /// Within this class it is only ever set to true, by the destroyed handler in CreatePawn.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool IsAvailable { get; set; } = true;

        public override void OnStart()
        {
            base.OnStart();
            gameDatabase = World.GetGameDatabase();
        }

        public async Task<bool> CreatePawn(CancellationToken ct, WaveSpawnDescriptor spawnDesc, bool monitorDeath)
        {
            HeroData heroData = gameDatabase.GetHeroData(spawnDesc.SpawnData.HeroId);
            // An unknown hero id returns false before pawnSpawner is replaced, so any earlier
            // spawner stays current.
            if (heroData == null)
            {
                return false;
            }

            System.Action<PawnSpawner> spawnerDestroyedHandler = null;
            if (monitorDeath)
            {
                spawnerDestroyedHandler = (spawner) =>
                {
                    // This comparison keeps a destroyed spawner that was already replaced from
                    // clearing the newer one or freeing the point.
                    if (spawner == pawnSpawner)
                    {
                        pawnSpawner = null;
                        IsAvailable = true;
                    }
                };
            }
            // The spawner is stored before Spawn is awaited, so CurrentPawn and ResetSpawner can
            // reach it while spawning is in progress.
            pawnSpawner = new PawnSpawner(spawnDesc, spawnerDestroyedHandler);  
            return await pawnSpawner.Spawn(ct, heroData, GameObject, false);
        }

        public override void OnStop()
        {
            ResetSpawner(true);
            base.OnStop();
        }

        /// <summary>
        /// Passing false only forgets the spawner and leaves its event listeners registered.
        /// </summary>
        public void ResetSpawner(bool unregister = true)
        {
            if (unregister && pawnSpawner != null)
            {
                pawnSpawner.UnregisterEventListeners();
            }
            pawnSpawner = null;
        }
    }

    [Scriptable]
    [Ixtarex.Engine.Component("Gameplay/Formation Zone", false)]
    public class FormationZoneComponent : Component
    {
        /// <summary>
        /// Defaults to a box built from Vector3.Zero and size (12, 2, 4).
        /// </summary>
        public AxisBox3 Box { get; set; } = AxisBox3.FromPointSize(Vector3.Zero, new Vector3(12, 2, 4));

        public float GetWidth()
        {
            // One unit is taken off the X extent here, and the same is done to Z in GetDepth.
            return (Box.Extent.X - 1);
        }

        public float GetDepth()
        {
            return (Box.Extent.Z - 1);
        }

        public float MaxInterval { get; set; } = 4;
        public float MaxDepth { get; set; } = 4;
    }
}
