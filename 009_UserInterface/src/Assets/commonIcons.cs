/*
 * Maps each shared icon name to a relative PNG path under the commonIcons folder, one public
 * static string per image. No member calls another and there is no order of use. The only shared
 * state is the fields themselves; they are static and not readonly, so an assignment anywhere
 * changes the path every later reader gets.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Instances carry no state, so every field is reached through the type: commonIcons.icon_back
    /// yields "commonIcons/icon_back.png".
    /// </summary>
    public class commonIcons
    {
		public static string emitter_star1 = "commonIcons/emitter_star1.png";

		public static string icon_back = "commonIcons/icon_back.png";

		/// <summary>
		/// The icon_class_ fields form one family of seven paths that differ only in the suffix
		/// after icon_class_.
		/// </summary>
		public static string icon_class_assassin = "commonIcons/icon_class_assassin.png";

		public static string icon_class_fighter = "commonIcons/icon_class_fighter.png";

		public static string icon_class_mage = "commonIcons/icon_class_mage.png";

		public static string icon_class_marksman = "commonIcons/icon_class_marksman.png";

		public static string icon_class_powerup = "commonIcons/icon_class_powerup.png";

		public static string icon_class_support = "commonIcons/icon_class_support.png";

		public static string icon_class_tank = "commonIcons/icon_class_tank.png";

		/// <summary>
		/// The icon_element_ fields form a family of six, so a caller choosing one by element must
		/// match the exact suffix, such as dark or water.
		/// </summary>
		public static string icon_element_dark = "commonIcons/icon_element_dark.png";

		public static string icon_element_fire = "commonIcons/icon_element_fire.png";

		public static string icon_element_light = "commonIcons/icon_element_light.png";

		public static string icon_element_nature = "commonIcons/icon_element_nature.png";

		public static string icon_element_neutral = "commonIcons/icon_element_neutral.png";

		public static string icon_element_water = "commonIcons/icon_element_water.png";

		public static string icon_free_reward = "commonIcons/icon_free_reward.png";

		public static string icon_free_reward_timer = "commonIcons/icon_free_reward_timer.png";

		public static string icon_google_achievement = "commonIcons/icon_google_achievement.png";

		public static string icon_lock_large = "commonIcons/icon_lock_large.png";

		public static string icon_lock_small = "commonIcons/icon_lock_small.png";

		public static string icon_refresh = "commonIcons/icon_refresh.png";

		public static string icon_simple_arrow = "commonIcons/icon_simple_arrow.png";

		public static string icon_simple_arrow_outline = "commonIcons/icon_simple_arrow_outline.png";

		/// <summary>
		/// Five star paths share the icon_star prefix; the plain icon_star is the one without a
		/// suffix.
		/// </summary>
		public static string icon_star = "commonIcons/icon_star.png";

		public static string icon_star_awaken = "commonIcons/icon_star_awaken.png";

		public static string icon_star_empty = "commonIcons/icon_star_empty.png";

		public static string icon_star_scalable = "commonIcons/icon_star_scalable.png";

		public static string icon_star_weak = "commonIcons/icon_star_weak.png";

		public static string icon_video = "commonIcons/icon_video.png";
    }
}
