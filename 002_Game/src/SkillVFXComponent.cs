using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that plays visual effects (its sequence's VFX block calls it).
	/// </summary>
	[Component("Skills/Skill VFX", false)]
	public class SkillVFXComponent : SkillEffectComponent
	{
	}
}
