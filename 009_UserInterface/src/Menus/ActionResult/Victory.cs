using UserInterface.Components;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// The result screen of a won PvE level.
	/// </summary>
	public class Victory : MenuBase
	{
		public Victory()
		{
			Name = "menu_victory";
		}
	}
}
