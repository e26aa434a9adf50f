using UserInterface.Components;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The popup changing the guild's message.
	/// </summary>
	public class ChangeMessagePopup : PopUpMenu
	{
		public ChangeMessagePopup()
		{
			Name = "menu_changeMessagePopup";
		}
	}
}
