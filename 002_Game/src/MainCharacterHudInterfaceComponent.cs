using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What the HUD asks of the main character: its MOBA talents (all it may choose and those
	/// chosen), and of its skills the level and the constants their descriptions quote.
	/// </summary>
	[Component("Game Specific/HUD/Main Character HUD Interface")]
	public class MainCharacterHudInterfaceComponent : Component
	{
		public class MOBATalentTreeHUDInformation
		{
			public MOBATalent[] AllTalents { get; set; }

			public string[] ChosenTalentNames { get; set; }
		}

		/// <summary>
		/// The character's talents, or null when it has none to choose.
		/// </summary>
		public MOBATalentTreeHUDInformation GetMOBATalentTreeInformation()
		{
			MOBATalentComponent talents = GameObject.GetComponent<MOBATalentComponent>();
			if (talents?.AllTalents == null)
				return null;
			return new MOBATalentTreeHUDInformation { AllTalents = talents.AllTalents, ChosenTalentNames = talents.ChosenTalentNames?.ToArray() ?? new string[0] };
		}

		SkillComponent GetSkill(string skillID) => (GameObject.GetComponent<SkillManagerComponent>()?.AllSkills ?? new List<SkillComponent>()).FirstOrDefault(x => x.SkillID == skillID);

		/// <summary>
		/// The level the character raised the skill to (0: none of its skills has this id).
		/// </summary>
		public int GetSkillLevel(string skillID) => GetSkill(skillID)?.SkillUpLevel ?? 0;

		/// <summary>
		/// The skill's constants as the game's database keeps them (null when it knows no such skill).
		/// </summary>
		public Dictionary<string, object> GetSkillConstants(string skillID)
		{
			Dictionary<string, SkillData> skills = World.GetGameDatabase()?.Skills;
			return skillID != null && skills != null && skills.TryGetValue(skillID, out SkillData data) ? data.TemplateConstants : null;
		}
	}
}
