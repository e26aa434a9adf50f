using UserInterface.Components;

namespace UserInterface.Menus.Challenge
{
	/// <summary>
	/// The challenges screen.
	/// </summary>
	public class Challenge : MenuBase
	{
		public Challenge()
		{
			Name = "menu_challenge";
		}
	}
}
