/*
 * Moves its game object toward an owner character on every update. While Idle it waits until the
 * owner is farther than FollowDistance, then asks GetPath for waypoints and switches to Running.
 * It then walks those waypoints at Speed units per second and goes back to Idle once within
 * StopDistance or out of waypoints. SetOwner, SetIdle and Kill all clear the path, and Kill stops
 * movement until SetIdle runs again, for example through SetOwner. Derived types can override
 * GetPath, SetIdle and SetRunning.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An object that follows its owner character: once the owner is farther than FollowDistance it
	/// runs along a path to the owner, and it stops within StopDistance.
	/// </summary>
	abstract class CharacterFollowerComponent : Component
	{
		protected CharacterFollowerState state = CharacterFollowerState.Idle;

		protected CharacterComponent owner;

		protected NavMeshComponent navMesh;

		protected AreaPermissionComponent areaPermission;

		private List<Vector3> path = new List<Vector3>();

		public float FollowDistance { get; set; } = 3f;

		public float StopDistance { get; set; } = 1.5f;

		public float Speed { get; set; } = 5f;

		protected override void OnCreate()
		{
			base.OnCreate();
			navMesh = World.GetGlobalComponent<NavMeshComponent>();
			areaPermission = World.GetGlobalComponent<AreaPermissionComponent>();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (owner == null || state == CharacterFollowerState.Dead)
			{
				return;
			}
			Vector3 position = GameObject.WorldPosition;
			Vector3 ownerPosition = owner.GameObject.WorldPosition;
			float distance = Vector3.Distance(position, ownerPosition);
			if (state == CharacterFollowerState.Idle)
			{
				if (distance <= FollowDistance)
				{
					return;
				}
				path = GetPath(position, ownerPosition);
				SetRunning(CharacterFollowerState.Running);
			}
			// An empty path also ends the run, so a GetPath override that returns no points leaves
			// the follower Idle.
			if (distance <= StopDistance || path.Count == 0)
			{
				SetIdle();
				return;
			}
			// E.g. Speed 5 and a 0.1 s frame give a budget of 0.5 units, and the loop spends it
			// across as many waypoints as it reaches.
			float step = Speed * World.DeltaTime.Seconds;
			while (path.Count > 0 && step > 0)
			{
				float toNext = Vector3.Distance(position, path[0]);
				if (toNext > step)
				{
					// Partial move: with 2 units to the next point and 0.5 left to spend, the
					// object goes a quarter of the way there and the budget drops to 0.
					position += (path[0] - position) * (step / toNext);
					step = 0;
				}
				else
				{
					position = path[0];
					step -= toNext;
					path.RemoveAt(0);
				}
			}
			GameObject.WorldPosition = position;
		}

		public virtual void SetOwner(CharacterComponent newOwner)
		{
			owner = newOwner;
			SetIdle();
		}

		protected virtual void SetIdle()
		{
			state = CharacterFollowerState.Idle;
			path.Clear();
		}

		protected virtual void SetRunning(CharacterFollowerState newState)
		{
			state = newState;
		}

		public virtual void Kill()
		{
			state = CharacterFollowerState.Dead;
			path.Clear();
		}

		// The points to walk through from the follower's position to the destination.
		protected virtual List<Vector3> GetPath(Vector3 from, Vector3 destination)
		{
			// The base path is a single point, the owner's position at the moment of asking. It is
			// not refreshed while running, even if the owner moves on.
			return new List<Vector3> { destination };
		}
	}
}
