/*
 * Lists seven journal image paths under menuActivitiesJournal as static writable strings, each the
 * field name plus ".png".
 */
namespace UserInterface.Assets
{
    public class menuActivitiesJournal
    {
		public static string journal_frame_text = "menuActivitiesJournal/journal_frame_text.png";

		public static string journal_frame_text_moba = "menuActivitiesJournal/journal_frame_text_moba.png";

		public static string journal_frame_tile = "menuActivitiesJournal/journal_frame_tile.png";

		public static string journal_mask = "menuActivitiesJournal/journal_mask.png";

		/// <summary>
		/// The newsIndicator pair differs only in the _off and _on suffix.
		/// </summary>
		public static string journal_newsIndicator_off = "menuActivitiesJournal/journal_newsIndicator_off.png";

		public static string journal_newsIndicator_on = "menuActivitiesJournal/journal_newsIndicator_on.png";

		public static string journal_separator = "menuActivitiesJournal/journal_separator.png";
    }
}
