/*
 * Holds the relative paths of four PNG images in the menuPlayerProfile folder as static strings
 * named after their files without the extension.
 */
namespace UserInterface.Assets
{
	public class menuPlayerProfile
	{
		public menuPlayerProfile()
		{
		}

		public static string playerProfile_avatar_edit = "menuPlayerProfile/playerProfile_avatar_edit.png";

		public static string playerProfile_frame_arena = "menuPlayerProfile/playerProfile_frame_arena.png";

		public static string playerProfile_separator01 = "menuPlayerProfile/playerProfile_separator01.png";

		public static string playerProfile_separator02 = "menuPlayerProfile/playerProfile_separator02.png";
	}
}
