/*
 * Holds the relative paths of eleven PNG images in the menuMissions folder as static strings named
 * after their files without the extension.
 */
namespace UserInterface.Assets
{
	public class menuMissions
	{
		public menuMissions()
		{
		}

		public static string mission_chapter_current = "menuMissions/mission_chapter_current.png";

		public static string mission_frame = "menuMissions/mission_frame.png";

		public static string mission_frame_currentMission = "menuMissions/mission_frame_currentMission.png";

		public static string mission_frame_orange = "menuMissions/mission_frame_orange.png";

		public static string mission_icon_arrow = "menuMissions/mission_icon_arrow.png";

		public static string mission_icon_completed = "menuMissions/mission_icon_completed.png";

		/// <summary>
		/// Second completed-icon file; the plain mission_icon_completed above is a separate image
		/// with no numeric suffix.
		/// </summary>
		public static string mission_icon_completed_02 = "menuMissions/mission_icon_completed_02.png";

		/// <summary>
		/// Locked icons and item glows each come in a blue and an orange file, told apart only by
		/// the color word at the end of the field name.
		/// </summary>
		public static string mission_icon_locked_blue = "menuMissions/mission_icon_locked_blue.png";

		public static string mission_icon_locked_orange = "menuMissions/mission_icon_locked_orange.png";

		public static string mission_item_glow_blue = "menuMissions/mission_item_glow_blue.png";

		public static string mission_item_glow_orange = "menuMissions/mission_item_glow_orange.png";

		public static string mission_separator = "menuMissions/mission_separator.png";
	}
}
