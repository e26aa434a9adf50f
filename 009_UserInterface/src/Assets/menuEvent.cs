/*
 * Ten event image paths under menuEvent, all with the event_currency_ prefix and read through the
 * type name.
 */
namespace UserInterface.Assets
{
    public class menuEvent
    {
		public static string event_currency_bg = "menuEvent/event_currency_bg.png";

		public static string event_currency_frame_goldCount = "menuEvent/event_currency_frame_goldCount.png";

		/// <summary>
		/// Reward frames come in golden and plain forms that are named differently. Golden has a
		/// base path plus _off, while plain has _off and _on.
		/// </summary>
		public static string event_currency_frame_reward_golden = "menuEvent/event_currency_frame_reward_golden.png";

		public static string event_currency_frame_reward_golden_off = "menuEvent/event_currency_frame_reward_golden_off.png";

		public static string event_currency_frame_reward_off = "menuEvent/event_currency_frame_reward_off.png";

		public static string event_currency_frame_reward_on = "menuEvent/event_currency_frame_reward_on.png";

		/// <summary>
		/// The progress bar paths pair empty with full and separator_off with separator_on.
		/// </summary>
		public static string event_currency_progressBar_empty = "menuEvent/event_currency_progressBar_empty.png";

		public static string event_currency_progressBar_full = "menuEvent/event_currency_progressBar_full.png";

		public static string event_currency_progressBar_separator_off = "menuEvent/event_currency_progressBar_separator_off.png";

		public static string event_currency_progressBar_separator_on = "menuEvent/event_currency_progressBar_separator_on.png";
    }
}
