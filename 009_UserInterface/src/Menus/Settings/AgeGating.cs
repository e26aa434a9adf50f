using UserInterface.Components;

namespace UserInterface.Menus.Settings
{
	/// <summary>
	/// The age gate screen that the compliancy bridge pushes.
	/// </summary>
	public class AgeGating : MenuBase
	{
		public AgeGating()
		{
			Name = "menu_ageGating";
		}
	}
}
