/*
 * Holds the relative paths of three PNG images from the menuLoadingScreens folder as static string
 * fields named after their files.
 */
namespace UserInterface.Assets
{
	public class menuLoadingScreens
	{
		public menuLoadingScreens()
		{
		}

		public static string loading_arrow = "menuLoadingScreens/loading_arrow.png";

		public static string loading_dot = "menuLoadingScreens/loading_dot.png";

		public static string loading_separator = "menuLoadingScreens/loading_separator.png";
	}
}
