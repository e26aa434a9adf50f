using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that reveals hidden characters (its sequence's Visibility Revealer block calls it).
	/// </summary>
	[Component("Skills/Skill Visibility Revealer", false)]
	public class SkillVisibilityRevealerComponent : SkillEffectComponent
	{
	}
}
