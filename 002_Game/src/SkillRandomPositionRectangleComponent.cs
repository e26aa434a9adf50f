using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that picks random positions in a rectangle (its sequence's block calls it).
	/// </summary>
	[Component("Skills/Skill Random Position Rectangle", false)]
	public class SkillRandomPositionRectangleComponent : SkillEffectComponent
	{
	}
}
