using System.Linq;

namespace Game
{
	/// <summary>
	/// The character's auto attack (the skill in its auto attack slot).
	/// </summary>
	public partial class CharacterComponent
	{
		/// <summary>
		/// Makes the auto attack go for the target.
		/// </summary>
		internal void PickNewTarget(CharacterComponent target)
		{
			AutoAttackSkillComponent autoAttack = AutoAttackSkill;
			if (autoAttack == null)
				return;
			autoAttack.AutoAttackTarget = target;
			autoAttack.PickTarget(target);
		}

		internal AutoAttackSkillComponent AutoAttackSkill => GameObject?.AllComponents.OfType<AutoAttackSkillComponent>().FirstOrDefault();
	}
}
