/*
 * Eight daily screen image paths under menuDaily, each the field name plus ".png".
 */
namespace UserInterface.Assets
{
    public class menuDaily
    {
		public static string daily_arrow = "menuDaily/daily_arrow.png";

		/// <summary>
		/// daily_bg_portrait_glow extends daily_bg_portrait. daily_portrait_glow is a separate file
		/// without the bg part.
		/// </summary>
		public static string daily_bg_portrait = "menuDaily/daily_bg_portrait.png";

		public static string daily_bg_portrait_glow = "menuDaily/daily_bg_portrait_glow.png";

		public static string daily_bg_reward = "menuDaily/daily_bg_reward.png";

		public static string daily_bg_tip = "menuDaily/daily_bg_tip.png";

		public static string daily_glow = "menuDaily/daily_glow.png";

		public static string daily_gradient_right = "menuDaily/daily_gradient_right.png";

		public static string daily_portrait_glow = "menuDaily/daily_portrait_glow.png";
    }
}
