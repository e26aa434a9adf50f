/*
 * Cancels the first NumberOfHits hits that carry positive damage. It does this by hooking the
 * sibling HealthComponent's damage modifier from creation until destruction. The remaining count
 * is reloaded from NumberOfHits at start.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	class HitDamageOverrideComponent : Component
	{
		public int NumberOfHits { get;  set; }
		private int currentNumberOfHits;
		private HealthComponent health;

		protected override void OnCreate()
		{
			base.OnCreate();
			health = GetComponent<HealthComponent>();
			health.DamageModifier += ApplyOverride;
		}

		public override void OnStart()
		{
			base.OnStart();
			this.currentNumberOfHits = this.NumberOfHits;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			health.DamageModifier -= ApplyOverride;
		}

		void ApplyOverride(ref Damage damage)
		{
			if (damage.Amount > 0)
			{
				if (currentNumberOfHits > 0)
				{
					damage = damage.Clone(amount: 0);
				}
				// The counter drops on every positive hit and goes negative after the last
				// cancelled one, so later hits pass through unchanged.
				currentNumberOfHits--;
			}
		}
	}
}
