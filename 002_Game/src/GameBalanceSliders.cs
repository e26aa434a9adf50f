using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	/// <summary>
	/// The debug menu's balance sliders of an offline fight: factors on the player's side's and
	/// the enemies' attack speed (1 leaves them as their stats say).
	/// </summary>
	public static class GameBalanceSliders
	{
		[Debug("Balance")]
		public static float AllyAttackSpeed { get; set; } = 1f;

		[Debug("Balance")]
		public static float EnemyAttackSpeed { get; set; } = 1f;
	}
}
