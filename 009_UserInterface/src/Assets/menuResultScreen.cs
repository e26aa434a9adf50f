/*
 * Lists thirty-two PNG images in the menuResultScreen folder as public static string paths, each
 * field named after its file without the .png extension. Apart from victoryStripe, the names use
 * either the resultScreen prefix or the strength prefix, and the strength images split into five
 * numbered frames and twenty-four icons. The fields are static and not readonly, so an assignment
 * anywhere changes the value for every later reader.
 */
namespace UserInterface.Assets
{
	public class menuResultScreen
	{
		/// <summary>
		/// Empty constructor; no instance state exists, since every member below is static.
		/// </summary>
		public menuResultScreen()
		{
		}

		/// <summary>
		/// victoryStripe breaks the prefix pattern of the other names, but its path still sits in
		/// the menuResultScreen folder.
		/// </summary>
		public static string victoryStripe = "menuResultScreen/victoryStripe.png";

		public static string resultScreen_frame_infos = "menuResultScreen/resultScreen_frame_infos.png";

		public static string resultScreen_separator = "menuResultScreen/resultScreen_separator.png";

		/// <summary>
		/// Five frames numbered 0 to 4; the digit in each field name equals the digit in its file
		/// name, so for example strength_frame_3 points to strength_frame_3.png.
		/// </summary>
		public static string strength_frame_0 = "menuResultScreen/strength_frame_0.png";

		public static string strength_frame_1 = "menuResultScreen/strength_frame_1.png";

		public static string strength_frame_2 = "menuResultScreen/strength_frame_2.png";

		public static string strength_frame_3 = "menuResultScreen/strength_frame_3.png";

		public static string strength_frame_4 = "menuResultScreen/strength_frame_4.png";

		public static string strength_icon_adventure = "menuResultScreen/strength_icon_adventure.png";

		/// <summary>
		/// Each icon name after the strength_icon_ prefix is written as one lowercase word, such as
		/// arenadefense or materialskillup, unlike victoryStripe and resultScreen_frame_infos, so
		/// the exact spelling must match the file.
		/// </summary>
		public static string strength_icon_always = "menuResultScreen/strength_icon_always.png";

		public static string strength_icon_anywhere = "menuResultScreen/strength_icon_anywhere.png";

		public static string strength_icon_arenadefense = "menuResultScreen/strength_icon_arenadefense.png";

		public static string strength_icon_arenaoffense = "menuResultScreen/strength_icon_arenaoffense.png";

		public static string strength_icon_bestingame = "menuResultScreen/strength_icon_bestingame.png";

		public static string strength_icon_blitz = "menuResultScreen/strength_icon_blitz.png";

		public static string strength_icon_bullall = "menuResultScreen/strength_icon_bullall.png";

		public static string strength_icon_coopdragon = "menuResultScreen/strength_icon_coopdragon.png";

		public static string strength_icon_dragon = "menuResultScreen/strength_icon_dragon.png";

		public static string strength_icon_early = "menuResultScreen/strength_icon_early.png";

		public static string strength_icon_farmer = "menuResultScreen/strength_icon_farmer.png";

		public static string strength_icon_food = "menuResultScreen/strength_icon_food.png";

		public static string strength_icon_great = "menuResultScreen/strength_icon_great.png";

		public static string strength_icon_late = "menuResultScreen/strength_icon_late.png";

		public static string strength_icon_materialfusion = "menuResultScreen/strength_icon_materialfusion.png";

		public static string strength_icon_materialpromotion = "menuResultScreen/strength_icon_materialpromotion.png";

		public static string strength_icon_materialskillup = "menuResultScreen/strength_icon_materialskillup.png";

		public static string strength_icon_materialtraining = "menuResultScreen/strength_icon_materialtraining.png";

		public static string strength_icon_mid = "menuResultScreen/strength_icon_mid.png";

		public static string strength_icon_moba = "menuResultScreen/strength_icon_moba.png";

		public static string strength_icon_musthave = "menuResultScreen/strength_icon_musthave.png";

		public static string strength_icon_outer = "menuResultScreen/strength_icon_outer.png";

		public static string strength_icon_spider = "menuResultScreen/strength_icon_spider.png";
	}
}
