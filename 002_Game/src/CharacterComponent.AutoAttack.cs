using System.Linq;

namespace Game
{
	/// <summary>
	/// The character's auto attack (the skill in its auto attack slot).
	/// </summary>
	public partial class CharacterComponent
	{
		internal AutoAttackSkillComponent AutoAttackSkill => GameObject?.AllComponents.OfType<AutoAttackSkillComponent>().FirstOrDefault();
	}
}
