/*
 * Moves a character across the navigation mesh and keeps the global grid told where it is. OnStart
 * caches the global nav mesh, area permission and grid components, plus the character and its
 * starting position. WalkTo puts the character at a surface-constrained position and refreshes its
 * visual. OnPostUpdate compares positions after each update and passes any change, from WalkTo or
 * elsewhere, to the grid.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Logs;

namespace Game
{
    [Component("Character/Character Controller")]
    public class CharacterControllerComponent : Component
    {
        private CharacterComponent character;
        private NavMeshComponent navMesh;
        private AreaPermissionComponent areaPermission;
        private GridComponent grid = null;

        private Vector3 lastPosition;

        public override void OnStart()
        {
            base.OnStart();

            navMesh = World.GetGlobalComponent<NavMeshComponent>();
            areaPermission = World.GetGlobalComponent<AreaPermissionComponent>();
            grid = World.GetGlobalComponent<GridComponent>();

            character = GetComponent<CharacterComponent>();
            lastPosition = character.Transform.Position;
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            var pos = character.Transform.Position;

            if(lastPosition != pos)
            {
                lastPosition = pos;

                // update grid
                grid.UpdatePosition(character);
            }
        }

        public void WalkTo(Vector3 position)
        {
            var old = character.Transform.Position;
            if (position == old)
            {
                return;
            }

            // The nav mesh computes the new position from the old one toward the target, limited
            // by the area flags the permission component gives for this character; the target is
            // never assigned directly.
            var pos = navMesh.MoveAlongSurface(old, position, areaPermission.GetAreaIncludeFlags(character, null));
            character.Transform.Position = pos;
            character.VisualCharacter.UpdateVisualPosition(false);
        }
    }
}
