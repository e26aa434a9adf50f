using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that changes skills' cooldowns (its sequence's Cooldown Modifier block calls it).
	/// </summary>
	[Component("Skills/Skill Cooldown Modifier", false)]
	public class SkillCooldownModifierComponent : SkillEffectComponent
	{
	}
}
