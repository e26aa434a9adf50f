/*
 * Lists the menuAsyncPvp screen images as relative paths, one public static writable string per
 * file, read through the type name. The fields are independent and have no order of use. Names
 * group into bars, icons, portrait images, a reward frame and top bar parts.
 */
namespace UserInterface.Assets
{
    public class menuAsyncPvp
    {
		public static string pvp_genericBar = "menuAsyncPvp/pvp_genericBar.png";

		public static string pvp_genericBar_separation = "menuAsyncPvp/pvp_genericBar_separation.png";

		/// <summary>
		/// Attack, defense, editDefense, ranking, rewards and rival each have an _off twin.
		/// pvp_icon_refresh alone has none, so choosing an _off variant by name finds no field for
		/// refresh.
		/// </summary>
		public static string pvp_icon_attack = "menuAsyncPvp/pvp_icon_attack.png";

		public static string pvp_icon_attack_off = "menuAsyncPvp/pvp_icon_attack_off.png";

		public static string pvp_icon_defense = "menuAsyncPvp/pvp_icon_defense.png";

		public static string pvp_icon_defense_off = "menuAsyncPvp/pvp_icon_defense_off.png";

		public static string pvp_icon_editDefense = "menuAsyncPvp/pvp_icon_editDefense.png";

		public static string pvp_icon_editDefense_off = "menuAsyncPvp/pvp_icon_editDefense_off.png";

		public static string pvp_icon_ranking = "menuAsyncPvp/pvp_icon_ranking.png";

		public static string pvp_icon_ranking_off = "menuAsyncPvp/pvp_icon_ranking_off.png";

		public static string pvp_icon_refresh = "menuAsyncPvp/pvp_icon_refresh.png";

		public static string pvp_icon_rewards = "menuAsyncPvp/pvp_icon_rewards.png";

		public static string pvp_icon_rewards_off = "menuAsyncPvp/pvp_icon_rewards_off.png";

		public static string pvp_icon_rival = "menuAsyncPvp/pvp_icon_rival.png";

		public static string pvp_icon_rival_off = "menuAsyncPvp/pvp_icon_rival_off.png";

		public static string pvp_portrait_background = "menuAsyncPvp/pvp_portrait_background.png";

		public static string pvp_portrait_stroke = "menuAsyncPvp/pvp_portrait_stroke.png";

		public static string pvp_reward_frame = "menuAsyncPvp/pvp_reward_frame.png";

		/// <summary>
		/// The three pvp_topBar paths share that prefix: the bar itself, its rank frame and its
		/// separation.
		/// </summary>
		public static string pvp_topBar = "menuAsyncPvp/pvp_topBar.png";

		public static string pvp_topBar_rank_frame = "menuAsyncPvp/pvp_topBar_rank_frame.png";

		public static string pvp_topBar_separation = "menuAsyncPvp/pvp_topBar_separation.png";
    }
}
