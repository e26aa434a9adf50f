using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that picks random positions (its sequence's Random Position block calls it).
	/// </summary>
	[Component("Skills/Skill Random Position", false)]
	public class SkillRandomPositionComponent : SkillEffectComponent
	{
	}
}
