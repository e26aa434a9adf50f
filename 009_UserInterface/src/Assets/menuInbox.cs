/*
 * Maps each of eleven PNG images in the menuInbox folder to a public static string holding its
 * relative path, with the field named after the file minus the .png extension.
 */
namespace UserInterface.Assets
{
	public class menuInbox
	{
		/// <summary>
		/// Empty constructor; all paths are static, so callers read them without making an
		/// instance.
		/// </summary>
		public menuInbox()
		{
		}

		public static string inbox_frame01 = "menuInbox/inbox_frame01.png";

		public static string inbox_frame02 = "menuInbox/inbox_frame02.png";

		public static string inbox_frame03 = "menuInbox/inbox_frame03.png";

		public static string inbox_frame04 = "menuInbox/inbox_frame04.png";

		public static string inbox_icon_energy = "menuInbox/inbox_icon_energy.png";

		public static string inbox_icon_ixtarex = "menuInbox/inbox_icon_ixtarex.png";

		public static string inbox_icon_shop = "menuInbox/inbox_icon_shop.png";

		public static string inbox_messageBg = "menuInbox/inbox_messageBg.png";

		public static string inbox_sideFrame = "menuInbox/inbox_sideFrame.png";

		public static string inbox_sideFrame_selected = "menuInbox/inbox_sideFrame_selected.png";

		public static string inbox_sideFrame_selected02 = "menuInbox/inbox_sideFrame_selected02.png";
	}
}
