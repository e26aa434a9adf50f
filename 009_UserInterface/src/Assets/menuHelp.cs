/*
 * Lists help screen image paths as public static strings under the menuHelp folder, each equal to
 * the folder, a slash, the field name and .png.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	public class menuHelp
	{
		public static string help_img_elementWheel = "menuHelp/help_img_elementWheel.png";

		public static string help_img_elementWheelArena = "menuHelp/help_img_elementWheelArena.png";

		public static string help_img_evolution_01 = "menuHelp/help_img_evolution_01.png";

		public static string help_img_evolution_02 = "menuHelp/help_img_evolution_02.png";

		public static string help_img_evolution_03 = "menuHelp/help_img_evolution_03.png";

		public static string help_img_evolution_04 = "menuHelp/help_img_evolution_04.png";

		/// <summary>
		/// The powerup series has fields for 01, 03 and 04 only, so code building these names from
		/// a counter cannot assume 02 exists.
		/// </summary>
		public static string help_img_powerup_01 = "menuHelp/help_img_powerup_01.png";

		public static string help_img_powerup_03 = "menuHelp/help_img_powerup_03.png";

		public static string help_img_powerup_04 = "menuHelp/help_img_powerup_04.png";

		public static string help_navigation = "menuHelp/help_navigation.png";

		public menuHelp()
		{
		}
	}
}
