/*
 * Two buff image paths, each the folder, the field name and ".png".
 */
namespace UserInterface.Assets
{
    public class menuBuff
    {
		public static string buff_frame = "menuBuff/buff_frame.png";

		public static string buff_separator = "menuBuff/buff_separator.png";
    }
}
