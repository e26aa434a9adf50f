using UserInterface.Managers;

namespace UserInterface
{
	/// <summary>The root of the menus (the metagame): every bridge, control and menu of RootManager.</summary>
	public class RootMeta : RootManager
	{
		public RootMeta()
		{
			Environment = EnvironmentTypes.Metagame;
		}
	}
}
