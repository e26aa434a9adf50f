using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that heals (its equation is named by the template's HealEquationID).
	/// </summary>
	[Component("Skills/Skill Heal", false)]
	public class SkillHealComponent : SkillEffectComponent
	{
	}
}
