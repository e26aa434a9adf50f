using System;

namespace Game
{
	public partial class CharacterComponent
	{
		// The range in which the character notices enemies, as its spawner sets it (-1: the
		// spawner sets none).
		public float AggroRange { get; set; } = -1;

		// What the character did to others (the fight's battle report adds them up): damage and
		// heals that landed, damage that its shields took instead, buffs it put on and that ended.
		public event EventHandler<DamageDealtEventArgs> DamageDealtEvent;

		public event EventHandler<HealDealtEventArgs> HealDealtEvent;

		public event EventHandler<float> ShieldPreventDamageEvent;

		public event Action<CharacterComponent, BuffData> BuffAppliedByCharacterWasAddedEvent;

		public event Action<CharacterComponent, BuffData> BuffAppliedByCharacterWasRemovedEvent;

		internal void NotifyDamageDealt(DamageDealtEventArgs e) => DamageDealtEvent?.Invoke(this, e);

		internal void NotifyHealDealt(HealDealtEventArgs e) => HealDealtEvent?.Invoke(this, e);

		internal void NotifyBuffApplied(BuffData buff, bool added)
		{
			if (added)
				BuffAppliedByCharacterWasAddedEvent?.Invoke(this, buff);
			else
				BuffAppliedByCharacterWasRemovedEvent?.Invoke(this, buff);
		}
	}
}
