using UserInterface.Managers;

namespace UserInterface
{
	/// <summary>The root shown in game (the action phase): every bridge, control and menu of RootManager.</summary>
	public class RootAction : RootManager
	{
		public RootAction()
		{
			Environment = EnvironmentTypes.Action;
		}
	}
}
