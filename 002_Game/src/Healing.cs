using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// One heal: who gave it, with which skill, and how much.
	/// </summary>
	public class Healing
	{
		public enum Type
		{
			HealthPickUp,
			SkillHeal,
		}

		public Healing(GameObject healer, SkillComponent skill, float amount, Type healingType)
		{
			Healer = healer;
			Skill = skill;
			Amount = amount;
			HealingType = healingType;
		}

		public GameObject Healer { get; private set; }

		public SkillComponent Skill { get; private set; }

		public float Amount { get; private set; }

		public Type HealingType { get; private set; }
	}
}
