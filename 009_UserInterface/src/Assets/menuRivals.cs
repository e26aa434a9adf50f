/*
 * Holds the relative paths of six PNG images in the menuRivals folder; two use the challenger
 * prefix and four the rivals prefix, yet all sit in the same folder.
 */
namespace UserInterface.Assets
{
	public class menuRivals
	{
		public menuRivals()
		{
		}

		public static string challenger_frame = "menuRivals/challenger_frame.png";

		public static string challenger_frame_off = "menuRivals/challenger_frame_off.png";

		public static string rivals_frame_rewards = "menuRivals/rivals_frame_rewards.png";

		public static string rivals_icon_locked = "menuRivals/rivals_icon_locked.png";

		public static string rivals_picture = "menuRivals/rivals_picture.png";

		public static string rivals_separator = "menuRivals/rivals_separator.png";
	}
}
