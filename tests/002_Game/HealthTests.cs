/*
 * Applies damage, modifiers, invulnerability and healing to a HealthComponent and checks the
 * resulting amount, the events and the clamping. The helpers create full-health characters and
 * neutral AOE hits.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class HealthTests
	{
		static HealthComponent Character(World world, float max)
		{
			HealthComponent health = world.Root.AddGameObject("Character").AddComponent<HealthComponent>();
			health.Max = max;
			health.RestoreToFullHealth();
			return health;
		}

		static Damage Hit(GameObject inflictor, float amount) => new Damage(inflictor, null, null, amount, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false);

		[Fact]
		public void ACharacterTakesDamageAndDiesOnceAtZero()
		{
			World world = new World();
			HealthComponent health = Character(world, 100f);
			GameObject attacker = world.Root.AddGameObject("Attacker");
			float received = 0;
			int deaths = 0;
			health.DamageReceivedEvent += (s, e) => { received += e.Amount; Assert.Same(attacker, e.Inflictor); };
			health.DeathEvent += (s, e) => deaths++;

			// 100 − 30 = 70, which gives a ratio of 0.7.
			health.ApplyDamage(Hit(attacker, 30f));
			Assert.Equal(70f, health.Amount);
			Assert.Equal(0.7f, health.HealthRatio, 3);

			// The 500 hit drops health to zero. The hit of 10 after death raises no damage event,
			// so received is 30 + 500 = 530, and the death is counted once.
			health.ApplyDamage(Hit(attacker, 500f));
			health.ApplyDamage(Hit(attacker, 10f));
			Assert.False(health.Alive);
			Assert.Equal(530f, received);
			Assert.Equal(1, deaths);
		}

		[Fact]
		public void ModifiersAndInvulnerabilityChangeTheHitAndHealsStopAtMax()
		{
			World world = new World();
			HealthComponent health = Character(world, 100f);
			// The modifier halves each hit: 40 becomes 20, so 100 goes down to 80.
			health.DamageModifier += (ref Damage d) => d = d.Clone(amount: d.Amount / 2);

			health.ApplyDamage(Hit(null, 40f));
			Assert.Equal(80f, health.Amount);

			// While invulnerable, the same hit leaves the amount at 80.
			health.Invulnerable = true;
			health.ApplyDamage(Hit(null, 40f));
			Assert.Equal(80f, health.Amount);

			// Healing 50 from 80 stops at the maximum of 100.
			health.Heal(new Healing(null, null, 50f, Healing.Type.SkillHeal));
			Assert.Equal(100f, health.Amount);
		}
	}
}
