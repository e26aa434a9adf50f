/*
 * Gives the relative paths of seven PNG images in the menuLeaderboards folder as public static
 * strings, each field named after its file without the extension.
 */
namespace UserInterface.Assets
{
	public class menuLeaderboards
	{
		public menuLeaderboards()
		{
		}

		public static string leaderboard_banner = "menuLeaderboards/leaderboard_banner.png";

		public static string leaderboard_frame_bronze = "menuLeaderboards/leaderboard_frame_bronze.png";

		public static string leaderboard_frame_gold = "menuLeaderboards/leaderboard_frame_gold.png";

		public static string leaderboard_frame_normal = "menuLeaderboards/leaderboard_frame_normal.png";

		/// <summary>
		/// Selected variant of leaderboard_frame_normal; the gold, silver and bronze frames have no
		/// selected counterpart among these fields.
		/// </summary>
		public static string leaderboard_frame_normal_selected = "menuLeaderboards/leaderboard_frame_normal_selected.png";

		public static string leaderboard_frame_silver = "menuLeaderboards/leaderboard_frame_silver.png";

		public static string leaderboard_separator = "menuLeaderboards/leaderboard_separator.png";
	}
}
