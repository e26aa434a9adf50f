/*
 * Keeps a float health value between zero and Max. Subscribed modifiers can rewrite each hit
 * before it lands, and damage and healing are reported to listeners and to the CharacterComponent
 * of the inflictor or healer.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The health of a character or object: hits lower it (after the modifiers), heals raise it up
	/// to Max, and reaching zero raises the death event once.
	/// </summary>
	[Component("Game Specific/Health")]
	public class HealthComponent : Component
	{
		public delegate void DamageModifierDelegate(ref Damage damage);

		public float Max { get; set; }

		public float Amount { get; set; }

		public float TotalHP => Max;

		public bool Alive => Amount > 0;

		public float HealthRatio => Max > 0 ? Amount / Max : 0;

		public bool Invulnerable { get; set; }

		public bool GodModeCheat { get; set; }

		public event DamageModifierDelegate DamageModifier;

		public event EventHandler<DamageReceivedEventArgs> DamageReceivedEvent;

		public event EventHandler<DamageReceivedEventArgs> DeathEvent;

		public void ApplyDamage(Damage damage)
		{
			// Once dead, further hits do nothing, which keeps DeathEvent from firing twice.
			if (!Alive)
				return;
			if (DamageModifier != null)
				foreach (DamageModifierDelegate modifier in DamageModifier.GetInvocationList())
					modifier(ref damage);
			// Invulnerability still raises DamageReceivedEvent, with an amount of zero.
			float amount = Invulnerable || GodModeCheat ? 0 : Math.Max(0, damage.Amount);
			float before = Amount;
			Amount = Math.Max(0, Amount - amount);
			DamageReceivedEventArgs args = new DamageReceivedEventArgs { Amount = amount, Inflictor = damage.Inflictor, Receiver = GameObject };
			DamageReceivedEvent?.Invoke(this, args);
			// The inflictor is told the health actually lost. At 30 health, a 50 hit reports 50 to
			// receivers but only 30 dealt.
			damage.Inflictor?.GetComponent<CharacterComponent>()?.NotifyDamageDealt(new DamageDealtEventArgs { Amount = before - Amount, Inflictor = damage.Inflictor, Receiver = GameObject });
			if (!Alive)
				DeathEvent?.Invoke(this, args);
		}

		public void Heal(Healing healing, bool notify = true)
		{
			if (!Alive)
				return;
			float before = Amount;
			// A negative heal counts as zero, and health caps at Max.
			Amount = Math.Min(Max, Amount + Math.Max(0, healing.Amount));
			healing.Healer?.GetComponent<CharacterComponent>()?.NotifyHealDealt(new HealDealtEventArgs { Amount = Amount - before, Healer = healing.Healer, Receiver = GameObject });
		}

		public void RestoreToFullHealth()
		{
			Amount = Max;
		}

		public void Kill(bool notify)
		{
			if (!Alive)
				return;
			Amount = 0;
			if (notify)
				DeathEvent?.Invoke(this, new DamageReceivedEventArgs { Receiver = GameObject });
		}
	}
}
