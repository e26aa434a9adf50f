using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that launches projectiles (its sequence's Projectile block calls it).
	/// </summary>
	[Component("Skills/Skill Projectile Launcher", false)]
	public class SkillProjectileLauncherComponent : SkillEffectComponent
	{
	}
}
