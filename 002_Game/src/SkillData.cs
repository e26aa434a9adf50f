using System.Collections.Generic;
using Game.Util;

namespace Game
{
	/// <summary>
	/// One row of the skills table: the skill's names, icon and skill-up table, with the template
	/// constants and combat equations that GameDatabase reads from its template.
	/// </summary>
	public class SkillData
	{
		public string SkillID { get; set; }

		public string LocId { get; set; }

		public string DescriptionLocId { get; set; }

		public string BonusDescriptionLocId { get; set; }

		public string DetailDescriptionLocId { get; set; }

		/// <summary>
		/// When set, the descriptions are read with the element's suffix (_fire, _water, ...).
		/// </summary>
		public bool DescriptionByElement { get; set; }

		public string IconPath { get; set; }

		public bool IsTinted { get; set; }

		public string SkillUpTable { get; set; }

		public bool IsLeaderSkill { get; set; }

		public string LeaderSkillElement { get; set; }

		public Dictionary<string, object> TemplateConstants { get; set; } = new Dictionary<string, object>();

		internal Dictionary<string, Equation> Equations { get; set; } = new Dictionary<string, Equation>();
	}
}
