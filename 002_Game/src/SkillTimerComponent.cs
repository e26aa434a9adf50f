using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that times its steps (its sequence's Timer block calls it).
	/// </summary>
	[Component("Skills/Skill Timer", false)]
	public class SkillTimerComponent : SkillEffectComponent
	{
	}
}
