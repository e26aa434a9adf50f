namespace Game
{
	/// <summary>
	/// One row of the battle rating combat adjustments: it applies from the ratio BRDifference of
	/// a champion's battle rating to the mission's cap on.
	/// </summary>
	public class BRCombatAdjustment
	{
		public float BRDifference { get; set; }
	}
}
