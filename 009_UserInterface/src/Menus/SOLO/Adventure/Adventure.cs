using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure
{
	/// <summary>
	/// The adventure map screen.
	/// </summary>
	public class Adventure : MenuBase
	{
		public Adventure()
		{
			Name = "menu_adventure";
		}
	}
}
