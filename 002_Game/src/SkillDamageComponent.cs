namespace Game
{
	/// <summary>
	/// The effect of a skill that deals damage (its equation is named by the template's
	/// DamageEquationID).
	/// </summary>
	public class SkillDamageComponent : SkillEffectComponent
	{
	}
}
