using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The world the game runs in.
	/// </summary>
	public class GameWorld : World
	{
	}
}
