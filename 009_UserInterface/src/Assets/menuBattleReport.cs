/*
 * Six battle report image paths under menuBattleReport: three battleReport_bar_ fills, a button
 * and two separators.
 */
namespace UserInterface.Assets
{
    public class menuBattleReport
    {
		public static string battleReport_bar_damage = "menuBattleReport/battleReport_bar_damage.png";

		public static string battleReport_bar_empty = "menuBattleReport/battleReport_bar_empty.png";

		public static string battleReport_bar_heal = "menuBattleReport/battleReport_bar_heal.png";

		public static string battleReport_btn = "menuBattleReport/battleReport_btn.png";

		/// <summary>
		/// The separators differ only in the _horizontal and _vertical suffix.
		/// </summary>
		public static string battleReport_separator_horizontal = "menuBattleReport/battleReport_separator_horizontal.png";

		public static string battleReport_separator_vertical = "menuBattleReport/battleReport_separator_vertical.png";
    }
}
