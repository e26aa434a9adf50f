using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that plays visual effects one after the other (its sequence's block calls it).
	/// </summary>
	[Component("Skills/Skill Sequential VFX", false)]
	public class SkillSequentialVFXComponent : SkillEffectComponent
	{
	}
}
