/*
 * Lists guild screen images as relative paths under menuGuild, one public static writable string
 * per file. There is no logic and no call order among them. Names group by prefix into button,
 * home, join, member, ranking and upgrade sets. Each string begins with "menuGuild/", and a caller
 * reads the field through the type name.
 */
namespace UserInterface.Assets
{
    public class menuGuild
    {
		/// <summary>
		/// The three guild_button_ paths are create, join and join_censored.
		/// </summary>
		public static string guild_button_create = "menuGuild/guild_button_create.png";

		public static string guild_button_join = "menuGuild/guild_button_join.png";

		public static string guild_button_join_censored = "menuGuild/guild_button_join_censored.png.png";

		public static string guild_contextualMenu = "menuGuild/guild_contextualMenu.png";

		public static string guild_create_separator = "menuGuild/guild_create_separator.png";

		/// <summary>
		/// The guild_home_ paths are a daily rewards background and banner, checkin and message
		/// frames, plus two separators. Only the checkin frame has a _selected twin.
		/// </summary>
		public static string guild_home_bg_dailyRewards = "menuGuild/guild_home_bg_dailyRewards.png";

		public static string guild_home_frame_banner = "menuGuild/guild_home_frame_banner.png";

		public static string guild_home_frame_checkin = "menuGuild/guild_home_frame_checkin.png";

		public static string guild_home_frame_checkin_selected = "menuGuild/guild_home_frame_checkin_selected.png";

		public static string guild_home_frame_message = "menuGuild/guild_home_frame_message.png";

		public static string guild_home_separator = "menuGuild/guild_home_separator.png";

		public static string guild_home_title_separator = "menuGuild/guild_home_title_separator.png";

		public static string guild_icon_refresh = "menuGuild/guild_icon_refresh.png";

		public static string guild_icon_search = "menuGuild/guild_icon_search.png";

		/// <summary>
		/// guild_join_frame, guild_join_frame_guildInfo and guild_join_frame_selected share one
		/// base name.
		/// </summary>
		public static string guild_join_frame = "menuGuild/guild_join_frame.png";

		public static string guild_join_frame_guildInfo = "menuGuild/guild_join_frame_guildInfo.png";

		public static string guild_join_frame_selected = "menuGuild/guild_join_frame_selected.png";

		/// <summary>
		/// The member frames are a base and a _selected twin, plus three rewards paths for the
		/// frame, its currency and its separator.
		/// </summary>
		public static string guild_member_frame = "menuGuild/guild_member_frame.png";

		public static string guild_member_frame_rewards = "menuGuild/guild_member_frame_rewards.png";

		public static string guild_member_frame_rewards_currency = "menuGuild/guild_member_frame_rewards_currency.png";

		public static string guild_member_frame_rewards_separator = "menuGuild/guild_member_frame_rewards_separator.png";

		public static string guild_member_frame_selected = "menuGuild/guild_member_frame_selected.png";

		/// <summary>
		/// The ranking frames are a base, bronze, gold, selected and silver. guild_ranking_icon_BR
		/// is the set's only icon.
		/// </summary>
		public static string guild_ranking_frame = "menuGuild/guild_ranking_frame.png";

		public static string guild_ranking_frame_bronze = "menuGuild/guild_ranking_frame_bronze.png";

		public static string guild_ranking_frame_gold = "menuGuild/guild_ranking_frame_gold.png";

		public static string guild_ranking_frame_selected = "menuGuild/guild_ranking_frame_selected.png";

		public static string guild_ranking_frame_silver = "menuGuild/guild_ranking_frame_silver.png";

		public static string guild_ranking_icon_BR = "menuGuild/guild_ranking_icon_BR.png";

		/// <summary>
		/// The upgrade paths are an arrow, a currency separator, two frames, and a bulletpoint icon
		/// that has an _on twin but no _off twin.
		/// </summary>
		public static string guild_upgrade_arrow = "menuGuild/guild_upgrade_arrow.png";

		public static string guild_upgrade_currencySeparator = "menuGuild/guild_upgrade_currencySeparator.png";

		public static string guild_upgrade_frame = "menuGuild/guild_upgrade_frame.png";

		public static string guild_upgrade_frame_stats = "menuGuild/guild_upgrade_frame_stats.png";

		public static string guild_upgrade_icon_bulletpoint = "menuGuild/guild_upgrade_icon_bulletpoint.png";

		public static string guild_upgrade_icon_bulletpoint_on = "menuGuild/guild_upgrade_icon_bulletpoint_on.png";
    }
}
