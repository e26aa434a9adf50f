/*
 * Base for a forced movement on a character, requested by a skill movement component; subclasses
 * supply stepping, interruption, finishing and cleanup, using the world's nav mesh and area
 * permission components.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game.ForcedMovements {
	abstract class Movement {
		public CharacterComponent Character { get; private set; }
		public SkillMovementComponent MovementRequester { get; private set; }
		public bool Over { get; private set; }
		public bool UseStunAnimation { get; set; } = true;

		protected NavMeshComponent navMesh;
		protected AreaPermissionComponent areaPermission;

		public Movement(CharacterComponent character, SkillMovementComponent movementRequester) {
			Character = character;
			MovementRequester = movementRequester;
			navMesh = character.World.GetGlobalComponent<NavMeshComponent>();
			areaPermission = character.World.GetGlobalComponent<AreaPermissionComponent>();
		}

		/// <summary>
		/// Once DoUpdate reports completion, Over stays set and later calls return true without
		/// stepping again.
		/// </summary>
		public bool Update(Time dt) {
			if (Over) {
				return true;
			}

			Over = DoUpdate(dt);

			return Over;
		}

		protected abstract bool DoUpdate(Time dt);

		public abstract bool TryToInterrupt();

		public abstract void Finish();
		public abstract void Cleanup();
	}
}
