using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that keeps a list of targets (its sequence's Target List block calls it).
	/// </summary>
	[Component("Skills/Skill Target List", false)]
	public class SkillTargetListComponent : SkillEffectComponent
	{
	}
}
