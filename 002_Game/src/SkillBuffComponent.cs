using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that applies buffs (its sequence's Buff block calls it).
	/// </summary>
	[Component("Skills/Skill Buff", false)]
	public class SkillBuffComponent : SkillEffectComponent
	{
	}
}
