/*
 * Holds the relative paths of three PNG images in the menuPowerUp folder as static strings named
 * after their files.
 */
namespace UserInterface.Assets
{
	public class menuPowerUp
	{
		public menuPowerUp()
		{
		}

		public static string powerUp_expBar_background = "menuPowerUp/powerUp_expBar_background.png";

		public static string powerUp_expBar_fill = "menuPowerUp/powerUp_expBar_fill.png";

		public static string powerUp_statArrow = "menuPowerUp/powerUp_statArrow.png";
	}
}
