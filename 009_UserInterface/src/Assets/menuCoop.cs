/*
 * Five image paths under menuCoop, held as writable static strings: three coop_frame_ panels, a
 * strategy dot and a title separator.
 */
namespace UserInterface.Assets
{
    public class menuCoop
    {
		public static string coop_frame_championSelect = "menuCoop/coop_frame_championSelect.png";

		public static string coop_frame_rewards = "menuCoop/coop_frame_rewards.png";

		public static string coop_frame_strategyInfos = "menuCoop/coop_frame_strategyInfos.png";

		public static string coop_strategy_dot = "menuCoop/coop_strategy_dot.png";

		public static string coop_title_separator = "menuCoop/coop_title_separator.png";
    }
}
