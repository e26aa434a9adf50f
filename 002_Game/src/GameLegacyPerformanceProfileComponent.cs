using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's performance profile on the game definition, which the settings and the debug
	/// menu switch between device generations.
	/// </summary>
	public class GameLegacyPerformanceProfileComponent : LegacyPerformanceProfileComponent
	{
	}
}
