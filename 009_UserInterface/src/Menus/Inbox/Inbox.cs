using UserInterface.Components;

namespace UserInterface.Menus.Inbox
{
	/// <summary>
	/// The inbox screen.
	/// </summary>
	public class Inbox : MenuBase
	{
		public Inbox()
		{
			Name = "menu_inbox";
		}
	}
}
