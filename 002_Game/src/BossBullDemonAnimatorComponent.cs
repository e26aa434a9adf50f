/*
 * Extends the boss animator for an axe-wielding boss. At start it finds an aim bone by name, and
 * scripts can choose the axe hand. It predicts the axe strike so an anticipation object can be
 * placed where the strike will land. It also holds a ram-hit EventOut: the "hit" discrete event
 * triggers it once, while "arrive_near" discards it without triggering.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using static Ixtarex.Sequences.MethodBlock;
using Ixtarex.Util;
using Ixtarex.Util.Logging;

namespace Game
{
	[Scriptable]
	class BossBullDemonAnimatorComponent : BossAnimatorComponent
	{
		GameObject aimBone;

		EventOut ramHitEventOut;

		public string AimBoneName { get; set; } = "bn_axe_aim_01";

		public override void OnStart()
		{
			base.OnStart();
			aimBone = GameObject.GetChildByName(AimBoneName, true);
		}

		[Scriptable]
		public void HitRam(EventOut ramHit)
		{
			ramHitEventOut = ramHit;
		}

		[Scriptable]
		public void PositionAxeAnticipation(GameObject anticipation)
		{
			// Slots 0 to 2 carry inputs taken from current parameters. Slots 3 and 4 start as a
			// zero offset and an identity rotation, and are read back after Predict.
			CharacterDef.PredictionData predictionData = new CharacterDef.PredictionData(5);

			predictionData.SetFloat(0, GetFloat(BossMorphemeID.SkillPosX));
			predictionData.SetFloat(1, GetFloat(BossMorphemeID.SkillPosY));
			predictionData.SetFloat(2, GetFloat(BossMorphemeID.RightAxe));
			predictionData.SetVector3(3, Vector3.Zero);
			predictionData.SetQuaternion(4, Quaternion.Identity);

			// The anticipation object is moved only when both objects exist and Predict succeeds;
			// otherwise it is left where it was.
			if (aimBone != null && anticipation != null && Morpheme.CharacterDef.Predict("", "NDMesh", Morpheme.MorphemeRigName, predictionData))
			{
				anticipation.WorldPosition = aimBone.WorldPosition + predictionData.GetVector3(3);
				anticipation.WorldRotation = aimBone.WorldRotation * (predictionData.GetQuaternion(4) * GameMorphemeAnimatorComponent.PhantomMorphemeConversion);
			}
		}

		[Scriptable]
		public void ChooseHand(Hand hand)
		{
			// Left writes 0 and Right writes 1.
			SetFloat(BossMorphemeID.RightAxe, (int)hand);
		}

		protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			// The base handler runs first, so the near-stance EventOut still fires before the
			// ram-hit EventOut is dropped.
			base.OnMorphemeDiscreteEvent(sender, e);
			switch (e.TrackName)
			{
				case "arrive_near":
					ramHitEventOut = null;
					break;

				case "hit":
					ramHitEventOut?.Trigger();
					ramHitEventOut = null;
					break;
			}
		}

		[Scriptable]
		public enum Hand
		{
			Left = 0,
			Right = 1
		}
	}
}
