using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that places zones (its sequence's Zone Manager block calls it).
	/// </summary>
	[Component("Skills/Skill Zone Manager", false)]
	public class SkillZoneManagerComponent : SkillEffectComponent
	{
	}
}
