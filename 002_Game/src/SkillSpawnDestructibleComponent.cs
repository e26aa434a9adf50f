using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that spawns destructibles (its sequence's Spawn Destructible block calls it).
	/// </summary>
	[Component("Skills/Skill Spawn Destructible", false)]
	public class SkillSpawnDestructibleComponent : SkillEffectComponent
	{
	}
}
