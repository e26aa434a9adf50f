using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The effect of a skill that draws chances: with the skill's random, seeded when the skill
	/// starts, so every side draws the same.
	/// </summary>
	[Component("Skills/Skill Random", false)]
	public class SkillRandomComponent : SkillEffectComponent
	{
		[Scriptable]
		public bool MakeProbabilityCheck(float probability)
		{
			return (Skill?.Random ?? GameRandom.NonDeterministic).NextFloatInRange(0, 1) < probability;
		}
	}
}
