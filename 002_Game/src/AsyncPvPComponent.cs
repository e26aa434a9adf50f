/*
 * In a single-player arena level, spawns both sides of an asynchronous player-versus-player match.
 * After start-up it fills every party spawner under the application root. Spawners whose name
 * marks them as the second side get the selected arena opponent's profile, and the rest get the
 * local player's profile.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using NPCs;
using System.Linq;

namespace Game
{
    [DesignerType(typeof(AsyncPvPDesignerDescriptor), "Default", true)]
    [PlayerComponent(PlayerComponentVisibility.RuntimeOnly)]
    [Component("Gameplay/AsyncPvP", false), Scriptable]
    public class AsyncPvPComponent : Component
    {
        public override void OnPostStart()
        {
            base.OnPostStart();

            // hack for async pvp
            LevelDescriptor LevelDescriptor = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;
            // Also stops when there is no mission component or current level.
            if (LevelDescriptor == null || LevelDescriptor.LevelType != LevelType.Arena)
                return;
            // Servers, multiplayer clients and simulated multiplayer skip this spawning.
            if (World.IsServerOrClientMultiplayer() || World.IsSimulateMultiplayer()) return;

            PlayerProfileComponent profile = World.GetProfile();
            PlayerProfileComponent oppProfile = World.GetProfileComponent(profile.PreMissionState.SelectedArenaOpponent);

            var playerSpawners = GameApplication.Instance.World.Root.AllComponents.OfType<PlayerPartySpawnerComponent>(); //explicity get spawners from non game isolated root
            foreach (var spawner in playerSpawners)
            {
                // A name containing "#2" marks the opponent's spawner.
                bool isOpponent = spawner.Name.Contains("#2");
                spawner.SpawnCharacters(isOpponent ? oppProfile : profile, true);
            }
        }
    }
}
