/*
 * Lists the achievement and dailies images as relative paths under menuAchievements, each a public
 * static writable string read through the type name. The fields stand alone, and nothing requires
 * them to be read in any order.
 */
namespace UserInterface.Assets
{
    public class menuAchievements
    {
		public static string achievement_frame_bundle = "menuAchievements/achievement_frame_bundle.png";

		/// <summary>
		/// achievement_frame01 to 03 differ only in a two-digit suffix. The bundle,
		/// progressBar_empty and reward paths share the achievement_frame_ prefix.
		/// </summary>
		public static string achievement_frame01 = "menuAchievements/achievement_frame01.png";

		public static string achievement_frame02 = "menuAchievements/achievement_frame02.png";

		public static string achievement_frame03 = "menuAchievements/achievement_frame03.png";

		public static string achievement_frame_progressBar_empty = "menuAchievements/achievement_frame_progressBar_empty.png";

		public static string achievement_frame_reward = "menuAchievements/achievement_frame_reward.png";

		/// <summary>
		/// The five achievement_icon_ paths differ only in suffix: boss, champion, energy, gear and
		/// pvp.
		/// </summary>
		public static string achievement_icon_boss = "menuAchievements/achievement_icon_boss.png";

		public static string achievement_icon_champion = "menuAchievements/achievement_icon_champion.png";

		public static string achievement_icon_energy = "menuAchievements/achievement_icon_energy.png";

		public static string achievement_icon_gear = "menuAchievements/achievement_icon_gear.png";

		public static string achievement_icon_pvp = "menuAchievements/achievement_icon_pvp.png";

		public static string dailies_frame_generic = "menuAchievements/dailies_frame_generic.png";

		/// <summary>
		/// dailies_frame_top_separator extends dailies_frame_top, so a prefix match on the latter
		/// returns both paths.
		/// </summary>
		public static string dailies_frame_top = "menuAchievements/dailies_frame_top.png";

		public static string dailies_frame_top_separator = "menuAchievements/dailies_frame_top_separator.png";
    }
}
