/*
 * Data entry for a named bonus set, looked up by BonusSetID through the Id override of
 * GameData<string>.
 */
namespace Game.Data
{
	/// <summary>
	/// A named set of stat bonuses that automated tests give a champion instead of gear.
	/// </summary>
	public class BonusSetDefinition : GameData<string>
	{
		public string BonusSetID { get; set; } = string.Empty;

		/// <summary>
		/// Flat and Percent fields come in pairs for attack, defense and health. The remaining
		/// float bonuses have a single form.
		/// </summary>
		public float BonusAttack { get; set; }

		public float BonusAttackPercent { get; set; }

		public float BonusAttackSpeed { get; set; }

		public float BonusDefense { get; set; }

		public float BonusDefensePercent { get; set; }

		public float BonusHealth { get; set; }

		public float BonusHealthPercent { get; set; }

		public float BonusCritRate { get; set; }

		public float BonusCritDamage { get; set; }

		public float BonusCooldownSpeed { get; set; }

		public float BonusAccuracy { get; set; }

		public float BonusResistance { get; set; }

		public float BonusMoveSpeed { get; set; }

		/// <summary>
		/// Leech and stun are on/off switches rather than amounts.
		/// </summary>
		public bool BonusLeech { get; set; }

		public bool BonusStun { get; set; }

		public override string Id => BonusSetID;
	}
}
