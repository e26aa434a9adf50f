/*
 * Classifies game modes as player-versus-player or player-versus-environment. Arena, MOBA and
 * GuildWar are PVP, and every other value, including any mode not listed, counts as PVE.
 */
namespace Game
{
    public static class GameModeExtensions
    {
        public static bool IsPVEGameMode(this GameMode gameMode)
        {
            return !IsPVPGameMode(gameMode);
        }

        public static bool IsPVPGameMode(this GameMode gameMode)
        {
            switch (gameMode)
            {
                    case GameMode.Arena:
                    case GameMode.MOBA:
                    case GameMode.GuildWar:
                    {
                        return true;
                    }
            }

            // Any mode without a case above falls through to here, so it reports as PVE.
            return false;
        }
    }
}
