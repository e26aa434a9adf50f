using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that enables or disables skills (its sequence's Enabler block calls it).
	/// </summary>
	[Component("Skills/Skill Enabler", false)]
	public class SkillEnablerComponent : SkillEffectComponent
	{
	}
}
