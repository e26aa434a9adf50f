using UserInterface.Components;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// The power-up screen, pushed with the PowerUpModes it opens in.
	/// </summary>
	public class PowerUp : MenuBase
	{
		public PowerUp()
		{
			Name = "menu_powerUp";
		}
	}
}
