using Ixtarex.Engine;

namespace Game
{
	public static class ExtensionMethods
	{
		public static GameDatabase GetGameDatabase (this World world)
		{
			// Looks up GameDatabase on the scene components. Callers should handle a missing
			// component.
			return world.SceneComponents.GetComponent<GameDatabase> ();
		}

		public static GameObject GetMetaGame (this World world)
		{
			 return world.SceneComponents.GetChildByName ("Meta", false);
		}

		public static GearDataComponent GetGearDataComponent (this World world)
		{
			// Calls GetComponent directly on the result, so it fails if there is no "Meta" child.
			return world.SceneComponents.GetChildByName ("Meta", false).GetComponent<GearDataComponent> ();
		}
	}
}
