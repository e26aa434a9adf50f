namespace Game.Data
{
	/// <summary>
	/// A champion that an automated test may be run with, with its gear set or bonus set and its
	/// skill-ups; SkipTest leaves it out of the test's variations.
	/// </summary>
	public class ChampionChoiceDefinition : GameData<int>
	{
		public string ChampionID { get; set; } = string.Empty;

		public int ChampionTier { get; set; }

		public int ChampionLevel { get; set; }

		public string GearSet { get; set; } = string.Empty;

		public string BonusSet { get; set; } = string.Empty;

		public string SkillUps { get; set; } = string.Empty;

		public bool SkipTest { get; set; }

		public override int Id => Index;

		/// <summary>
		/// The id of the test run with this choice: the champion and the choice's row.
		/// </summary>
		public static string OutputTestId(ChampionChoiceDefinition choice)
		{
			return string.Format("{0}_{1}", choice.ChampionID, choice.Index);
		}

		/// <summary>
		/// The champion of a test team: this choice, with the bonuses of its bonus set when the
		/// bonus table has it.
		/// </summary>
		public ChampionDefinition ToChampionDefinition(DataTable<string, BonusSetDefinition> bonusDB)
		{
			var champion = new ChampionDefinition
			{
				ChampionID = ChampionID,
				ChampionTier = ChampionTier,
				ChampionLevel = ChampionLevel,
				GearSet = GearSet,
				SkillUps = SkillUps,
				Db = Db,
				Table = Table,
				Index = Index,
			};
			BonusSetDefinition bonus = null;
			if (!string.IsNullOrEmpty(BonusSet) && bonusDB?.List != null)
				bonusDB.Data.TryGetValue(BonusSet, out bonus);
			if (bonus != null)
			{
				champion.BonusAttack = bonus.BonusAttack;
				champion.BonusAttackPercent = bonus.BonusAttackPercent;
				champion.BonusAttackSpeed = bonus.BonusAttackSpeed;
				champion.BonusDefense = bonus.BonusDefense;
				champion.BonusDefensePercent = bonus.BonusDefensePercent;
				champion.BonusHealth = bonus.BonusHealth;
				champion.BonusHealthPercent = bonus.BonusHealthPercent;
				champion.BonusCritRate = bonus.BonusCritRate;
				champion.BonusCritDamage = bonus.BonusCritDamage;
				champion.BonusCooldownSpeed = bonus.BonusCooldownSpeed;
				champion.BonusAccuracy = bonus.BonusAccuracy;
				champion.BonusResistance = bonus.BonusResistance;
				champion.BonusMoveSpeed = bonus.BonusMoveSpeed;
				champion.BonusLeech = bonus.BonusLeech;
				champion.BonusStun = bonus.BonusStun;
			}
			return champion;
		}
	}
}
