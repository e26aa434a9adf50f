/*
 * Names the image files used by the in-battle HUD as public static strings, each a path under the
 * menuHUD folder ending in .png. Field name and file name match exactly, so hud_combo_full holds
 * menuHUD/hud_combo_full.png. The type does not load, cache or validate images. It is a flat table
 * of strings read by name, initialized once with the type, and each entry can be reassigned since
 * no field is readonly.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	/// <summary>
	/// All members are static, so the class serves only as a container for paths and has no lookup
	/// method. A misspelled field name fails at compile time, while a wrong file name inside a
	/// string compiles without complaint.
	/// </summary>
	public class menuHUD
	{
		public static string dummy_toon = "menuHUD/dummy_toon.png";

		public static string fx_hud_arrow = "menuHUD/fx_hud_arrow.png";

		public static string hud_attack_VFX = "menuHUD/hud_attack_VFX.png";

		/// <summary>
		/// The automod off and on images are two independent fields. Nothing in this class chooses
		/// between them by a flag.
		/// </summary>
		public static string hud_automod_off = "menuHUD/hud_automod_off.png";

		public static string hud_automod_on = "menuHUD/hud_automod_on.png";

		public static string hud_bar_life_blocked = "menuHUD/hud_bar_life_blocked.png";

		/// <summary>
		/// Two empty life bar images exist, numbered 01 and 02, alongside several coloured fill
		/// images. No field records which empty image pairs with which fill.
		/// </summary>
		public static string hud_bar_life_empty01 = "menuHUD/hud_bar_life_empty01.png";

		public static string hud_bar_life_empty02 = "menuHUD/hud_bar_life_empty02.png";

		public static string hud_bar_life_green = "menuHUD/hud_bar_life_green.png";

		public static string hud_bar_life_red = "menuHUD/hud_bar_life_red.png";

		public static string hud_bar_life_special = "menuHUD/hud_bar_life_special.png";

		public static string hud_bar_life_yellow = "menuHUD/hud_bar_life_yellow.png";

		/// <summary>
		/// Boss bar frames and fills have a base file and an _02 variant. The suffix is part of the
		/// file name, so hud_boss_lifeBar_full_02 resolves to menuHUD/hud_boss_lifeBar_full_02.png
		/// rather than to a numbered index.
		/// </summary>
		public static string hud_boss_healthBarFrame = "menuHUD/hud_boss_healthBarFrame.png";

		public static string hud_boss_healthBarFrame_02 = "menuHUD/hud_boss_healthBarFrame_02.png";

		public static string hud_boss_lifeBar_blocked_full = "menuHUD/hud_boss_lifeBar_blocked_full.png";

		public static string hud_boss_lifeBar_full = "menuHUD/hud_boss_lifeBar_full.png";

		public static string hud_boss_lifeBar_full_02 = "menuHUD/hud_boss_lifeBar_full_02.png";

		public static string hud_boss_lifeBar_progress = "menuHUD/hud_boss_lifeBar_progress.png";

		public static string hud_boss_lifeBar_shield = "menuHUD/hud_boss_lifeBar_shield.png";

		public static string hud_cancel_grey = "menuHUD/hud_cancel_grey.png";

		public static string hud_cancel_red = "menuHUD/hud_cancel_red.png";

		/// <summary>
		/// The spelling chanelingBar is part of both the field name and the file name. A rename
		/// must change both places, or the string stops matching the file.
		/// </summary>
		public static string hud_chanelingBar_empty = "menuHUD/hud_chanelingBar_empty.png";

		public static string hud_chanelingBar_full = "menuHUD/hud_chanelingBar_full.png";

		public static string hud_chase_bar_empty = "menuHUD/hud_chase_bar_empty.png";

		public static string hud_chase_bar_full = "menuHUD/hud_chase_bar_full.png";

		public static string hud_chase_bar_progress = "menuHUD/hud_chase_bar_progress.png";

		public static string hud_chase_icon_block = "menuHUD/hud_chase_icon_block.png";

		public static string hud_chase_icon_block_02 = "menuHUD/hud_chase_icon_block_02.png";

		public static string hud_chase_icon_boss = "menuHUD/hud_chase_icon_boss.png";

		public static string hud_chase_icon_boss_arrow = "menuHUD/hud_chase_icon_boss_arrow.png";

		public static string hud_chase_icon_crystal = "menuHUD/hud_chase_icon_crystal.png";

		public static string hud_chase_icon_crystal_red = "menuHUD/hud_chase_icon_crystal_red.png";

		public static string hud_chase_icon_player = "menuHUD/hud_chase_icon_player.png";

		public static string hud_chase_icon_player_arrow = "menuHUD/hud_chase_icon_player_arrow.png";

		public static string hud_combo_empty = "menuHUD/hud_combo_empty.png";

		public static string hud_combo_full = "menuHUD/hud_combo_full.png";

		public static string hud_cowboy_bg = "menuHUD/hud_cowboy_bg.png";

		public static string hud_cowboy_skill01_empty = "menuHUD/hud_cowboy_skill01_empty.png";

		public static string hud_cowboy_skill01_full = "menuHUD/hud_cowboy_skill01_full.png";

		public static string hud_cowboy_skill02_empty = "menuHUD/hud_cowboy_skill02_empty.png";

		public static string hud_cowboy_skill02_full = "menuHUD/hud_cowboy_skill02_full.png";

		/// <summary>
		/// Damage indicator images come in a default and a _blue version for both arrow and frame,
		/// so four fields cover two parts in two colours.
		/// </summary>
		public static string hud_dmgIndicator_arrow = "menuHUD/hud_dmgIndicator_arrow.png";

		public static string hud_dmgIndicator_arrow_blue = "menuHUD/hud_dmgIndicator_arrow_blue.png";

		public static string hud_dmgIndicator_frame = "menuHUD/hud_dmgIndicator_frame.png";

		public static string hud_dmgIndicator_frame_blue = "menuHUD/hud_dmgIndicator_frame_blue.png";

		public static string hud_dmgIndicator_low_health = "menuHUD/hud_dmgIndicator_low_health.png";

		public static string hud_dragzone_handle = "menuHUD/hud_dragzone_handle.png";

		public static string hud_dragzone_move = "menuHUD/hud_dragzone_move.png";

		public static string hud_dragzone_skill = "menuHUD/hud_dragzone_skill.png";

		public static string hud_enemy_lifeBar_empty = "menuHUD/hud_enemy_lifeBar_empty.png";

		public static string hud_enemy_lifeBar_emptyNoElement = "menuHUD/hud_enemy_lifeBar_emptyNoElement.png";

		public static string hud_enemy_lifeBar_full = "menuHUD/hud_enemy_lifeBar_full.png";

		public static string hud_enemy_lifeBar_full_blocked = "menuHUD/hud_enemy_lifeBar_full_blocked.png";

		public static string hud_enemy_lifeBar_full_green = "menuHUD/hud_enemy_lifeBar_full_green.png";

		public static string hud_enemy_lifeBar_full_red = "menuHUD/hud_enemy_lifeBar_full_red.png";

		public static string hud_enemy_lifeBar_full_white = "menuHUD/hud_enemy_lifeBar_full_white.png";

		public static string hud_frame_buff_undispell = "menuHUD/hud_frame_buff_undispell.png";

		public static string hud_frame_debuff_undispell = "menuHUD/hud_frame_debuff_undispell.png";

		public static string hud_frame_killcount_portrait = "menuHUD/hud_frame_killcount_portrait.png";

		public static string hud_frame_killcount_versus = "menuHUD/hud_frame_killcount_versus.png";

		public static string hud_frame_objectives = "menuHUD/hud_frame_objectives.png";

		/// <summary>
		/// Gauge images are numbered unevenly: empty has a plain and a 2 version, while full has
		/// plain, 2 and 3. Code cannot assume each full image has an empty partner with the same
		/// number.
		/// </summary>
		public static string hud_gauge_empty = "menuHUD/hud_gauge_empty.png";

		public static string hud_gauge_empty2 = "menuHUD/hud_gauge_empty2.png";

		public static string hud_gauge_full = "menuHUD/hud_gauge_full.png";

		public static string hud_gauge_full2 = "menuHUD/hud_gauge_full2.png";

		public static string hud_gauge_full3 = "menuHUD/hud_gauge_full3.png";

		public static string hud_gauge_level = "menuHUD/hud_gauge_level.png";

		public static string hud_icon_crit = "menuHUD/hud_icon_crit.png";

		public static string hud_icon_crit_outline = "menuHUD/hud_icon_crit_outline.png";

		public static string hud_icon_death = "menuHUD/hud_icon_death.png";

		/// <summary>
		/// Potion icons follow the same off and on suffix pattern as automod, with each state in a
		/// separate file.
		/// </summary>
		public static string hud_icon_potion_off = "menuHUD/hud_icon_potion_off.png";

		public static string hud_icon_potion_on = "menuHUD/hud_icon_potion_on.png";

		public static string hud_icon_silence = "menuHUD/hud_icon_silence.png";

		public static string hud_lifeBar_shield = "menuHUD/hud_lifeBar_shield.png";

		public static string hud_locked_grey = "menuHUD/hud_locked_grey.png";

		public static string hud_locked_white = "menuHUD/hud_locked_white.png";

		public static string hud_locked_yellow = "menuHUD/hud_locked_yellow.png";

		public static string hud_movePad_indicator = "menuHUD/hud_movePad_indicator.png";

		public static string hud_portrait_bar_hp_bg = "menuHUD/hud_portrait_bar_hp_bg.png";

		public static string hud_portrait_lowHP = "menuHUD/hud_portrait_lowHP.png";

		public static string hud_potion_background = "menuHUD/hud_potion_background.png";

		public static string hud_potion_background_quantity = "menuHUD/hud_potion_background_quantity.png";

		public static string hud_rez_background = "menuHUD/hud_rez_background.png";

		public static string hud_rez_indicator = "menuHUD/hud_rez_indicator.png";

		public static string hud_rez_portrait_big = "menuHUD/hud_rez_portrait_big.png";

		/// <summary>
		/// The down and up scrolling combat text images share one long prefix and differ only in
		/// the last word of both field and file name.
		/// </summary>
		public static string hud_scrollingCombatText_element_down = "menuHUD/hud_scrollingCombatText_element_down.png";

		public static string hud_scrollingCombatText_element_up = "menuHUD/hud_scrollingCombatText_element_up.png";

		public static string hud_skill_bar_charge = "menuHUD/hud_skill_bar_charge.png";

		public static string hud_skill_bar_charge02 = "menuHUD/hud_skill_bar_charge02.png";

		public static string hud_skill_bar_cooldown = "menuHUD/hud_skill_bar_cooldown.png";

		public static string hud_skill_top = "menuHUD/hud_skill_top.png";

		public static string hud_skill_top_charge = "menuHUD/hud_skill_top_charge.png";

		public static string hud_skill_top_ultimate = "menuHUD/hud_skill_top_ultimate.png";

		/// <summary>
		/// This is the only sniper field. Like the rest, it is a plain relative path with no size
		/// or frame data.
		/// </summary>
		public static string hud_sniper_bullet = "menuHUD/hud_sniper_bullet.png";

		public static string hud_tacticalMode_frame = "menuHUD/hud_tacticalMode_frame.png";

		public static string hud_tacticalMode_glow = "menuHUD/hud_tacticalMode_glow.png";

		public static string hud_tacticalMode_icon = "menuHUD/hud_tacticalMode_icon.png";

		public static string hud_tacticalMode_separator = "menuHUD/hud_tacticalMode_separator.png";

		public static string hud_timer_separator = "menuHUD/hud_timer_separator.png";

		/// <summary>
		/// The empty constructor only allows instance creation. Instances hold nothing, and the
		/// static fields do not depend on any object.
		/// </summary>
		public menuHUD()
		{
		}
	}
}
