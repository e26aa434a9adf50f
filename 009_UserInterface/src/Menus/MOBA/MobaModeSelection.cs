using UserInterface.Components;

namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// The MOBA modes screen that the lobby and the hub return to.
	/// </summary>
	public class MobaModeSelection : MenuBase
	{
		public MobaModeSelection()
		{
			Name = "menu_mobaModeSelection";
		}
	}
}
