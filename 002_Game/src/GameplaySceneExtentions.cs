/*
 * Extension methods on World that fetch the input manager and gameplay global components, and that
 * pause or resume the game. Pausing and resuming act on both the master audio group and the world,
 * with audio handled first in each case.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Online;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Ixtarex.Collections;

namespace Game
{
    public static class GameplaySceneExtentions
    {
        internal static GameInputManagerComponent GetGameInputManager(this World world)
        {
            return world.GetGlobalComponent<GameInputManagerComponent>();
        }

        internal static GameplayComponent GetGameplay(this World world)
        {
            return world.GetGlobalComponent<GameplayComponent>();
        }

        public static void PauseGame(this World world)
        {
            // Audio is paused alongside the world so sound does not keep playing while the
            // simulation is frozen.
            VoxManager.PauseGroup(VoxManager.MasterGroupName, 0f);
            world.Pause();
        }

        public static void ResumeGame(this World world)
        {
            VoxManager.ResumeGroup(VoxManager.MasterGroupName, 0f);
            world.Unpause();
        }
    }
}
