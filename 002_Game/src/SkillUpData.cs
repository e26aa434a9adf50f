namespace Game
{
	/// <summary>
	/// One row of a skill's skill-up table: from SkillUpLevel on, the parameter named
	/// ParameterChanged gets the flat and percent bonus.
	/// </summary>
	public class SkillUpData
	{
		public int SkillUpLevel { get; set; }

		public string ParameterChanged { get; set; }

		public float BonusValue_flat { get; set; }

		public float BonusValue_percent { get; set; }

		public string StringID { get; set; }
	}
}
