/*
 * Read-only record of one hit: who dealt it, through which skill and source object, its amount,
 * type, position, direction, knockback, elemental relation and whether it was critical.
 */
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// One hit: who dealt it, with which skill, how much, and where it came from.
	/// </summary>
	public class Damage
	{
		/// <summary>
		/// Only one damage type is defined.
		/// </summary>
		public enum Type
		{
			SkillAOEDamage,
		}

		public Damage(GameObject inflictor, SkillComponent skill, GameObject source, float amount, Type damageType, Vector3 position, Vector3 direction, Vector3 knockback, ElementalRelation elementalRelation, bool isCritical)
		{
			Inflictor = inflictor;
			Skill = skill;
			Source = source;
			Amount = amount;
			DamageType = damageType;
			Position = position;
			Direction = direction;
			Knockback = knockback;
			ElementalRelation = elementalRelation;
			IsCritical = isCritical;
		}

		public GameObject Inflictor { get; private set; }

		public SkillComponent Skill { get; private set; }

		public GameObject Source { get; private set; }

		public float Amount { get; private set; }

		public Type DamageType { get; private set; }

		public Vector3 Position { get; private set; }

		public Vector3 Direction { get; private set; }

		public Vector3 Knockback { get; private set; }

		public ElementalRelation ElementalRelation { get; private set; }

		public bool IsCritical { get; private set; }

		/// <summary>
		/// Shallow copy through MemberwiseClone, so the GameObject and SkillComponent references
		/// are shared with the original. Clone(12f) gives the same hit with Amount 12, and passing
		/// nothing keeps the original amount.
		/// </summary>
		public Damage Clone(float? amount = null)
		{
			Damage clone = (Damage)MemberwiseClone();
			if (amount.HasValue)
				clone.Amount = amount.Value;
			return clone;
		}
	}
}
