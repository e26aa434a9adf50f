using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A projectile that a skill launched, alive in the world until it lands (the preloader looks its kind up at start).
	/// </summary>
	[Component("Skills/Skill Projectile", false)]
	public class SkillProjectileComponent : Component
	{
	}
}
