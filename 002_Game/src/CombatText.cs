using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A text that pops over a character's health bar in a fight (a hit, a heal, a buff blocked):
	/// its kind, its words, whose side it shows for, and how many equal texts it stands for.
	/// </summary>
	public class CombatText
	{
		public CombatTextType Type { get; set; }

		public string Text { get; set; }

		public CharacterRole Role { get; set; }

		/// <summary>
		/// How many texts of the same kind and words were merged into this one.
		/// </summary>
		public int StackNum { get; set; } = 1;

		/// <summary>
		/// The text of a buff that did not hold on the character: a debuff it resisted, or any buff
		/// it is immune to or blocked; its words are the buff's name.
		/// </summary>
		public static CombatText CreateBuffBlockCombatText(World world, GameObject affectedObject, BuffData buff, CharacterRole role, bool immune)
		{
			bool debuff = buff != null && (buff.Type & BuffTypeExtensions.Debuffs) != 0;
			string locId = buff?.DisplayLocId;
			return new CombatText
			{
				Type = debuff && !immune ? CombatTextType.DebuffResisted : CombatTextType.BuffBlocked,
				Text = string.IsNullOrEmpty(locId) ? buff?.Id ?? string.Empty : world?.Localization?.FormatString(locId) ?? locId,
				Role = role,
			};
		}
	}
}
