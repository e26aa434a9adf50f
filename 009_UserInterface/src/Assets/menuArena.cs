/*
 * Lists the arena images as relative paths under menuArena, one public static writable string per
 * file. Names group by prefix into arena_attack_, arena_defense_, arena_icon_, arena_leagues_,
 * arena_ranking_ and arena_revenge_ sets. No field depends on another, and none is read in a fixed
 * order. A caller picks a path by its field and passes the string on.
 */
namespace UserInterface.Assets
{
    public class menuArena
    {
		/// <summary>
		/// Several frames have a _separator twin that keeps the base name and adds the suffix, such
		/// as arena_attack_playerFrame and arena_attack_playerFrame_separator. The two strings are
		/// separate fields, so renaming a base file means editing both.
		/// </summary>
		public static string arena_attack_frame_leagueReward = "menuArena/arena_attack_frame_leagueReward.png";

		public static string arena_attack_nextleagueFrame = "menuArena/arena_attack_nextleagueFrame.png";

		public static string arena_attack_nextleagueFrame_separator = "menuArena/arena_attack_nextleagueFrame_separator.png";

		public static string arena_attack_playerFrame = "menuArena/arena_attack_playerFrame.png";

		public static string arena_attack_playerFrame_reward = "menuArena/arena_attack_playerFrame_reward.png";

		public static string arena_attack_playerFrame_separator = "menuArena/arena_attack_playerFrame_separator.png";

		public static string arena_bg_top = "menuArena/arena_bg_top.png";

		public static string arena_bg_top_separator = "menuArena/arena_bg_top_separator.png";

		public static string arena_defense_arrow = "menuArena/arena_defense_arrow.png";

		public static string arena_defense_bg_leaderSkill = "menuArena/arena_defense_bg_leaderSkill.png";

		public static string arena_defense_ornament = "menuArena/arena_defense_ornament.png";

		public static string arena_defense_portraitBG = "menuArena/arena_defense_portraitBG.png";

		public static string arena_hud_visor = "menuArena/arena_hud_visor.png";

		/// <summary>
		/// The five arena_icon_ paths differ only in suffix: attack, challengers, guild, revenge
		/// and solo.
		/// </summary>
		public static string arena_icon_attack = "menuArena/arena_icon_attack.png";

		public static string arena_icon_challengers = "menuArena/arena_icon_challengers.png";

		public static string arena_icon_guild = "menuArena/arena_icon_guild.png";

		public static string arena_icon_revenge = "menuArena/arena_icon_revenge.png";

		public static string arena_icon_solo = "menuArena/arena_icon_solo.png";

		public static string arena_leaderSkill_empty = "menuArena/arena_leaderSkill_empty.png";

		/// <summary>
		/// The arena_leagues_frame base gains _current, _guild, _guild_current, _requirements,
		/// _reward and _separator. arena_leagues_separator lacks the frame part, so it is a
		/// different file from arena_leagues_frame_separator.
		/// </summary>
		public static string arena_leagues_frame = "menuArena/arena_leagues_frame.png";

		public static string arena_leagues_frame_current = "menuArena/arena_leagues_frame_current.png";

		public static string arena_leagues_frame_guild = "menuArena/arena_leagues_frame_guild.png";

		public static string arena_leagues_frame_guild_current = "menuArena/arena_leagues_frame_guild_current.png";

		public static string arena_leagues_frame_requirements = "menuArena/arena_leagues_frame_requirements.png";

		public static string arena_leagues_frame_reward = "menuArena/arena_leagues_frame_reward.png";

		public static string arena_leagues_frame_separator = "menuArena/arena_leagues_frame_separator.png";

		public static string arena_leagues_separator = "menuArena/arena_leagues_separator.png";

		/// <summary>
		/// Five ranking tiers (bronze, gold, normal, selected and silver) each have a _separator
		/// twin, giving ten paths. The fields are ordered by name, not by rank.
		/// </summary>
		public static string arena_ranking_frame_bronze = "menuArena/arena_ranking_frame_bronze.png";

		public static string arena_ranking_frame_bronze_separator = "menuArena/arena_ranking_frame_bronze_separator.png";

		public static string arena_ranking_frame_gold = "menuArena/arena_ranking_frame_gold.png";

		public static string arena_ranking_frame_gold_separator = "menuArena/arena_ranking_frame_gold_separator.png";

		public static string arena_ranking_frame_normal = "menuArena/arena_ranking_frame_normal.png";

		public static string arena_ranking_frame_normal_separator = "menuArena/arena_ranking_frame_normal_separator.png";

		public static string arena_ranking_frame_selected = "menuArena/arena_ranking_frame_selected.png";

		public static string arena_ranking_frame_selected_separator = "menuArena/arena_ranking_frame_selected_separator.png";

		public static string arena_ranking_frame_silver = "menuArena/arena_ranking_frame_silver.png";

		public static string arena_ranking_frame_silver_separator = "menuArena/arena_ranking_frame_silver_separator.png";

		/// <summary>
		/// The arena_revenge_frame path and its separator twin close the list.
		/// </summary>
		public static string arena_revenge_frame = "menuArena/arena_revenge_frame.png";

		public static string arena_revenge_frame_separator = "menuArena/arena_revenge_frame_separator.png";
    }
}
