/*
 * Drives a game object's transform and a light's intensity from engine callbacks.
 * InertialFollowComponent moves its object onto a named bone on each main-view render, either
 * copying the bone's world position and rotation directly or blending toward them. It can instead
 * turn the object to face a look-at target. Scripts switch between snapping and blending and start
 * or stop look-at. LightAnimatorComponent sets a sibling omni light's intensity on each update
 * from a sine pulse, a flicker that alternates between min and max at random intervals, or both.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;

namespace Game
{
	[Scriptable]
	[Component("Util/Inertial Follow", false)]
	[KeepInHeadlessMode(false)]
	internal class InertialFollowComponent : Component
	{
		#region Public Fields
		public string FollowBoneName { get; set; }

		public bool StaticFollowBone { get; set; }

		public float PositionSmoothValue { get; set; }
		public float RotationSmoothValue { get; set; }

		public bool UseRotationOffset { get; set; } = true;
		public Quaternion RotationOffset { get; set; } = Quaternion.Identity;
		public Quaternion LookAtRotationOffset { get; set; } = Quaternion.Identity;
		public bool SnapByDefault { get; set; }
		#endregion

		#region Private Fields
		private GameObject followBone;
		private Vector3 delayedFollowBonePosition;
		private Quaternion delayedFollowBoneRotation;
		private bool smooth;

		private GameObject lookAt;
		#endregion

		#region Component Implementation
		public override void OnStart()
		{
			base.OnStart();

			// The search covers the parent's children by name, and the true flag is passed through
			// to that search. If no bone is found, followBone stays null and OnRender leaves the
			// transform alone.
			followBone = GameObject.Parent.GetChildByName(FollowBoneName, true);

			if (SnapByDefault)
			{
				StartSnap();
			}
			else
			{
				StopSnap();
			}

			lookAt = null;

			// Seeding the delayed values with the object's own transform makes the first blended
			// frames start from where the object already is.
			delayedFollowBonePosition = GameObject.WorldPosition;
			delayedFollowBoneRotation = GameObject.WorldRotation;
		}

		public override void OnRender(RenderInfo renderInfo)
		{
			base.OnRender(renderInfo);
			// Returning early for other views keeps the blending to one step per frame rather than
			// one step per view.
			if (!renderInfo.IsMainView)
			{
				return;
			}

			if (followBone != null && !followBone.IsDisposed())
			{
				if (!StaticFollowBone)
				{
					// PositionSmoothValue is a fraction applied on each render. With 0.2, the
					// object covers 20% of the remaining distance each frame, so how fast it
					// catches up depends on the frame rate.
					delayedFollowBonePosition =
						smooth
							? Vector3.Lerp(delayedFollowBonePosition, followBone.WorldPosition, PositionSmoothValue)
							: followBone.WorldPosition;

					GameObject.WorldPosition = delayedFollowBonePosition;
				}

				Quaternion rotationTarget;
				if (lookAt != null && !lookAt.IsDisposed())
				{
					// Zeroing Y keeps look-at to turning about the up axis. A target straight
					// above or below gives a zero vector, so the bone's rotation is used instead.
					var lookDirection = (lookAt.WorldPosition - GameObject.WorldPosition).WithY(0);
					if (!lookDirection.IsZero)
					{
						rotationTarget = Quaternion.LookRotation(lookDirection.GetNormalized(), Vector3.Up);
					}
					else
					{
						rotationTarget = followBone.WorldRotation;
					}

					if (UseRotationOffset)
					{
						// LookAtRotationOffset multiplies on the right here, while RotationOffset
						// multiplies the bone rotation on the left. Quaternion order changes the
						// result.
						rotationTarget *= LookAtRotationOffset;
					}
				}
				else
				{
					rotationTarget = (UseRotationOffset ? RotationOffset : Quaternion.Identity) * followBone.WorldRotation;
				}

				delayedFollowBoneRotation =
					smooth
						? Quaternion.Slerp(delayedFollowBoneRotation, rotationTarget, RotationSmoothValue)
						: rotationTarget;

				// We just want to make sure that the last tiny difference doesn't prevent us from using the component
				// mostly used for player rotation
				// Disable if:
				// - don't follow bone
				// - don't use look at
				// - the remaining Y angle difference is below a small threshold
				var shouldDeactivate = false;
				// With a static bone and no look-at, the component turns itself off once the new
				// yaw is within 0.001 radians of the current yaw. StartLookAt turns it back on.
				if (StaticFollowBone && lookAt == null)
				{
					if (GameMath.Abs((delayedFollowBoneRotation.EuleurRad.Y - GameObject.WorldRotation.EuleurRad.Y)) < 0.001f)
					{
						shouldDeactivate = true;
					}
				}

				GameObject.WorldRotation = delayedFollowBoneRotation;

				if (shouldDeactivate)
				{
					Enabled = false;
				}
			}
		}

		[Scriptable]
		public void StartSnap()
		{
			smooth = false;
		}

		[Scriptable]
		public void StopSnap()
		{
			smooth = true;
		}

		[Scriptable]
		public void StartLookAt(GameObject lookAtTarget)
		{
			lookAt = lookAtTarget;
			// Enabling here resumes rendering updates after the component has switched itself off.
			Enabled = true;
		}

		[Scriptable]
		public void StopLookAt()
		{
			lookAt = null;
		}
		#endregion
	}

	#region OmniLightAnimationComponent
	internal class LightAnimatorComponent : Component
	{
		#region Public Fields
		[Category("000.Base")]
		public float intensityMin { get; set; }
		[Category("000.Base")]
		public float intensityMax { get; set; }

		[Category("001.Pulse")]
		public bool enablePulse { get; set; } = true;
		[EnabledIf("enablePulse")]
		[Category("001.Pulse")]
		public float phase { get; set; }
		[EnabledIf("enablePulse")]
		[Category("001.Pulse")]
		public float frequency { get; set; }
		[EnabledIf("enablePulse")]
		[Category("001.Pulse")]
		public float saturation { get; set; }

		[Category("002.Flicker")]
		public bool enableFlicker { get; set; }
		[Category("002.Flicker")]
		[EnabledIf("enableFlicker")]
		public float intensityLerpSpeed { get; set; }
		[Category("002.Flicker")]
		[EnabledIf("enableFlicker")]
		public float variationDelayMin { get; set; }
		[EnabledIf("enableFlicker")]
		[Category("002.Flicker")]
		public float variationDelayMax { get; set; }
		#endregion

		#region Private Fields
		private OmniLightGameComponent omni;

		private float currentVariationTime;
		private float currentVariationDelay;
		private bool flickerState = true;
		private float intensityTarget;
		#endregion

		#region Component Implementation
		public override void OnPostStart()
		{
			omni = GameObject.GetComponent<OmniLightGameComponent>();
			// Disabling prevents OnUpdate from using a null light.
			if (omni == null)
			{
				Enabled = false;
			}
		}

		public override void OnUpdate()
		{
			// Update pulse variation only if this is activated
			if (enablePulse)
			{
				// The sine result lies in -1..1 and is mapped to 0.5 ± saturation/2. Saturation 1
				// spans min to max, and LerpClamped caps larger values. Frequency is in degrees
				// per second, so 360 gives one cycle per second.
				omni.Intensity = GameMath.LerpClamped(intensityMin, intensityMax,
					GameMath.Sin(Angle.FromDegrees(World.TotalTime.Seconds * frequency + phase)) * saturation * 0.5f + 0.5f);
			}

			// A much simpler lerp, toggle only to simulate a flicker effect
			// - intensityLerpSpeed state lerp speed
			if (enableFlicker)
			{
				currentVariationTime += World.DeltaTime.Seconds;
				// The delay starts at zero, so the first update toggles at once. The first target
				// is intensityMin because flickerState starts true.
				if (currentVariationTime >= currentVariationDelay)
				{
					currentVariationTime = 0.0f;
					currentVariationDelay = GameRandom.NonDeterministic.NextFloatInRange(variationDelayMin, variationDelayMax);

					intensityTarget = flickerState ? intensityMin : intensityMax;

					flickerState = !flickerState;
				}
				// Lerp to the intended State
				omni.Intensity = GameMath.Lerp(omni.Intensity, intensityTarget, intensityLerpSpeed);
			}
		}
		#endregion
	}
	#endregion
}
