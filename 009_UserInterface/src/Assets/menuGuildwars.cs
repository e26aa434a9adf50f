/*
 * Holds the relative image paths for the guild war screens as public static strings, one field per
 * PNG file under the menuGuildwars folder. Each value is built the same way: the folder name, a
 * slash, the field's own name, then .png, so guildwars_btn_main holds
 * menuGuildwars/guildwars_btn_main.png. Nothing here loads or checks the files. The fields only
 * supply strings, set by their initializers when the type is initialized.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	/// <summary>
	/// The class keeps no instance state, and every member is static, so callers read a path as
	/// menuGuildwars.fieldName without creating an object. The fields are neither const nor
	/// readonly, so an assignment anywhere changes the path seen by every later reader.
	/// </summary>
	public class menuGuildwars
	{
		/// <summary>
		/// Renaming a field leaves its path untouched, and renaming a file needs this string
		/// changed by hand. Nothing in the code ties the field name to the file name.
		/// </summary>
		public static string guildwars_attack_battle_frame = "menuGuildwars/guildwars_attack_battle_frame.png";

		public static string guildwars_attack_battle_topFrame = "menuGuildwars/guildwars_attack_battle_topFrame.png";

		public static string guildwars_attack_log_attackBG = "menuGuildwars/guildwars_attack_log_attackBG.png";

		public static string guildwars_attack_log_frame = "menuGuildwars/guildwars_attack_log_frame.png";

		public static string guildwars_attack_log_separator = "menuGuildwars/guildwars_attack_log_separator.png";

		public static string guildwars_battle_buttonFrame = "menuGuildwars/guildwars_battle_buttonFrame.png";

		public static string guildwars_battle_defeat = "menuGuildwars/guildwars_battle_defeat.png";

		public static string guildwars_battle_victory = "menuGuildwars/guildwars_battle_victory.png";

		/// <summary>
		/// The btn fields from battles to warlogs are six separate paths. Nothing here groups them
		/// into a list, so a new button image needs its own field.
		/// </summary>
		public static string guildwars_btn_battles = "menuGuildwars/guildwars_btn_battles.png";

		public static string guildwars_btn_defense = "menuGuildwars/guildwars_btn_defense.png";

		public static string guildwars_btn_guardian = "menuGuildwars/guildwars_btn_guardian.png";

		public static string guildwars_btn_main = "menuGuildwars/guildwars_btn_main.png";

		public static string guildwars_btn_shop = "menuGuildwars/guildwars_btn_shop.png";

		public static string guildwars_btn_warlogs = "menuGuildwars/guildwars_btn_warlogs.png";

		public static string guildwars_contribution_frame = "menuGuildwars/guildwars_contribution_frame.png";

		public static string guildwars_defense_defenseFrame = "menuGuildwars/guildwars_defense_defenseFrame.png";

		public static string guildwars_defense_defenseFrame02 = "menuGuildwars/guildwars_defense_defenseFrame02.png";

		public static string guildwars_defense_separator = "menuGuildwars/guildwars_defense_separator.png";

		public static string guildwars_frame_skillDetails = "menuGuildwars/guildwars_frame_skillDetails.png";

		public static string guildwars_guardian_frame_level = "menuGuildwars/guildwars_guardian_frame_level.png";

		public static string guildwars_guardian_iconLocked = "menuGuildwars/guildwars_guardian_iconLocked.png";

		public static string guildwars_guardian_icon_skillDetails = "menuGuildwars/guildwars_guardian_icon_skillDetails.png";

		public static string guildwars_guardian_skillFrame = "menuGuildwars/guildwars_guardian_skillFrame.png";

		public static string guildwars_guardian_skillFrame_selected = "menuGuildwars/guildwars_guardian_skillFrame_selected.png";

		public static string guildwars_guardian_skillLevelFrame = "menuGuildwars/guildwars_guardian_skillLevelFrame.png";

		public static string guildwars_guardian_skill_bg = "menuGuildwars/guildwars_guardian_skill_bg.png";

		public static string guildwars_guardian_skill_bg_locked = "menuGuildwars/guildwars_guardian_skill_bg_locked.png";

		public static string guildwars_guardian_skill_bg_separator = "menuGuildwars/guildwars_guardian_skill_bg_separator.png";

		public static string guildwars_guardian_skill_bg_unlocked = "menuGuildwars/guildwars_guardian_skill_bg_unlocked.png";

		public static string guildwars_guardian_skill_btn = "menuGuildwars/guildwars_guardian_skill_btn.png";

		public static string guildwars_hub_bg_currencies = "menuGuildwars/guildwars_hub_bg_currencies.png";

		public static string guildwars_hub_frame_fights = "menuGuildwars/guildwars_hub_frame_fights.png";

		public static string guildwars_hub_frame_player = "menuGuildwars/guildwars_hub_frame_player.png";

		public static string guildwars_hub_frame_player_separator = "menuGuildwars/guildwars_hub_frame_player_separator.png";

		public static string guildwars_hub_frame_timer = "menuGuildwars/guildwars_hub_frame_timer.png";

		/// <summary>
		/// Empty and full bar variants are separate files with separate fields. The class holds no
		/// fill value; it only names both images and does not combine or crop them.
		/// </summary>
		public static string guildwars_hub_hpBar_empty = "menuGuildwars/guildwars_hub_hpBar_empty.png";

		public static string guildwars_hub_hpBar_full = "menuGuildwars/guildwars_hub_hpBar_full.png";

		public static string guildwars_hub_hpBar_icon_limit = "menuGuildwars/guildwars_hub_hpBar_icon_limit.png";

		public static string guildwars_hub_hpBar_player_empty = "menuGuildwars/guildwars_hub_hpBar_player_empty.png";

		public static string guildwars_hub_hpBar_player_full = "menuGuildwars/guildwars_hub_hpBar_player_full.png";

		public static string guildwars_hub_navigation_bg = "menuGuildwars/guildwars_hub_navigation_bg.png";

		public static string guildwars_hub_widget_bg = "menuGuildwars/guildwars_hub_widget_bg.png";

		public static string guildwars_hub_widget_bg02 = "menuGuildwars/guildwars_hub_widget_bg02.png";

		public static string guildwars_hud_death_bg = "menuGuildwars/guildwars_hud_death_bg.png";

		public static string guildwars_hud_icon_death_green = "menuGuildwars/guildwars_hud_icon_death_green.png";

		public static string guildwars_hud_icon_death_red = "menuGuildwars/guildwars_hud_icon_death_red.png";

		public static string guildwars_hud_icon_death_yellow = "menuGuildwars/guildwars_hud_icon_death_yellow.png";

		public static string guildwars_hud_scoreFrame = "menuGuildwars/guildwars_hud_scoreFrame.png";

		/// <summary>
		/// Each score colour has a filled field and an _empty field, so the four strings differ
		/// only in colour and suffix. For example, guildwars_hud_score_red_empty is
		/// menuGuildwars/guildwars_hud_score_red_empty.png.
		/// </summary>
		public static string guildwars_hud_score_blue = "menuGuildwars/guildwars_hud_score_blue.png";

		public static string guildwars_hud_score_blue_empty = "menuGuildwars/guildwars_hud_score_blue_empty.png";

		public static string guildwars_hud_score_red = "menuGuildwars/guildwars_hud_score_red.png";

		public static string guildwars_hud_score_red_empty = "menuGuildwars/guildwars_hud_score_red_empty.png";

		public static string guildwars_icon_battle = "menuGuildwars/guildwars_icon_battle.png";

		public static string guildwars_icon_battle_empty = "menuGuildwars/guildwars_icon_battle_empty.png";

		public static string guildwars_icon_battle_loss = "menuGuildwars/guildwars_icon_battle_loss.png";

		public static string guildwars_icon_battle_tie = "menuGuildwars/guildwars_icon_battle_tie.png";

		public static string guildwars_icon_battle_win = "menuGuildwars/guildwars_icon_battle_win.png";

		public static string guildwars_icon_resultScreen_death = "menuGuildwars/guildwars_icon_resultScreen_death.png";

		public static string guildwars_icon_selected = "menuGuildwars/guildwars_icon_selected.png";

		public static string guildwars_mainMenu_icon_attack = "menuGuildwars/guildwars_mainMenu_icon_attack.png";

		public static string guildwars_mainMenu_icon_defense = "menuGuildwars/guildwars_mainMenu_icon_defense.png";

		public static string guildwars_resultScreen_bg = "menuGuildwars/guildwars_resultScreen_bg.png";

		public static string guildwars_resultScreen_rewardFrame = "menuGuildwars/guildwars_resultScreen_rewardFrame.png";

		public static string guildwars_warlogs_frame = "menuGuildwars/guildwars_warlogs_frame.png";

		public static string guildwars_warlogs_hpBar = "menuGuildwars/guildwars_warlogs_hpBar.png";

		public static string guildwars_warlogs_reward_frame = "menuGuildwars/guildwars_warlogs_reward_frame.png";

		/// <summary>
		/// Unlike the fields around it, this name and its file begin with guildwar rather than
		/// guildwars. Changing the spelling in the string alone would point at a different file
		/// name.
		/// </summary>
		public static string guildwar_trophy = "menuGuildwars/guildwar_trophy.png";

		/// <summary>
		/// The map_ fields still use the menuGuildwars folder even though their names lack the
		/// guildwars prefix. The folder comes from the class, not from the field name.
		/// </summary>
		public static string map_guild_end = "menuGuildwars/map_guild_end.png";

		public static string map_guild_start = "menuGuildwars/map_guild_start.png";

		public static string map_guild_tile = "menuGuildwars/map_guild_tile.png";

		/// <summary>
		/// The S0 to S3 fields come in pairs with _h and _injured suffixes, four pairs in all. No
		/// array or index maps a digit to a field, so code that picks one by number must spell out
		/// each name.
		/// </summary>
		public static string S0_h = "menuGuildwars/S0_h.png";

		public static string S0_injured = "menuGuildwars/S0_injured.png";

		public static string S1_h = "menuGuildwars/S1_h.png";

		public static string S1_injured = "menuGuildwars/S1_injured.png";

		public static string S2_h = "menuGuildwars/S2_h.png";

		public static string S2_injured = "menuGuildwars/S2_injured.png";

		public static string S3_h = "menuGuildwars/S3_h.png";

		public static string S3_injured = "menuGuildwars/S3_injured.png";

		/// <summary>
		/// An empty public constructor lets the type be instantiated, but an instance carries
		/// nothing; all data lives in the static fields above.
		/// </summary>
		public menuGuildwars()
		{
		}
	}
}
