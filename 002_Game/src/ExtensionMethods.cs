using Ixtarex.Engine;

namespace Game
{
	public static class ExtensionMethods
	{
		public static GameDatabase GetGameDatabase (this World world)
		{
			// The world's one GameDatabase, the global component that the game's other callers use.
			return world.GetGlobalComponent<GameDatabase> ();
		}

		public static GameObject GetMetaGame (this World world)
		{
			 return world.SceneComponents.GetChildByName ("Meta", false);
		}

		public static GearDataComponent GetGearDataComponent (this World world)
		{
			// The world's one GearDataComponent, the global component that the game's other callers use.
			return world.GetGlobalComponent<GearDataComponent> ();
		}
	}
}
