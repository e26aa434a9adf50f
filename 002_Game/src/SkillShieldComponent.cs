using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that shields (its equation is named by the template's HealthShieldEquationID).
	/// </summary>
	[Component("Skills/Skill Shield", false)]
	public class SkillShieldComponent : SkillEffectComponent
	{
	}
}
