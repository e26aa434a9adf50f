/*
 * Declares an empty public class GameDll in the Game namespace.
 */
namespace Game
{
	public class GameDll
	{
	}
}
