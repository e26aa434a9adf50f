/*
 * Tracks a MOBA restricted vision effect and exposes the current reduced vision range. Stat change
 * events switch restriction on and off. When it turns off, a recovery timer starts, and Update
 * eases the range from the restricted value toward the normal visibility range as the timer runs
 * down.
 */
using System;
using Ixtarex.Engine;

namespace Game.Character
{
	class MOBAVisionRestrictedState : CharacterState
	{
		private bool visionRestricted = false;
		private float maxRestrictedVisionRange;
		public float RestrictedVisionRange { get; private set; }

		private Time timer = Time.Zero;

		public MOBAVisionRestrictedState(CharacterComponent character) : base(character)
		{
			character.Stats.StatsChangedEvent += CharacterStatsChanged;
		}

		public override bool ShouldEnter()
		{
			// The state stays wanted after restriction ends, until the recovery timer runs out.
			return visionRestricted || timer > Time.Zero;
		}

		public override void Update(Time dt)
		{
			base.Update(dt);

			if (!visionRestricted)
			{
				timer -= dt;
				// The ratio is timer over the recovery duration: with a 2 second duration and 0.5
				// seconds gone, it is 0.75.
				RestrictedVisionRange = GameMath.Lerp(character.VisibilityProvider.VisibilityRange, maxRestrictedVisionRange, timer / character.MOBAVisionRecoveryDuration);
			}
		}

		private void CharacterStatsChanged(object sender, EventArgs e)
		{
			bool oldRestricted = visionRestricted;
			visionRestricted = character.Stats.GetFinalStats().MOBARestrictedVision > 0;

			// Only the edges count: becoming restricted records the range and keeps it as the
			// starting point for recovery, and losing restriction starts the timer at the full
			// recovery duration.
			if (!oldRestricted && visionRestricted)
			{
				RestrictedVisionRange = character.Stats.GetFinalStats().MOBARestrictedVision;
				maxRestrictedVisionRange = RestrictedVisionRange;
			}
			else if (oldRestricted && !visionRestricted)
			{
				timer = character.MOBAVisionRecoveryDuration;
			}
		}
	}
}
