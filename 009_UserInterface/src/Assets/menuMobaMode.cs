/*
 * Holds the relative paths of six PNG images from the menuMobaMode folder as static strings; every
 * field name ends in New, and so does its file name.
 */
namespace UserInterface.Assets
{
	public class menuMobaMode
	{
		public menuMobaMode()
		{
		}

		public static string bangbangCharacterSelectedNew = "menuMobaMode/bangbangCharacterSelectedNew.png";

		public static string bangbangMatchFoundNew = "menuMobaMode/bangbangMatchFoundNew.png";

		public static string bangbangQueueNew = "menuMobaMode/bangbangQueueNew.png";

		public static string bangbangSelectCharacterNew = "menuMobaMode/bangbangSelectCharacterNew.png";

		public static string bangbangTeamNew = "menuMobaMode/bangbangTeamNew.png";

		public static string bangbangVSNew = "menuMobaMode/bangbangVSNew.png";
	}
}
