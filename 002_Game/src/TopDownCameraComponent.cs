using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The camera that looks down on the target it follows, from an offset and a rotation, and that
	/// the skills shake (a decaying oscillation of its position, or of its rotation).
	/// </summary>
	public class TopDownCameraComponent : Component
	{
		readonly Random random = new Random();
		Vector3 shakeAmplitude, shakeFrequency;
		float rotationAmplitude, rollAmplitude, rotationFrequency;
		float shakeDuration, shakeTime, rotationDuration, rotationTime;

		public GameObject FollowTarget { get; set; }

		// The camera of the player's view (others are the menus' or the cinematics').
		public bool MainTopDownCamera { get; set; }

		// The camera this component moves (on the same object).
		public CameraComponent Camera => GetComponent<CameraComponent>();

		public Vector3 InitialPositionOffset { get; set; }

		public Quaternion InitialRotation { get; set; } = Quaternion.Identity;

		// The point the camera looks at: its target's position (its own without one).
		public Vector3 TargetPosition => FollowTarget != null && !FollowTarget.IsDisposed() ? FollowTarget.WorldPosition : GameObject?.WorldPosition ?? Vector3.Zero;

		public Vector3 ShakeOffset { get; private set; }

		public Quaternion ShakeRotationOffset { get; private set; } = Quaternion.Identity;

		public override void OnUpdate()
		{
			UpdateTransition(World.DeltaTime.Seconds);
			UpdateCameraPosition(false);
		}

		/// <summary>
		/// Places the camera at its offset from the target, with the shake of this frame (the camera
		/// follows at once: smooth is not told apart).
		/// </summary>
		public void UpdateCameraPosition(bool smooth)
		{
			shakeTime += World?.DeltaTime.Seconds ?? 0f;
			rotationTime += World?.DeltaTime.Seconds ?? 0f;
			ShakeOffset = shakeTime < shakeDuration ? Oscillate(shakeAmplitude, shakeFrequency, shakeTime, shakeDuration) : Vector3.Zero;
			if (rotationTime < rotationDuration)
			{
				Angle yawPitch = Angle.FromRadians(Decay(rotationAmplitude, rotationFrequency, rotationTime, rotationDuration));
				Angle roll = Angle.FromRadians(Decay(rollAmplitude, rotationFrequency, rotationTime, rotationDuration));
				ShakeRotationOffset = Quaternion.FromYawPitch(yawPitch, yawPitch) * Quaternion.FromAngleAxis(roll, Vector3.Front);
			}
			else
				ShakeRotationOffset = Quaternion.Identity;
			if (FollowTarget == null || FollowTarget.IsDisposed() || GameObject == null)
				return;
			GameObject.WorldPosition = FollowTarget.WorldPosition + InitialPositionOffset + ShakeOffset;
			GameObject.WorldRotation = InitialRotation * ShakeRotationOffset;
		}

		/// <summary>
		/// Moves the camera's offset and rotation to a placement object's (its position from the
		/// target and its rotation) over a duration; at once when the duration is 0.
		/// </summary>
		public void TransitionToTarget(GameObject placement, float duration)
		{
			transitionFromOffset = InitialPositionOffset;
			transitionFromRotation = InitialRotation;
			transitionToOffset = placement.LocalPosition;
			transitionToRotation = placement.WorldRotation;
			transitionDuration = duration;
			transitionTime = 0f;
			if (duration <= 0f)
			{
				InitialPositionOffset = transitionToOffset;
				InitialRotation = transitionToRotation;
			}
		}

		Vector3 transitionFromOffset, transitionToOffset;
		Quaternion transitionFromRotation, transitionToRotation;
		float transitionDuration, transitionTime;

		void UpdateTransition(float dt)
		{
			if (transitionTime >= transitionDuration)
				return;
			transitionTime = Math.Min(transitionDuration, transitionTime + dt);
			float t = transitionTime / transitionDuration;
			InitialPositionOffset = transitionFromOffset + (transitionToOffset - transitionFromOffset) * t;
			InitialRotation = Quaternion.Slerp(transitionFromRotation, transitionToRotation, t);
		}

		public void Shake(Vector3 amplitude, Vector3 frequency, float duration, bool randomizeAmplitude)
		{
			shakeAmplitude = randomizeAmplitude ? amplitude * (float)(0.5 + random.NextDouble() * 0.5) : amplitude;
			shakeFrequency = frequency;
			shakeDuration = duration;
			shakeTime = 0f;
		}

		public void ShakeRotation(float yawPitchAmplitude, float rollAmplitude, float frequency, float duration, bool randomizeAmplitude)
		{
			float factor = randomizeAmplitude ? (float)(0.5 + random.NextDouble() * 0.5) : 1f;
			rotationAmplitude = yawPitchAmplitude * factor;
			this.rollAmplitude = rollAmplitude * factor;
			rotationFrequency = frequency;
			rotationDuration = duration;
			rotationTime = 0f;
		}

		/// <summary>
		/// A shake whose amplitude goes from the maximum (at the maximum's distance or nearer) to the
		/// minimum (at the minimum's distance or farther) with the camera's distance to the origin.
		/// </summary>
		public void ShakeWithFalloff(Vector3 origin, Vector3 minAmplitude, float minAmplitudeDistance, Vector3 maxAmplitude, float maxAmplitudeDistance, Vector3 frequency, float duration, bool randomizeAmplitude)
		{
			Vector3 from = FollowTarget?.WorldPosition ?? GameObject?.WorldPosition ?? Vector3.Zero;
			float distance = Vector3.Distance(from, origin);
			float range = minAmplitudeDistance - maxAmplitudeDistance;
			float t = range <= 0 ? (distance <= maxAmplitudeDistance ? 0f : 1f) : Math.Max(0f, Math.Min(1f, (distance - maxAmplitudeDistance) / range));
			Shake(maxAmplitude + (minAmplitude - maxAmplitude) * t, frequency, duration, randomizeAmplitude);
		}

		static float Decay(float amplitude, float frequency, float time, float duration)
		{
			return amplitude * (1f - time / duration) * (float)Math.Sin(2 * Math.PI * frequency * time);
		}

		static Vector3 Oscillate(Vector3 amplitude, Vector3 frequency, float time, float duration)
		{
			return new Vector3(Decay(amplitude.X, frequency.X, time, duration), Decay(amplitude.Y, frequency.Y, time, duration), Decay(amplitude.Z, frequency.Z, time, duration));
		}
	}
}
