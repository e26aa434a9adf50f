using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that overrides its targets' scale (its sequence's Scale Override block calls it).
	/// </summary>
	[Component("Skills/Skill Scale Override", false)]
	public class SkillScaleOverrideComponent : SkillEffectComponent
	{
	}
}
