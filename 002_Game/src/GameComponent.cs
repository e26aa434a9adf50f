using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A component of the game's world, with its trace helpers.
	/// </summary>
	public class GameComponent<TWorld> : Component where TWorld : World
	{
		public static class GameTrace
		{
		}
	}
}
