/*
 * Maps thirteen PNG images in the menuMonetization folder to static string paths, in two groups by
 * name prefix: eight bingo images and five tle images. Each field matches its file name without
 * the extension.
 */
namespace UserInterface.Assets
{
	public class menuMonetization
	{
		public menuMonetization()
		{
		}

		/// <summary>
		/// Arrows and flares come in orange and purple only; frames add a blue variant, so
		/// bingo_frame_blue has no arrow or flare counterpart among these fields.
		/// </summary>
		public static string bingo_arrow_orange = "menuMonetization/bingo_arrow_orange.png";

		public static string bingo_arrow_purple = "menuMonetization/bingo_arrow_purple.png";

		public static string bingo_flare_orange = "menuMonetization/bingo_flare_orange.png";

		public static string bingo_flare_purple = "menuMonetization/bingo_flare_purple.png";

		public static string bingo_frame_blue = "menuMonetization/bingo_frame_blue.png";

		public static string bingo_frame_orange = "menuMonetization/bingo_frame_orange.png";

		public static string bingo_frame_purple = "menuMonetization/bingo_frame_purple.png";

		public static string bingo_progressionFrame = "menuMonetization/bingo_progressionFrame.png";

		public static string tle_frame_progress = "menuMonetization/tle_frame_progress.png";

		public static string tle_frame_progress_background = "menuMonetization/tle_frame_progress_background.png";

		public static string tle_frame_reward = "menuMonetization/tle_frame_reward.png";

		public static string tle_progressBar = "menuMonetization/tle_progressBar.png";

		public static string tle_progressBar_bg = "menuMonetization/tle_progressBar_bg.png";
	}
}
