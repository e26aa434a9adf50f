using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// The story dialog popup, pushed with its DialogComponent.DialogTrigger.
	/// </summary>
	public class Dialog : PopUpMenu
	{
		public Dialog()
		{
			Name = "menu_dialog";
		}
	}
}
