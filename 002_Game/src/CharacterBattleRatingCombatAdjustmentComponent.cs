using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The adjustment a champion gets in a fight when its battle rating passes the mission's cap
	/// per champion: the adjustment row chosen by how far it passes it.
	/// </summary>
	[Component("Character/Battle Rating Combat Adjustment")]
	public class CharacterBattleRatingCombatAdjustmentComponent : Component
	{
		/// <summary>
		/// The row that applies (none when the rating is under every row's ratio).
		/// </summary>
		public BRCombatAdjustment CombatAdjustment { get; set; }
	}
}
