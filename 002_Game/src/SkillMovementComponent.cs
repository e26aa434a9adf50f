using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that moves characters (dashes, pushes, pulls): the movements it
	/// starts are the characters' forced movements (its sequence's Movement block calls it).
	/// </summary>
	[Component("Skills/Skill Movement", false)]
	public class SkillMovementComponent : SkillEffectComponent
	{
	}
}
