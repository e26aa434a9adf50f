using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Skill-ups: each one scales a skill's parameter by its percentage, then adds its flat bonus.
	/// </summary>
	public class SkillUpComponent : Component
	{
		public static float ApplyValue(float value, SkillUpData skillUp)
		{
			value += value * skillUp.BonusValue_percent;
			value += skillUp.BonusValue_flat;
			return value;
		}
	}
}
