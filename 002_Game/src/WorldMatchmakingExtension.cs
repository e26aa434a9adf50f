/*
 * Casts the world's matchmaking component to the game type, or null otherwise.
 */
namespace Game
{
    using Ixtarex.Engine;

    public static class WorldMatchmakingExtension
    {
        public static GameMatchmakingComponent GameMatchmaking(this World world) => world.Matchmaking as GameMatchmakingComponent;
    }
}
