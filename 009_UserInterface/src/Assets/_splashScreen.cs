/*
 * Static asset paths for splash-screen images, all under the _splashScreen folder: the logo, three
 * loading-bar layers, and default and wide backgrounds, each with a Chinese variant. The fields
 * are not readonly, so assigning one changes the path for every reader.
 */
namespace UserInterface.Assets {


	public class _splashScreen {
		public _splashScreen()
		{
		}

		public static string game_logo = "_splashScreen/game_logo.png";

		public static string loadingBar_bg = "_splashScreen/loadingBar_bg.png";

		public static string loadingBar_empty = "_splashScreen/loadingBar_empty.png";

		public static string loadingBar_full = "_splashScreen/loadingBar_full.png";

		public static string splashScreen_default = "_splashScreen/splashScreen_default.png";

		public static string splashScreen_default_chinese = "_splashScreen/splashScreen_default_chinese.png";

		public static string splashScreen_wide = "_splashScreen/splashScreen_wide.png";

		public static string splashScreen_wide_chinese = "_splashScreen/splashScreen_wide_chinese.png";
	}
}
