// Stand-in for the engine runtime: the object that was added to or removed from a list of objects.
namespace Ixtarex.Engine
{
	public class GameObjectListItemArgs
	{
		public GameObjectListItemArgs(GameObject gameObject)
		{
			GameObject = gameObject;
		}

		public GameObject GameObject { get; private set; }
	}
}
