/*
 * Walks a character along the nav mesh and turns it toward its MoveInput. ShouldEnter needs some
 * movement or rotation allowed by both the character and its skill manager, plus a non-zero input.
 * Update moves the character by speed times frame time, scaled when a position override from
 * synchronization is pending, and caps the turn rate when the skill manager sets a limit. Enter
 * and Exit switch the run and idle animations and start or stop the movement sound.
 */
using System;
using Ixtarex.Engine;

namespace Game.Character
{
	class LocomotionState : CharacterState
	{
		private NavMeshComponent navMesh;
		private AreaPermissionComponent areaPermission;

		public LocomotionState(CharacterComponent character, NavMeshComponent navMesh, AreaPermissionComponent areaPermission) : base(character)
		{
			this.navMesh = navMesh;
			this.areaPermission = areaPermission;
		}

		public override bool ShouldEnter()
		{
			return ((character.CanMove || character.CanRotate) && (character.SkillManager.CanMove || character.SkillManager.CanRotate)) && !character.MoveInput.IsZero;
		}

		public override void Enter()
		{
			base.Enter();
			character.GetAnimator<MOBAMinionAnimatorComponent>()?.OnRun();
			character.GameplayCharacterSFX?.StartMovement();
		}

		public override void Update(Time dt)
		{
			// The state reports itself done on any frame where the input has gone back to zero,
			// and the move vector is then zero.
			IsDone = character.MoveInput.IsZero;

			Vector3 directionToMove = IsDone ? Vector3.Zero : new Vector3(character.MoveInput.X, 0f, character.MoveInput.Y).GetNormalized();

			// A pending position override lets the step go ahead even when the character or its
			// skills forbid movement.
			if ((character.CanMove && character.SkillManager.CanMove) || character.CharacterSynchronization.NeedPositionOverride)
			{
				float speedModifier = character.RealSpeed;
				// For example, a RealSpeed of 5 and a 0.1 second frame give a step of 0.5 units
				// along the input direction.
				Vector3 desiredVelocity = directionToMove * speedModifier * dt.Seconds;
				Vector3 stepTowards = character.Transform.Position + desiredVelocity;

				if (character.CharacterSynchronization.NeedPositionOverride)
				{
					// If the override point lies more than 90 degrees away from the input
					// direction, the step is scaled by the slowdown modifier; otherwise it is
					// scaled by the speed-up modifier.
					if (Math.Abs((character.CharacterSynchronization.PositionOverrideModifier - character.Transform.Position).GetNormalized().AngleBetweenUnit(directionToMove).Degrees) > 90f)
					{
						stepTowards = desiredVelocity * character.CharacterSynchronization.PositionSynchronisationSlowdownModifier + character.Transform.Position;
					}
					else
					{
						stepTowards = desiredVelocity * character.CharacterSynchronization.PositionSynchronisationSpeedUpModifier + character.Transform.Position;
					}
				}

				if (character.CharacterSynchronization.CanMove)
				{
					WalkTo(stepTowards);
				}
			}

			if ((character.CanRotate && character.SkillManager.CanRotate))
			{
				if (character.SkillManager.RotationSpeedLimit != null)
				{
					// The cap is the turn allowed in this frame: a limit of 180 degrees per second
					// with a 0.1 second frame allows 18 degrees.
					Angle angleDampCap = character.SkillManager.RotationSpeedLimit.Value * dt.Seconds;

					Vector3 front = character.GameObject.Front;
					Angle angle = Vector3.AngleAroundAxis(front, directionToMove, Vector3.Up);

					if (GameMath.Abs(angle) > angleDampCap)
					{
						// A larger turn is clamped by rotating the current front by exactly the
						// cap, on the side given by the sign of the angle.
						directionToMove = Quaternion.FromAngleAxis(angleDampCap * (float)GameMath.Sign(angle.Radians), Vector3.Up) * front;
					}
				}

				character.FaceCharacterInADirection(directionToMove);
			}
		}

		public override void Exit()
		{
			base.Exit();
			character.GetAnimator<MOBAMinionAnimatorComponent>()?.OnIdle();
			character.GameplayCharacterSFX?.EndMovement();
		}

		public override bool CanSlideToDestination => false;

		private void WalkTo(Vector3 position)
		{
			Vector3 currentPosition = character.Transform.Position;

			// No nav-mesh query is made when the step is empty.
			if (position == currentPosition)
			{
				return;
			}

			// The target is moved along the mesh surface, restricted to the areas this character
			// may use, and the visual is then placed at the result without a second snap.
			Vector3 target = navMesh.MoveAlongSurface(currentPosition, position, areaPermission.GetAreaIncludeFlags(character));
			character.Transform.Position = target;
			character.VisualCharacter.UpdateVisualPosition(snapToNavMesh: false);
		}
	}
}
