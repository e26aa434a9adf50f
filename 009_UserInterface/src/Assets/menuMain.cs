/*
 * Collects the relative paths of twenty-seven PNG images stored in the menuMain folder as public
 * static strings, each named after its file without the .png extension. The fields are static and
 * neither const nor readonly, so an assignment anywhere changes the path seen by every later
 * reader in the process.
 */
namespace UserInterface.Assets
{
	public class menuMain
	{
		public menuMain()
		{
		}

		public static string fx_circle_falloff = "menuMain/fx_circle_falloff.png";

		public static string fx_menu_new_item_ring = "menuMain/fx_menu_new_item_ring.png";

		public static string icon_champions = "menuMain/icon_champions.png";

		public static string icon_chat = "menuMain/icon_chat.png";

		public static string icon_shop = "menuMain/icon_shop.png";

		public static string icon_summon = "menuMain/icon_summon.png";

		public static string main_avatarPortrait_frame = "menuMain/main_avatarPortrait_frame.png";

		public static string main_avatarPortrait_levelFrame = "menuMain/main_avatarPortrait_levelFrame.png";

		public static string main_avatarPortrait_xpBar_empty = "menuMain/main_avatarPortrait_xpBar_empty.png";

		public static string main_avatarPortrait_xpBar_full = "menuMain/main_avatarPortrait_xpBar_full.png";

		public static string main_frame_chat = "menuMain/main_frame_chat.png";

		/// <summary>
		/// main_frame_mission and main_frame_missions name two different files that differ only by
		/// the trailing s, so picking the wrong field gives the other image's path.
		/// </summary>
		public static string main_frame_mission = "menuMain/main_frame_mission.png";

		public static string main_frame_missions = "menuMain/main_frame_missions.png";

		public static string main_frame_moba = "menuMain/main_frame_moba.png";

		/// <summary>
		/// The first promo frame has no numeric suffix; only the second and third carry _02 and
		/// _03.
		/// </summary>
		public static string main_frame_promo = "menuMain/main_frame_promo.png";

		public static string main_frame_promo_02 = "menuMain/main_frame_promo_02.png";

		public static string main_frame_promo_03 = "menuMain/main_frame_promo_03.png";

		public static string main_frame_solo = "menuMain/main_frame_solo.png";

		public static string main_icon_background = "menuMain/main_icon_background.png";

		public static string main_icon_friends = "menuMain/main_icon_friends.png";

		public static string main_icon_inbox = "menuMain/main_icon_inbox.png";

		public static string main_icon_news = "menuMain/main_icon_news.png";

		public static string main_icon_quests = "menuMain/main_icon_quests.png";

		public static string main_icon_rankings = "menuMain/main_icon_rankings.png";

		/// <summary>
		/// These singlePlayer images also live in the menuMain folder rather than a folder of their
		/// own, despite the different name prefix.
		/// </summary>
		public static string singlePlayer_frame_adventure = "menuMain/singlePlayer_frame_adventure.png";

		public static string singlePlayer_frame_bossRaid = "menuMain/singlePlayer_frame_bossRaid.png";

		public static string singlePlayer_frame_tower = "menuMain/singlePlayer_frame_tower.png";
	}
}
