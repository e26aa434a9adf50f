using UserInterface.Components;

namespace UserInterface.Menus.Arena
{
	/// <summary>
	/// The arena screen; TeamSelection marks it stale through IsDataUpToDate.
	/// </summary>
	public class Arena : MenuBase
	{
		public Arena()
		{
			Name = "menu_arena";
		}
	}
}
