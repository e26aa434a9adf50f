/*
 * Moves skill owners toward a destination over several frames, one LateralMovement entry per
 * request. A request is first checked against the nav mesh or against floor and terrain collision;
 * the entry is then queued and advanced each frame, either along a time curve or at a speed that
 * can accelerate. While it moves, the owner's movement input can turn the remaining path. When an
 * entry ends, a first event can redirect it, the entry waits for the skill animation, and then a
 * final event fires, the movement flags are cleared and the entry is removed. OnStart must run
 * before any request, because it fetches the nav mesh and area permission.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	[Scriptable]
	[Component("Skills/Steerable Movement")]
	class SkillSteerableMovementComponent : SkillEffectComponent
	{
		/// <summary>
		/// Starting speed in units per second; it is replaced when UseTime is set.
		/// </summary>
		public float MovementSpeed { get; set; } = 1.0f;
		/// <summary>
		/// Zero leaves the speed fixed; otherwise Speed changes by Acceleration each second, capped
		/// or floored by MaxSpeed.
		/// </summary>
		public float Acceleration { get; set; }
		public float MaxSpeed { get; set; }
		/// <summary>
		/// With UseTime the speed becomes distance / TimeToReachPosition: 6 units in 1.5 s gives 4
		/// units per second.
		/// </summary>
		public bool UseTime { get; set; }
		public Time TimeToReachPosition { get; set; } = Time.FromSeconds(1.0f);
        [VisibleIf("UseTime")]
        public bool UseTimeBasedMovementCurve { get; set; }
        [VisibleIf("UseTimeBasedMovementCurve")]
        public Curve TimeBasedMovementCurve { get; set; } = new Curve();
        /// <summary>
        /// Turn per second at full sideways input; the default of zero disables steering.
        /// </summary>
        public Angle SteerableDashRotationSpeed { get; set; } = Angle.Zero;
		public float MoveInDirectionDistance { get; set; } = 1f;
		/// <summary>
		/// With walls allowed, the destination is only snapped to the nav mesh within
		/// SnapToNavMeshMaxDistance on each axis.
		/// </summary>
		public bool CanGoThroughWalls { get; set; }
		public float SnapToNavMeshMaxDistance { get; set; } = 20.0f;
		/// <summary>
		/// Distance the destination is pushed out along the normal of a floor or terrain hit.
		/// </summary>
		public float WallCollisionBufferDistance { get; set; } = .35f;

		[Scriptable]
		public event EventHandler<TargetAboutToFinishMovementEventArgs> OnTargetAboutToFinishMovement;
		[Scriptable]
		public event EventHandler<TargetFinishedMovementEventArgs> OnTargetFinishedMovement;

		private List<LateralMovement> lateralMovements = new List<LateralMovement>();

		private NavMeshComponent navMesh;
		private AreaPermissionComponent areaPermission;

		/// <summary>
		/// This stays true while an entry waits in Overtime after arrival.
		/// </summary>
		public override bool EffectInProgress => lateralMovements.Any();

		public SkillSteerableMovementComponent()
		{
			// The default curve is linear from (0,0) to (1,1), so the ratio equals elapsed time /
			// duration.
			TimeBasedMovementCurve.Add(Vector2.Zero, CurveInterpolation.Linear);
			TimeBasedMovementCurve.Add(Vector2.One, CurveInterpolation.Linear);
		}

        public override void OnStart()
		{
			base.OnStart();

			navMesh = World.GetGlobalComponent<NavMeshComponent>();
			areaPermission = World.GetGlobalComponent<AreaPermissionComponent>();
		}

		public override void OnUpdate()
        {
			base.OnUpdate();

			// The loop walks backwards because FinishLateralMovement can RemoveAt(i).
			for (int i = lateralMovements.Count - 1; i >= 0; i--)
			{
				CharacterComponent character = lateralMovements[i].ToMove.GetComponent<CharacterComponent>();

				bool validTarget = IsValidTarget(lateralMovements[i].ToMove);

				// The entry ends once the horizontal squared distance is at most 0.05, about 0.22
				// units; Y is ignored.
				if (!validTarget || lateralMovements[i].Over || !lateralMovements[i].ToMove.GetComponent<HealthComponent>().Alive || ((lateralMovements[i].TargetPosition - lateralMovements[i].ToMove.WorldPosition).WithY(0.0f).LengthSq) <= 0.05f)
				{
					FinishLateralMovement(i, validTarget, false);
					continue;
				}

				lateralMovements[i].Timer += World.DeltaTime;

				// This latches to true once the skill animation is seen playing.
				// FinishLateralMovement needs it before it will remove the entry.
				lateralMovements[i].AnimationStarted |= Skill.IsSkillAnimationPlaying;

				if (character != null)
				{
					// Example: Speed 12 with a base move speed of 6 gives a modifier of 2.
					float speedModifier = lateralMovements[i].Speed / character.Stats.GetCalculatedStats(CalculatedStatLevel.Base).MoveSpeed;
					Character.GetAnimator<CharacterAnimatorComponent>()?.SetFloat(MorphemeID.SkillMoveSpeedModifier, speedModifier);
					character.IsBeingMoved = true;
				}

				Vector3 direction = lateralMovements[i].TargetPosition - lateralMovements[i].ToMove.WorldPosition;
				Vector3 flatDirection = direction.WithY(0.0f);

				if (character.MoveInput != Vector2.Zero)
				{
					Vector3 normalizedDir = flatDirection;
					if(!normalizedDir.IsZero)
					{
						normalizedDir.Normalize();
					}
					// (z, 0, -x) is perpendicular to the direction in the XZ plane. The dot
					// product with the normalized input gives the sideways amount, from -1 to 1.
					// For a direction of (0,0,1) the perpendicular is (1,0,0): input (1,0) turns
					// at full rate, and input along the path does not turn it.
					Vector3 normalizedDirCross = normalizedDir.WithX(normalizedDir.Z).WithZ(-normalizedDir.X);
					Vector3 moveInput = new Vector3(character.MoveInput.X, 0.0f, character.MoveInput.Y);
					moveInput = moveInput.GetNormalized();
					float dot = moveInput.Dot(normalizedDirCross);
					Quaternion rotation = Quaternion.FromAngleAxis(SteerableDashRotationSpeed * dot * World.DeltaTime.Seconds, Vector3.Up);
					flatDirection = rotation * flatDirection;

					// The rotated offset is added back to the current flat position at the old
					// target height, then checked again, which may shorten it at a wall and turns
					// the character toward it.
					UpdateLateralMovementEndPosition(lateralMovements[i], (flatDirection + lateralMovements[i].ToMove.WorldPosition.WithY(0.0f)).WithY(lateralMovements[i].TargetPosition.Y));
				}
				DrawDebug.DrawCircle(lateralMovements[i].TargetPosition, 2.0f, Color.Red);

				// Move
				if (!flatDirection.IsZero)
				{
                    if(UseTime && UseTimeBasedMovementCurve)
                    {
                        // Halfway through the duration, the default curve gives 0.5, which puts
                        // the object midway between StartPosition and TargetPosition.
                        float ratio = TimeBasedMovementCurve.Evaluate(lateralMovements[i].Timer / TimeToReachPosition);
						Vector3 position = lateralMovements[i].StartPosition + (lateralMovements[i].TargetPosition - lateralMovements[i].StartPosition) * ratio;
						lateralMovements[i].ToMove.WorldPosition = position;
					}
					else
                    {
						if(Acceleration != 0.0f)
						{
							// When MaxSpeed is above MovementSpeed it caps the speed; otherwise it
							// is the lowest speed allowed, as in deceleration from 10 toward 4.
							if(MaxSpeed > MovementSpeed)
							{
								lateralMovements[i].Speed = GameMath.Min(MaxSpeed, lateralMovements[i].Speed + Acceleration * World.DeltaTime.Seconds);
							}
							else
							{
								lateralMovements[i].Speed = GameMath.Max(MaxSpeed, lateralMovements[i].Speed + Acceleration * World.DeltaTime.Seconds);
							}
						}

						Vector3 movement = flatDirection;
						// This is the step length for this frame. Example: speed 5 and dt 0.02
						// give 0.1. With 3 units left (9 squared), the offset is scaled by 0.1/3.
						// When the step is longer than what remains, the object moves the full
						// offset and lands on the target.
						float previousDistance = lateralMovements[i].Speed * World.DeltaTime.Seconds;
						float currentDistance = flatDirection.LengthSq;

						if(previousDistance * previousDistance <= currentDistance)
						{
							movement *= previousDistance / GameMath.Sqrt(currentDistance);
						}
						// This branch moves only in XZ, because the offset has its Y zeroed.
						lateralMovements[i].ToMove.WorldPosition += movement;
					}
                    character?.VisualCharacter.UpdateVisualPosition();
				}
			}
		}

		[Scriptable]
		public Vector3 MoveSkillOwnerTo(Vector3 position)
		{
			CharacterComponent character = SkillOwner.GetComponent<CharacterComponent>();
			if (IsImmuneToMovement(character))
			{
				return SkillOwner.WorldPosition;
			}

			SkillComponent skillSource = GetComponent<SkillComponent>();
			character?.NotifyCharacterAffected(skillSource?.SkillOwner);
						
			// The target is adjusted against the nav mesh and collision before it is used.
			position = FindValidPosition(SkillOwner, character, position, out bool isRequestedPosition);

			Vector3 direction = position - SkillOwner.WorldPosition;

			float speed = MovementSpeed;
            if (UseTime)
            {
                // The speed comes from the validated distance, not the one asked for.
                speed = direction.Length / TimeToReachPosition.Seconds;
            }
            LateralMovement lateral = new LateralMovement()
			{
				ToMove = SkillOwner,
				StartPosition = SkillOwner.WorldPosition,
				TargetPosition = position,
				IsRequestedPosition = isRequestedPosition,
				Speed = speed,
				DirectionFromStart = direction
			};
			// Setting IsBeingMoved here makes a second request during this move count as immune.
			// The flag is cleared only in FinishLateralMovement.
			character.IsBeingMoved = true;
			lateralMovements.Add(lateral);

			return lateral.TargetPosition;
		}

		private bool IsImmuneToMovement(CharacterComponent character)
		{
			// A missing character counts as immune, which also guarantees a non-null character
			// further down.
			if(character == null)
			{
				return true;
			}
			if (character.StaticCharacter || character.IsBeingMoved)
			{
				return true;
			}
			return false;
		}

		private Vector3 FindValidPosition(GameObject affectedObject, CharacterComponent character, Vector3 position, out bool isRequestedPosition)
        {
			// isRequestedPosition becomes false whenever the returned point differs from the one
			// asked for.
			isRequestedPosition = true;
			if (CanGoThroughWalls)
			{
				Vector3 prevPosition = position;
				position = navMesh.SnapToNavMesh(position, Vector3.One * SnapToNavMeshMaxDistance, areaPermission.GetAreaIncludeFlags(character));
				isRequestedPosition = prevPosition == position;
			}
			else
			{
				if (navMesh.Raycast(affectedObject.WorldPosition, position, areaPermission.GetAreaIncludeFlags(character), out float fraction) && fraction < 1.0f)
				{
					// A nav mesh hit clips the segment: from (0,0,0) to (10,0,0) with fraction
					// 0.4, the result is (4,0,0).
					position = affectedObject.WorldPosition + (position - affectedObject.WorldPosition) * fraction;
					isRequestedPosition = false;
				}
				else
				{
					// Both ends of the collision segment are lifted 0.1 units above the start and
					// target points.
					Vector3 prevCenter = Vector3.Up * 0.1f;
					Line3 line = Line3.FromPoints(affectedObject.WorldPosition + prevCenter, position + prevCenter);
					var collisionMask = CollisionMask.Terrain | World.Physics.NameToCollisionMask("Floor");
					CollisionResult cr = World.CollideClosestWithLine(line, collisionMask);
					if (cr.Collided)
					{
						// The hit point is moved off the surface by the buffer and then snapped to
						// the nav mesh.
						position = navMesh.SnapToNavMesh(cr.CollisionPoint + cr.CollisionNormal * WallCollisionBufferDistance, areaPermission.GetAreaIncludeFlags(character));
						isRequestedPosition = false;
					}
				}
			}
			return position;
		}

		[Scriptable]
		public Vector3 MoveSkillOwnerInDirection(Vector3 direction)
		{
			if (direction.IsZero)
			{
				// A zero direction falls back to the owner's facing.
				direction = SkillOwner.Front;
			}
			else
			{
				direction.Normalize();
			}

			Vector3 position = Skill.GetOffsetPositionInDirection(SkillOwner.WorldPosition, direction, MoveInDirectionDistance);
			return MoveSkillOwnerTo(position);
		}

		[Scriptable]
		public void InterruptMovementOfSkillOwner()
		{
			// The loop runs backwards because entries may be removed. Ending an entry this way
			// counts as valid and interrupted, so both events can fire.
			for (int i = lateralMovements.Count - 1; i >= 0; --i)
			{
				if (lateralMovements[i].ToMove == SkillOwner)
				{
					FinishLateralMovement(i, true, true);
				}
			}
        }

		[Scriptable]
		public void UpdateMovementEndPosition(Vector3 newPosition)
        {
			// Only the first entry for the owner is changed.
			LateralMovement lateral = lateralMovements.FirstOrDefault(x => x.ToMove == SkillOwner);
			if (lateral == null)
			{
				return;
			}
			UpdateLateralMovementEndPosition(lateral, newPosition);
        }

        /// <summary>
        /// Called when the character end position was modified.
        /// </summary>
        private void UpdateLateralMovementEndPosition(LateralMovement movement, Vector3 newPosition)
        {
			CharacterComponent character = movement.ToMove.GetComponent<CharacterComponent>();
			// The validation flag is written straight into the entry through the out parameter.
			movement.TargetPosition = FindValidPosition(movement.ToMove, character, newPosition, out movement.IsRequestedPosition);

			character?.FaceCharacterTowardAPosition(movement.TargetPosition);
		}

		[Scriptable]
		public void UpdateMovementInNewDirection(Vector3 newDir)
		{
			LateralMovement lateral = lateralMovements.FirstOrDefault(x => x.ToMove == SkillOwner);
			if (lateral == null)
			{
				return;
			}

			Vector3 normalized = newDir.GetNormalized();

			// The new end is measured from the current position, not from StartPosition.
			UpdateMovementEndPosition(SkillOwner.WorldPosition + normalized * MoveInDirectionDistance);
		}

		private class LateralMovement
		{
            /// <summary>
            /// Over becomes true once an arrival has been seen before the skill animation started.
            /// From then on, OnUpdate retries the finish every frame.
            /// </summary>
            public bool Over => Overtime != null;

            public GameObject ToMove;
			public Vector3 StartPosition;
			public Vector3 TargetPosition;
			public bool IsRequestedPosition;
			public float Speed;
			public Time Timer;
			/// <summary>
			/// This is set once at creation; steering does not change it.
			/// </summary>
			public Vector3 DirectionFromStart;
			public Time? Overtime;
			public bool AnimationStarted;
		}

		[Scriptable]
		public Vector3 GetMovementDirection()
		{
			LateralMovement lateral = lateralMovements.FirstOrDefault(x => x.ToMove == SkillOwner);
			if (lateral != null)
			{
				return lateral.DirectionFromStart;
			}

			// With no entry the difference is zero, so the result is the reverse of the owner's
			// facing.
			Vector3 direction = SkillOwner.WorldPosition - SkillOwner.WorldPosition;

			if (direction.IsZero)
			{
				direction = -SkillOwner.Front;
			}
			return direction;
		}

		private void FinishLateralMovement(int index, bool valid, bool interrupted)
		{
			if (index >= 0 && index < lateralMovements.Count)
			{
				// The first event fires only once per entry. If a handler moves TargetPosition,
				// the entry stays and movement continues next frame.
				if (valid && !lateralMovements[index].Over)
				{
					Vector3 targetPos = lateralMovements[index].TargetPosition;
					OnTargetAboutToFinishMovement?.Invoke(this, new TargetAboutToFinishMovementEventArgs()
					{
						Object = lateralMovements[index].ToMove,
						Interrupted = interrupted,
						IsRequestedPosition = true
					});
					if(targetPos != lateralMovements[index].TargetPosition)
					{
						return;
					}
				}

				CharacterComponent lateralMovementObjCharacter = lateralMovements[index].ToMove.GetComponent<CharacterComponent>();
				// Until the skill animation has started or is playing, the entry is kept and the
				// time it waits is added up in Overtime.
				if (!lateralMovements[index].AnimationStarted && !lateralMovementObjCharacter.Animator.SkillAnimator.IsSkillAnimationPlaying(Skill))
				{
					if(lateralMovements[index].Over)
                    {
						lateralMovements[index].Overtime += World.DeltaTime;
					}
					else
                    {
						lateralMovements[index].Overtime = Time.Zero;
					}
					return;
				}

				if (valid)
				{
					// Only targets that are still valid get the finished event.
					OnTargetFinishedMovement?.Invoke(this, new TargetFinishedMovementEventArgs()
					{
						Object = lateralMovements[index].ToMove,
						IsRequestedPosition = lateralMovements[index].IsRequestedPosition,
						IsInterrupted = interrupted
					});
				}

				if (lateralMovementObjCharacter != null)
				{
					lateralMovementObjCharacter.IsBeingPulled = false;
					lateralMovementObjCharacter.IsBeingPushed = false;
					lateralMovementObjCharacter.IsBeingMoved = false;
					lateralMovementObjCharacter.IsInTheAir = false;

					// The skill animation interrupt is posted to World.Context rather than called
					// inline, so it does not run while this entry is being removed.
					World.Context.Post(delegate
					{
						Skill.InterruptSkillAnimation(false);
					}, null);
				}
				lateralMovements.RemoveAt(index);
			}
		}
	}
}
