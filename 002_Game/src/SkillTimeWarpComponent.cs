using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that warps time (its sequence's Time Warp block calls it).
	/// </summary>
	[Component("Skills/Skill Time Warp", false)]
	public class SkillTimeWarpComponent : SkillEffectComponent
	{
	}
}
